// Fills its element from a web method: a click on the trigger calls ServiceMethod at ServicePath
// (the page itself when empty) with the context key, raising populating before the call and
// populated once the answer is in the element.
Type.registerNamespace('AjaxControlToolkit');

AjaxControlToolkit.DynamicPopulateBehavior = function(element) {
    AjaxControlToolkit.DynamicPopulateBehavior.initializeBase(this, [element]);
    this._servicePath = null;
    this._serviceMethod = null;
    this._contextKey = null;
    this._populateTriggerControlID = null;
    this._trigger = null;
    this._clickHandler = null;
};

AjaxControlToolkit.DynamicPopulateBehavior.prototype = {
    initialize: function() {
        AjaxControlToolkit.DynamicPopulateBehavior.callBaseMethod(this, 'initialize');
        if (this._populateTriggerControlID) {
            this._trigger = $get(this._populateTriggerControlID);
            this._clickHandler = Function.createDelegate(this, this._onTriggerClick);
            $addHandler(this._trigger, 'click', this._clickHandler);
        }
    },

    dispose: function() {
        if (this._clickHandler)
            $removeHandler(this._trigger, 'click', this._clickHandler);
        this._clickHandler = null;
        AjaxControlToolkit.DynamicPopulateBehavior.callBaseMethod(this, 'dispose');
    },

    _onTriggerClick: function(e) {
        e.preventDefault();
        this.populate(this._contextKey);
    },

    populate: function(contextKey) {
        var args = new Sys.CancelEventArgs();
        this._raise('populating', args);
        if (args.get_cancel())
            return;
        Sys.Net.WebServiceProxy.invoke(this._servicePath || window.location.pathname, this._serviceMethod, false,
            { contextKey: contextKey },
            Function.createDelegate(this, this._onPopulated),
            Function.createDelegate(this, this._onFailed));
    },

    _onPopulated: function(result) {
        this.get_element().innerHTML = result;
        this._raise('populated', Sys.EventArgs.Empty);
    },

    _onFailed: function(error) {
        this.get_element().innerHTML = error.get_message();
        this._raise('populated', Sys.EventArgs.Empty);
    },

    _raise: function(name, args) {
        var handler = this.get_events().getHandler(name);
        if (handler)
            handler(this, args);
    },

    add_populating: function(handler) { this.get_events().addHandler('populating', handler); },
    remove_populating: function(handler) { this.get_events().removeHandler('populating', handler); },
    add_populated: function(handler) { this.get_events().addHandler('populated', handler); },
    remove_populated: function(handler) { this.get_events().removeHandler('populated', handler); },

    get_ServicePath: function() { return this._servicePath; },
    set_ServicePath: function(value) { this._servicePath = value; },
    get_ServiceMethod: function() { return this._serviceMethod; },
    set_ServiceMethod: function(value) { this._serviceMethod = value; },
    get_ContextKey: function() { return this._contextKey; },
    set_ContextKey: function(value) { this._contextKey = value; },
    get_PopulateTriggerControlID: function() { return this._populateTriggerControlID; },
    set_PopulateTriggerControlID: function(value) { this._populateTriggerControlID = value; }
};

AjaxControlToolkit.DynamicPopulateBehavior.registerClass('AjaxControlToolkit.DynamicPopulateBehavior', Sys.UI.Behavior);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();

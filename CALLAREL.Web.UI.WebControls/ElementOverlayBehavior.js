// The element overlay: the trigger lays the target over the cover element (same position and
// size) with a background element behind it, then fills it from the web method; the next click
// hides both. The trigger reads TriggerHidingText while the overlay is shown and
// TriggerShowingText while it is hidden; the given scripts run at each of those moments.
Type.registerNamespace('CALLAREL');

CALLAREL.ElementOverlayBehavior = function(element) {
    CALLAREL.ElementOverlayBehavior.initializeBase(this, [element]);
    this._coverElementId = null;
    this._triggerShowingText = null;
    this._triggerHidingText = null;
    this._backgroundCssClass = null;
    this._shownScript = null;
    this._hiddenScript = null;
    this._populatedScript = null;
    this._populatingScript = null;
    this._background = null;
    this._shown = false;
};

CALLAREL.ElementOverlayBehavior.prototype = {
    initialize: function() {
        CALLAREL.ElementOverlayBehavior.callBaseMethod(this, 'initialize');
        this._background = document.createElement('div');
        this._background.className = this._backgroundCssClass;
        document.body.appendChild(this._background);
        this._background.style.position = this.get_element().style.position = 'absolute';
        this._background.style.zIndex = 1000;
        this.get_element().style.zIndex = 1001;
        $common.setVisible(this._background, false);
        $common.setVisible(this.get_element(), false);
        this.add_populating(Function.createDelegate(this, function() { $common.runScript(this._populatingScript); }));
        this.add_populated(Function.createDelegate(this, function() { $common.runScript(this._populatedScript); }));
        this._setTriggerText(this._triggerShowingText);
    },

    dispose: function() {
        if (this._background && this._background.parentNode)
            this._background.parentNode.removeChild(this._background);
        this._background = null;
        CALLAREL.ElementOverlayBehavior.callBaseMethod(this, 'dispose');
    },

    _onTriggerClick: function(e) {
        e.preventDefault();
        if (this._shown)
            this.hide();
        else
            this.show();
    },

    show: function() {
        var bounds = Sys.UI.DomElement.getBounds($get(this._coverElementId));
        $common.setBounds(this._background, bounds);
        $common.setBounds(this.get_element(), bounds);
        $common.setVisible(this._background, true);
        $common.setVisible(this.get_element(), true);
        this._shown = true;
        this._setTriggerText(this._triggerHidingText);
        $common.runScript(this._shownScript);
        this.populate(this.get_ContextKey());
    },

    hide: function() {
        $common.setVisible(this.get_element(), false);
        $common.setVisible(this._background, false);
        this._shown = false;
        this._setTriggerText(this._triggerShowingText);
        $common.runScript(this._hiddenScript);
    },

    _setTriggerText: function(text) {
        if (!text || !this._trigger)
            return;
        if (this._trigger.tagName == 'INPUT')
            this._trigger.value = text;
        else
            this._trigger.innerHTML = text;
    },

    get_CoverElementId: function() { return this._coverElementId; },
    set_CoverElementId: function(value) { this._coverElementId = value; },
    get_TriggerShowingText: function() { return this._triggerShowingText; },
    set_TriggerShowingText: function(value) { this._triggerShowingText = value; },
    get_TriggerHidingText: function() { return this._triggerHidingText; },
    set_TriggerHidingText: function(value) { this._triggerHidingText = value; },
    get_BackgroundCssClass: function() { return this._backgroundCssClass; },
    set_BackgroundCssClass: function(value) { this._backgroundCssClass = value; },
    get_ShownScript: function() { return this._shownScript; },
    set_ShownScript: function(value) { this._shownScript = value; },
    get_HiddenScript: function() { return this._hiddenScript; },
    set_HiddenScript: function(value) { this._hiddenScript = value; },
    get_PopulatedScript: function() { return this._populatedScript; },
    set_PopulatedScript: function(value) { this._populatedScript = value; },
    get_PopulatingScript: function() { return this._populatingScript; },
    set_PopulatingScript: function(value) { this._populatingScript = value; }
};

CALLAREL.ElementOverlayBehavior.registerClass('CALLAREL.ElementOverlayBehavior', AjaxControlToolkit.DynamicPopulateBehavior);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();

// The client script that the toolkit's behaviors share.
Type.registerNamespace('AjaxControlToolkit');

AjaxControlToolkit.CommonToolkitScripts = {
    // Gives the element the page position and the size of bounds ({ x, y, width, height }).
    setBounds: function(element, bounds) {
        Sys.UI.DomElement.setLocation(element, bounds.x, bounds.y);
        element.style.width = bounds.width + 'px';
        element.style.height = bounds.height + 'px';
    },

    setVisible: function(element, visible) {
        element.style.display = visible ? '' : 'none';
    },

    // Runs a script given as a property; an empty one does nothing.
    runScript: function(script) {
        if (script)
            eval(script);
    }
};

var $common = AjaxControlToolkit.CommonToolkitScripts;

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();

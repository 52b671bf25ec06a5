/*
 * Base user control for hand-written fields inside a dynamic data layout. It lets them reach the
 * other field controls of the same data item on the server, and in the browser through a
 * registered script helper. Subclasses override OnFormInitialized, which runs on each data binding
 * after the base binding.
 */
using System;
using System.Collections.Generic;
using System.Web.DynamicData;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Web;

namespace DynamicData.Layout
{
    public abstract class VirtualFieldUserControl : UserControl
    {
        public DataBoundControlMode Mode { get; internal set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RegisterClientScripts();
        }

        protected virtual void OnFormInitialized()
        { }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            OnFormInitialized();
        }

        protected virtual void RegisterClientScripts()
        {
            string defCode = @"
                var DDL = {
                  GetField : function(thisField, fieldName, elementName) {
                    var editor = $(thisField).parents('.ddl')[0];
                    return $(editor).find('.ddl-' + editor.uniqueIndex + '-' + fieldName + ' ' + elementName)[0];
                  }
                };";
            // The block is keyed by type and name, so the helper is written out once however many
            // of these controls a page holds.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered(typeof(VirtualFieldUserControl), "DynamicData.Layout"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(VirtualFieldUserControl), "DynamicData.Layout", defCode, true);
            }
        }

        public T GetField<T>(string fieldName) where T : Control
        {
            var field = GetField(fieldName);
            // Assumes the found field's template is a FieldTemplateUserControl, and returns null
            // when its data control is not a T.
            return ((FieldTemplateUserControl)field.FieldTemplate).DataControl as T;
        }

        private DynamicControl GetField(string fieldName)
        {
            // Starting the search at the nearest data item container keeps the lookup within the
            // current record.
            Control container = LayoutUtils.GetParentControl<IDataItemContainer>(this);
            DynamicControl fieldControl = FindBindableControl(container, fieldName);
            if (fieldControl == null) throw new KeyNotFoundException(string.Format("Cannot find a field with a name '{0}'!", fieldName));
            return fieldControl;
        }

        private DynamicControl FindBindableControl(Control container, string fieldName)
        {
            var result = container as DynamicControl;
            if (result != null && string.Equals(result.DataField, fieldName, StringComparison.OrdinalIgnoreCase))
            {
                return result;
            }

            foreach (Control child in container.Controls)
            {
                // Nested data item containers are skipped, so a field with the same name in an
                // inner record is never matched.
                if (child is IDataItemContainer) continue;
                result = FindBindableControl(child, fieldName);
                if (result != null) return result;
            }

            return null;
        }
    }
}

using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// One tab of a TabContainer: its header text and its content, made from ContentTemplate as
    /// soon as the template is given.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabPanel : WebControl
    {
        ITemplate contentTemplate;

        public TabPanel() : base(HtmlTextWriterTag.Div)
        {
        }

        public string HeaderText { get; set; }

        [TemplateInstance(TemplateInstance.Single)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ContentTemplate
        {
            get { return contentTemplate; }
            set
            {
                contentTemplate = value;
                Controls.Clear();
                if (value != null)
                    value.InstantiateIn(this);
            }
        }
    }
}

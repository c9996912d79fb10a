// Stand-in for the AjaxControlToolkit vendor library, written from the portal's callers.
// A tab of a TabContainer: its controls come from the <ContentTemplate> of the markup.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabPanel : WebControl
    {
        private ITemplate contentTemplate;
        private bool instantiated;

        public TabPanel()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"] ?? string.Empty; }
            set { ViewState["HeaderText"] = value; }
        }

        /// <summary>
        /// Only kept in view state here; this stub renders no script from it, unlike the toolkit,
        /// which runs this client function when the tab is clicked.
        /// </summary>
        public string OnClientClick
        {
            get { return (string)ViewState["OnClientClick"] ?? string.Empty; }
            set { ViewState["OnClientClick"] = value; }
        }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate
        {
            get { return contentTemplate; }
            set { contentTemplate = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            InstantiateContent();
            base.OnInit(e);
        }

        protected override void CreateChildControls()
        {
            InstantiateContent();
        }

        private void InstantiateContent()
        {
            if (!instantiated && contentTemplate != null)
            {
                instantiated = true;
                contentTemplate.InstantiateIn(this);
            }
        }
    }
}

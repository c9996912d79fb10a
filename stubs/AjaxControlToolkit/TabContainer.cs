// Stand-in for the AjaxControlToolkit vendor library, written from the portal's callers.
// TabContainer renders plain HTML: a row of header links and every panel, the inactive ones hidden.
// A click shows its panel on the client and keeps the index in a hidden field; with AutoPostBack
// the click posts back at once. ActiveTabChanged is raised on the post-back that changed the index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabContainer : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        private static readonly object EventActiveTabChanged = new object();

        private const string Script =
            "function AjaxControlToolkit_ShowTab(id, index) {\n" +
            "    var i = 0, p;\n" +
            "    while ((p = document.getElementById(id + '_panel_' + i)) != null) {\n" +
            "        p.style.display = (i == index) ? '' : 'none';\n" +
            "        var t = document.getElementById(id + '_tab_' + i);\n" +
            "        if (t != null) { t.className = (i == index) ? 'ajax__tab_active' : ''; }\n" +
            "        i++;\n" +
            "    }\n" +
            "    document.getElementById(id + '_ActiveTabIndex').value = index;\n" +
            "}\n";

        public TabContainer()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public TabPanelCollection Tabs
        {
            get { return new TabPanelCollection(this); }
        }

        public int ActiveTabIndex
        {
            get
            {
                object o = ViewState["ActiveTabIndex"];
                return o == null ? 0 : (int)o;
            }
            set
            {
                ViewState["ActiveTabIndex"] = value;
            }
        }

        public TabPanel ActiveTab
        {
            get
            {
                TabPanelCollection tabs = Tabs;
                int index = ActiveTabIndex;
                return index >= 0 && index < tabs.Count ? tabs[index] : null;
            }
            set
            {
                int index = Tabs.IndexOf(value);
                if (index < 0)
                {
                    throw new ArgumentException("The tab panel is not in this container.");
                }
                ActiveTabIndex = index;
            }
        }

        public bool AutoPostBack
        {
            get
            {
                object o = ViewState["AutoPostBack"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["AutoPostBack"] = value;
            }
        }

        public event EventHandler ActiveTabChanged
        {
            add { Events.AddHandler(EventActiveTabChanged, value); }
            remove { Events.RemoveHandler(EventActiveTabChanged, value); }
        }

        protected virtual void OnActiveTabChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[EventActiveTabChanged];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void AddParsedSubObject(object obj)
        {
            // Only tab panels are kept; the white space between them is dropped.
            if (obj is TabPanel)
            {
                base.AddParsedSubObject(obj);
            }
            else if (!(obj is LiteralControl))
            {
                throw new HttpException("TabContainer can only hold TabPanel controls.");
            }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            SelectTab(eventArgument);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return SetIndexFrom(postCollection[postDataKey]);
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            OnActiveTabChanged(EventArgs.Empty);
        }

        private void SelectTab(string value)
        {
            if (SetIndexFrom(value))
            {
                OnActiveTabChanged(EventArgs.Empty);
            }
        }

        private bool SetIndexFrom(string value)
        {
            int index;
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index)
                || index < 0 || index >= Tabs.Count || index == ActiveTabIndex)
            {
                return false;
            }
            ActiveTabIndex = index;
            return true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
            {
                // The toolkit's TabContainer is a script control that fails when the page has no
                // ScriptManager; this stub needs none and registers only its own ShowTab function,
                // switching tabs through a hidden field and a postback link.
                Page.ClientScript.RegisterClientScriptBlock(typeof(TabContainer), "ShowTab", Script, true);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_container");
            }
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            TabPanelCollection tabs = Tabs;
            int active = ActiveTabIndex;
            string index;

            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_ActiveTabIndex");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, active.ToString(CultureInfo.InvariantCulture));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_header");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < tabs.Count; i++)
            {
                TabPanel tab = tabs[i];
                if (!tab.Visible)
                {
                    continue;
                }
                index = i.ToString(CultureInfo.InvariantCulture);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_tab_" + index);
                if (i == active)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_active");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                if (tab.Enabled && Enabled)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href,
                        "javascript:" + Page.ClientScript.GetPostBackEventReference(this, index));
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, ClickScript(tab, index));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.WriteEncodedText(tab.HeaderText ?? string.Empty);
                    writer.RenderEndTag();
                }
                else
                {
                    writer.WriteEncodedText(tab.HeaderText ?? string.Empty);
                }
                writer.RenderEndTag();
                writer.Write(" ");
            }
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_body");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < tabs.Count; i++)
            {
                if (!tabs[i].Visible)
                {
                    continue;
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Id,
                    ClientID + "_panel_" + i.ToString(CultureInfo.InvariantCulture));
                if (i != active)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                tabs[i].RenderControl(writer);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        private string ClickScript(TabPanel tab, string index)
        {
            // OnClientClick names a function or holds a function expression; it is called first.
            string script = string.Empty;
            if (!string.IsNullOrEmpty(tab.OnClientClick))
            {
                script = "var f = (" + tab.OnClientClick + "); if (typeof f == 'function') { f(); } ";
            }
            script += "AjaxControlToolkit_ShowTab('" + ClientID + "', " + index + "); ";
            return script + (AutoPostBack ? "return true;" : "return false;");
        }
    }

    public class TabPanelCollection : IEnumerable<TabPanel>
    {
        private readonly List<TabPanel> panels = new List<TabPanel>();

        internal TabPanelCollection(Control owner)
        {
            foreach (Control control in owner.Controls)
            {
                TabPanel panel = control as TabPanel;
                if (panel != null)
                {
                    panels.Add(panel);
                }
            }
        }

        public TabPanel this[int index]
        {
            get { return panels[index]; }
        }

        public int Count
        {
            get { return panels.Count; }
        }

        public int IndexOf(TabPanel panel)
        {
            return panels.IndexOf(panel);
        }

        public IEnumerator<TabPanel> GetEnumerator()
        {
            return panels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return panels.GetEnumerator();
        }
    }
}

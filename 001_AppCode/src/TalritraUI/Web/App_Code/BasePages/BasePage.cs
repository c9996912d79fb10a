/*
 * Serves as the common base for the portal's Web Forms pages: it picks the master page, wires the
 * shared date-range form, fills user, group and content lists, and persists control values per
 * page. In PreInit it applies the console master page and creates the page's profile Section and
 * GlobalProfile, and in Init it binds the error-area panel to the output used by PutMessages.
 * OnLoad reads saved values into controls through the overridable DoProfileComponent on a first
 * request. On a postback it writes them back and saves the section after the Load handlers have
 * run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TIProfile;
using TIPortal;
using TrafInsp;
using TIAspNet;

/// <summary>
/// Base page
/// Поддержка консоли управления:
/// 		Признак консоли - параметр console=mmc
///		Если параметр присутствует, то Session("console") = "mmc"
///		В случае "mmc" используется мастер-страница MasterPage2.master
/// </summary>

namespace BasePages
{
    public class BasePage : Page
    {
        /// <summary>
        /// OnInit looks up this panel ID to build output. If no control has the ID, output gets a
        /// null panel.
        /// </summary>
        protected const string errorAreaID = "pnlErrorArea";
        /// <summary>
        /// PutMessages hides this control whenever there are messages to show.
        /// </summary>
        protected const string divDataID = "divData";
        /// <summary>
        /// These IDs are public so the date-range controls and derived pages agree on the start and
        /// end text boxes that SetDate1 and SetDate2 write to.
        /// </summary>
        public const string strDate1ID = "txbFDateStart";
        public const string strDate2ID = "txbFDateEnd";

        public TIDataObjects.TIBasicDataObject dataObject;
        protected GalleTia.Portal.BLL.BaseBusinessObject business;
        protected GalleTia.Portal.Infrastructure.WebFormOutput output;

        static string strConsole = "console";
        static string strMMC = "mmc";
        static string strAuto = "auto";

        /// <summary>
        /// This is the prefix used by TransferToPrintPage. Response.Redirect resolves the tilde to
        /// the application root.
        /// </summary>
        protected const string pathToPrint = "~/Print/";

        public Session Session
        {
            get
            {
                return Session.Current;
            }
        }

        protected void SetMasterPage()
        {
            // Once the query string has carried console=mmc, the value is stored in the session,
            // so later requests without it keep the console master page. With neither source set,
            // the page keeps its own master page.
            if ((string)Session[strConsole] != strMMC)
                if (HttpContext.Current.Request.QueryString[strConsole] != strMMC)
                    return;
                else
                    Session.Current[strConsole] = strMMC;

            // MasterPageFile may only be set up to PreInit, which is why this runs from OnPreInit.
            // The path is built from the application's lowercased virtual path.
            MasterPageFile = System.Web.Hosting.HostingEnvironment.ApplicationVirtualPath.ToLower() + "/MasterPage2.master";
        }

        protected override void OnPreInit(EventArgs e)
        {
            // Setting auto makes ASP.NET take the UI culture from the browser's Accept-Language
            // header.
            this.Page.UICulture = strAuto;

            SetMasterPage();

            base.OnPreInit(e);
            // Section and GlobalProfile are built here, so the lazy getters of PageProfile and
            // MainProfile normally find them already set.
            section = new Section(this, TIUserPages());
            globalProfile = new GlobalProfile(TIUserPages());


            // The menu XML is rewritten into the session on every request, postbacks included.
            Session["MainMenu"] = TI.GetMenus().OuterXml;
        }

        /// <summary>
        /// Найти элемент на странице по id
        /// </summary>
        public static Control FindControl(Control control, string id)
        {
            // This is a depth-first search that returns the first control whose ID matches, the
            // starting control included, and null when none does. Unlike Control.FindControl, it
            // descends through naming containers.
            if (control.ID == id)
                return control;
            if (!control.HasControls())
                return null;
            for (int i = 0; i < control.Controls.Count; i++)
            {
                Control res = FindControl(control.Controls[i], id);
                if (res != null)
                    return res;
            }
            return null;
        }

        public static string FindTextValue(Control control, string id)
        {
            control = FindControl(control, id);
            // A found control that does not implement ITextControl throws InvalidCastException. A
            // missing control yields the empty string.
            if (control != null)
                return ((ITextControl)control).Text;
            return "";
        }

        public string FindTextValue(string id)
        {
            return FindTextValue(this, id);
        }

        public static void SetTextValue(Control control, string id, string value)
        {
            // Unlike FindTextValue, a missing ID is not handled here: the null control makes the
            // Text assignment throw NullReferenceException.
            control = FindControl(control, id);
            ((ITextControl)control).Text = value;
        }

        public void SetTextValue(string id, string value)
        {
            SetTextValue(this, id, value);
        }

        public static void ApplyButtonProp(Control control, string id, EventHandler handler, string text)
        {
            control = FindControl(control, id);
            // A null handler or empty text leaves that part unchanged. The handler is added rather
            // than replaced, so calling this twice attaches it twice.
            if (handler != null)
                ((Button)control).Click += handler;
            if (!string.IsNullOrEmpty(text))
                ((Button)control).Text = text;
        }

        public static void ApplyLabelProp(Control control, string id, string text, string toolTip)
        {
            Label lbl = (Label)FindControl(control, id);
            lbl.Text = text;
            lbl.ToolTip = toolTip;
        }

        public static void ApplyLabelProp(Control control, string id, string text)
        {
            ((Label)FindControl(control, id)).Text = text;
        }

        public static void ApplyVaidatorProp(Control control, string id, string errMess)
        {
            BaseValidator val = (BaseValidator)FindControl(control, id);
            val.ErrorMessage = errMess;
        }

        protected virtual void InitParams()
        {
        }

        protected virtual bool PutMessages()
        {
            // Returns true when the business object holds messages: the data area is hidden and
            // the messages go to the error-area output. This needs business and output to be
            // non-null, and this class sets only output.
            if (business.Messages.Count > 0)
            {
                Control ctrlDataArea = FindControl(this, divDataID);
                if (ctrlDataArea != null)
                {
                    ctrlDataArea.Visible = false;
                }
                output.Messages(business.Messages);
                return true;
            }
            return false;
        }

        protected virtual void DoShowRep()
        {
        }

        protected void ApplyDate12Options(Control control)
        {
            // The control passed in must contain every button, label and validator ID listed here.
            // A missing one throws as soon as its handler, text or message is applied.
            ApplyButtonProp(control, "btnShow", new EventHandler(btnShow_Click), Resources.tiportal.Form_btnShowTitle);
            ApplyButtonProp(control, "btnDateNow", new EventHandler(btnDateNow_Click), Resources.tiportal.Form_btnDateNowTitle);
            ApplyButtonProp(control, "btnDateYest", new EventHandler(btnDateYest_Click), Resources.tiportal.Form_btnDateYestTitle);
            ApplyButtonProp(control, "btnThisMonth", new EventHandler(btnThisMonth_Click), Resources.tiportal.Form_btnThisMonthTitle);
            ApplyButtonProp(control, "btnLastMonth", new EventHandler(btnLastMonth_Click), Resources.tiportal.Form_btnLastMonthTitle);

            ApplyLabelProp(control, "FormFromDate", Resources.tiportal.Form_FromDateShort + ":", "");
            ApplyLabelProp(control, "FormToDate", Resources.tiportal.Form_ToDateShort + ":", Resources.tiportal.Form_ToDateToolTip);

            string err = Resources.tiportal.Form_DateError;
            ApplyVaidatorProp(control, "valFromDate1", err);
            ApplyVaidatorProp(control, "valFromDate2", err);
            ApplyVaidatorProp(control, "valToDate1", err);
            ApplyVaidatorProp(control, "valToDate2", err);
        }

        protected void SetDate1(DateTime d)
        {
            // The short date pattern of the current culture is used, so the time of day is
            // dropped.
            this.SetTextValue(strDate1ID, d.ToString("d"));
        }

        protected void SetDate2(DateTime d)
        {
            this.SetTextValue(strDate2ID, d.ToString("d"));
        }

        protected void btnDateNow_Click(object sender, EventArgs e)
        {
            SetDate1(DateTime.Now);
            // Each preset writes the day after the period as the end date, here tomorrow, and then
            // rebuilds the report through DoShowRep.
            SetDate2(DateTime.Now.AddDays(1));
            DoShowRep();
        }

        protected void btnDateYest_Click(object sender, EventArgs e)
        {
            SetDate1(DateTime.Now.AddDays(-1));
            SetDate2(DateTime.Now);
            DoShowRep();
        }

        protected void btnThisMonth_Click(object sender, EventArgs e)
        {
            // AddDays(1 - Day) steps back to the first of the month: on the 17th it adds -16.
            DateTime d = DateTime.Now.AddDays(1 - DateTime.Now.Day);
            SetDate1(d);
            SetDate2(DateTime.Now.AddDays(1));
            DoShowRep();
        }

        protected void btnLastMonth_Click(object sender, EventArgs e)
        {
            // On the 17th of a month, d2 is the 1st of that month and d1 the 1st of the month
            // before.
            DateTime d2 = DateTime.Now.AddDays(1 - DateTime.Now.Day);
            DateTime d1 = d2.AddMonths(-1);
            SetDate1(d1);
            SetDate2(d2);
            DoShowRep();
        }

        protected void btnShow_Click(object sender, EventArgs e)
        {
            DoShowRep();
        }

        public static void DBFillList(XmlNodeList src, ListItemCollection dest)
        {
            for (int i = 0; i < src.Count; i++)
            {
                // Each node must carry DisplayName and GUID attributes, which become the item text
                // and value. A missing attribute throws NullReferenceException.
                XmlAttributeCollection attr = src[i].Attributes;
                dest.Add(new ListItem(
                    attr.GetNamedItem("DisplayName").Value,
                    attr.GetNamedItem("GUID").Value));
            }
        }

        public void DBFillUserList(ListItemCollection groups, ListItemCollection users)
        {
            // Both lists are cleared first, so a null query result leaves them empty.
            groups.Clear();
            users.Clear();

            // The query selects only top-level entries, those without an OwnerGroup. These are
            // users plus the groups that own at least one entry, sorted by display name.
            XmlDocument xmlDoc = TIDataObjects.SimpleDataset.Query((APIDBType)0, "select GUID, DisplayName, IsGroup from UsersAndGroups t1 where/* IsAccGroup=0 and*/ coalesce(OwnerGroup, '') = '' and (IsGroup=0 or (select count(*) from UsersAndGroups t2 where t1.GUID=t2.OwnerGroup) > 0) order by DisplayName");
            if (xmlDoc == null) return;

            XmlNodeList gRows = xmlDoc.DocumentElement.SelectNodes("*[@IsGroup=1]");
            XmlNodeList uRows = xmlDoc.DocumentElement.SelectNodes("*[@IsGroup=0]");

            // The group list gets an All entry with an empty value when any group exists. It gets
            // an out-of-group entry with the all-zero GUID when any top-level user exists. The
            // user list then gets its own All entry.
            if (gRows.Count != 0) groups.Add(new ListItem(Resources.tiportal.Form_AllText, ""));
            if (uRows.Count != 0) groups.Add(new ListItem(Resources.tiportal.Admin_OutOfGroup, "{00000000-0000-0000-0000-000000000000}"));
            users.Add(new ListItem(Resources.tiportal.Form_AllText, ""));

            DBFillList(gRows, groups);
            DBFillList(uRows, users);
        }

        public void DBFillUserList(string group, ListItemCollection users)
        {
            users.Clear();
            users.Add(new ListItem(Resources.tiportal.Form_AllText, ""));

            // An empty group, or the all-zero GUID used for the out-of-group entry, selects users
            // with no owner group. Any other value is put into the SQL with single quotes doubled,
            // so a'b becomes OwnerGroup='a''b'.
            string where = (String.IsNullOrEmpty(group) || group == "{00000000-0000-0000-0000-000000000000}") ?
                "(coalesce(OwnerGroup, '') = '')" :
                String.Format("(OwnerGroup='{0}')", group.Replace("'", "''"));

            XmlDocument xmlDoc = TIDataObjects.SimpleDataset.Query((APIDBType)0, String.Format("select GUID, DisplayName from UsersAndGroups where/* IsAccGroup=0 and*/ IsGroup=0 and {0} order by DisplayName", where));
            if (xmlDoc == null) return;

            // Every child row is a user here because the query filters on IsGroup=0, so no
            // attribute filter is needed.
            DBFillList(xmlDoc.DocumentElement.ChildNodes, users);
        }

        public static void FillContType(DropDownList list)
        {
            ITrafInspAdmin api = TIIdentity.Current.TIService();
            list.Items.Clear();
            // The All item is added as text only, so its value equals its text instead of being
            // empty as in DBFillUserList.
            list.Items.Add(Resources.tiportal.Form_AllText);
            string xml = (string)api.APIGetListXML((APIListType)8, null, null, (ConfigAttrLevelType)0);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlNode xmlNode = xmlDoc.DocumentElement;

            // Only CGroupItem children become items, with DisplayName as the text and Tag as the
            // value.
            XmlNodeList xmlItems = xmlNode.SelectNodes("CGroupItem");
            if (xmlItems != null && xmlItems.Count > 0)
            {
                foreach (XmlNode xmlItem in xmlItems)
                {
                    string groupName = xmlItem.Attributes.GetNamedItem("DisplayName").Value;
                    string groupID = xmlItem.Attributes.GetNamedItem("Tag").Value;
                    list.Items.Add(new ListItem(groupName, groupID));
                }
            }
        }

        public static void FillContentRatingList(DropDownList list)
        {
            ITrafInspAdmin api = TIIdentity.Current.TIService();
            list.Items.Clear();
            list.Items.Add(Resources.tiportal.Form_AllText);
            // All and Unclassified are added as text only, so their values equal their display
            // text. Category rows follow in name order, with ContentCategoryId as the value.
            list.Items.Add(Resources.tiportal.Rep_Unclassified);
            string xml = api.DBQuery((APIDBType)0, "Select ContentCategoryId, DisplayName from ContentCategory order by DisplayName", 0);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlNode xmlNode = xmlDoc.DocumentElement;

            XmlNodeList xmlItems = xmlNode.SelectNodes("Row");
            if (xmlItems != null && xmlItems.Count > 0)
            {
                foreach (XmlNode xmlItem in xmlItems)
                {
                    string groupName = xmlItem.Attributes.GetNamedItem("DisplayName").Value;
                    string groupID = xmlItem.Attributes.GetNamedItem("ContentCategoryId").Value;
                    list.Items.Add(new ListItem(groupName, groupID));
                }
            }
        }

        /// <summary>
        /// This flag is passed to every Section, GlobalProfile and Profile.ResetToDefault call in
        /// this class, and BaseUserPage returns true.
        /// </summary>
        public virtual bool TIUserPages()
        {
            return false;
        }

        public enum PageProfileState
        {
            Read,
            Write
        }

        /// <summary>
        /// Set in OnPreInit and null before then, which is why PageProfile creates it lazily and
        /// why OnLoad, SaveProfile and ProfileAllReset check it.
        /// </summary>
        Section section;

        /// <summary>
        /// Обеспечить своевременное создание и/или обновление
        /// секции свойств текущей страницы
        /// </summary>
        protected Section PageProfile
        {
            get
            {
                if (section == null)
                    section = new Section(this, TIUserPages());
                return section;
            }
        }

        /// <summary>
        /// Chooses the direction of every ProfileComponent call: Read copies stored values into
        /// controls, and Write copies control values into the section.
        /// </summary>
        protected PageProfileState profileState = PageProfileState.Read;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Built in Init so that output exists before Load and before any event handler calls
            // PutMessages.
            output = new GalleTia.Portal.Infrastructure.WebFormOutput((Panel)FindControl(this, errorAreaID));
        }

        protected override void OnLoad(EventArgs e)
        {
            // Order matters here: stored values are read before base.OnLoad so derived Load
            // handlers see them, and written after it so their changes are kept. Click handlers
            // run after OnLoad, so their changes are saved only if they call SaveProfile.
            Response.CacheControl = "No-Cache";
            // Восстановление всех компонентов страницы
            profileState = PageProfileState.Read;
            // Values are read only on the first request; on postbacks the controls keep their
            // posted values.
            if (!IsPostBack)
                DoProfileComponent();
            base.OnLoad(e);

            // Сохранение всех компонентов страницы
            profileState = PageProfileState.Write;
            if (IsPostBack)
                DoProfileComponent();
            if (section != null && IsPostBack)
                section.Save();
        }

        protected void SaveProfile()
        {
            // Writes the current control values, but the section is saved only on a postback.
            profileState = PageProfileState.Write;
            DoProfileComponent();
            if (section != null && IsPostBack)
                section.Save();
        }

        protected virtual void DoProfileComponent()
        {
        }

        protected void ProfileComponent(TextBox component, string defaultText)
        {
            if (profileState == PageProfileState.Write)
            {
                // Every Write branch calls NoLoad before storing the value under the control's ID.
                // Profiled controls on a page therefore need distinct IDs.
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.Text;
            }
            else
                component.Text = PageProfile.GetComponent(component.ID, defaultText);
        }

        protected void ProfileComponent(DropDownList component, int defaultIndex)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.SelectedIndex;
            }
            else
                component.SelectedIndex = PageProfile.GetComponent(component.ID, defaultIndex);
        }

        protected void ProfileComponent(CheckBox component, bool defaultValue)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.Checked;
            }
            else
                component.Checked = (bool)PageProfile.GetComponent(component.ID, (object)defaultValue);
        }

        protected void ProfileComponent(RadioButtonList component, int defaultIndex)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.SelectedIndex;
            }
            else
                component.SelectedIndex = PageProfile.GetComponent(component.ID, defaultIndex);
        }

        protected void ProfileComponent(ListBox component, int defaultIndex)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.SelectedIndex;
            }
            else
                component.SelectedIndex = PageProfile.GetComponent(component.ID, defaultIndex);
        }

        protected void ProfileComponent(ListBox component)
        {
            // The current items are serialized before the branch, so in Read they serve as the
            // default when nothing is stored.
            string val = SerializableControls.SerialControls.ListBox_Serialize(component);
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = val;
            }
            else
            {
                try
                {
                    SerializableControls.SerialControls.ListBox_DeSerialize(component,PageProfile.GetComponent(component.ID, val));
                }
                catch
                {
                    // A stored value that fails to deserialize leaves the list box empty instead
                    // of failing the page.
                    component.Items.Clear();
                }
            }
        }

        protected void ProfileComponent(HiddenField component, string defaultText)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.Value;
            }
            else
                component.Value = PageProfile.GetComponent(component.ID, defaultText);
        }

        protected void ProfileComponent(AjaxControlToolkit.TabContainer component, int defaultTab)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.ActiveTabIndex;
            }
            else
                component.ActiveTabIndex = PageProfile.GetComponent(component.ID, defaultTab);
        }

        protected void ProfileComponent(HtmlTextArea component, string defaultValue)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.Value;
            }
            else
                component.Value = PageProfile.GetComponent(component.ID, defaultValue);
        }

        protected void ProfileComponent(HtmlInputText component, string defaultValue)
        {
            if (profileState == PageProfileState.Write)
            {
                PageProfile.NoLoad();
                PageProfile[component.ID] = component.Value;
            }
            else
                component.Value = PageProfile.GetComponent(component.ID, defaultValue);
        }

        protected virtual void ProfileReset()
        {
            // Resets only this page's section, then reads it back into the controls so they show
            // the defaults.
            PageProfile.ResetToDefault();
            PageProfile.NoLoad();
            profileState = PageProfileState.Read;
            DoProfileComponent();
        }

        public virtual void ProfileAllReset()
        {
            // Resets the whole profile. The section is reloaded and the controls re-read only if
            // the section has already been created.
            Profile.ResetToDefault(TIUserPages());
            if (section != null)
            {
                section.Reload();
                profileState = PageProfileState.Read;
                DoProfileComponent();
            }
        }

        protected virtual void btnReset_Click(object sender, EventArgs e)
        {
            ProfileReset();
        }

        GlobalProfile globalProfile;
        protected GlobalProfile MainProfile
        {
            get
            {
                if (globalProfile == null)
                    globalProfile = new GlobalProfile(TIUserPages());
                return globalProfile;
            }
        }

        public static string GetGridCaption(GalleTia.Portal.Common.ReportCaption Caption)
        {
            // The second part is shown in smaller, normal-weight text inside a span, and both
            // parts are inserted as given.
            return String.Format("{0}<span style='font-size:11px;font-weight:normal;'>{1}</span>", Caption.FirstPart, Caption.SecondPart);
        }

        protected void TransferToPrintPage(string fileName)
        {
            // Redirect ends the current response, so code after this call does not run.
            Response.Redirect(pathToPrint + fileName);
        }
    }
    public class BaseUserPage : BasePage
    {
        /// <summary>
        /// Pages deriving from BaseUserPage pass true to their profile objects instead of
        /// BasePage's false.
        /// </summary>
        public override bool TIUserPages()
        {
            return true;
        }
    }
}

/*
 * Shared page logic for proxy log reports, run in user or admin mode depending on IsUserRep. A
 * derived page passes its controls to InitControls, which stores them and picks the header labels.
 * FillElements checks rights, sets labels and defaults on first load, and reads a RepDate query
 * value. GetParameters turns the control state into ProxyParams for Proxy.GetData, ShowRep binds
 * the grid, and ProcessHeader and ProcessRow format the grid rows. ProcessRow uses fixed cell
 * positions that match the order of headerAdminLabels.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Resources;
using TrafInsp;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.BLL.Management;
using GalleTia.Portal.Common.Management;

namespace TIPortal
{
    public class ProxyUI: BasePages.BasePage
    {
        private Label lblNoInfo;
        private HtmlGenericControl divCntx;
        private DropDownList ddListContType;
        private DropDownList ddlUserGroup;
        private DropDownList ddlUser;
        private GridView gvRepProxy;
        private TextBox txbHost;
        private Panel _pnl;

        protected bool IsUserRep;
        protected string UserID;
        protected string strMPTitle;
        private DateTime dateStart;
        private DateTime dateEnd;

        /// <summary>
        /// Position i labels grid cell i. ProcessRow relies on this: cell 8 is the logon IP, 10 is
        /// CacheRule, 15 is UserAgent and 21 is Route.
        /// </summary>
        public static string[] headerAdminLabels = new string[] {
            tiportal.Rep_TimeTitle,
            tiportal.AdminAddCash_ClientTitle,
            tiportal.Rep_ProxyMethodTitle,
            tiportal.Rep_ProxyRespStatTitle,
            tiportal.Rep_RxTitle,
            tiportal.Rep_TxTitle,
            tiportal.Rep_CacheReadTitle,
            tiportal.Rep_RequestTitle,
            tiportal.UserDefault_UserIDLogonIPTitle,
            tiportal.Rep_CacheStatus,
            tiportal.Rep_CacheRule,
            tiportal.Form_RepTypeTitle,
            "ContType",
            "CharSet",
            "ContEncoding",
            "UserAgent",
            "Redirect",
            "Filter",
            "Reffered",
            "SpeedLimitRx",
            "SpeedLimitTx",
            "Route",
            "Forward"
        };
        /// <summary>
        /// The null at position 1 stands for the missing client column. It keeps Rx, Tx, CacheRead
        /// and Request at positions 4 to 7, which ProcessRow uses in both modes.
        /// </summary>
        public static string[] headerUserLabels = new string[] {
            tiportal.Rep_TimeTitle,
            null,
            tiportal.Rep_ProxyMethodTitle,
            tiportal.Rep_ProxyRespStatTitle,
            tiportal.Rep_RxTitle,
            tiportal.Rep_TxTitle,
            tiportal.Rep_CacheReadTitle,
            tiportal.Rep_RequestTitle,
        };
        protected string[] headerLabels;

        /// <summary>
        /// Must run before any other member, because they all use the controls and mode stored
        /// here. It also sets the page title through the master page.
        /// </summary>
        protected void InitControls(string strMPTitle, Label lblNoInfo, DropDownList ddListContType, DropDownList ddlUserGroup,
            DropDownList ddlUser, DateTime dateStart, DateTime dateEnd, TextBox txbHost, HtmlGenericControl divCntx, GridView gvRepProxy, bool IsUserRep, Panel pnl)
        {
            this.strMPTitle = strMPTitle;
            this.lblNoInfo = lblNoInfo;
            this.ddListContType = ddListContType;
            this.ddlUserGroup = ddlUserGroup;
            this.ddlUser = ddlUser;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
            this.txbHost = txbHost;
            this.divCntx = divCntx;
            this.gvRepProxy = gvRepProxy;
            this.IsUserRep = IsUserRep;
            this.headerLabels = IsUserRep ? headerUserLabels: headerAdminLabels;
            this._pnl = pnl;
            Master.Page.Title = PageUI.GetCaption(strMPTitle); //must be
        }

        protected void FillElements(BasePages.BasePage basePage)
        {
            // User mode requires user rights and admin mode requires admin rights. Without them
            // the page shows a no-info message, hides its content and skips all setup.
            if (IsUserRep ? !TI.IsUser() : !TI.IsAdmin())
            {
                // not visible for user without user rights (isRep) and for others without admin rights
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;
                return;
            }
            if (!IsPostBack)
            {
                ApplyLabelProp(basePage, "lblParam", tiportal.Form_ParamTitle);
                ApplyLabelProp(basePage, "lblHost", tiportal.Rep_Host + ":", tiportal.Rep_hostToolTip);
                ApplyLabelProp(basePage, "lblType", tiportal.Form_RepTypeTitle + ":");
                ApplyButtonProp(basePage, "btnHostClear", null, tiportal.Rep_btnClearText);

                FillContType(ddListContType);
                InitParams();

                // work with URL
                string reportDateString = Request.QueryString["RepDate"];
                // RepDate sets a one-day range from that date to the next day, and DateTime.Parse
                // throws on a malformed value. User mode shows the report at once; admin mode only
                // stores the GUID query value in UserID.
                if (reportDateString != null)
                {
                    DateTime reportStartDate = DateTime.Parse(reportDateString);
                    dateStart = reportStartDate;
                    DateTime reportEndDate = reportStartDate.AddDays(1);
                    dateEnd = reportEndDate;
                    if (IsUserRep) ShowRep();
                    else UserID = Request.QueryString["GUID"];
                }
            }
        }

        /// <summary>
        /// Restores the default filter state. The group and user lists are reset only in admin
        /// mode, and only when they have items, so SelectedIndex 0 exists.
        /// </summary>
        protected override void InitParams()
        {
            txbHost.Text = null;
            ddListContType.SelectedIndex = 0;
            if (!IsUserRep)
            {
                if (ddlUserGroup.Items.Count > 0) ddlUserGroup.SelectedIndex = 0;
                if (ddlUser.Items.Count > 0) ddlUser.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// On first load, the user list is refilled from the group restored from the profile before
        /// the user selection is restored. If it were refilled later, the stored user selection
        /// would point into the wrong list. An empty group value also adds the unknown-user entry.
        /// </summary>
        protected override void DoProfileComponent()
        {
            ProfileComponent(txbHost, txbHost.Text);
            if (!IsUserRep)
            {
                ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
                if (!IsPostBack)
                {
                    GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue));
                    if (ddlUserGroup.SelectedValue == "") PageUI.AddUnknownUser(ddlUser.Items);
                }
                ProfileComponent(ddlUser, ddlUser.SelectedIndex);
            }
            ProfileComponent(ddListContType, ddListContType.SelectedIndex);
        }

        protected ProxyParams GetParameters()
        {
            ProxyParams p = new ProxyParams(dateStart, dateEnd, this.gvRepProxy);
            p.User = ddlUser.SelectedValue;
            p.Group = ddlUserGroup.SelectedValue;
            // GroupList is built only when no group is chosen, which is the case where
            // Proxy.BuildLogWhere uses it for non-admins.
            if (string.IsNullOrEmpty(p.Group)) p.GroupList = TIPortal.SQLite.GetGuidList(ddlUserGroup.Items);
            p.ContentType = null;
            // Index 0 means all content types and leaves ContentType null, so no content type
            // filter is applied.
            if (ddListContType.SelectedIndex > 0) p.ContentType = ddListContType.SelectedValue;
            p.Filter = this.txbHost.Text.Trim();
            p.IsUserRep = this.IsUserRep;
            return p;
        }

        protected override void btnReset_Click(object sender, EventArgs e)
        {
            InitParams();
            // The panel is hidden after the base reset has run.
            base.btnReset_Click(sender, e);
            this._pnl.Visible = false;
        }

        protected override void DoShowRep()
        {
            // A new report starts on the first page, and the profile is saved before the data is
            // loaded.
            gvRepProxy.PageIndex = 0;
            SaveProfile();
            ShowRep();
        }

        protected virtual void ShowRep()
        {
            // Invalid input hides the grid. Valid input takes the page size from the profile,
            // shows the panel and binds the data.
            Validate();
            if (this.IsValid)
            {
                this.gvRepProxy.PageSize = MainProfile.RowsPerPage;
                this._pnl.Visible = true;
                this.DataBind();
            }
            else gvRepProxy.Visible = false;
        }

        protected void ProcessHeader(GridViewRowEventArgs e)
        {
            PageUI.SetGWHeader(0, e, headerLabels);
        }

        protected void ProcessRow(GridViewRowEventArgs e)
        {
            // The stored time string is parsed and shown as a local short date and time inside
            // nobr, so it does not wrap.
            string timeStr = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            ITrafInspAdmin trafInspAdmin = TIIdentity.Current.TIService();
            DateTime timeDB = DateTime.Parse(timeStr);
            timeDB = timeDB.ToLocalTime();
            string localtoStr = timeDB.ToShortDateString() + " " + timeDB.ToShortTimeString();
            e.Row.Cells[0].Text = String.Format("<nobr>{0}</nobr>", localtoStr);
            // Zero values in the Rx, Tx and CacheRead cells are shown as blank.
            if (e.Row.Cells[4].Text == "0") e.Row.Cells[4].Text = "";
            if (e.Row.Cells[5].Text == "0") e.Row.Cells[5].Text = "";
            if (e.Row.Cells[6].Text == "0") e.Row.Cells[6].Text = "";

            string domain = (string)DataBinder.Eval(e.Row.DataItem, "Host");
            string port = (string)DataBinder.Eval(e.Row.DataItem, "HostPort");
            string uri = (string)DataBinder.Eval(e.Row.DataItem, "RelURI");
            // The link target uses the raw host and full URI with the port. The visible text uses
            // the Unicode form of the host and a shortened URI.
            string link = domain + uri;
            link = PageUI.GetLinkString(link, port);
            string shortUri = uri;
            HyperLink hyperlink = new HyperLink();
            if (uri.Length > 40)
            {
                // A URI longer than 40 characters keeps its first 30 and last 8 characters around
                // "..". Example: 50 characters become 30 + 2 + 8 = 40.
                shortUri = uri.Substring(0, 30) + ".." + uri.Substring(uri.Length - 8);
            }
            string text = trafInspAdmin.IDNToUnicode(domain) + shortUri;
            text = PageUI.GetLinkString(text, port);
            // The text is HTML-encoded before it is shown; the tooltip gets the same text
            // unencoded.
            hyperlink.Text = HttpUtility.HtmlEncode(text);
            hyperlink.ToolTip = text;
            hyperlink.NavigateUrl= link;
            hyperlink.Target = "_blank";
            e.Row.Cells[7].Controls.Add(hyperlink);
            if (!IsUserRep)
            {
                // In admin mode, cell 8 holds an integer IP, which Int32.Parse reads before it is
                // turned into an IP string with an info button. CacheRule, UserAgent and Route are
                // passed to SetShrinkText with a limit of 15.
                e.Row.Cells[8].Text = PageUI.GetIPInfoButton(TIPortal.SQLite.GetIpStringFromInt(Int32.Parse(e.Row.Cells[8].Text)));
                PageUI.SetShrinkText(e.Row.Cells[10], (string)DataBinder.Eval(e.Row.DataItem, "CacheRule"), 15);
                PageUI.SetShrinkText(e.Row.Cells[15], (string)DataBinder.Eval(e.Row.DataItem, "UserAgent"), 15);
                PageUI.SetShrinkText(e.Row.Cells[21], (string)DataBinder.Eval(e.Row.DataItem, "Route"), 15);
            }
        }
    }
}

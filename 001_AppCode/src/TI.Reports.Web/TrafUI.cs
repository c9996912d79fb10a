/*
 * Base page for traffic report forms. A derived page hands in its controls through InitControls,
 * then calls FillElements, which builds the TrafParamUI helper that manages the client, group and
 * counter list boxes and, on the first request, sets captions, drop-downs and the tariff list.
 * OnLoad shows a no-info label to non-admins; otherwise it runs base loading on the first request
 * and, on postbacks, restores the list boxes from a hidden field. SetParameters copies the user's
 * choices into a report data object. Derived pages override ShowRep and
 * GetMaxColumn/GetMaxColumn2, and the navigation handlers move the pager and then call ShowRep.
 */
using System;
using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Drawing;


/// <summary>
/// Key of this class is the interaction between clients/groups/counters and 
/// charts parameters
/// </summary>
namespace TIPortal
{
    public class TrafUI : BasePages.BasePage
    {
        protected ListItemCollection licExtInfo;
        protected ListItemCollection licExtCtrl;
        protected string unit;
        protected ulong maxRx;
        protected int objectPerPage;
        protected int maxCount;
        protected double maxValue;
        protected double maxFloorValue;

        protected TrafParamUI paramUI;

        private TrafInsp.ITrafInspAdmin _serv = TrafInsp.TIIdentity.Current.TIService();
        protected const string cInterval = "Interval";
        protected const string homeFolder = "Traffic/";
        protected string masterPageTitle;

        private Label lblNoInfo;
        private HtmlGenericControl divCntx;
        private HtmlGenericControl divData;
        private AjaxControlToolkit.TabContainer Tabs;
        private DropDownList ddlUserGroup, ddlExtGroup;
        private DropDownList ddlTariff;

        private string dateStart;
        private string dateEnd;
        private string userGUID;

        private CheckBox cbRx, cbTx, cbCache, cbRxMail, cbAccrued;
        private HiddenField hfLsts;
        private ListBox lbSelectedCounters, lbExistClients, lbExistGroups, lbExistCounters;
        /// <summary>
        /// columnNames, columnLabels and dataColors are parallel arrays. Index 0 is Rx, 1 is Tx, 2
        /// is cache, 3 is received mail and 4 is accrued billing, the same order as the checkbox
        /// arrays in GetMax and GetMax2.
        /// </summary>
        protected string[] columnNames = { "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "BillTraffic" };
        protected string[] columnLabels = { Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle,
                Resources.tiportal.Rep_CacheReadTitle, Resources.tiportal.Rep_SMTPTitle, Resources.tiportal.UserDefault_PriceTimeTab3};
        protected Color[] dataColors = { Color.Red, Color.Blue, Color.Green, Color.Magenta, Color.Brown };
        protected ulong factor = 1;
        protected NavBarG nvBarG = new NavBarG();

        private GridView gvRep;

        private WebControl[] _controls;

        /// <summary>
        /// Stores the page's controls in fields that FillElements, OnLoad and the handlers below
        /// read, so it must run before any of them. It also sets the browser title from the given
        /// caption.
        /// </summary>
        protected void InitControls(string masterPageTitle, Label lblNoInfo, AjaxControlToolkit.TabContainer Tabs,
            DropDownList ddlUserGroup, DropDownList ddlExtGroup, DropDownList ddlTariff, string userGUID,
            string dateStart, string dateEnd, HiddenField hfLsts, CheckBox cbRx, CheckBox cbTx,
            CheckBox cbCache, CheckBox cbRxMail, CheckBox cbAccrued, ListBox lbSelectedCounters,
            ListBox lbExistClients, ListBox lbExistGroups, ListBox lbExistCounters,
            HtmlGenericControl divCntx, HtmlGenericControl divData, WebControl[] controls, GridView gvRep)
        {
            this.masterPageTitle = masterPageTitle;
            this.lblNoInfo = lblNoInfo;
            this.Tabs = Tabs;
            this.ddlUserGroup = ddlUserGroup;
            this.ddlExtGroup = ddlExtGroup;
            this.ddlTariff = ddlTariff;
            this.userGUID = userGUID;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
            this.hfLsts = hfLsts;
            this.lbSelectedCounters = lbSelectedCounters;
            this.lbExistClients = lbExistClients;
            this.lbExistGroups = lbExistGroups;
            this.lbExistCounters = lbExistCounters;
            this.cbRx = cbRx;
            this.cbTx = cbTx;
            this.cbCache = cbCache;
            this.cbRxMail = cbRxMail;
            this.cbAccrued = cbAccrued;
            this.divData = divData;
            this.divCntx = divCntx;
            this._controls = controls;
            this.gvRep = gvRep;

            Master.Page.Title = PageUI.GetCaption(masterPageTitle);
        }

        /// <summary>
        /// Rebuilds paramUI on every request, postbacks included, because FillListBoxes and the
        /// event handlers use it.
        /// </summary>
        protected void FillElements(TrafParamUI.TypeRep typeRep)
        {
            string sCmd = "OnClick", sCode = "SetLsts();";

            licExtInfo = CommonUtil.CopyItemsWithOutAll(licExtInfo, GroupUI.GetExtCountList(TrafInsp.APIListType.ListExtCounters));
            licExtCtrl = CommonUtil.CopyItemsWithOutAll(licExtCtrl, GroupUI.GetExtCountList(TrafInsp.APIListType.ListCounters));             

            paramUI = new TrafParamUI(typeRep, lbSelectedCounters, lbExistClients, lbExistGroups, lbExistCounters,
                ddlUserGroup, ddlExtGroup, licExtInfo, licExtCtrl);

            // Null entries are skipped, so a derived page may leave empty slots in the array.
            // Every other control gets a client-side onclick that calls SetLsts().
            foreach (WebControl i in _controls)
            {
                if (i != null)
                {
                    i.Attributes.Add(sCmd, sCode);
                }
            }

            // This setup runs only on the first request; on postbacks the controls keep what was
            // set here.
            if (!IsPostBack)
            {
                ApplyLabelProp(this, "lblParam", Resources.tiportal.Form_ParamTitle, null);
                ApplyLabelProp(this, "lblSelectedCounters", Resources.tiportal.Form_RepCounters + ":", null);

                Tabs.Tabs[0].HeaderText = Resources.tiportal.Form_ClientsText;
                Tabs.Tabs[1].HeaderText = Resources.tiportal.Form_GroupsText;
                Tabs.Tabs[2].HeaderText = Resources.tiportal.Form_CountersText;

                ApplyButtonProp(this, "btnUp", null, Resources.tiportal.Form_UpText);
                ApplyButtonProp(this, "btnDown", null, Resources.tiportal.Form_DownText);

                GroupUI.FillGroupList(ddlUserGroup);

                // When there are no user groups, the data area is hidden and an error is shown.
                if (ddlUserGroup.Items.Count == 0)
                {
                    divData.Visible = false;
                    output.Error(Resources.tiportal.Form_ErrorNoUsers);
                }

                // The "1" item is always added. "All" ("0") at the top and "2" at the end are
                // added only when extended info counters exist, so the values are either 0, 1, 2
                // or just 1.
                ddlExtGroup.Items.Add(new ListItem(Resources.tiportal.Form_ExtCtrlsCntrs, "1"));

                if (licExtInfo.Count > 0)
                {
                    ddlExtGroup.Items.Insert(0, new ListItem(Resources.tiportal.Form_AllText, "0"));
                    ddlExtGroup.Items.Add(new ListItem(Resources.tiportal.Form_ExtInfoCntrs, "2"));
                }

                ((Panel)FindControl(this, "pnlCTr")).GroupingText = Resources.tiportal.Form_AddToRep + ":";
                cbRx.Text = " " + columnLabels[0];
                cbTx.Text = " " + columnLabels[1];
                cbCache.Text = " " + columnLabels[2];
                cbRxMail.Text = " " + columnLabels[3];
                // cbAccrued is optional; a page without the accrued column passes null.
                if (cbAccrued != null) cbAccrued.Text = " " + columnLabels[4];

                ApplyButtonProp(this, "btnDef", null, Resources.tiportal.Rep_ResetText);

                ClientUI.FillTariffList(ddlTariff, userGUID);

                // Only full administrators can use the counters tab (index 2).
                if (TrafInsp.TIIdentity.Current.PermLevel != TrafInsp.APIPermLevel.AdminFull)
                    Tabs.Tabs[2].Enabled = false;
            }
        }

        /// <summary>
        /// Non-admins get the no-info label and a hidden context block. The method returns without
        /// calling base.OnLoad, so base loading never runs for them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!TI.IsAdmin())
            {
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;
                return;
            }

            // On postbacks base.OnLoad is skipped, and the list boxes are rebuilt from the hidden
            // field instead.
            if(!IsPostBack)
                base.OnLoad(e);
            else
                FillListBoxes();
        }

        /// <summary>
        /// A hidden-field value of "0" means the default lists. Any other value is handed to
        /// paramUI to rebuild the lists from it.
        /// </summary>
        public void FillListBoxes()
        {
            if (this.hfLsts.Value != "0")
                paramUI.FillListBoxes(this.hfLsts.Value);
            else
                paramUI.FillLBDefault();
        }

        /// <summary>
        /// The user, group and counter lists are filled after the drop-downs are profiled and
        /// before the list boxes' selected indexes are, so those lists hold their items when the
        /// indexes are handled.
        /// </summary>
        protected override void DoProfileComponent()
        {
            ProfileComponent(lbSelectedCounters);
            ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
            ProfileComponent(ddlExtGroup, ddlExtGroup.SelectedIndex);

            if (!IsPostBack)
            {
                paramUI.FillUsersList();
                paramUI.FillGroupsList();
                paramUI.FillExtCntsList();
            }

            ProfileComponent(Tabs, Tabs.ActiveTabIndex);
            ProfileComponent(lbExistClients, lbExistClients.SelectedIndex);
            ProfileComponent(lbExistGroups, lbExistGroups.SelectedIndex);
            ProfileComponent(lbExistCounters, lbExistCounters.SelectedIndex);

            ProfileComponent(cbRx, cbRx.Checked);
            ProfileComponent(cbTx, cbTx.Checked);
            ProfileComponent(cbCache, cbCache.Checked);
            ProfileComponent(cbRxMail, cbRxMail.Checked);
            if(cbAccrued != null) ProfileComponent(cbAccrued, cbAccrued.Checked);

            // tariff plan
            ProfileComponent(ddlTariff, ddlTariff.SelectedIndex);
        }

        /// <summary>
        /// If page validation fails, the method returns and od is left unchanged.
        /// </summary>
        protected virtual void SetParameters(TIDataObjects.BaseTrafData od)
        {
            // validate
            this.Page.Validate();
            if (!this.Page.IsValid) return;

            od._IsAdminRep = true;
            od._Serv = _serv;
            od.SetParameters(this.lblNoInfo, this.gvRep, dateStart, dateEnd);

            od._licTypesLst = paramUI.GetTypesList(lbSelectedCounters.Items);
            od._licSelectedCounters = CommonUtil.CopyItems(od._licSelectedCounters, lbSelectedCounters.Items);

            // tariff
            if (ddlTariff.SelectedIndex > 0)
            {
                od.tariffGUID = ddlTariff.SelectedValue;
            }
        }

        #region Events
        /// <summary>
        /// Showing the report from the base page goes through btnStart_Click with null sender and
        /// arguments.
        /// </summary>
        protected override void DoShowRep() { btnStart_Click(null, null); }
        protected virtual void ShowRep() { }

        /// <summary>
        /// Hides the current results, switches the profile to write mode, records this drop-down's
        /// selection and saves the profile at once, so the choice persists before the lists are
        /// refilled.
        /// </summary>
        private void SaveComponent(DropDownList ddList)
        {
            divData.Visible = false;

            profileState = PageProfileState.Write;
            ProfileComponent(ddList, ddList.SelectedIndex);
            PageProfile.Save();
        }

        /// <summary>
        /// A new user group reloads the client list and switches to the clients tab.
        /// </summary>
        protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveComponent(ddlUserGroup);

            paramUI.FillUsersList();

            Tabs.ActiveTabIndex = 0;
        }

        /// <summary>
        /// A new counter group reloads the counter list and switches to the counters tab.
        /// </summary>
        protected void ddlExtGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveComponent(ddlExtGroup);

            paramUI.FillExtCntsList();

            Tabs.ActiveTabIndex = 2;
        }
        #endregion

        #region Prepare information

        protected virtual string SetCaption()
        {
            return SetCaption(Resources.tiportal.Rep_TrafRepTitle);
        }
        protected virtual string SetCaption(string Title)
        {
            string resStr = PageUI.GetPeriod(Title, dateStart, dateEnd);
            return resStr;
        }

        /// <summary>
        /// The default returns 0; derived pages override it to report a column's maximum over rows
        /// iStart to iEnd.
        /// </summary>
        protected virtual ulong GetMaxColumn2(string strRow, int iStart, int iEnd) { return 0; }
        /// <summary>
        /// Takes the largest maximum over the checked columns. The accrued column is ignored in
        /// speed reports. If Rx (max 500) and Tx (max 1200) are checked, the result is 1200. With
        /// nothing checked, or all maxima 0, it returns 1, so the result is never zero. maxRx is
        /// left holding the last checked column's maximum.
        /// </summary>
        protected ulong GetMax2(int iStart, int iEnd)
        {
            ulong ul = 0;
            int i;

            CheckBox[] checkboxes = new CheckBox[] { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            if (paramUI.typeRep == TrafParamUI.TypeRep.tr_speed) checkboxes[4] = null;
            for (i = 0; i < checkboxes.Length; i++)
            {
                if (checkboxes[i] != null)
                    if (checkboxes[i].Checked)
                    {
                        maxRx = GetMaxColumn2(columnNames[i], iStart, iEnd);
                        if (maxRx > ul) ul = maxRx;
                    }
            }
            if (ul == 0) ul = 1;
            return ul;
        }

        protected virtual ulong GetMaxColumn(string strRow, int iStart, int iEnd) { return 0; }
        /// <summary>
        /// Same as GetMax2, but it asks GetMaxColumn for each checked column.
        /// </summary>
        protected ulong GetMax(int iStart, int iEnd)
        {
            ulong ul = 0;
            int i;

            CheckBox[] checkboxes = new CheckBox[] { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            if (paramUI.typeRep == TrafParamUI.TypeRep.tr_speed) checkboxes[4] = null;
            for (i = 0; i < checkboxes.Length; i++)
            {
                if (checkboxes[i] != null)
                    if (checkboxes[i].Checked)
                    {
                        maxRx = GetMaxColumn(columnNames[i], iStart, iEnd);
                        if (maxRx > ul) ul = maxRx;
                    }
            }
            if (ul == 0) ul = 1;
            return ul;
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Each pager handler moves nvBarG first and then redraws through ShowRep, so the report is
        /// built for the new page.
        /// </summary>
        protected void ddlCurrPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            nvBarG.ddlCurrPage_SelectedIndexChanged(sender, e);
            ShowRep();
        }

        /// <summary>
        /// Speed reports keep the navigation bar as it is; every other report type starts it over.
        /// Derived pages can override this to build the report.
        /// </summary>
        protected virtual void btnStart_Click(object sender, EventArgs e)
        {
            if (paramUI.typeRep != TrafParamUI.TypeRep.tr_speed)
                nvBarG.InitNavBarG();
        }

        protected void btnPrev_Click(object sender, EventArgs e)
        {
            nvBarG.btnPrev_Click(sender, e);
            ShowRep();
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            nvBarG.btnNext_Click(sender, e);
            ShowRep();
        }

        protected void btnEnd_Click(object sender, EventArgs e)
        {
            nvBarG.btnEnd_Click(sender, e);
            ShowRep();
        }
        #endregion

        #region Reset
        /// <summary>
        /// Resets every choice to its default: first drop-down entries, default lists, clients tab
        /// and the four traffic columns checked. It also clears accrued unless the report is a
        /// speed report, then saves the profile and hides old results.
        /// </summary>
        protected virtual void btnDef_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the group list is empty, so the list is left alone in that
            // case.
            if(ddlUserGroup.SelectedIndex != -1)
                ddlUserGroup.SelectedIndex = 0;
            ddlExtGroup.SelectedIndex = 0;
            ddlTariff.SelectedIndex = 0;

            paramUI.FillLBDefault();

            Tabs.ActiveTabIndex = 0;
            cbRx.Checked = cbTx.Checked = cbCache.Checked = cbRxMail.Checked = true;
            if (paramUI.typeRep != TrafParamUI.TypeRep.tr_speed)
                cbAccrued.Checked = false;
            SaveProfile();

            divData.Visible = false;
        }
        #endregion
    }
}

/*<FILESTART name="TrafInspPortal/Admin/CurrStat.aspx.cs">*/
namespace ASP {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using TIPortal;
    using GalleTia.Portal.UI.Controls;
    using TIFormattedDataObjects;
    using TrafInsp;

    /// <summary>
    /// Builds an administrator's current-status report. The base class calls the overrides here to
    /// fill labels, restore or reset control values and build the data object. The report-type
    /// dropdown sets two things: the list type sent to the data object and the contents of the
    /// second dropdown, so FillDdList2 runs whenever the type changes or is reset. CreateDataObject
    /// calls SetParameters first so that ObjID and altType match the current selections. ShowRep
    /// then shows or hides optional grid columns from the two checkboxes and binds the grid.
    /// </summary>
    public class Admin_CurrStat : CurrStatUI, System.Web.SessionState.IRequiresSessionState {
        /// <summary>
        /// Set only in SetParameters from the report-type index, so it holds its default until
        /// CreateDataObject has run SetParameters.
        /// </summary>
        TrafInsp.APIListType altType;
        protected Label lblNoInfo;
        protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
        protected ImageButton imgParam;
        protected Label lblParam;
        protected Panel pnlParamHeader;
        protected Label lblTypeRepTitle;
        protected DropDownList ddListTypeRep;
        protected Label lblList2Title;
        protected DropDownList ddList2;
        protected Panel Panel1;
        protected CheckBox cbPackets;
        protected CheckBox cbExtInfo;
        protected Panel Panel4;
        protected DropDownList ddlUnit;
        protected Panel Panel3;
        protected Button btBuildReport;
        protected Button btnReset;
        protected Panel pnlParam;
        protected AjaxControlToolkit.CollapsiblePanelExtender cpePanel;
        protected HtmlGenericControl divCntx;
        protected ObjectDataSource dsRepNetStat;
        protected ReportingControl2 ReportingControl1;
        protected GridView gvRepNetStat;
        protected Panel pCurrNetStat;
        protected override void OnInit(EventArgs e) {
            // Gives the base class the menu caption plus the controls it manages: the no-info
            // label, the unit list, the context div and the report grid.
            base.InitControls(Resources.tiportal.MasterMenu_AdminCurrStat, lblNoInfo, ddlUnit, divCntx, gvRepNetStat);
        }
        
        protected override void FillElements(EventArgs e) {
            // These labels are set on the first request only, because view state carries them
            // across postbacks.
            if (!IsPostBack) {
                lblTypeRepTitle.Text = Resources.tiportal.Form_RepTypeTitle + ":";
                lblList2Title.Text = Resources.tiportal.Rep_ObjectText + ":";
                // Users below permission level apLevel2 cannot change the report type and keep
                // whichever index is selected.
                if (TIIdentity.Current.PermLevel != TrafInsp.APIPermLevel.apLevel2) {
                    ddListTypeRep.Enabled = false;
                }
            }
        }
        protected override void InitParams() {
            // Read before the reset. Types 0 and 3 fill ddList2 with users, while 1 and 2 use
            // extended-count lists. So only a switch from 1 or 2 back to 0 needs a refill. For
            // example, index 2 gives true, so after the reset to 0 the list is refilled with
            // users.
            bool blndFillList = ddListTypeRep.SelectedIndex != 0 && ddListTypeRep.SelectedIndex != 3;
            ddListTypeRep.SelectedIndex = 0;
            if (blndFillList) {
                FillDdList2();
            }
            // Index 0 means no object filter; SetParameters turns it into a null ObjID.
            ddList2.SelectedIndex = 0;
            cbPackets.Checked = false;
            cbExtInfo.Checked = false;
            base.InitParams();
        }
        protected override void btnReset_Click(object sender, EventArgs e) {
            base.btnReset_Click(sender, e);
            // Hidden after the base reset so the previous report does not stay on screen with the
            // reset parameters.
            pCurrNetStat.Visible = false;
        }
        protected override void DoProfileComponent() {
            // Order matters here. The report type is handled first and the second list is filled
            // for that type before ddList2 is profiled, so its index refers to items that match
            // the type.
            base.ProfileComponent(ddListTypeRep, ddListTypeRep.SelectedIndex);
            if (!IsPostBack) {
                FillDdList2();
            }
            base.ProfileComponent(ddList2, ddList2.SelectedIndex);
            base.ProfileComponent(ddlUnit, ddlUnit.SelectedIndex);
            base.ProfileComponent(cbExtInfo, cbExtInfo.Checked);
            base.ProfileComponent(cbPackets, cbPackets.Checked);
            base.DoProfileComponent();
        }
        
        private void SetParameters() {
            // Dropdown positions map to API list types, so the item order in the markup must
            // match. An index outside 0 to 3 leaves altType unchanged.
            switch (ddListTypeRep.SelectedIndex) {
                case 0:
                    altType = APIListType.altUserList;
                    break;
                case 1:
                    altType = APIListType.altZoneRoutesUsersExt;
                    break;
                case 2:
                    altType = APIListType.altMapRegUsersExt;
                    break;
                case 3:
                    altType = APIListType.altSensors;
                    break;
            }
            // The first entry stands for all objects, so no ID is sent.
            if (ddList2.SelectedIndex == 0) {
                ObjID = null;
            } else {
                ObjID = ddList2.SelectedValue;
            }
        }
        
        protected override CurrStatFormattedData CreateDataObject() {
            SetParameters();
            // The unit, packets and report-type controls are passed as controls, not as values, so
            // the data object reads their state itself.
            return new CurrStatFormattedData(ObjID, altType, ddlUnit, cbPackets, ddListTypeRep, TIUserPages());
        }
        
        protected override void ShowRep() {
            // Column positions are fixed: 5 and 7 follow the packets option, and 10 and 12 to 14
            // follow extended info. Reordering the grid columns in markup shifts which columns
            // these lines toggle.
            gvRepNetStat.Columns[5].Visible = cbPackets.Checked;
            gvRepNetStat.Columns[7].Visible = cbPackets.Checked;
            gvRepNetStat.Columns[10].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[12].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[13].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[14].Visible = cbExtInfo.Checked;
            // Binding comes after the visibility changes so the grid renders with the chosen
            // column set.
            DataBind();
            ReportingControl1.GridCaption.Text = PageUI.GetLogCaption(Resources.tiportal.MasterMenu_UserCurrStat + ", " + strUnit, false);
            pCurrNetStat.Visible = true;
        }
        protected void SetUsers() {
            // Fills ddList2 with the full user list from GroupUI, then adds an unknown-user entry.
            GroupUI.FillddList(ddList2, GroupUI.GetUserList("", false));
            PageUI.AddUnknownUser(ddList2.Items);
        }
        protected void SetExtCount(APIListType ExtCountType) {
            // Copies the extended-count items for the given type into ddList2. Nothing is cleared
            // here, so callers clear first when replacing the list.
            CommonUtil.CopyItems(ddList2.Items, GroupUI.GetExtCountList(ExtCountType));
        }
        protected void FillDdList2() {
            // Types 0 and 3 both list users. Any other index above 2 leaves the list untouched.
            if (ddListTypeRep.SelectedIndex ==0 || ddListTypeRep.SelectedIndex == 3) {
                SetUsers();
            }
            else if (ddListTypeRep.SelectedIndex == 1) {
                SetExtCount(APIListType.altZoneRoutesUsersExt);
            }
            else if (ddListTypeRep.SelectedIndex == 2) {
                SetExtCount(APIListType.altMapRegUsersExt);
            }
        }
        protected void ddlTypeRep_Index_Changed(object sender, EventArgs e) {
            // Cleared first because SetExtCount only appends. Then the list is refilled, the old
            // result is hidden and the report is rebuilt through DoShowRep.
            ddList2.Items.Clear();
            FillDdList2();
            pCurrNetStat.Visible = false;
            DoShowRep();
        }
        protected new System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(Context.Profile));
            }
        }
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
    }
}
/*<FILEEND name="TrafInspPortal/Admin/CurrStat.aspx.cs">*/

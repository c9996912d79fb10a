/*
 * Shared logic for billing report pages, in a user mode and an admin mode. A page first calls
 * InitControls to hand over its controls, date range and mode, since every other member reads
 * those fields; FillElements then checks access and fills the event filter on first load.
 * GetParameters turns the selections into BillingParams for the data query. When the grid binds,
 * ProcessHeader and ProcessRow build icons and labels; GetEventType picks a main event from the
 * row's bit flags and AssignAllEvents lists it first, then every other set bit. IsUserRep switches
 * the access check, profile handling, one column title and which admin notes show.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using GalleTia.Portal.Common.Parameters;
using TrafInsp;
using BasePages;

namespace TIPortal {

    public class BillUI : BasePage {
        private Label lblNoInfo;
        private HtmlGenericControl divCntx;
        private DropDownList ddlUserGroup;
        private DropDownList ddlUser;
        private DropDownList ddlFlags;
        protected string strMPTitle;
        private GridView gvRepBilling;
        private Panel pBillingRep;
        private HiddenField hfShowObject;
        /// <summary>
        /// True for a user's own report, false for the admin report; set only in InitControls and
        /// read by most methods below.
        /// </summary>
        private bool IsUserRep;

        private DateTime dateStart;
        private DateTime dateEnd;

        /// <summary>
        /// Header captions for the grid; built in InitControls and read only by ProcessHeader.
        /// </summary>
        protected string[] strHeaderArr;

        /// <summary>
        /// Copies the page's controls and date range into fields, then sets the page title from
        /// strMPTitle and the grid page size from MainProfile.RowsPerPage.
        /// </summary>
        protected void InitControls(string strMPTitle, Label lblNoInfo, DropDownList ddlFlags, DropDownList ddlUserGroup, DropDownList ddlUser, DateTime dateStart, DateTime dateEnd, GridView gvRepBilling, Panel pBillingRep, HiddenField hfShowObject, HtmlGenericControl divCntx, bool IsUserRep) {
            this.strMPTitle = strMPTitle;
            this.lblNoInfo = lblNoInfo;
            this.ddlFlags = ddlFlags;
            this.ddlUserGroup = ddlUserGroup;
            this.ddlUser = ddlUser;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
            this.gvRepBilling = gvRepBilling;
            this.pBillingRep = pBillingRep;
            this.hfShowObject = hfShowObject;
            this.divCntx = divCntx;
            this.IsUserRep = IsUserRep;

            Master.Page.Title = PageUI.GetCaption(strMPTitle);
            gvRepBilling.PageSize = MainProfile.RowsPerPage;
            
            // In the user report the eighth caption is Rep_Comment instead of the user title, so
            // that report carries two comment captions.
            this.strHeaderArr = new string[] { 
                Resources.tiportal.Rep_TimeTitle,
                Resources.tiportal.Rep_ClientText,
                Resources.tiportal.Rep_Event,
                Resources.tiportal.Rep_Balance,
                Resources.tiportal.Rep_Pay,
                Resources.tiportal.Rep_TrafCost,
                Resources.tiportal.Rep_TimeCost,
                IsUserRep ? Resources.tiportal.Rep_Comment : Resources.tiportal.Form_UserTitle,
                Resources.tiportal.Rep_Comment,
            };
        }

        protected void FillElements(BasePage basePage) {
            // A user report needs TI.IsUser and an admin report TI.IsAdmin; failing that, the
            // no-info label shows, the content div hides and nothing else is filled.
            if (IsUserRep ? !TI.IsUser() : !TI.IsAdmin()) {
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;

                return;
            }

            // Filter items are added only on first load, so a postback does not append a second
            // copy of them.
            if (IsPostBack)
                return;

            ApplyLabelProp(basePage, "lblParam", Resources.tiportal.Form_ParamTitle, null);
            ApplyLabelProp(basePage, "lblFlags", Resources.tiportal.MasterMenu_AdminEvents + ":", null);

            // Item values are event bit flags as text: 0 stands for all, then 1, 2, 8, 16, 32, 64,
            // 128, 256, 512 and 1024; 4 has no entry.
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Form_AllText, 0.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo1, 1.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo2, 2.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo4, 8.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Form_ActiveText, 16.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo6, 32.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo7, 64.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo8, 128.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo9, 256.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo11, 512.ToString()));
            ddlFlags.Items.Add(
                new ListItem(Resources.tiportal.Rep_EventTypeInfo10, 1024.ToString()));

            this.InitParams();
        }

        /// <summary>
        /// Selects index 0, the all entry, which GetParameters turns into a null Flags value.
        /// </summary>
        protected override void InitParams() {
            ddlFlags.SelectedIndex = 0;
        }

        /// <summary>
        /// The filter is reset before the base reset runs, and the report panel is hidden
        /// afterwards so no stale grid stays visible.
        /// </summary>
        protected override void btnReset_Click(object sender, EventArgs e) {
            InitParams();

            base.btnReset_Click(sender, e);

            pBillingRep.Visible = false;
        }

        /// <summary>
        /// Admin mode passes group, user and the hidden show-object value to ProfileComponent; both
        /// modes pass the filter index.
        /// </summary>
        protected override void DoProfileComponent() {
            if (!IsUserRep) {
                this.ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
                // On first load the user list is filled for the selected group before its index is
                // passed on, so the index refers to a filled list.
                if (!IsPostBack && ddlUserGroup.Items.Count > 0)
                    GroupUI.FillUserList(ddlUser, ddlUserGroup.SelectedValue);
                this.ProfileComponent(ddlUser, ddlUser.SelectedIndex);
                this.ProfileComponent(hfShowObject, hfShowObject.Value);                
            }
            this.ProfileComponent(this.ddlFlags, this.ddlFlags.SelectedIndex);
        }

        protected GalleTia.Portal.Common.Parameters.BillingParams GetParameters() {
            BillingParams pars = new BillingParams(this.dateStart, 
                    this.dateEnd, this.gvRepBilling);

            pars.User = this.ddlUser.SelectedValue;
            pars.Group = this.ddlUserGroup.SelectedValue;

            // With no group selected, GroupList receives the GUID list SQLite.GetGuidList builds
            // from every item in the group dropdown.
            if (string.IsNullOrEmpty(pars.Group))
                pars.GroupList = 
                    SQLite.GetGuidList(ddlUserGroup.Items);

            // Index 0 is the all entry and leaves Flags null; any other choice sends its bit value
            // as text, e.g. "32".
            pars.Flags = null;
            if (this.ddlFlags.SelectedIndex > 0)
                pars.Flags = this.ddlFlags.SelectedValue;

            pars.IsUserRep = IsUserRep;

            return pars;
        }

        /// <summary>
        /// Only the user report saves its profile before showing; the admin path goes straight to
        /// ShowRep.
        /// </summary>
        protected override void DoShowRep() {
            if (this.IsUserRep)
                this.SaveProfile();

            ShowRep();
        }

        /// <summary>
        /// On valid input the grid returns to page 0 and the panel shows before DataBind, so a new
        /// query always opens on its first page; on invalid input the panel is hidden.
        /// </summary>
        protected virtual void ShowRep() {
            Validate();

            if (Page.IsValid) {
                this.gvRepBilling.PageIndex = 0;
                this.pBillingRep.Visible = true;

                DataBind();
            }
            else
                this.pBillingRep.Visible = false;
        }

        /// <summary>
        /// The first two header cells get the event and user icons; PageUI.SetGWHeader is given 2
        /// and strHeaderArr for the remaining captions.
        /// </summary>
        protected void ProcessHeader(GridViewRowEventArgs e) {
            System.Web.UI.WebControls.Image imgEvent = new System.Web.UI.WebControls.Image();
            imgEvent.ImageUrl = "~/Images/event.gif";
            e.Row.Cells[0].Controls.Add(imgEvent);

            System.Web.UI.WebControls.Image imgUser = new System.Web.UI.WebControls.Image();
            imgUser.ImageUrl = "~/Images/user.gif";
            e.Row.Cells[1].Controls.Add(imgUser);

            PageUI.SetGWHeader(2, e, this.strHeaderArr);
        }

        /// <summary>
        /// Builds a colored label for one event bit. A type with no case, such as 256, returns a
        /// label with empty text; a bill-state event whose BillState cannot be parsed returns null
        /// instead of a label.
        /// </summary>
        protected Label GetLabelledEvent(
                GridViewRowEventArgs e, int iEventType, 
                int BlockReason, string strUserCurr) {
            
            Label LabEvent = new Label();

            switch (iEventType) {
                case 1: //TPBillingEvents.bcLogOff
                    LabEvent.ForeColor = Color.Red;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo1;
                break;
                case 2: //TPBillingEvents.bcLogOn
                    LabEvent.ForeColor = Color.Green;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo2;
                break;
                case 4: //TPBillingEvents.bcBillState
                    try {
                        // BillState arrives as a string; null or non-numeric text throws, and the
                        // catch below turns that into a null result.
                        int iBillState = int.Parse(
                            DataBinder.Eval(e.Row.DataItem, "BillState") as string);

                        switch (iBillState) {
                        case 0: //TPBillingState.bsDisabled
                            LabEvent.ForeColor = Color.Red;
                            LabEvent.Text = Resources.tiportal.Rep_BillStateInfo0;
                            break;
                        case 1: //TPBillingState.bsPaused
                            LabEvent.ForeColor = Color.Red;
                            LabEvent.Text = Resources.tiportal.Rep_BillStateInfo1;
                            break;
                        case 2: //TPBillingState.bsEnabled
                            LabEvent.ForeColor = Color.Green;
                            LabEvent.Text = Resources.tiportal.Rep_BillStateInfo2;
                            break;
                        }
                    } catch { return null; }
                break;
                case 8: //TPBillingEvents.bcTarif
                    LabEvent.ForeColor = Color.Navy;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo4;
                break;
                case 16: //TPBillingEvents.bcActive
                // For the activity bit the text comes from the block reason: 0 shows green, 5
                // gray, the other values 1 to 10 red; any other reason leaves the label empty.
                switch (BlockReason) {
                    case 0: //TPBlockReasons.brNone
                        LabEvent.ForeColor = Color.Green;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo0;
                        break;
                    case 1: //TPBlockReasons.brAdmin
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo1;
                        break;
                    case 2: //TPBlockReasons.brTrafLimit
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo2;
                        break;
                    case 3: //TPBlockReasons.brQuotaCrossed
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo3;
                        break;
                    case 4: //TPBlockReasons.brCloseTime
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo4;
                        break;
                    case 5: //TPBlockReasons.brDestCountWeb
                        LabEvent.ForeColor = Color.Gray;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo5;
                        break;
                    case 6: //TPBlockReasons.brDestCountStream
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo6;
                        break;
                    case 7: //TPBlockReasons.brAttackKeyStrokes
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo7;
                        break;
                    case 8: //TPBlockReasons.brUnsafeOperation
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo8;
                        break;
                    case 9: //TPBlockReasons.brPortalHack
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo9;
                        break;
                    case 10: //TPBlockReasons.brUpdate
                        LabEvent.ForeColor = Color.Red;
                        LabEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo10;
                        break;
                    }
                break;
                case 32: //TPBillingEvents.bcAddCash
                    // TryParse leaves cash at 0 when AddCash is missing or not a number, so such a
                    // row shows red with an amount of 0.
                    var cash = 0.0;
                    double.TryParse(DataBinder.Eval(e.Row.DataItem, "AddCash") as string, out cash);
                    if (cash > 0)    // цвет события зависит от смысла события: зачисление = положительное, списание = отрицательное
                        LabEvent.ForeColor = Color.Green;
                    else
                        LabEvent.ForeColor = Color.Red;

                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo6;

                    // Example: cash 150 gives the add-cash text, then ": ", then 150 formatted
                    // with CurFormatString, a space and the user currency.
                    LabEvent.Text = LabEvent.Text + ": "
                         + cash.ToString(Resources.tiportal.CurFormatString)
                        + " " + strUserCurr;
                    break;
                case 64: //TPBillingEvents.bcCashLimit
                    LabEvent.ForeColor = Color.Red;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo7;
                    break;
                case 128: //TPBillingEvents.bcCredit
                    LabEvent.ForeColor = Color.Navy;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo8;
                    try {
                        // Each date is parsed in its own try block and failures are swallowed, so
                        // a bad Date1 does not hide Date2; a year of 1899 or earlier counts as
                        // unset and is left out.
                        DateTime dtFrom = DateTime.Parse(
                            DataBinder.Eval(e.Row.DataItem, "Date1") as string);
                        if (dtFrom.Year > 1899)
                            LabEvent.Text = LabEvent.Text + "<font size='-2' color='navy'><br/>От - "
                                + dtFrom.ToLocalTime().ToShortDateString() + "</font>";
                    } catch { }

                    try {
                        DateTime dtTo = DateTime.Parse(
                            DataBinder.Eval(e.Row.DataItem, "Date2") as string);
                        if (dtTo.Year > 1899)
                            LabEvent.Text = LabEvent.Text + "<font size='-2' color='navy'> До - "
                                + dtTo.ToLocalTime().ToShortDateString() + "</font>";
                    } catch { }
                    break;
                case 512: //TPBillingEvents.bcUserGroupBind
                    LabEvent.ForeColor = Color.Black;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo11;
                    break;
                case 1024://TPBillingEvents.bcOtherPriceFlt
                    LabEvent.ForeColor = Color.Black;
                    LabEvent.Text = Resources.tiportal.Rep_EventTypeInfo10;
                    break;
            }

            return LabEvent;
        }

        /// <summary>
        /// Writes the main event in bold with a line break, then walks bits 1 to 1024 (2^0 to 2^10)
        /// and adds a plain label for every other bit set in the change flag.
        /// </summary>
        protected void AssignAllEvents(GridViewRowEventArgs e, TableCell tcell, int iEventType, int iChangeFlag, int BlockReason, string strUserCurr) {
            const int iBinDivider = 2;
            int iBinEvent = 0;
            Label labEvent = GetLabelledEvent(e, iEventType, BlockReason, strUserCurr);

            labEvent.Font.Bold = true;
            tcell.Controls.Add(labEvent);

            Literal litBr = new Literal();
            litBr.Text = "<br/>";
            tcell.Controls.Add(litBr);

            for (int iPow = 0; iPow <= 10; iPow++) {
                iBinEvent = (int)Math.Pow(iBinDivider, iPow);

                // Example: iEventType 2 with change flag 34 (2 + 32) gives the bold label for 2,
                // skips bit 2 in the loop and adds the label for 32.
                if (iBinEvent != iEventType && (iChangeFlag & iBinEvent) == iBinEvent) {
                    labEvent = GetLabelledEvent(e, iBinEvent, BlockReason, strUserCurr);

                    // A bill-state label that failed to parse comes back null and is left out
                    // together with its line break.
                    if (labEvent != null) {
                        tcell.Controls.Add(labEvent);
                        litBr = new Literal();
                        litBr.Text = "<br/>";
                        tcell.Controls.Add(litBr);
                    }
                } // if !=
            } // for
        } // AssignAllEvents

        /// <summary>
        /// Picks one main event from the combined flags by fixed priority: the first set bit wins,
        /// tested in the order bcOtherPriceFlt, bcUserGroupBind, 256, bcCredit, bcCashLimit,
        /// bcLogOff, bcLogOn, bcAddCash, bcBillState, bcTarif, bcActive. If none matches, the input
        /// is returned unchanged.
        /// </summary>
        int GetEventType(int _event) {
            int iEventType = _event;
            if ((_event & (int)TPBillingEvents.bcOtherPriceFlt) ==
                (int)TPBillingEvents.bcOtherPriceFlt) {
                iEventType = (int)TPBillingEvents.bcOtherPriceFlt;
            }
            else
                if ((_event & (int)TPBillingEvents.bcUserGroupBind) ==
                    (int)TPBillingEvents.bcUserGroupBind) {
                    iEventType = (int)TPBillingEvents.bcUserGroupBind;
                }
                else
                    if ((_event & 256) == 256) {
                        iEventType = 256;
                    }
                    else
                        if ((_event & (int)TPBillingEvents.bcCredit) ==
                            (int)TPBillingEvents.bcCredit) {
                            iEventType = (int)TPBillingEvents.bcCredit;
                        }
                        else
                            if ((_event & (int)TPBillingEvents.bcCashLimit) ==
                                (int)TPBillingEvents.bcCashLimit) {
                                iEventType = (int)TPBillingEvents.bcCashLimit;
                            }
                            else
                                if ((_event & (int)TPBillingEvents.bcLogOff) ==
                                    (int)TPBillingEvents.bcLogOff) {
                                    iEventType = (int)TPBillingEvents.bcLogOff;
                                }
                                else
                                    if ((_event & (int)TPBillingEvents.bcLogOn) ==
                                        (int)TPBillingEvents.bcLogOn) {
                                        iEventType = (int)TPBillingEvents.bcLogOn;
                                    }
                                    else
                                        if ((_event & (int)TPBillingEvents.bcAddCash) ==
                                            (int)TPBillingEvents.bcAddCash) {
                                            iEventType = (int)TPBillingEvents.bcAddCash;
                                        }
                                        else
                                            if ((_event & (int)TPBillingEvents.bcBillState) ==
                                                (int)TPBillingEvents.bcBillState) {
                                                iEventType = (int)TPBillingEvents.bcBillState;
                                            }
                                            else
                                                if ((_event & (int)TPBillingEvents.bcTarif) ==
                                                    (int)TPBillingEvents.bcTarif) {
                                                    iEventType = (int)TPBillingEvents.bcTarif;
                                                }
                                                else
                                                    if ((_event & (int)TPBillingEvents.bcActive) ==
                                                        (int)TPBillingEvents.bcActive) {
                                                        iEventType = (int)TPBillingEvents.bcActive;
                                                    }
            return iEventType;
        }

        /// <summary>
        /// Fills one data row: event icon in cell 0, activity icon in cell 1, local time in cell 2,
        /// event labels in cell 4, balance, payment, traffic cost and time cost in cells 5 to 8,
        /// and the admin note in cell 10.
        /// </summary>
        protected void ProcessRow(GridViewRowEventArgs e, string strUserCurr) {
            // BlockReason and ChangeFlag go through int.Parse, so a null or non-numeric value
            // throws and stops the row from binding; the money fields below behave the same way.
            int iBlockReason = int.Parse(
                DataBinder.Eval(e.Row.DataItem, "BlockReason") as string);
            int iChangeFlag = int.Parse(
                DataBinder.Eval(e.Row.DataItem, "ChangeFlag") as string);

            System.Web.UI.WebControls.Image imgEvent = new System.Web.UI.WebControls.Image();

            int iEventType = GetEventType(iChangeFlag);
            // Default icon, kept when the main type matches no case below, e.g. 256 or an
            // unmatched value passed through by GetEventType.
            imgEvent.ImageUrl = "~/Images/bill_ev.gif";

            switch (iEventType) {
                case (int)TPBillingEvents.bcLogOff:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo1;
                    imgEvent.ImageUrl = "~/Images/b_stop.gif";
                    break;
                case (int)TPBillingEvents.bcLogOn:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo2;
                    imgEvent.ImageUrl = "~/Images/b_play.gif";
                    break;
                case (int)TPBillingEvents.bcBillState:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo3;
                    // Unlike GetLabelledEvent, this parse is not guarded, so a non-numeric
                    // BillState throws here; a number with no case keeps the default icon.
                    int iBillState = int.Parse(
                        DataBinder.Eval(e.Row.DataItem, "BillState") as string);
                    switch (iBillState) {
                        case (int)TPBillingState.bsDisabled:
                            imgEvent.ImageUrl = "~/Images/b_stop.gif";
                            break;
                        case (int)TPBillingState.bsPaused:
                            imgEvent.ImageUrl = "~/Images/b_pause.gif";
                            break;
                        case (int)TPBillingState.bsEnabled:
                            imgEvent.ImageUrl = "~/Images/b_play.gif";
                            break;
                    }
                    break;
                case (int)TPBillingEvents.bcTarif:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo4;
                    imgEvent.ImageUrl = "~/Images/b_tarif.gif";
                    break;
                case (int)TPBillingEvents.bcActive:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo5;
                    imgEvent.ImageUrl = "~/Images/bill_ev.gif";
                    break;
                case (int)TPBillingEvents.bcAddCash:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo6;
                    imgEvent.ImageUrl = "~/Images/b_cash.gif";
                    break;
                case (int)TPBillingEvents.bcCashLimit:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo7;
                    imgEvent.ImageUrl = "~/Images/b_credit.gif";
                    break;
                case (int)TPBillingEvents.bcCredit:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo8;
                    imgEvent.ImageUrl = "~/Images/b_clock.gif";
                    break;
                case (int)TPBillingEvents.bcUserGroupBind:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo11;
                    imgEvent.ImageUrl = "~/Images/group.gif";
                    break;
                case (int)TPBillingEvents.bcOtherPriceFlt:
                    imgEvent.ToolTip = Resources.tiportal.Rep_EventTypeInfo10;
                    imgEvent.ImageUrl = "~/Images/b_tarif.gif";
                    break;
            }
            e.Row.Cells[0].Controls.Add(imgEvent);

            System.Web.UI.WebControls.Image imgActive = new System.Web.UI.WebControls.Image();
            // Any Active value other than TPActivityType.atOff counts as active.
            bool bActive = (int.Parse(
                DataBinder.Eval(e.Row.DataItem, "Active") as string) != (int)TPActivityType.atOff);

            if (!bActive) {
                imgActive.ImageUrl = "~/Images/user_inactive.gif";
            }
            else {
                imgActive.ImageUrl = "~/Images/user_active.gif";
            }

            e.Row.Cells[1].Controls.Add(imgActive);

            Label labTime = new Label();

            string strTime = DataBinder.Eval(e.Row.DataItem, "Time") as string;
            labTime.Text = CommonUtil.GetLocalDateTimeString(strTime);
            e.Row.Cells[2].Controls.Add(labTime);

            AssignAllEvents(e, e.Row.Cells[4], iEventType, iChangeFlag, iBlockReason, strUserCurr);

            Label labBalance = new Label();
            double dBalance = double.Parse(
                DataBinder.Eval(e.Row.DataItem, "Balance") as string);

            // A balance of exactly 0 is shown red, the same as a negative one.
            if (dBalance > 0) {
                labBalance.ForeColor = Color.Green;
            }
            else {
                labBalance.ForeColor = Color.Red;
            }

            labBalance.Text = dBalance.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
            e.Row.Cells[5].Controls.Add(labBalance);

            Label labCash = new Label();
            double dCash = double.Parse(
                DataBinder.Eval(e.Row.DataItem, "Cash") as string);

            labCash.Text = dCash.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
            e.Row.Cells[6].Controls.Add(labCash);

            Label labMoneyTraffic = new Label();
            double dMoneyTraffic = double.Parse(
                DataBinder.Eval(e.Row.DataItem, "MoneyTraffic") as string);

            labMoneyTraffic.Text = dMoneyTraffic.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
            e.Row.Cells[7].Controls.Add(labMoneyTraffic);

            Label labMoneyTime = new Label();
            double dMoneyTime = double.Parse(
                DataBinder.Eval(e.Row.DataItem, "MoneyTime") as string);

            // Time cost is shown only when positive; zero or a negative amount leaves cell 8
            // empty.
            if (dMoneyTime > 0) {
                labMoneyTime.Text = dMoneyTime.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
                e.Row.Cells[8].Controls.Add(labMoneyTime);
            }

            string strAdminNote =
                DataBinder.Eval(e.Row.DataItem, "AdminNote") as string;
            // A leading "!" marks the note as hidden; a null AdminNote throws at StartsWith.
            bool bHidden = strAdminNote.StartsWith("!");

            // Admins see every note, hidden ones in italics without the "!"; users see only hidden
            // notes, also stripped, e.g. "!Paid by card" shows as "Paid by card".
            if (!IsUserRep || bHidden) {
                Label labComment = new Label();
                labComment.Text = !bHidden ? strAdminNote : strAdminNote.Substring(1);

                if (!IsUserRep)
                    if (bHidden)
                        labComment.Font.Italic = true;

                e.Row.Cells[10].Controls.Add(labComment);
            }
        }
    }
}

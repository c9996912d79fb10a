/*
 * Shared code-behind for billing event reports, run either as an admin report or as a user's own
 * report. InitControls must run first, because every other method reads the controls it stores.
 * FillElements then checks access and fills the event filter on first load. DoProfileComponent
 * restores and saves selections, GetParameters turns them into BillingParams, and ShowRep
 * validates and binds the grid. During binding, ProcessHeader and ProcessRow fill header icons and
 * each row's event icons, colored amounts and notes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using GalleTia.BLL;
using GalleTia.DAL;
using GalleTia.Portal.BLL;
using GalleTia.Portal.BLL.Billing;
using GalleTia.Portal.Common.Parameters;

namespace TIPortal
{
    public class BillUI2 : BasePages.BasePage
    {
        /// <summary>
        /// Nine column labels. ProcessHeader clones this array before changing it, because the
        /// static array is shared by every request.
        /// </summary>
        public static readonly string[] AdminHeaderLabels = new string[]{
                Resources.tiportal.Rep_TimeTitle, 
                Resources.tiportal.Rep_ClientText, 
                Resources.tiportal.Rep_Event, 
                Resources.tiportal.Rep_Balance, 
                Resources.tiportal.Rep_Pay, 
                Resources.tiportal.Rep_TrafCost,
                Resources.tiportal.Rep_TimeCost,
                Resources.tiportal.Form_UserTitle,
                Resources.tiportal.Rep_Comment,
        };
        /// <summary>
        /// Same labels as the admin set without the client column, eight in all.
        /// </summary>
        public static readonly string[] UserHeaderLabels = new string[]{
                Resources.tiportal.Rep_TimeTitle, 
	           Resources.tiportal.Rep_Event, 
                Resources.tiportal.Rep_Balance, 
                Resources.tiportal.Rep_Pay, 
                Resources.tiportal.Rep_TrafCost,
                Resources.tiportal.Rep_TimeCost,
                Resources.tiportal.Form_UserTitle,
                Resources.tiportal.Rep_Comment,
        };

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
        /// Chooses user mode or admin mode. It decides the access check, which selections are
        /// profiled, header text and which notes are shown.
        /// </summary>
        private bool IsUserRep = false;


        /// <summary>
        /// Turned on by InitControls. When on, labels get colors and the first event is bold.
        /// </summary>
        protected bool IsColorize;
        private DateTime dateStart;
        private DateTime dateEnd;

        /// <summary>
        /// Stores the page's controls and settings in fields, sets the page title from the caption,
        /// and sets grid paging from the profile's rows-per-page value.
        /// </summary>
        protected void InitControls(string strMPTitle, Label lblNoInfo,
                 DropDownList ddlFlags,
            DropDownList ddlUserGroup, DropDownList ddlUser,
                DateTime dateStart, DateTime dateEnd,

            GridView gvRepBilling, Panel pBillingRep, HiddenField hfShowObject,
            HtmlGenericControl divCntx, bool IsUserRep)
        {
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
            IsColorize = true;

            this.Master.Page.Title = PageUI.GetCaption(strMPTitle);

            this.gvRepBilling.PageSize = MainProfile.RowsPerPage;
        }

        protected void FillElements(BasePages.BasePage basePage)
        {
            // A user report needs TI.IsUser and an admin report needs TI.IsAdmin. Otherwise the
            // no-info label is set and the content is hidden before anything is filled.
            if (!(IsUserRep ? TIPortal.TI.IsUser() : TIPortal.TI.IsAdmin()))
            {
                PageUI.PutNoInfo(this.lblNoInfo);
                this.divCntx.Visible = false;
                return;
            }

            // The filter list is built only on the first request, so postbacks do not add the
            // items again.
            if (IsPostBack)
                return;

            BasePages.BasePage.ApplyLabelProp(basePage, "lblParam", Resources.tiportal.Form_ParamTitle);
            BasePages.BasePage.ApplyLabelProp(basePage, "lblFlags", Resources.tiportal.MasterMenu_AdminEvents + ":");

            // Value "0" is the all-events entry at index 0, which GetParameters treats as no
            // filter.
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Form_AllText, "0"));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo1, ((int)BillEvent.Stop).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo2, ((int)BillEvent.Start).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo4, ((int)BillEvent.BasePayTime).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Form_ActiveText, ((int)BillEvent.Access).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo6, ((int)BillEvent.Pay).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo7, ((int)BillEvent.CreditLimit).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo8, ((int)BillEvent.BasePayTraffic).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo9, "256"));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo11, ((int)BillEvent.Group).ToString()));
            this.ddlFlags.Items.Add(new ListItem(Resources.tiportal.Rep_EventTypeInfo10, ((int)BillEvent.ExceededPayTraffic).ToString()));


            // Selects that first all-events entry.
            InitParams();
        }

        protected override void InitParams()
        {
            this.ddlFlags.SelectedIndex = 0;
        }

        protected override void btnReset_Click(object sender, System.EventArgs e)
        {
            // Parameters are reset before the base reset runs. The report panel is then hidden so
            // stale results are not shown.
            InitParams();
            base.btnReset_Click(sender, e);
            this.pBillingRep.Visible = false;
        }

        protected override void DoProfileComponent()
        {
            // A null label means InitControls has not run yet, so there are no controls to
            // profile.
            if (this.lblNoInfo == null) return;

            if (!this.IsUserRep)
            {
                // Group is restored first. On the first load the user list is then rebuilt for
                // that group, so the user selection is restored against the matching list.
                ProfileComponent(this.ddlUserGroup, this.ddlUserGroup.SelectedIndex);
                if (!IsPostBack && this.ddlUserGroup.Items.Count > 0)
                    GroupUI.FillUserList(this.ddlUser, this.ddlUserGroup.SelectedValue);
                ProfileComponent(this.ddlUser, this.ddlUser.SelectedIndex);
                ProfileComponent(this.hfShowObject, this.hfShowObject.Value);
            }

            // The event filter is profiled in both modes. Group, user and show-object are profiled
            // only for admin reports.
            ProfileComponent(this.ddlFlags, this.ddlFlags.SelectedIndex);
        }



        protected BillingParams GetParameters()
        {

            BillingParams _tParams = new BillingParams(dateStart, dateEnd, gvRepBilling);

            _tParams.User = this.ddlUser.SelectedValue;
            _tParams.Group = this.ddlUserGroup.SelectedValue;
            // With no group selected, GroupList carries the GUIDs of every item in the group list
            // instead.
            if (string.IsNullOrEmpty(_tParams.Group))
            {
                _tParams.GroupList = SQLite.GetGuidList(this.ddlUserGroup.Items);
            }

            _tParams.Flags = null;
            // Index 0 is the all-events entry, so Flags stays null and no event filter is applied.
            if (this.ddlFlags.SelectedIndex > 0)
                _tParams.Flags = this.ddlFlags.SelectedValue;

            _tParams.IsUserRep = this.IsUserRep;

            return _tParams;
        }
        protected override void DoShowRep()
        {
            // A user report saves its profile before showing the report. An admin report does not.
            if (IsUserRep)
                SaveProfile();

            ShowRep();
        }
        /// <summary>
        /// Validates first. On success it returns to page 0 so a new result opens on its first
        /// page, shows the panel and binds the page. On failure it hides the panel.
        /// </summary>
        protected virtual void ShowRep()
        {
            Validate();

            if (this.Page.IsValid)
            {
                this.gvRepBilling.PageIndex = 0;
                this.pBillingRep.Visible = true;
                this.DataBind();
            }
            else
                this.pBillingRep.Visible = false;
        }

        protected void ProcessHeader(GridViewRowEventArgs e)
        {
            // Header cells 0 and 1 get the event and user icons above the event-icon and
            // active-icon columns filled by ProcessRow.
            Image imgEvent = new Image();
            imgEvent.ImageUrl = "~/Images/event.gif";
            e.Row.Cells[0].Controls.Add(imgEvent);

            Image imgUser = new Image();
            imgUser.ImageUrl = "~/Images/user.gif";
            e.Row.Cells[1].Controls.Add(imgUser);

            string[] headerLabels = (string[])AdminHeaderLabels.Clone();
            // Index 7 holds the Form_UserTitle label, which user reports replace with the comment
            // label.
            if (IsUserRep)
                headerLabels[7] = Resources.tiportal.Rep_Comment;

            PageUI.SetGWHeader(2, e, headerLabels);
        }

        /// <summary>
        /// The color is copied only when colorizing, so otherwise the label keeps its default
        /// color.
        /// </summary>
        protected Label GetLabelledEvent(ColorizedLabel colorLabel)
        {
            Label lbl = new Label();
            lbl.Text = colorLabel.Text;
            if (IsColorize)
                lbl.ForeColor = colorLabel.Color;
            return lbl;
        }
        private void AddCR(TableCell tcell)
        {
            Literal lt = new Literal();
            lt.Text = "<br/>";
            tcell.Controls.Add(lt);
        }

        /// <summary>
        /// Writes the row's listEvents into one cell. Each entry is followed by a line break, and
        /// the first is bold when colorizing. The list must hold at least one entry: an empty list
        /// throws on index 0.
        /// </summary>
        protected void AssignAllEvents(GridViewRowEventArgs e, TableCell tcell)
        {            
            List<ColorizedLabel> EventsByRow = (List<ColorizedLabel>)DataBinder.Eval(e.Row.DataItem, "listEvents");
            Label lbl = GetLabelledEvent(EventsByRow[0]);
            if (IsColorize)
                lbl.Font.Bold = true;
            tcell.Controls.Add(lbl);
            AddCR(tcell);
            for (int i = 1; i < EventsByRow.Count; i++)
            {
                lbl = GetLabelledEvent(EventsByRow[i]);
                tcell.Controls.Add(lbl);
                AddCR(tcell);
            }
        }
        /// <summary>
        /// Builds one data row's cells: event icon in 0, active icon in 1, events in 4, balance in
        /// 5, payment in 6, traffic cost in 7, time cost in 8 and note in 10. Each numeric field
        /// arrives as a string and is parsed, so a missing or non-numeric value throws.
        /// </summary>
        protected void ProcessRow(GridViewRowEventArgs e)
        {
            string strUnit = (string)DataBinder.Eval(e.Row.DataItem, "Currency");
            int BlockReason = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "BlockReason"));
            int ChangeFlag = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ChangeFlag"));
            //------------------------------------------------
            Image img = new Image();
            // The event type comes from ChangeFlag. A type with no case keeps the generic
            // bill_ev.gif image and gets no tooltip.
            int EventType = BusinessObject.GetEventType(ChangeFlag);
            img.ImageUrl = "~/Images/bill_ev.gif";
            switch (EventType)
            {
                case ((int)BillEvent.Stop):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo1;
                    img.ImageUrl = "~/Images/b_stop.gif";
                    break;
                case ((int)BillEvent.Start):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo2;
                    img.ImageUrl = "~/Images/b_play.gif";
                    break;
                case ((int)BillEvent.State):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo3;
                    // A state event picks its icon from BillState. An unknown state keeps the
                    // generic image but still gets the state tooltip.
                    int billState = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "BillState"));
                    switch (billState)
                    {
                        case ((int)BillState.Stop):
                            img.ImageUrl = "~/Images/b_stop.gif";
                            break;
                        case ((int)BillState.WaitForStart):
                            img.ImageUrl = "~/Images/b_pause.gif";
                            break;
                        case ((int)BillState.Start):
                            img.ImageUrl = "~/Images/b_play.gif";
                            break;
                        default:
                            break;
                    }
                    break;
                case ((int)BillEvent.BasePayTime):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo4;
                    img.ImageUrl = "~/Images/b_tarif.gif";
                    break;
                case ((int)BillEvent.Access):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo5;
                    img.ImageUrl = "~/Images/bill_ev.gif";
                    break;
                case ((int)BillEvent.Pay):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo6;
                    img.ImageUrl = "~/Images/b_cash.gif";
                    break;
                case ((int)BillEvent.CreditLimit):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo7;
                    img.ImageUrl = "~/Images/b_credit.gif";
                    break;
                case ((int)BillEvent.BasePayTraffic):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo8;
                    img.ImageUrl = "~/Images/b_clock.gif";
                    break;
                case ((int)BillEvent.Group):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo11;
                    img.ImageUrl = "~/Images/group.gif";
                    break;
                case ((int)BillEvent.ExceededPayTraffic):
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo10;
                    img.ImageUrl = "~/Images/b_tarif.gif";
                    break;
                default:
                    break;
            }
            e.Row.Cells[0].Controls.Add(img);
            //-------------------------------------------------
            Image img2 = new Image();
            // Any nonzero Active value shows the active-user icon.
            bool Active = (int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Active")) != 0);
            if (!Active)
                img2.ImageUrl = "~/Images/user_inactive.gif";
            else
                img2.ImageUrl = "~/Images/user_active.gif";
            e.Row.Cells[1].Controls.Add(img2);
            //-------------------------------------------------
            AssignAllEvents(e, e.Row.Cells[4]);
            //-------------------------------------------------
            Label lblMoney;
            double banlance = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "Balance"));
            lblMoney = new Label();
            if (IsColorize)
            {
                // Only a positive balance is green. Zero and negative balances are red, so 0 shows
                // red.
                if (banlance > 0)
                    lblMoney.ForeColor = System.Drawing.Color.Green;
                else
                    lblMoney.ForeColor = System.Drawing.Color.Red;
            }
            // Amounts use the currency format from resources, followed by the row's Currency text.
            lblMoney.Text = banlance.ToString(Resources.tiportal.CurFormatString) + " " + strUnit;
            e.Row.Cells[5].Controls.Add(lblMoney);
            double cash = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "Cash"));
            lblMoney = new Label();
            lblMoney.Text = cash.ToString(Resources.tiportal.CurFormatString) + " " + strUnit;
            e.Row.Cells[6].Controls.Add(lblMoney);
            double moneyTrafic = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "MoneyTraffic"));
            lblMoney = new Label();
            lblMoney.Text = moneyTrafic.ToString(Resources.tiportal.CurFormatString) + " " + strUnit;
            e.Row.Cells[7].Controls.Add(lblMoney);
            double moneyTime = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "MoneyTime"));
            // A zero or negative time cost leaves cell 8 empty.
            if (moneyTime > 0)
            {
                lblMoney = new Label();
                lblMoney.Text = moneyTime.ToString(Resources.tiportal.CurFormatString) + " " + strUnit;
                e.Row.Cells[8].Controls.Add(lblMoney);
            }
            //-------------------------------------------------
            string adminNote = (string)DataBinder.Eval(e.Row.DataItem, "AdminNote");
            // Notes starting with "!" are shown in both modes with the "!" removed, so "!late"
            // shows as "late". Users see only those notes. Admins see all notes, with "!" notes in
            // italics.
            bool IsToAdminNote = adminNote.StartsWith("!");
            if ((!IsUserRep) || IsToAdminNote)
            {
                Label lblNote = new Label();
                lblNote.Text = (IsToAdminNote) ? adminNote.Substring(1) : adminNote;
                if (!IsUserRep)
                {
                    if (IsToAdminNote)
                        lblNote.Font.Italic = true;
                }
                e.Row.Cells[10].Controls.Add(lblNote);
            }

        }

    }
}

/*
 * Shows administrators a paged, sortable report of sent mail letters over a date period, filtered
 * by sender, recipient and subject, each with its own strict-match flag. Only the first
 * non-postback load fills the captions and sets the period, either from a RepDate query value or
 * from InitParams. Showing the report saves the profile, validates and data-binds the grid. The
 * grid's object data source then builds its data object from the current filter fields through
 * CreateDataObject, which also feeds the reporting control.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using TIDataObjects;
using BasePages;
using TrafInsp;
using eWorld.UI;
using TIPortal;

public partial class Admin_SMTPSend : BasePage
{
    TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminPostLetters);

        // Non-admins get a no-info message and the whole context block is hidden; the return also
        // skips the rest of the load.
        if (!TI.IsAdmin2())
        {
            PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
            return;
        }

        // On postbacks the controls keep what they already hold, so captions and period are set
        // only on the first request.
        if (IsPostBack)
            return;

        lblParam.Text = Resources.tiportal.Form_ParamTitle;
        lblSender.Text = Resources.tiportal.Rep_Sender + ":";
        lblStrongSender.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblRecipient.Text = Resources.tiportal.Rep_Receiver + ":";
        lblStrongRecipient.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblSubject.Text = Resources.tiportal.Rep_Subject + ":";
        lblStrongSubject.Text = Resources.tiportal.Rep_StrongMatch + ":";
        btnClear.Text = Resources.tiportal.Rep_btnClearText;

        ApplyDate12Options(this);
        lblParam.Text = Resources.tiportal.Form_ParamTitle;

        string RequestedRepDate = Request.QueryString["RepDate"];
        if (RequestedRepDate != null)
        {
            // A query date D gives a one-day period from D to D plus one day, both in short date
            // format; an unparsable value makes Parse throw here.
            DateTime ParsedDate = DateTime.Parse(RequestedRepDate);
            Period.strDate1 = ParsedDate.ToString("d");
            DateTime NextDay = ParsedDate.AddDays(1);
            Period.strDate2 = NextDay.ToString("d");
        }
        else
            InitParams();

        base.OnLoad(e);
    }
    /// <summary>
    /// Gives the reporting control the grid's sort, paging and caption, plus a data object built
    /// from the current filters, so it works on the same rows the grid shows.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        //Save parameters for BasePage

        this.ReportingControl1.SortExpression = this.gvRepSMTPSend.SortExpression;
        this.ReportingControl1.SortDirection = this.gvRepSMTPSend.SortDirection.ToString();
        this.ReportingControl1.GridViewPageIndex = this.gvRepSMTPSend.PageIndex;
        this.ReportingControl1.GridViewPageCount = this.gvRepSMTPSend.PageCount;
        this.ReportingControl1.Caption = this.gvRepSMTPSend.Caption;
        this.ReportingControl1.FormName = FormName.AdminPostLetters;
        this.ReportingControl1.RequestingPage = this;
        this.ReportingControl1.StatisticsDataObject = CreateDataObject();
    }

    protected override void DoProfileComponent()
    {
        ProfileComponent(txbSender, txbSender.Text);
        ProfileComponent(txbRecipient, txbRecipient.Text);
        ProfileComponent(txbSubject, txbSubject.Text);
        ProfileComponent(cbStrongSender, cbStrongSender.Checked);
        ProfileComponent(cbStrongRecipient, cbStrongRecipient.Checked);
        ProfileComponent(cbStrongSubject, cbStrongSubject.Checked);
        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }

    protected override void DoShowRep()
    {
        // Resets to the first page, because a new filter can yield fewer pages than the current
        // index.
        gvRepSMTPSend.PageIndex = 0;
        SaveProfile();
        ShowRep();
    }

    private void ShowRep()
    {
        Validate();
        if (Page.IsValid)
        {
            Panel1.Visible = true;
            gvRepSMTPSend.Visible = true;
            gvRepSMTPSend.PageSize = MainProfile.RowsPerPage;
            // Binding makes the object data source ask for its object, which ods_ObjectCreating
            // builds from the filter fields.
            DataBind();
        }
        else
            gvRepSMTPSend.Visible = false;
    }

    protected TIDataObjects.SMTPSendDataObject CreateDataObject()
    {
        // Text filters are trimmed, and each strict-match flag is passed beside its own field.
        return new TIDataObjects.SMTPSendDataObject(this,
            this.gvRepSMTPSend, Resources.tiportal.MasterMenu_AdminPostLetters,
            this.txbSender.Text.Trim(), this.cbStrongSender.Checked,
            this.txbRecipient.Text.Trim(), this.cbStrongRecipient.Checked,
            this.txbSubject.Text.Trim(), this.cbStrongSubject.Checked);

    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        dataObject = CreateDataObject();
        e.ObjectInstance = dataObject;
    }

    #region "HTML transforms"
    protected void gvRepSMTPSend_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] HeaderList = {
						              Resources.tiportal.Rep_TimeTitle,
                                      Resources.tiportal.Rep_SizeText,
                                      Resources.tiportal.Rep_Sender,
                                      Resources.tiportal.Rep_Receiver,
                                      Resources.tiportal.Rep_Subject
						          };
            PageUI.SetGWHeader(0, e, HeaderList);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string strTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // The stored Time string is parsed and shifted to local time, then shown as short date
            // and time kept on one line.
            DateTime dtTime = DateTime.Parse(strTime);
            dtTime = dtTime.ToLocalTime();
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", dtTime.ToShortDateString() + " " + dtTime.ToShortTimeString());

            string sbj = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
            // A 45-character subject becomes its first 38 characters plus two dots, 40 in all,
            // with the full text kept as the tooltip; an empty subject shows a dash.
            if (sbj.Length > 40)
            {
                e.Row.Cells[4].ToolTip = sbj;
                sbj = sbj.Substring(0, 38) + "..";
            }
            else if (sbj.Length == 0)
                sbj = "-";
            // Cell Text is written out as raw HTML, so the subject is encoded first.
            e.Row.Cells[4].Text = HttpUtility.HtmlEncode(sbj);

        }

    }
    #endregion

    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Hides the grid so rows from the previous group selection do not stay on screen until the
        // report is shown again.
        this.gvRepSMTPSend.Visible = false;
    }
}

/*
 * Shows administrators a report of SMTP messages that were filtered, with filters for sender,
 * recipient, subject and a date period. OnLoad checks rights, reads MessId from the query string
 * and, on the first request, fills the captions and the period; if MessId is present it shows the
 * report at once. The ObjectDataSource creating handler builds the data object from the current
 * filter values and reloads the block-reason captions from the server config.
 * gvRepSMTPSend_RowDataBound then uses those captions to turn reason ids into text, so the list
 * must be filled before any row is bound.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.Resources;
using System.Xml;
using System.IO;

using TrafInsp;
using TIPortal;
using TIDataObjects;

public partial class Admin_SMTPFiltered : BasePages.BasePage, IRequiresSessionState
{
    /// <summary>
    /// Service handle taken from the current identity when the page object is constructed;
    /// FillSmtpStringReasonArray reads the block configuration through it.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    /// <summary>
    /// Caption/Id pairs of the SMTP block reasons, rebuilt on every ods_ObjectCreating; it stays
    /// null until that handler runs.
    /// </summary>
    private ListItemCollection listSMTPBlockReason;
    /// <summary>
    /// Read again on every load; null when the query string has no MessId, and passed as-is to the
    /// data object.
    /// </summary>
    private string strMessId;

    protected override void OnLoad(System.EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminBlockLetters);

        // Проверка прав на просмотр страницы
        if (!TIPortal.TI.IsAdmin2())
        {
            // Non-admins get the no-info label and the report area is hidden; nothing else on the
            // page is initialised.
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
            return;
        }

        // MessId может быть только в запросе
        strMessId = Request.QueryString["MessId"];
        // Если запрос первый, устанавливаем данные
        if (!IsPostBack)
        {
            // Выводим текст в Label
            lblParam.Text = Resources.tiportal.Form_ParamTitle;
            lblSender.Text = Resources.tiportal.Rep_Sender + ":";
            lblStrongSender.Text = Resources.tiportal.Rep_StrongMatch + ":";
            lblRecipient.Text = Resources.tiportal.Rep_Receiver + ":";
            lblStrongRecipient.Text = Resources.tiportal.Rep_StrongMatch + ":";
            lblSubject.Text = Resources.tiportal.Rep_Subject + ":";
            lblStrongSubject.Text = Resources.tiportal.Rep_StrongMatch + ":";

            this.btnClear.Text = Resources.tiportal.Rep_btnClearText;
            this.ApplyDate12Options(this);
            this.lblParam.Text = Resources.tiportal.Form_ParamTitle;
            // When the page is opened with RepDate, the period comes from the query string instead
            // of InitParams, formatted with the culture's short date pattern.
            String strDate = Request.QueryString["RepDate"];
            if (strDate != null)
            {
                DateTime mydate = DateTime.Parse(strDate);
                Period.strDate1 = mydate.ToString("d");
                DateTime enddate = DateTime.Parse(Request.QueryString["RepDateEnd"]);
                // An end date before the start is replaced by start plus one day, so a start of
                // day D with an end of D-3 gives a period ending on D+1.
                if (enddate < mydate) enddate = mydate.AddDays(1);
                Period.strDate2 = enddate.ToString("d");
            }
            else InitParams();
            base.OnLoad(e);
            // A MessId link shows the report without waiting for the show button.
            if (!String.IsNullOrEmpty(strMessId))
                ShowRep();
        }
    }

    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        // The reporting control gets the grid's current sort, page and caption, and a fresh data
        // object built from the filter values now on the form, so its output matches what is
        // displayed.
        ReportingControl1.SortExpression = gvRepSMTPFiltered.SortExpression;
        ReportingControl1.SortDirection = gvRepSMTPFiltered.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepSMTPFiltered.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepSMTPFiltered.PageCount;
        ReportingControl1.Caption = gvRepSMTPFiltered.Caption;
        ReportingControl1.FormName = FormName.AdminBlockLetters;
        ReportingControl1.RequestingPage = this;
        ReportingControl1.StatisticsDataObject = (TIDataObjects.TIBasicDataObject)CreateDataObject();
    }
    
    protected override void DoProfileComponent()
    {
        // Each filter control is handed to ProfileComponent together with its current value, text
        // for the boxes and bool for the exact-match checkboxes.
        ProfileComponent(txbSender, txbSender.Text);
        ProfileComponent(txbRecipient, txbRecipient.Text);
        ProfileComponent(txbSubject, txbSubject.Text);
        ProfileComponent(cbStrongSender, (bool)cbStrongSender.Checked);
        ProfileComponent(cbStrongRecipient, (bool)cbStrongRecipient.Checked);
        ProfileComponent(cbStrongSubject, (bool)cbStrongSubject.Checked);

        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }
    
    protected override void DoShowRep()
    {
        // A new search starts from the first page, whichever page the grid showed before.
        gvRepSMTPFiltered.PageIndex = 0;
        SaveProfile();
        ShowRep();
    }
    
    private void ShowRep()
    {
        // If any validator fails, the grid is hidden rather than bound with invalid filters.
        this.Validate();
        if (this.Page.IsValid)
        {
            Panel1.Visible = true;
            this.gvRepSMTPFiltered.Visible = true;
            // Page size comes from the user's profile setting, RowsPerPage.
            gvRepSMTPFiltered.PageSize = this.MainProfile.RowsPerPage;
            this.DataBind();
        }
        else this.gvRepSMTPFiltered.Visible = false;
    }
    
    // создает объект SMTPFilteredDataObject для работы с отчетами 
    protected TIDataObjects.SMTPFilteredDataObject CreateDataObject()
    {
        // Filter texts are trimmed before use; strMessId may be null and the period is passed as
        // the formatted date strings.
        return new SMTPFilteredDataObject(
            this, 
	    gvRepSMTPFiltered,
            Resources.tiportal.MasterMenu_AdminBlockLetters,
            txbSender.Text.Trim(),
            cbStrongSender.Checked,
            txbRecipient.Text.Trim(),
            cbStrongRecipient.Checked,
            txbSubject.Text.Trim(),
            cbStrongSubject.Checked,
            strMessId,
            Period.strDate1,
            Period.strDate2);
    }

    /// ObjectDataSource
    /// <summary>
    /// The ObjectDataSource control's ObjectCreating event handler that is used for
    /// creating DataObject object to request for data.
    /// </summary>
    protected void ods_ObjectCreating(Object sender, ObjectDataSourceEventArgs e)
    {
        // The same instance is kept in dataObject and handed to the ObjectDataSource as the object
        // to query.
        dataObject = CreateDataObject();

        e.ObjectInstance = dataObject;

        // Filled here, before rows are bound, so the row handler can map reason ids to captions.
        FillSmtpStringReasonArray();
    }
    
    protected string GetState(TSMTPCheckState TISMTPCheckState)
    {
        // A state not listed below yields an empty string.
        string sStatus = "";

        switch (TISMTPCheckState)
        {
            case TrafInsp.TSMTPCheckState.ssConnect:
                sStatus = "Connect";
                break;
            case TrafInsp.TSMTPCheckState.ssHelo:
                sStatus = "Helo";
                break;
            case TrafInsp.TSMTPCheckState.ssMailFrom:
                sStatus = "MailFrom";
                break;
            case TrafInsp.TSMTPCheckState.ssRcptTo:
                sStatus = "RcptTo";
                break;
            case TrafInsp.TSMTPCheckState.ssHeaders:
                sStatus = "Headers";
                break;
            case TrafInsp.TSMTPCheckState.ssDataComplete:
                sStatus = "DataComplete";
                break;
            case TrafInsp.TSMTPCheckState.ssMax:
                sStatus = "MAX";
                break;
        }
        return sStatus;
    }

    protected void FillSmtpStringReasonArray()
    {
        // Reads the block configuration as XML and walks every node; each element named
        // SMTPServBlock adds its Caption as item text and its Id as item value.
        string sret = (string)Serv.APIGetServerConfig(ConfigRequestType.Blocks, 0, 0);
        XmlTextReader xmlr = new XmlTextReader(new StringReader(sret));

        listSMTPBlockReason = new ListItemCollection();
        while (xmlr.Read())
        {
            if (xmlr.Name == "SMTPServBlock")
            {
		listSMTPBlockReason.Add(new ListItem(
		    xmlr.GetAttribute("Caption"), 
		    xmlr.GetAttribute("Id")));
            }
        }
    }

    protected void gvRepSMTPSend_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The header row gets localised titles for the ten columns, starting at column 0.
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] strHeader ={
                Resources.tiportal.Rep_TimeTitle, 
		"IP", 
		Resources.tiportal.Rep_SizeText,
                Resources.tiportal.Rep_Sender, 
		Resources.tiportal.Rep_Receiver, 
		Resources.tiportal.Rep_Subject,
                Resources.tiportal.Rep_Event, 
		Resources.tiportal.Rep_RuleText, 
		Resources.tiportal.Rep_ReasonText, 
		Resources.tiportal.MasterMenu_Root};
            PageUI.SetGWHeader(0, e, strHeader);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Time is parsed, converted to local time and shown as short date plus short time,
            // wrapped in nobr so it stays on one line.
            string s1 = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            DateTime dt = DateTime.Parse(s1);
            dt = dt.ToLocalTime();
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", dt.ToShortDateString() + " " + dt.ToShortTimeString());
            // ClientIP arrives as a signed number string; casting to uint keeps its bit pattern,
            // so "-1" becomes 4294967295. The cell is replaced only when the conversion gives a
            // non-empty string.
            string ip = DataConverter.IPAddrToStr((uint)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ClientIP")));
            if (ip.Length > 0) e.Row.Cells[1].Text = ip;
	    string Subject = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
            // Subjects longer than 40 characters are cut to 38 plus "..", so a 50-character
            // subject shows as 40 characters with the full text in the tooltip; an empty subject
            // shows "-".
            if (Subject.Length > 40)
            {
                e.Row.Cells[5].ToolTip = Subject;
                Subject = Subject.Substring(0, 38) + "..";
            }
            else if (Subject.Length==0)
            {
    	        Subject = "-";
                e.Row.Cells[5].ToolTip = Subject;
            }
	    // The subject is HTML-encoded because the cell's Text is rendered as markup.
	    e.Row.Cells[5].Text = Server.HtmlEncode(Subject);
	    // The numeric State column is cast to TSMTPCheckState and shown by name through GetState.
	    string state = GetState((TrafInsp.TSMTPCheckState)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "State")));
	    e.Row.Cells[6].Text = state;
            string sReason = (string)DataBinder.Eval(e.Row.DataItem, "Reason");

	    // The Reason id is looked up among the configured block ids; when none matches, the cell
	    // keeps its bound value.
	    ListItem childNode = listSMTPBlockReason.FindByValue(sReason);
	    if (childNode != null)
	    {
		e.Row.Cells[8].Text = childNode.Text;
	    }
        }
    }
}

/*
 * Admin-only report of SMTP letters, filtered by sender, recipient, subject, client IP, size range
 * and letter state over a date period. First load fills the labels and the state filter and can
 * take the period from a RepDate query value before calling base.OnLoad; DoProfileComponent
 * registers every filter control with the profile. When the grid binds, ods_ObjectCreating builds
 * a LettersListDataObject from the current filter values. gvRepLetters_RowDataBound then turns the
 * raw row values into local time, an IP cell with a trace link, and state cells that link to the
 * blocked-letter and antivirus pages with the row's MessID. Print and export go through
 * ReportingControl1, which gets the grid's sort and paging state and a fresh data object.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using GalleTia.Portal.UI.Controls;
using GalleTia.Portal.Export;
using GalleTia.Portal.BLL;
using GalleTia.Portal.Common.Parameters;
using TIDataObjects;
using TrafInsp;

public partial class Admin_Letters : BasePages.BasePage, IRequiresSessionState
{
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
        // Non-admins only see the no-info label; the method returns before base.OnLoad.
        if (!TIPortal.TI.IsAdmin2())
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
            return;
        }

        // Postbacks skip all label setup and return before base.OnLoad.
        if (Page.IsPostBack) return;

        lblParam.Text = Resources.tiportal.Form_ParamTitle;
        lblSender.Text = Resources.tiportal.Rep_Sender + ":";
        lblStrongSender.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblRecipient.Text = Resources.tiportal.Rep_Receiver + ":";
        lblStrongRecipient.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblSubject.Text = Resources.tiportal.Rep_Subject + ":";
        lblStrongSubject.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblClientIP.Text = Resources.tiportal.UserDefault_UserIDLogonIPTitle + ":";
        lblSize.Text = Resources.tiportal.Rep_SizeText + ", " + Resources.tiportal.Form_ByteText + ":";
        lblLetterFiltered.Text = Resources.tiportal.Rep_FilterText + ":";
        ddlLetterFiltered.Items.Clear(); //'Все письма', 'отфильтрованные письма','отправленные письма'
        // Item order fixes the index: 0 is all letters, 1 filtered, 2 sent; CreateDataObject
        // passes this index on and the profile stores it.
        ddlLetterFiltered.Items.Add(Resources.tiportal.AdminLetter_AllLetters);
        ddlLetterFiltered.Items.Add(Resources.tiportal.AdminLetter_FilteredLetters);
        ddlLetterFiltered.Items.Add(Resources.tiportal.AdminLetter_SendedLetters);
        ddlLetterFiltered.SelectedIndex = 0;
        btnClear.Text = Resources.tiportal.Rep_btnClearText;

        ApplyDate12Options(this);
        lblParam.Text = Resources.tiportal.Form_ParamTitle;

        string repDate = Request.QueryString["RepDate"];
        if (repDate != null)
        {
            // Only RepDate is read, and the end is always the following day, written in the
            // current culture's short date format: RepDate day D gives start D and end D+1.
            DateTime dt = DateTime.Parse(repDate);
            Period.tbDateStart.Text = dt.ToString("d");
            DateTime dtEnd = dt.AddDays(1);
            Period.tbDateEnd.Text = dtEnd.ToString("d");
        }

        base.OnLoad(e);
    }

    protected override void DoProfileComponent()
    {
        ProfileComponent(txbSender, txbSender.Text);
        ProfileComponent(txbRecipient, txbRecipient.Text);
        ProfileComponent(txbSubject, txbSubject.Text);
        ProfileComponent(txbClientIP, txbClientIP.Text);
        ProfileComponent(txbSizeMin, txbSizeMin.Text);
        ProfileComponent(txbSizeMax, txbSizeMax.Text);
        ProfileComponent(cbStrongSender, cbStrongSender.Checked);
        ProfileComponent(cbStrongRecipient, cbStrongRecipient.Checked);
        ProfileComponent(cbStrongSubject, cbStrongSubject.Checked);
        ProfileComponent(ddlLetterFiltered, ddlLetterFiltered.SelectedIndex);
        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }

    protected override void DoShowRep()
    {
        // Paging restarts at the first page before the profile is saved and the report shown.
        gvRepLetters.PageIndex = 0;

        SaveProfile();

        ShowRep();
    }

    private void ShowRep()
    {
        Validate();
        // Invalid filters hide the grid instead of binding it.
        if (Page.IsValid)
        {
            gvRepLetters.Visible = true;
            gvRepLetters.PageSize = MainProfile.RowsPerPage;
            DataBind();
        }
        else
        {
            gvRepLetters.Visible = false;
        }
    }

    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        // Hands the reporting control the grid's current sort, page, page count and caption, along
        // with the form id, this page and a new data object built from the filters.
        ReportingControl1.SortExpression = gvRepLetters.SortExpression;
        ReportingControl1.SortDirection = gvRepLetters.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepLetters.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepLetters.PageCount;
        ReportingControl1.Caption = gvRepLetters.Caption;
        ReportingControl1.FormName = FormName.AdminLetters;
        ReportingControl1.RequestingPage = (BasePages.BasePage)this;
        ReportingControl1.StatisticsDataObject = CreateDataObject();
    }

    protected LettersListDataObject CreateDataObject()
    {
        int minSize = 0;
        int maxSize = 0;
        // An empty size box means 0, and non-numeric text makes int.Parse throw; for example, min
        // "" and max "2048" give 0 and 2048.
        if (txbSizeMin.Text != "") minSize = int.Parse(txbSizeMin.Text);
        if (txbSizeMax.Text != "") maxSize = int.Parse(txbSizeMax.Text);

        // Text filters are trimmed; the strong-match flags, the letter-state index and
        // SmtpMessageLog are passed unchanged.
        return new LettersListDataObject(this, gvRepLetters, Resources.tiportal.MasterMenu_AdminSmtpLetters,
            txbSender.Text.Trim(), cbStrongSender.Checked,
            txbRecipient.Text.Trim(), cbStrongRecipient.Checked,
            txbSubject.Text.Trim(), cbStrongSubject.Checked,
            txbClientIP.Text.Trim(), minSize, maxSize, ddlLetterFiltered.SelectedIndex, APIDBType.SmtpMessageLog);
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        // Kept in the inherited dataObject field as well as given to the data source; Panel1
        // becomes visible once data is requested.
        dataObject = CreateDataObject();
        e.ObjectInstance = dataObject;
        Panel1.Visible = true;
    }

    /// <summary>
    /// Turns a state code into cell HTML. Reset and sent become plain text, filtered becomes a link
    /// to BlockLetters.aspx with the period and the row's MessID, and any other value gives an
    /// empty string.
    /// </summary>
    protected string LetterStateToStr(LettersState letterState, GridViewRowEventArgs e)
    {
        string result = "";
        switch (letterState)
        {
            case LettersState.lsReset:
                result = "Close connection";
                break;
            case LettersState.lsFiltered:
                result = string.Format("<a href=\"BlockLetters.aspx?RepDate={0}&RepDateEnd={1}&MessID={2}\">Filtered</a>",
                    Period.strDate1, Period.strDate2, DataBinder.Eval(e.Row.DataItem, "MessID"));
                break;
            case LettersState.lsSended:
                result = "Sended";
                break;
        }
        return result;
    }

    protected string AVStateToStr(AVLettersState avLetterState, GridViewRowEventArgs e)
    {
        // asNone gives a line break instead of empty text. A virus hit links to the antivirus page
        // with RepDate, RepDateEnd and MessID, the keys that page reads on load. Other values give
        // an empty string.
        string result = "";
        switch (avLetterState)
        {
            case AVLettersState.asNone:
                result = "<br/>";
                break;
            case AVLettersState.asVirusFind:
                result = string.Format("<a href=\"antivirus.aspx?RepDate={0}&RepDateEnd={1}&MessID={2}\">Virus</a>",
                    Period.strDate1, Period.strDate2, DataBinder.Eval(e.Row.DataItem, "MessID"));
                break;
        }
        return result;
    }

    protected void gvRepLetters_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Eight captions applied from column 0; their order must match the columns the data
            // rows write into: 0 time, 1 IP, 5 tag, 6 antivirus.
            string[] caption = new string[] 
            { 
                Resources.tiportal.Rep_TimeTitle, 
                "IP", 
                Resources.tiportal.Rep_Sender, 
                Resources.tiportal.Rep_Receiver, 
                Resources.tiportal.Rep_Subject, 
                Resources.tiportal.Rep_TagText, 
                Resources.tiportal.MasterMenu_AdminAntiVirus, 
                Resources.tiportal.Rep_SizeText
            };
            TIPortal.PageUI.SetGWHeader(0, e, caption);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // обработка времени
            string sourseTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // DateTime.Parse gives an unspecified-kind value unless the text carries zone data,
            // and ToLocalTime treats unspecified as UTC, so times show in the server's local zone.
            DateTime time = DateTime.Parse(sourseTime);
            time = time.ToLocalTime();
            // nobr keeps the date and time on one line.
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", time.ToShortDateString() + " " + time.ToShortTimeString());

            // обработка ip-адреса
            string clientIP = DataConverter.IPAddrToStr((UInt32)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ClientIP")));
            // When IPAddrToStr returns an empty string, cell 1 keeps whatever the grid bound.
            if (clientIP.Length > 0)
            {
                // The IP sits on the left, and an info icon on the right links to
                // TraceLetters.aspx for the same period and the row's MessID.
                e.Row.Cells[1].Text = String.Format("<table  width='100%' style='border:none' cellpadding=\"0\" cellspacing=\"0\">" +
                    "<tr style='border:none'><td align='left' style='border:none'>{0} </td>" +
                    "<td align='right' style='border:none'><a href='TraceLetters.aspx?RepDate={1}&RepDateEnd={2}&MessId={3}'><img src='../Images/info.gif' style='border:none'/></a></td>" +
                    "</tr></table>", clientIP, Period.strDate1, Period.strDate2, DataBinder.Eval(e.Row.DataItem, "MessID"));
            }

            // обработка состояния письма
            string letterStateStr = LetterStateToStr((LettersState)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "StatusLetter")), e);
            // StatusLetter and AvState arrive as strings holding the enum's integer code; cells 5
            // and 6 are overwritten with the converters' HTML.
            e.Row.Cells[5].Text = letterStateStr;

            // обработка состояния антивируса
            string avStateStr = AVStateToStr((AVLettersState)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "AvState")), e);
            e.Row.Cells[6].Text = avStateStr;
        }
    }

    /// <summary>
    /// Выбор группы пользователей
    /// </summary>
    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Only hides the grid; no list is refilled here.
        gvRepLetters.Visible = false;
    }

    /// <summary>
    /// Integer codes parsed from StatusLetter; LetterStateToStr handles each of the three.
    /// </summary>
    public enum LettersState
    {
        lsReset = 0,
        lsFiltered = 1,
        lsSended = 2
    }

    /// <summary>
    /// Integer codes parsed from AvState, handled by AVStateToStr.
    /// </summary>
    public enum AVLettersState
    {
        asNone = 0,
        asVirusFind = 1
    }
}

/*
 * Shows an administrator-only trace of SMTP exchanges for a date range, and optionally for a
 * single message id taken from the query string. OnLoad checks access, reads the id, and on first
 * load fills the period from the query string. ShowRep then binds the grid, which makes the object
 * data source call ods_ObjectCreating. There CreateDataObject builds the query object from the id
 * and period. The same factory feeds the reporting control, so exported output matches the grid,
 * while RowDataBound formats each row for display.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TrafInsp; 
using eWorld.UI;
using System.Security.Principal;
using System.Data.SqlClient;
using TIDataObjects;
using IdcProvider;
using BasePages;
using TIPortal;

public partial class Admin_SMTPTrace : BasePage
{
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Filled from the query string on every request, postbacks included, because CreateDataObject
    /// reads it whenever the grid or reporting control needs data.
    /// </summary>
    string strMessId = null;
    protected override void OnLoad(EventArgs e)
    {
        // Установка сообщения для титульной страницы.
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTraceLetters);

        // Non-administrators get only the no-information label and a hidden period selector, and
        // the method returns before base.OnLoad runs.
        if (!TI.IsAdmin2())
        {
            PageUI.PutNoInfo(lblNoInfo);
            Period.Visible = false;
            return;
        }


        strMessId = Request.QueryString["MessId"];
        if (IsPostBack) return;

        ApplyDate12Options(this);

        string date = Request.QueryString["RepDate"];
        if (date != null)
        {
            DateTime t1 = DateTime.Parse(date);
            Period.strDate1 = t1.ToString("d");
            DateTime t2 = DateTime.Parse(Request.QueryString["RepDateEnd"]);
            // An end date earlier than the start becomes the start plus one day, so the period
            // never runs backwards.
            if (t2 < t1) t2 = t1.AddDays(1);
            Period.strDate2 = t2.ToString("d");
        }

        base.OnLoad(e);

        // ----------- Читаем идентификатор сообщения ------
        strMessId = Request.QueryString["MessId"];
        // The report runs on its own only when a message id is given; otherwise it waits for the
        // user to request it.
        if (!string.IsNullOrEmpty(strMessId)) ShowRep();
    }
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e) 
    {
        // The grid's current sort, paging and caption are copied so the reporting control
        // reproduces exactly what is on screen.
        ReportingControl1.SortExpression = gvRepSMTPTrace.SortExpression;
        ReportingControl1.SortDirection = gvRepSMTPTrace.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepSMTPTrace.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepSMTPTrace.PageCount;
        ReportingControl1.Caption = gvRepSMTPTrace.Caption;
        ReportingControl1.FormName = FormName.SMTPTraceReport;
        ReportingControl1.RequestingPage = this;
        ReportingControl1.StatisticsDataObject = CreateDataObject();
    }

    protected override void DoProfileComponent()
    {
        // Registers both period text boxes with their current values so SaveProfile can store
        // them.
        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }

    protected override void DoShowRep()
    {
        // A new request always starts from the first page, since an old page index may exceed the
        // new result's page count.
        gvRepSMTPTrace.PageIndex = 0;
        SaveProfile();
        ShowRep();
    }

    private void ShowRep()
    {
        Validate();
        if (Page.IsValid)
        {
            Panel1.Visible = true;
            gvRepSMTPTrace.Visible = true;
            gvRepSMTPTrace.PageSize = MainProfile.RowsPerPage;
            // Binding makes the object data source call ods_ObjectCreating, which supplies the
            // query object.
            DataBind();
        }
        else
            gvRepSMTPTrace.Visible = false;
    }

    protected SMTPTraceDataObject CreateDataObject()
    {
        return new SMTPTraceDataObject((BasePage)this, gvRepSMTPTrace, Resources.tiportal.MasterMenu_AdminTraceLetters,
                                            strMessId, Period.strDate1, Period.strDate2);
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        // Keeps the instance in the inherited field and hands it to the data source, so the data
        // source queries through it rather than making its own.
        dataObject = CreateDataObject(); 
        e.ObjectInstance = dataObject;
    }
    protected string GetAction(TSMTPCheckAction TISMTPCheckAction)
    {
        // Values outside the listed cases yield an empty string.
        string res = "";
        switch (TISMTPCheckAction)
        {
            case TSMTPCheckAction.saNone: res = @"None"; break;
            case TSMTPCheckAction.saBlock: res = @"Block"; break;
            case TSMTPCheckAction.saAccept: res = @"Accept"; break;
            case TSMTPCheckAction.saSkipNext: res = @"SkipNext"; break;
            case TSMTPCheckAction.saMax: res = @"MAX"; break;
        }
        return res;
    }

    protected void gvRepSMTPSend_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] subTitles =
            {
                Resources.tiportal.Rep_TimeTitle
                ,@"IP"
                , Resources.tiportal.Rep_Sender
                , @"Отклик SMTP"
                , Resources.tiportal.AdminMonitor_HeaderRxBytes
                , Resources.tiportal.AdminMonitor_HeaderTxBytes
                , Resources.tiportal.Rep_RuleText
                , Resources.tiportal.Rep_ActionText
                , Resources.tiportal.Rep_WeightText
                , Resources.tiportal.Rep_Tag1Text
            };

           PageUI.SetGWHeader(0,e, subTitles);

        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string dateTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            DateTime d = DateTime.Parse(dateTime);
            d = d.ToLocalTime();
            // The nobr wrapper keeps date and time on one line.
            e.Row.Cells[0].Text = String.Format("<nobr>{0}</nobr>", d.ToShortDateString() + " " + d.ToShortTimeString());

            // The address arrives as a signed integer string and is reinterpreted as unsigned, so
            // -1 becomes 4294967295 before formatting. An empty result leaves the bound cell text
            // unchanged.
            string ssstr = DataConverter.IPAddrToStr((uint)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ClientIP")));
            if (ssstr.Length > 0)
            {
                e.Row.Cells[1].Text = ssstr;
            }

            string SMTPRecv = (string)DataBinder.Eval(e.Row.DataItem, "SMTPRecv");

            // Long text is cut to 38 characters plus "..", giving 40, and the full text goes into
            // the tooltip. Everything shown is HTML-encoded.
            if (SMTPRecv.Length > 40)
            {
                e.Row.Cells[2].ToolTip = SMTPRecv;
                SMTPRecv = SMTPRecv.Substring(0, 38) + "..";
            }
            e.Row.Cells[2].Text = HttpUtility.HtmlEncode(SMTPRecv);
            
            string SMTPSend = (string)DataBinder.Eval(e.Row.DataItem, "SMTPSend");
            
            if (SMTPSend.Length > 40)
            {
                e.Row.Cells[3].ToolTip = SMTPSend;
                SMTPSend = SMTPSend.Substring(0, 38) + "..";
            }
            e.Row.Cells[3].Text = HttpUtility.HtmlEncode(SMTPSend);

            string Rule= (string)DataBinder.Eval(e.Row.DataItem, "Rule");
            if (Rule.Length > 40)
            {
                e.Row.Cells[6].ToolTip = Rule;
                Rule = Rule.Substring(0, 38) + "..";
            }
            e.Row.Cells[6].Text = HttpUtility.HtmlEncode(Rule);

            // The stored action is an integer string, cast to the enum and mapped to a label by
            // GetAction.
            e.Row.Cells[7].Text = (GetAction((TSMTPCheckAction)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Action"))));
        }
    }

    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Hides the grid so results from the previous selection aren't shown until the report is
        // run again.
        gvRepSMTPTrace.Visible = false;
    }

}

#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using TIDataObjects;
using ZedGraph;

using TrafInsp;
using TIS = TrafInsp.Server;
using TrafInsp.Server;
using TITypes;

using EntityDataObjects;
using TIPortal;
using BasePages;
#endregion

#pragma warning disable 1591

public class Admin_SMTPSend : BasePage, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.WebControls.Label lblNoInfo;

    protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
    
    protected System.Web.UI.WebControls.ImageButton imgParam;
    
    protected System.Web.UI.WebControls.Label lblParam;
    
    protected System.Web.UI.WebControls.Panel pnlParamHeader;
    
    protected System.Web.UI.WebControls.Label lblSender;
    
    protected System.Web.UI.WebControls.TextBox txbSender;
    
    protected System.Web.UI.WebControls.Label lblStrongSender;
    
    protected System.Web.UI.WebControls.CheckBox cbStrongSender;
    
    protected System.Web.UI.WebControls.Label lblRecipient;
    
    protected System.Web.UI.WebControls.TextBox txbRecipient;
    
    protected System.Web.UI.WebControls.Label lblStrongRecipient;
    
    protected System.Web.UI.WebControls.CheckBox cbStrongRecipient;
    
    protected System.Web.UI.WebControls.Label lblSubject;
    
    protected System.Web.UI.WebControls.TextBox txbSubject;
    
    protected System.Web.UI.WebControls.Label lblStrongSubject;
    
    protected System.Web.UI.WebControls.CheckBox cbStrongSubject;
    
    protected System.Web.UI.WebControls.Button btnClear;
    
    /// <summary>
    /// Панель поиска
    /// </summary>
    protected System.Web.UI.WebControls.Panel pnlParam;
    
    protected AjaxControlToolkit.CollapsiblePanelExtender cpePanel;

    /// <summary>
    /// Период
    /// </summary>
    protected DatePeriod Period;

    /// <summary>
    /// Панель с кнопками отправки
    /// </summary>
    protected ReportingControl ReportingControl1;
    
    /// <summary>
    /// GridView
    /// </summary>
    protected System.Web.UI.WebControls.GridView gvRepSMTPSend;

    /// <summary>
    /// Панель отчета
    /// </summary>
    protected System.Web.UI.WebControls.Panel Panel1;
    
    /// <summary>
    /// ObjectDataSource
    /// </summary>
    protected System.Web.UI.WebControls.ObjectDataSource ods;
    
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    protected System.Web.UI.HtmlControls.HtmlGenericControl divCntx;    

    protected override void OnLoad(EventArgs e) {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminPostLetters);
        
        if (!TI.IsAdmin2()) {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;

            return;
        }

        if (IsPostBack) return;

        lblParam.Text = Resources.tiportal.Form_ParamTitle;

        lblSender.Text = Resources.tiportal.Rep_Sender + ":";
        lblStrongSender.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblRecipient.Text = Resources.tiportal.Rep_Receiver + ":";
        lblStrongRecipient.Text = Resources.tiportal.Rep_StrongMatch + ":";
        lblSubject.Text = Resources.tiportal.Rep_Subject + ":";
        lblStrongSubject.Text = Resources.tiportal.Rep_StrongMatch + ":";

        btnClear.Text = Resources.tiportal.Rep_btnClearText;

        lblParam.Text = Resources.tiportal.Form_ParamTitle;
        //Если была нажата кнопка справки, выставление периода "за сутки" по дате
        //составленной из этого периода
        string repDate = Request.QueryString["RepDate"];
        if (repDate != null) {
            DateTime StartDate = DateTime.Parse(repDate);
            Period.strDate1 = StartDate.ToString("d");
            DateTime EndDate = StartDate.AddDays(1);
            Period.strDate2 = EndDate.ToString("d");
        }
        else {
            InitParams();
        }
        base.OnLoad(e);
    }

    /// <summary>
    /// Обработчиг событий панели с кнопками
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e) {

        ReportingControl1.SortExpression = gvRepSMTPSend.SortExpression; //сортировка
        ReportingControl1.SortDirection = gvRepSMTPSend.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepSMTPSend.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepSMTPSend.PageCount; //количество страниц
        ReportingControl1.Caption = gvRepSMTPSend.Caption; //Заголовок
        ReportingControl1.FormName = GalleTia.Portal.Common.FormName.AdminPostingMessages; //Отчет для печати или Excel
        ReportingControl1.RequestingPage = this; //Форма (страница)
        ReportingControl1.StatisticsDataObject = CreateDataObject();
    }

    protected override void DoProfileComponent() {
        ProfileComponent(txbSender, txbSender.Text);
        ProfileComponent(txbRecipient, txbRecipient.Text);
        ProfileComponent(txbSubject, txbSubject.Text);
        ProfileComponent(cbStrongSender, cbStrongSender.Checked);
        ProfileComponent(cbStrongRecipient, cbStrongRecipient.Checked);
        ProfileComponent(cbStrongSubject, cbStrongSubject.Checked);

        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }

    protected override void DoShowRep() {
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
            DataBind();
        }
        else
        {
            gvRepSMTPSend.Visible = false;
        }
    }

    protected SMTPSendDataObject CreateDataObject() {
        return new SMTPSendDataObject(this, gvRepSMTPSend, Resources.tiportal.MasterMenu_AdminPostLetters, txbSender.Text.Trim(),
                                        cbStrongSender.Checked, txbRecipient.Text.Trim(), cbStrongRecipient.Checked,
                                        txbSubject.Text.Trim(), cbStrongSubject.Checked);
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e) {
        dataObject = CreateDataObject();
        e.ObjectInstance = dataObject;
    }

    protected void gvRepSMTPSend_RowDataBound(Object sender, GridViewRowEventArgs e) {
        if (e.Row.RowType == DataControlRowType.Header) {
            //Header под столбцы
            string[] sHeaderText = { Resources.tiportal.Rep_TimeTitle, 
                Resources.tiportal.Rep_SizeText, 
                Resources.tiportal.Rep_Sender, 
                Resources.tiportal.Rep_Receiver,
                Resources.tiportal.Rep_Subject};

            TIPortal.PageUI.SetGWHeader(0, e, sHeaderText);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow) {
            //Конвертация строки в дату для корректного представления даты в группирующей строке
            string strDate = ((string)(DataBinder.Eval(e.Row.DataItem, "Time")));
            DateTime dtDate = DateTime.Parse(strDate);
            dtDate = dtDate.ToLocalTime();
            e.Row.Cells[0].Text = String.Format("<nobr>{0}</nobr>", dtDate.ToShortDateString() + " " + dtDate.ToShortTimeString());
            //обрезка текста в столбце "Тема сообщения"
            string strTemp = ((string)(DataBinder.Eval(e.Row.DataItem, "Subject")));
            if (strTemp.Length > 40) {
                e.Row.Cells[4].ToolTip = strTemp;
                strTemp = strTemp.Substring(0, 38) + "..";
            }
            else if (strTemp.Length == 0) {
                strTemp = "-";
            }
            e.Row.Cells[4].Text = strTemp;
        }
    }

    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e) {
        gvRepSMTPSend.Visible = false;
    }
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(Context.Profile));
        }
    }
    
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(Context.ApplicationInstance));
        }
    }
}
#pragma warning restore 1591

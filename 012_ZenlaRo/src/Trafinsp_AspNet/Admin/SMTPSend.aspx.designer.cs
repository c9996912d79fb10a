#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using TIDataObjects;
using ZedGraph;

using TrafInsp;

using TIPortal;
using BasePages;
#endregion

#pragma warning disable 1591

public partial class Admin_SMTPSend : BasePage, System.Web.SessionState.IRequiresSessionState {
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
    

    protected System.Web.UI.HtmlControls.HtmlGenericControl divCntx;    
}
#pragma warning restore 1591

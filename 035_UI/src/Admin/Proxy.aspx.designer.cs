public partial class Admin_Proxy {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>divCntx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    
    /// <summary>lblParam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblParam;
    
    /// <summary>lblUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUserGroup;
    
    /// <summary>ddlUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
    
    /// <summary>lblUser control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUser;
    
    /// <summary>ddlUser control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUser;
    
    /// <summary>Period control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
    
    /// <summary>lblHost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblHost;
    
    /// <summary>txbHost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox txbHost;
    
    /// <summary>btnHostClear control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnHostClear;
    
    /// <summary>lblType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblType;
    
    /// <summary>ddListContType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddListContType;
    
    /// <summary>btnShow control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnShow;
    
    /// <summary>btnReset control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnReset;
    
    /// <summary>pnlErrorArea control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlErrorArea;
    
    /// <summary>divData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel divData;
    
    /// <summary>ReportingControl1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::GalleTia.Portal.UI.Controls.ExcelPrintControl ReportingControl1;
    
    /// <summary>gv control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gv;
    
    /// <summary>ods control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
}

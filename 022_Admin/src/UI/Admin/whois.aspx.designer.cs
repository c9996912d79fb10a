public partial class Admin_whois {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>divCntx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    
    /// <summary>ipAddress control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox ipAddress;
    
    /// <summary>sourceList control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList sourceList;
    
    /// <summary>divBack control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBack;
    
    /// <summary>divData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
    
    /// <summary>tableData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tableData;
}

public partial class Controls_IPAddress {
    
    /// <summary>txb control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox txb;
    
    /// <summary>ftxb control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.FilteredTextBoxExtender ftxb;
    
    /// <summary>valtxb control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RegularExpressionValidator valtxb;
}

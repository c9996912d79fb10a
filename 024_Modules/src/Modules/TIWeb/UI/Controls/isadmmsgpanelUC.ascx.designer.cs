public partial class Admin_IsAdmMsgPanelUC {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>divNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNoInfo;
}

public partial class Admin_events {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>divCntx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    
    /// <summary>lblParam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblParam;
    
    /// <summary>lblEventsType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblEventsType;
    
    /// <summary>ddlEventsType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlEventsType;
    
    /// <summary>btnRefresh control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    
    /// <summary>gvRep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gvRep;
    
    /// <summary>odsRep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ObjectDataSource odsRep;
}

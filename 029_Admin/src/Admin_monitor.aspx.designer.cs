public partial class Admin_monitor {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>pnlParamHeader control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlParamHeader;
    
    /// <summary>lblParam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblParam;
    
    /// <summary>pnlParam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlParam;
    
    /// <summary>lblUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUserGroup;
    
    /// <summary>ddlUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
    
    /// <summary>lblUserTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUserTitle;
    
    /// <summary>ddlUser control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUser;
    
    /// <summary>Tabs control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabContainer Tabs;
    
    /// <summary>tblTBar control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblTBar;
    
    /// <summary>btnRefresh control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnRefresh;
    
    /// <summary>btnSendMsg control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnSendMsg;
    
    /// <summary>btnClientEdit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnClientEdit;
    
    /// <summary>btnClientAddCash control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnClientAddCash;
    
    /// <summary>btnClientStart control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnClientStart;
    
    /// <summary>btnClientPause control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnClientPause;
    
    /// <summary>btnClientStop control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnClientStop;
    
    /// <summary>pnlGv control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlGv;
    
    /// <summary>gv control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gv;
    
    /// <summary>ods control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
    
    /// <summary>lblExistColumns control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblExistColumns;
    
    /// <summary>lbExistColumns control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ListBox lbExistColumns;
    
    /// <summary>lblVisibleColumns control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblVisibleColumns;
    
    /// <summary>lbVisibleColumns control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ListBox lbVisibleColumns;
    
    /// <summary>btnUp control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnUp;
    
    /// <summary>btnDown control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnDown;
    
    /// <summary>btnDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnDef;
    
    /// <summary>btnApply control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnApply;
    
    /// <summary>hfClickDefBtn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfClickDefBtn;
    
    /// <summary>lblAutoUpdate control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblAutoUpdate;
    
    /// <summary>ddlAutoUpdate control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlAutoUpdate;
    
    /// <summary>lblTableHeight control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTableHeight;
    
    /// <summary>ddlTableHeight control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlTableHeight;
    
    /// <summary>lblTableWidth control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTableWidth;
    
    /// <summary>ddlTableWidth control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlTableWidth;
    
    /// <summary>lblTblShow control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTblShow;
    
    /// <summary>cbTblShow control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbTblShow;
}

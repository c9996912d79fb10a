public partial class Admin_CurrStat {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>divCntx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    
    /// <summary>lblParam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblParam;
    
    /// <summary>lblTypeRepTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTypeRepTitle;
    
    /// <summary>ddListTypeRep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddListTypeRep;
    
    /// <summary>lblList2Title control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblList2Title;
    
    /// <summary>ddList2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddList2;
    
    /// <summary>lblUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUnit;
    
    /// <summary>ddlUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUnit;
    
    /// <summary>lblLocIP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblLocIP;
    
    /// <summary>cbLocIP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbLocIP;
    
    /// <summary>lblPackets control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPackets;
    
    /// <summary>cbPackets control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbPackets;
    
    /// <summary>lblExtInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblExtInfo;
    
    /// <summary>cbExtInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbExtInfo;
    
    /// <summary>btnRefresh control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    
    /// <summary>hfMaxRx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfMaxRx;
    
    /// <summary>hfMaxTx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfMaxTx;
    
    /// <summary>gsView control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField gsView;
    
    /// <summary>gvRepNetStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gvRepNetStat;
    
    /// <summary>dsRepNetStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.XmlDataSource dsRepNetStat;
}

public partial class Admin_addgroup {
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>lblGroupName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblGroupName;
    
    /// <summary>lblInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblInfo;
    
    /// <summary>pnlGroupInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlGroupInfo;
    
    /// <summary>hfWrkMode control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfWrkMode;
    
    /// <summary>hfGroupGuid control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfGroupGuid;
    
    /// <summary>Tabs control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabContainer Tabs;
    
    /// <summary>lblName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblName;
    
    /// <summary>lblNote control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNote;
    
    /// <summary>tbName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbName;
    
    /// <summary>tbNote control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbNote;
    
    /// <summary>lblBillDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBillDef;
    
    /// <summary>lblUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUnit;
    
    /// <summary>lblPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPrice;
    
    /// <summary>lblTrafEx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafEx;
    
    /// <summary>lblPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPriceTime;
    
    /// <summary>cbBillDefault control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbBillDefault;
    
    /// <summary>pnlBillProp control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlBillProp;
    
    /// <summary>pnlPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlPriceTime;
    
    /// <summary>rblBillType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RadioButtonList rblBillType;
    
    /// <summary>rblTimeDaily control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RadioButtonList rblTimeDaily;
    
    /// <summary>tbUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbUnit;
    
    /// <summary>ntbPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPrice;
    
    /// <summary>ntbTrafEx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbTrafEx;
    
    /// <summary>ntbPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPriceTime;
    
    /// <summary>btnAdd control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnAdd;
    
    /// <summary>btnCancel control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnCancel;
}

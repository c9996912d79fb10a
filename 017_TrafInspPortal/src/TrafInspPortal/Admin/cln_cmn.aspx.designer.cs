public partial class Admin_cln_cmn {
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>lblInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblInfo;
    
    /// <summary>divCntx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    
    /// <summary>Tabs control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabContainer Tabs;
    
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
    
    /// <summary>lblUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUnit;
    
    /// <summary>lblPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPrice;
    
    /// <summary>lblTrafEx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafEx;
    
    /// <summary>lblTxTraffCorr control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTxTraffCorr;
    
    /// <summary>lblPCC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPCC;
    
    /// <summary>lblMailCost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMailCost;
    
    /// <summary>lblCash0 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCash0;
    
    /// <summary>lblCredit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCredit;
    
    /// <summary>lblPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPriceTime;
    
    /// <summary>tbUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbUnit;
    
    /// <summary>ntbPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPrice;
    
    /// <summary>ntbTrafEx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbTrafEx;
    
    /// <summary>ntbTxTraffCorr control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbTxTraffCorr;
    
    /// <summary>ntbPCC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPCC;
    
    /// <summary>ntbMailCost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbMailCost;
    
    /// <summary>ntbCash0 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbCash0;
    
    /// <summary>ntbCredit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbCredit;
    
    /// <summary>ntbPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPriceTime;
    
    /// <summary>tblShedule control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblShedule;
    
    /// <summary>btnSave control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnSave;
    
    /// <summary>btnCancel control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnCancel;
}

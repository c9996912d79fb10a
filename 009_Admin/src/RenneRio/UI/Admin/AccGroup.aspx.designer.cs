public partial class Admin_AccGroup {
    /// <summary>IsAdmMsgPanel1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::Admin_IsAdmMsgPanelUC IsAdmMsgPanel1;
    
    /// <summary>divAllData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAllData;
    
    /// <summary>lblDisplayName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDisplayName;
    
    /// <summary>lblState control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblState;
    
    /// <summary>lblBillMode control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBillMode;
    
    /// <summary>lblStateBlockType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblStateBlockType;
    
    /// <summary>lblStartSession control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblStartSession;
    
    /// <summary>lblStartActiveSess control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblStartActiveSess;
    
    /// <summary>TarifCash control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label TarifCash;
    
    /// <summary>TarifCredit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label TarifCredit;
    
    /// <summary>TarifBalance control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label TarifBalance;
    
    /// <summary>lblMoneyTotal control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMoneyTotal;
    
    /// <summary>PriceTimeTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTitle;
    
    /// <summary>PriceTimeTab1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab1;
    
    /// <summary>PriceTimeTab1v control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab1v;
    
    /// <summary>PriceTimeTab2v control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab2v;
    
    /// <summary>PriceTimeTab3v control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab3v;
    
    /// <summary>tblrowCreditLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowCreditLimit;
    
    /// <summary>tblrowPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowPriceTime;
    
    /// <summary>tblrowPriceTimev control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowPriceTimev;
    
    /// <summary>gvTariffs control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gvTariffs;
}

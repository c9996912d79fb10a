public partial class Admin_Add_cash {
    /// <summary>IsAdmMsgPanel1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::Admin_IsAdmMsgPanelUC IsAdmMsgPanel1;
    
    /// <summary>divAllData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAllData;
    
    /// <summary>tblrowAddResult control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowAddResult;
    
    /// <summary>lblAddResult control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblAddResult;
    
    /// <summary>cAccountSelecter control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::TIPortalControls.AccountSelecter cAccountSelecter;
    
    /// <summary>pAddCashForm control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pAddCashForm;
    
    /// <summary>lblDisplayName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDisplayName;
    
    /// <summary>lblGroupName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblGroupName;
    
    /// <summary>lblStatus control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblStatus;
    
    /// <summary>lblCash control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCash;
    
    /// <summary>lblBalance control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBalance;
    
    /// <summary>InfoBtnText control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label InfoBtnText;
    
    /// <summary>txbFCashToAdd control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox txbFCashToAdd;
    
    /// <summary>valCash1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator valCash1;
    
    /// <summary>valCash2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CompareValidator valCash2;
    
    /// <summary>AdmNote control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTextArea AdmNote;
    
    /// <summary>chbUserVisComment control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chbUserVisComment;
    
    /// <summary>btnAddCash control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnAddCash;
}

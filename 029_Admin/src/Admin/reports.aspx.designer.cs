public partial class Admin_reports {
    
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>tblRep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblRep;
    
    /// <summary>hlTraf control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlTraf;
    
    /// <summary>lblTraf control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTraf;
    
    /// <summary>hlNetStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlNetStat;
    
    /// <summary>lblNetStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNetStat;
    
    /// <summary>hlCurrStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlCurrStat;
    
    /// <summary>lblCurrStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCurrStat;
    
    /// <summary>hlBill control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlBill;
    
    /// <summary>lblBill control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBill;
    
    /// <summary>hlProxy control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlProxy;
    
    /// <summary>lblProxy control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblProxy;
    
    /// <summary>hlActivity control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlActivity;
    
    /// <summary>lblActivity control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblActivity;
    
    /// <summary>hlLetters control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlLetters;
    
    /// <summary>lblLetters control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblLetters;
    
    /// <summary>hlAntispam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlAntispam;
    
    /// <summary>lblAntispam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblAntispam;
    
    /// <summary>hlAntiVirus control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlAntiVirus;
    
    /// <summary>lblAntiVirus control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblAntiVirus;
}

public partial class Admin_antispam {
    
    /// <summary>hlSpamLetters control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlSpamLetters;
    
    /// <summary>lblSpamLetters control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblSpamLetters;
    
    /// <summary>hlSpamRules control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HyperLink hlSpamRules;
    
    /// <summary>lblSpamRules control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblSpamRules;
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
}

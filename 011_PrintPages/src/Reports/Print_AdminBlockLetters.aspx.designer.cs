#pragma warning disable 1591

/// <summary>
///Print_AdminBlockLettersPrint class.
///</summary>
/// <remarks>
///Auto-generated class.
/// </remarks>
public partial class Print_AdminBlockLettersPrint {
    
    /// <summary>
    /// XmlDataSource1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.XmlDataSource XmlDataSource1;
    
    /// <summary>
    /// GridView1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.GridView GridView1;
}

#pragma warning restore 1591

public partial class ReportingControl {
    
    /// <summary>
    /// btPrintCurrent control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton btPrintCurrent;
    
    /// <summary>
    /// btPrintAll control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton btPrintAll;
    
    /// <summary>
    /// btExportCurrent control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton btExportCurrent;
    
    /// <summary>
    /// btExportAll control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton btExportAll;
    
    /// <summary>
    /// Panel1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel Panel1;
    
    /// <summary>
    /// MainContent control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainContent;
}

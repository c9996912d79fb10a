public partial class ReportingControl2 {
    
    /// <summary>
    /// lblCaption control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblCaption;
    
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
    /// pnlPrintAndExport control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel pnlPrintAndExport;
    
    /// <summary>
    /// MainContent control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainContent;
}

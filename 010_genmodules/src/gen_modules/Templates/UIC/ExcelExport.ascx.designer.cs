namespace GalleTia.Portal.UI.Controls {
    
    
    public partial class ExcelExport {
        
        /// <summary>
        /// btExportCurrent control.
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton btExportCurrent;
        
        /// <summary>
        /// btExportAll control.
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton btExportAll;
    }
}

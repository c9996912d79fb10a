namespace GalleTia.Portal.UI.Controls {
    
    
    public partial class ExcelPrintControl {
        
        /// <summary>lblCaption control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaption;
        
        /// <summary>btPrintCurrent control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.LinkButton btPrintCurrent;
        
        /// <summary>btPrintAll control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.LinkButton btPrintAll;
        
        /// <summary>btExportCurrent control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.LinkButton btExportCurrent;
        
        /// <summary>btExportAll control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.LinkButton btExportAll;
        
        /// <summary>pnlPrintAndExport control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel pnlPrintAndExport;
        
        /// <summary>MainContent control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainContent;
    }
}

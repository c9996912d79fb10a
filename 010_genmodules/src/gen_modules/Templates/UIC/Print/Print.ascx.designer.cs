namespace GalleTia.Poartal.UI.Controls {
    
    
    public partial class Print {
        
        /// <summary>
        /// btPrintCurrent control.
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton btPrintCurrent;
        
        /// <summary>
        /// btPrintAll control.
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton btPrintAll;
    }
}

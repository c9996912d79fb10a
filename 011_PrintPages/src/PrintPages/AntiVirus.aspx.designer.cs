namespace GalleTia.Portal.UI.Print {
    
    
    public partial class AntiVirus {
        
        /// <summary>divData control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
        
        /// <summary>gv control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.GridView gv;
    }
}

namespace GalleTia.Portal.UI.Print {
    
    
    public partial class SMTP {
        
        /// <summary>dataPanel control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel dataPanel;
        
        /// <summary>lblCaptionFirstPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaptionFirstPart;
        
        /// <summary>lblCaptionSecondPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaptionSecondPart;
        
        /// <summary>gridView control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.GridView gridView;
    }
}

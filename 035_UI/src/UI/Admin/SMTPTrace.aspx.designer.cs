namespace GalleTia.Portal.UI.Admin {
    
    
    public partial class SMTPTrace {
        
        /// <summary>lblCaptionFirstPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaptionFirstPart;
        
        /// <summary>lblCaptionSecondPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaptionSecondPart;
        
        /// <summary>gridView control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.GridView gridView;
        
        /// <summary>dataPanel control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel dataPanel;
        
        /// <summary>lblErrorMessage control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblErrorMessage;
        
        /// <summary>errorPanel control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel errorPanel;
    }
}

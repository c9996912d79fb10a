namespace GalleTia.Portal.UI.Controls {
    
    
    public partial class IPAddressTextBox {
        
        /// <summary>txtIP1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtIP1;
        
        /// <summary>Label1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label Label1;
        
        /// <summary>txtIP1Extender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtIP1Extender;
        
        /// <summary>txtIP2 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtIP2;
        
        /// <summary>Label2 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label Label2;
        
        /// <summary>txtIP2Extender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtIP2Extender;
        
        /// <summary>txtIP3 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtIP3;
        
        /// <summary>Label3 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label Label3;
        
        /// <summary>txtIP3Extender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtIP3Extender;
        
        /// <summary>txtIP4 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtIP4;
        
        /// <summary>txtIP4Extender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtIP4Extender;
        
        /// <summary>IPAddressSizeValidator control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CustomValidator IPAddressSizeValidator;
        
        /// <summary>EmptyTextBoxesValidator control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CustomValidator EmptyTextBoxesValidator;
    }
}

namespace GalleTia.Portal.UI.Admin {
    
    
    public partial class SMTP {
        
        /// <summary>ScriptManager1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
        
        /// <summary>imgParam control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ImageButton imgParam;
        
        /// <summary>lblParam control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblParam;
        
        /// <summary>pnlParamHeader control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel pnlParamHeader;
        
        /// <summary>Period control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
        
        /// <summary>ddlLettersType control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlLettersType;
        
        /// <summary>Panel1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel Panel1;
        
        /// <summary>ddlLettersSortType control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlLettersSortType;
        
        /// <summary>Panel3 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel Panel3;
        
        /// <summary>btBuildReport control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btBuildReport;
        
        /// <summary>lblSender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblSender;
        
        /// <summary>txtSender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtSender;
        
        /// <summary>lblReceiver control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblReceiver;
        
        /// <summary>txtReceiver control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtReceiver;
        
        /// <summary>lblSubject control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblSubject;
        
        /// <summary>txtSubject control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        
        /// <summary>lblIP control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblIP;
        
        /// <summary>IPAddressTextBox1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.IPAddressTextBox IPAddressTextBox1;
        
        /// <summary>lblByteSize control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblByteSize;
        
        /// <summary>lblFrom control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblFrom;
        
        /// <summary>txtByteSizeFrom control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtByteSizeFrom;
        
        /// <summary>txtByteSizeFromExtender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtByteSizeFromExtender;
        
        /// <summary>lblTo control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblTo;
        
        /// <summary>txtByteSizeTo control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtByteSizeTo;
        
        /// <summary>txtByteSizeToExtender control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtByteSizeToExtender;
        
        /// <summary>SizeTextBoxesValidator control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CustomValidator SizeTextBoxesValidator;
        
        /// <summary>SizeRangeValidator control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CustomValidator SizeRangeValidator;
        
        /// <summary>btClearFilter control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btClearFilter;
        
        /// <summary>Panel2 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel Panel2;
        
        /// <summary>Label8 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label Label8;
        
        /// <summary>DropDownList1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
        
        /// <summary>btnReset control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnReset;
        
        /// <summary>pnlParam control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel pnlParam;
        
        /// <summary>cpePanel control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.CollapsiblePanelExtender cpePanel;
        
        /// <summary>lblCaptionFirstPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaptionFirstPart;
        
        /// <summary>lblCaptionSecondPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCaptionSecondPart;
        
        /// <summary>Print1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.Print Print1;
        
        /// <summary>ExcelExport1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.ExcelExport ExcelExport1;
        
        /// <summary>gridView control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.GridView gridView;
        
        /// <summary>dataPanel control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel dataPanel;
        
        /// <summary>lblErrorCaptionFirstPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblErrorCaptionFirstPart;
        
        /// <summary>lblErrorCaptionSecondPart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblErrorCaptionSecondPart;
        
        /// <summary>lblErrorMessage control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblErrorMessage;
        
        /// <summary>ods control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ObjectDataSource ods;
        
        /// <summary>errorPanel control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel errorPanel;
    }
}

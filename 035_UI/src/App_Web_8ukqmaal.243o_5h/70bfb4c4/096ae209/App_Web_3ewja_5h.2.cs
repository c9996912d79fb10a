using System;

#pragma warning disable 1591

namespace GalleTia.Portal.UI.Admin {
    
    
    public partial class SMTP : BasePages.BasePage, System.Web.SessionState.IRequiresSessionState {
        protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
        
        protected System.Web.UI.WebControls.ImageButton imgParam;
        
        protected System.Web.UI.WebControls.Label lblParam;
        
        protected System.Web.UI.WebControls.Panel pnlParamHeader;
        
        protected GalleTia.Portal.UI.Controls.DateTimePeriod Period;

        protected System.Web.UI.WebControls.DropDownList ddlLettersType;
        
        protected System.Web.UI.WebControls.Panel Panel1;
        
        protected System.Web.UI.WebControls.DropDownList ddlLettersSortType;
        
        protected System.Web.UI.WebControls.Panel Panel3;
        
        protected System.Web.UI.WebControls.Button btBuildReport;
        
        protected System.Web.UI.WebControls.Label lblSender;
        
        protected System.Web.UI.WebControls.TextBox txtSender;
        
        protected System.Web.UI.WebControls.Label lblReceiver;
        
        protected System.Web.UI.WebControls.TextBox txtReceiver;
        
        protected System.Web.UI.WebControls.Label lblSubject;
        
        protected System.Web.UI.WebControls.TextBox txtSubject;
        
        protected System.Web.UI.WebControls.Label lblIP;
        
        protected GalleTia.Portal.UI.Controls.IPAddressTextBox IPAddressTextBox1;
        
        protected System.Web.UI.WebControls.Label lblByteSize;
        
        protected System.Web.UI.WebControls.Label lblFrom;
        
        protected System.Web.UI.WebControls.TextBox txtByteSizeFrom;
        
        protected AjaxControlToolkit.FilteredTextBoxExtender txtByteSizeFromExtender;
        
        protected System.Web.UI.WebControls.Label lblTo;
        
        protected System.Web.UI.WebControls.TextBox txtByteSizeTo;
        
        protected AjaxControlToolkit.FilteredTextBoxExtender txtByteSizeToExtender;
        
        protected System.Web.UI.WebControls.CustomValidator SizeTextBoxesValidator;
        
        protected System.Web.UI.WebControls.CustomValidator SizeRangeValidator;
        
        protected System.Web.UI.WebControls.Button btClearFilter;
        
        protected System.Web.UI.WebControls.Panel Panel2;
        
        protected System.Web.UI.WebControls.Label Label8;
        
        protected System.Web.UI.WebControls.DropDownList DropDownList1;
        
        protected System.Web.UI.WebControls.Button btnReset;
        
        protected System.Web.UI.WebControls.Panel pnlParam;
        
        protected AjaxControlToolkit.CollapsiblePanelExtender cpePanel;

        protected System.Web.UI.WebControls.Label lblCaptionFirstPart;
        
        protected System.Web.UI.WebControls.Label lblCaptionSecondPart;
        
        protected GalleTia.Portal.UI.Controls.Print Print1;
        
        protected GalleTia.Portal.UI.Controls.ExcelExport ExcelExport1;
        
        protected System.Web.UI.WebControls.GridView gridView;
        
        protected System.Web.UI.WebControls.Panel dataPanel;
        
        protected System.Web.UI.WebControls.Label lblErrorCaptionFirstPart;
        
        protected System.Web.UI.WebControls.Label lblErrorCaptionSecondPart;
        
        protected System.Web.UI.WebControls.Label lblErrorMessage;
        
        protected System.Web.UI.WebControls.ObjectDataSource ods;
        
        protected System.Web.UI.WebControls.Panel errorPanel;
    }
}

#pragma warning restore 1591

namespace GalleTia.Portal.UI.Admin {
    
    
    public partial class Admin_atraf_time {
        
        /// <summary>lblNoInfo control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblNoInfo;
        
        /// <summary>divCntx control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
        
        /// <summary>hfLsts control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.HiddenField hfLsts;
        
        /// <summary>lblParam control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblParam;
        
        /// <summary>Period control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
        
        /// <summary>lblTypeRep control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblTypeRep;
        
        /// <summary>ddlTypeRep control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTypeRep;
        
        /// <summary>ddlTariff control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTariff;
        
        /// <summary>pnlGrTime control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel pnlGrTime;
        
        /// <summary>rblGrTime control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.RadioButtonList rblGrTime;
        
        /// <summary>pnlCTr control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel pnlCTr;
        
        /// <summary>cbRx control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CheckBox cbRx;
        
        /// <summary>cbTx control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CheckBox cbTx;
        
        /// <summary>cbCache control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CheckBox cbCache;
        
        /// <summary>cbRxMail control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CheckBox cbRxMail;
        
        /// <summary>cbAccrued control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CheckBox cbAccrued;
        
        /// <summary>Tabs control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabContainer Tabs;
        
        /// <summary>Panel1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabPanel Panel1;
        
        /// <summary>ddlUserGroup control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
        
        /// <summary>lbExistClients control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ListBox lbExistClients;
        
        /// <summary>btnRightCl control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnRightCl;
        
        /// <summary>btnLeftCl control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnLeftCl;
        
        /// <summary>btnAllCl control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnAllCl;
        
        /// <summary>btnFillCl control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnFillCl;
        
        /// <summary>Panel2 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabPanel Panel2;
        
        /// <summary>lbExistGroups control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ListBox lbExistGroups;
        
        /// <summary>btnRightGr control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnRightGr;
        
        /// <summary>btnLeftGr control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnLeftGr;
        
        /// <summary>btnAllGr control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnAllGr;
        
        /// <summary>btnFillGr control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnFillGr;
        
        /// <summary>Panel3 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabPanel Panel3;
        
        /// <summary>ddlExtGroup control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlExtGroup;
        
        /// <summary>lbExistCounters control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ListBox lbExistCounters;
        
        /// <summary>btnRightCnt control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnRightCnt;
        
        /// <summary>btnLeftCnt control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnLeftCnt;
        
        /// <summary>btnAllCnt control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnAllCnt;
        
        /// <summary>btnFillCnt control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnFillCnt;
        
        /// <summary>lblSelectedCounters control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblSelectedCounters;
        
        /// <summary>lbSelectedCounters control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ListBox lbSelectedCounters;
        
        /// <summary>btnUp control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnUp;
        
        /// <summary>btnDown control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnDown;
        
        /// <summary>btnClear control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnClear;
        
        /// <summary>btnDef control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnDef;
        
        /// <summary>btBuildReport control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btBuildReport;
        
        /// <summary>pnlErrorArea control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel pnlErrorArea;
        
        /// <summary>hfCurrPage control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
        
        /// <summary>hfPages control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.HiddenField hfPages;
        
        /// <summary>divData control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
        
        /// <summary>DataTabs control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabContainer DataTabs;
        
        /// <summary>TabPanel1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabPanel TabPanel1;
        
        /// <summary>ReportingControl1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.ExcelPrintControl ReportingControl1;
        
        /// <summary>divTable control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTable;
        
        /// <summary>TabPanel2 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.TabPanel TabPanel2;
        
        /// <summary>lblCapData control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCapData;
        
        /// <summary>tblData control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlTable tblData;
        
        /// <summary>divNavBarG control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNavBarG;
        
        /// <summary>btnStartG control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnStartG;
        
        /// <summary>btnPrevG control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnPrevG;
        
        /// <summary>lblCap1G control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCap1G;
        
        /// <summary>ddlCurrPageG control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrPageG;
        
        /// <summary>lblCap2G control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblCap2G;
        
        /// <summary>btnNextG control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnNextG;
        
        /// <summary>btnEndG control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnEndG;
    }
}

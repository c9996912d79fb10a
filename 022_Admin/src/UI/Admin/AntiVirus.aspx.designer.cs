namespace GalleTia.Portal.UI.Admin {
    
    
    public partial class AntiVirus {
        
        /// <summary>lblNoInfo control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblNoInfo;
        
        /// <summary>divCntx control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
        
        /// <summary>lblParam control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblParam;
        
        /// <summary>lblUserGroup control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblUserGroup;
        
        /// <summary>ddlUserGroup control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
        
        /// <summary>lblUser control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblUser;
        
        /// <summary>ddlUser control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlUser;
        
        /// <summary>Period control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
        
        /// <summary>divData control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
        
        /// <summary>ReportingControl1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::GalleTia.Portal.UI.Controls.ExcelPrintControl ReportingControl1;
        
        /// <summary>gv control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.GridView gv;
    }
}

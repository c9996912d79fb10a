public partial class Admin_NetStat {
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>divCntx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    
    /// <summary>lblParam control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblParam;
    
    /// <summary>lblTypeRepTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTypeRepTitle;
    
    /// <summary>ddListTypeRep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddListTypeRep;
    
    /// <summary>TPR2Group control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl TPR2Group;
    
    /// <summary>lblUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUserGroup;
    
    /// <summary>ddlUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
    
    /// <summary>lblList2Title control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblList2Title;
    
    /// <summary>ddList2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddList2;
    
    /// <summary>Period control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
    
    /// <summary>lblHost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblHost;
    
    /// <summary>tbHost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbHost;
    
    /// <summary>lblProto control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblProto;
    
    /// <summary>ddlProto control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlProto;
    
    /// <summary>ntbProto control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox ntbProto;
    
    /// <summary>lblLocPort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblLocPort;
    
    /// <summary>ntbLocPort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox ntbLocPort;
    
    /// <summary>lblPeerPort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPeerPort;
    
    /// <summary>ntbPeerPort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox ntbPeerPort;
    
    /// <summary>btnClear control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnClear;
    
    /// <summary>ddListSort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddListSort;
    
    /// <summary>ddlUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUnit;
    
    /// <summary>ddlTypeRep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlTypeRep;
    
    /// <summary>cbPackets control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbPackets;
    
    /// <summary>cbExtInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbExtInfo;
    
    /// <summary>cbScale control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbScale;
    
    /// <summary>btnShow control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnShow;
    
    /// <summary>btnReset control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnReset;
    
    /// <summary>pnlErrorArea control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlErrorArea;
    
    /// <summary>gsView control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField gsView;
    
    /// <summary>hfPages control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfPages;
    
    /// <summary>hfCurrPage control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    
    /// <summary>hfMax control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfMax;
    
    /// <summary>hfMaxSort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfMaxSort;
    
    /// <summary>hfMaxGraf control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfMaxGraf;
    
    /// <summary>hfd1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfd1;
    
    /// <summary>hfd2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfd2;
    
    /// <summary>hfScale control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfScale;
    
    /// <summary>hfBaseSort control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfBaseSort;
    
    /// <summary>divData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
    
    /// <summary>ReportingControl1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::ReportingControl2 ReportingControl1;
    
    /// <summary>Tabs1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabContainer Tabs1;
    
    /// <summary>TabPanel1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabPanel TabPanel1;
    
    /// <summary>gv control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gv;
    
    /// <summary>ods control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
    
    /// <summary>TabPanel2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabPanel TabPanel2;
    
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
    
    /// <summary>ccCSG control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::ZedGraph.Web.ZedGraphWeb ccCSG;
    
    /// <summary>TabPanel3 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabPanel TabPanel3;
    
    /// <summary>ccCSD control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::ZedGraph.Web.ZedGraphWeb ccCSD;
}

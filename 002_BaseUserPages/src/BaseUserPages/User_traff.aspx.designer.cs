public partial class User_traff
{
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    protected global::System.Web.UI.WebControls.Label lblParam;
    protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
    protected global::System.Web.UI.WebControls.Panel pnlGrTime;
    protected global::System.Web.UI.WebControls.RadioButtonList rblGrTime;
    protected global::System.Web.UI.WebControls.Button btnShow;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::ReportingControl2 ReportingControl1;
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
    protected global::System.Web.UI.WebControls.GridView gv;
}

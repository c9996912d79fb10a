public partial class User_Billing
{
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    protected global::System.Web.UI.WebControls.Label lblParam;
    protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
    protected global::System.Web.UI.WebControls.Label lblFlags;
    protected global::System.Web.UI.WebControls.DropDownList ddlFlags;
    protected global::System.Web.UI.WebControls.Button btnShow;
    protected global::System.Web.UI.WebControls.Panel pBillingRep;
    protected global::ReportingControl2 ReportingControl1;
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
    protected global::System.Web.UI.WebControls.GridView gvRepBilling;
}

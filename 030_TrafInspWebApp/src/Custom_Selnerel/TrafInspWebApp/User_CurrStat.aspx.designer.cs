public partial class User_CurrStat
{
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
    protected global::System.Web.UI.WebControls.GridView gvRepNetStat;
}

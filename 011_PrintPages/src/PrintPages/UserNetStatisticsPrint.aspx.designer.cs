public partial class Print_UserNetStatisticsPrint
{
    protected global::System.Web.UI.WebControls.XmlDataSource XmlDataSource1;
    protected global::System.Web.UI.WebControls.GridView GridView1;
}

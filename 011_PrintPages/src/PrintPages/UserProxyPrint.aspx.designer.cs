public partial class UserProxyPrint
{
    protected global::System.Web.UI.WebControls.XmlDataSource XmlDataSource1;
    protected global::System.Web.UI.WebControls.GridView GridView1;
}

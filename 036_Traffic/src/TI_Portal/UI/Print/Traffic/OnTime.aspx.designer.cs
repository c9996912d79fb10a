namespace GalleTia.Portal.UI.Print.Traffic
{
  public partial class OnTime
  {
    protected global::System.Web.UI.WebControls.Label lblCaptionFirstPart;

    protected global::System.Web.UI.WebControls.Label lblCaptionSecondPart;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTable;

    protected global::System.Web.UI.WebControls.Panel dataPanel;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
  }
}

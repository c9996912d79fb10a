public partial class User_letters
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInfo;
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCntx;
    protected global::GalleTia.Portal.UI.Controls.DateTimePeriod Period;
    protected global::System.Web.UI.WebControls.TextBox txtSender;
    protected global::System.Web.UI.WebControls.TextBox txtReceiver;
    protected global::System.Web.UI.WebControls.TextBox txtSubject;
    protected global::System.Web.UI.WebControls.DropDownList ddlStatusType;
    protected global::System.Web.UI.WebControls.DropDownList ddlLettersSortType;
    protected global::System.Web.UI.WebControls.Button btnShow;
    protected global::System.Web.UI.WebControls.Button btnReset;
    protected global::System.Web.UI.WebControls.Panel pnlRep;
    protected global::System.Web.UI.WebControls.Label lblCaption;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHB;
    protected global::System.Web.UI.WebControls.ImageButton imGood;
    protected global::System.Web.UI.WebControls.ImageButton imUndef;
    protected global::System.Web.UI.WebControls.ImageButton imBad;
    protected global::System.Web.UI.WebControls.ObjectDataSource ods;
    protected global::System.Web.UI.WebControls.GridView gvRep;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFooter;
}

/*
 * Shows the user-login information page. The title joins the server name with the login caption,
 * and the file resolved from ru/AuPage.txt is read into txtAuPage with a break tag before each
 * line.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Hosting;
using System.Web.Profile;
using ASP;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using TrafInsp;

public partial class _auinfo : System.Web.UI.Page {
    protected void Page_Load(object sender, EventArgs e) {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.Admin_UserLogin;

        string s_filename;

        // Only the application folder path is lowercased, before the fixed file name is appended.
        // The path returned by GetLangPage is checked for existence before any read.
        s_filename = TIPortal.LangPage.GetLangPage(HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/AuPage.txt");

        if (System.IO.File.Exists(s_filename) == true) {
            StreamReader objReader = File.OpenText(s_filename);
            StringBuilder sb = new StringBuilder("");
            while (objReader.Peek() >= 0) {
                sb.Append("<br/>" + objReader.ReadLine());
            }
            objReader.Close();

            txtAuPage.InnerHtml = sb.ToString();
        }



    }
    protected DefaultProfile Profile {
        get { return ((DefaultProfile)(Context.Profile)); }
    }
    protected global_asax ApplicationInstance {
        get { return ((global_asax)(Context.ApplicationInstance)); }
    }
}

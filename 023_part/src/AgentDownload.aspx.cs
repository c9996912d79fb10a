/*
 * Fills the agent download page: sets the browser title from the server name and a localized
 * caption, then reads a text file line by line and shows it as HTML in txtDownloadPage.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

public partial class AgentDownload : System.Web.UI.Page
{
    protected void Page_Load(object sender, System.EventArgs e)
    {

        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_LoadAgent;

        string stPath = TIPortal.LangPage.GetLangPage(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/AgDownload.txt");
        if (File.Exists(stPath))
        {
            StreamReader sr = File.OpenText(stPath);
            StringBuilder sb = new StringBuilder("");
            // Peek returns -1 at end of stream, so lines "a" and "b" become "<br/>a<br/>b", with a
            // break before the first line too.
            while (sr.Peek() >= 0)
            {
                sb.Append("<br/>" + sr.ReadLine());
            }
            sr.Close();
            txtDownloadPage.InnerHtml = sb.ToString();
        };

    }
}

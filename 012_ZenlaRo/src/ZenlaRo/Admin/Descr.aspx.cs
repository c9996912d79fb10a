/*
 * For admins, shows a description text file as HTML, with each line preceded by a line break.
 * Other visitors get a message chosen by their login state.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using TrafInsp;
using TIPortal;

public partial class Admin_Descr : Page
{

    protected void Page_Load(object sender, System.EventArgs e)
    {

        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminDescr;

        if (TI.IsAdmin())
        {
            lblNoInfo.Visible = false;
            // The path is the lowercased application root plus ru/DescrPage.txt, passed through
            // LangPage.GetLangPage; if the file is missing the description stays empty and no
            // message appears.
            string path = LangPage.GetLangPage(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/DescrPage.txt");
            if (File.Exists(path))
            {
                StreamReader sr = File.OpenText(path);
                System.Text.StringBuilder sb = new System.Text.StringBuilder("");
                while (sr.Peek() >= 0)
                {
                   // Lines go into InnerHtml as they are, so any markup in the file is rendered.
                   sb.Append("<br/>" + sr.ReadLine());
                }
                sr.Close();
                txtDescrPage.InnerHtml = sb.ToString();
            }
        }
        else
        {
            // пользователь не вошел
            if (!TIIdentity.Current.IsAuthenticated)
            {
                // Messages are picked in order: not logged in, logged in as a TI user (named in
                // the text), otherwise no data.
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            }
            else if (TIIdentity.Current.IsTIUser())
            {
                lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TIIdentity.Current.LoginName +
                    " " + Resources.tiportal.NoInfo_NotTIAdmin2;
            }
            else lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;

            lblNoInfo.Visible = true;
        }
    }
}

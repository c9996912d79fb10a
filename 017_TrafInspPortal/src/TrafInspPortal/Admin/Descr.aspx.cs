/*
 * Shows administrators a description text read from a file; other users get a message that depends
 * on whether they are logged in and whether they are a TI user. The file path is the lower-cased
 * application path plus "ru/DescrPage.txt", passed through LangPage.GetLangPage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.IO;
using System.Text;
using TrafInsp;
using TIPortal;

public partial class Admin_Descr : System.Web.UI.Page, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminDescr;
        if (!TI.IsAdmin())
        {
            if (!TIIdentity.Current.IsAuthenticated)
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            else
                if (TIIdentity.Current.IsTIUser())
                    lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIAdmin2;
                else lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;

            lblNoInfo.Visible = true;
        }
        else
        {
            lblNoInfo.Visible = false;
            
            String _filenameW = LangPage.GetLangPage(
                System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/DescrPage.txt");
            // If the file does not exist, txtDescrPage keeps its markup content.
            if (File.Exists(_filenameW))
            {
                StreamReader srw = File.OpenText(_filenameW);
                StringBuilder tmpString = new StringBuilder("");
                // Reads until Peek reports end of stream; each line is prefixed with a line break,
                // so the output starts with one, and the text is inserted as HTML without
                // encoding.
                while (srw.Peek() >= 0)
                    tmpString.Append("<br/>" + srw.ReadLine());

                srw.Close();
                txtDescrPage.InnerHtml = tmpString.ToString();
            }
        }
    }
}

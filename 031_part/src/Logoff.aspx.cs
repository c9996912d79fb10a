/*
 * Signs the current user out, then redirects to the "Redirect" request parameter if it passes a
 * local-URL check, otherwise to the default page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TrafInsp;

public partial class Logoff : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        TIIdentity.Logoff(true);
        string redirect = Request.Params["Redirect"];
        if(redirect == null || !IsLocalUrl(redirect))
            redirect = "~/Default.aspx";
        Response.Redirect(redirect);
    }

    /// <summary>
    /// Accepts only relative URLs. It rejects empty strings, backslashes, control characters and
    /// "//" even after a leading "~". For example, "~/User/x.aspx" passes and "~//host/x" fails.
    /// </summary>
    private static bool IsLocalUrl(string url)
    {
        if (url.Length == 0 || url.IndexOf('\\') >= 0)
            return false;
        foreach (char c in url)
        {
            if (Char.IsControl(c))
                return false;
        }
        if (url.StartsWith("~"))
            url = url.Substring(1);
        if (url.StartsWith("//"))
            return false;
        Uri uri;
        return Uri.TryCreate(url, UriKind.Relative, out uri);
    }
}

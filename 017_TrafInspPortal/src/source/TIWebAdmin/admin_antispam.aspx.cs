/*
 * Shows a page with links to the spam letter list and the spam rules, each with a short
 * description, to admins only. Other users see only the no-information label. The master page is
 * set in PreInit, since ASP.NET allows that only up to that stage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Admin_antispam : System.Web.UI.Page
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        TIPortal.PageUI.SetMasterPage(this);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminAntispam);

        if (TIPortal.TI.IsAdmin())
        {
            // Texts are set only on the first request.
            if (!IsPostBack)
            {
                hlSpamLetters.Text = Resources.tiportal.MasterMenu_AdminSmtpLetters;
                lblSpamLetters.Text = Resources.tiportal.Rep_AboutSpamLetters;
                hlSpamRules.Text = Resources.tiportal.MasterMenu_AdminSpamRules;
                lblSpamRules.Text = Resources.tiportal.Rep_AboutSpamRules;
            }
        }
        else
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
    }
}

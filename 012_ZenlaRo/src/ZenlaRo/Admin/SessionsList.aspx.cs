/*
 * Lists the sessions of the client chosen in a selector control and opens the exploitation report
 * for a picked session. Only admins see the page. The data source receives the client GUID when it
 * selects, and any ErrMsg output is shown in an error label.
 */
using System;
using TIPortalControls;
using TrafInsp;


public partial class Admin_SessionsList : System.Web.UI.Page
{
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    protected void Page_Load(object sender, System.EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminSessionsList + " - \"" + TIIdentity.Current.LoginName + "\"";

        // Non-admins see nothing, and no data is bound.
        if (!IsAdmMsgPanel1.IsAdm)
        {
            divAllData.Visible = false;
            return;
        }

        // Rebound on every load, postbacks included, so the grid follows the current selector
        // value.
        dsSessionsList.DataBind();
        gvSessionsList.DataBind();
    }
    protected void cClientSelecter_SelectBtnClicked(object sender, EventArgs e)
    {
        dsSessionsList.DataBind();
        gvSessionsList.DataBind();
    }

    protected void dsSessionsList_Selecting(object sender, System.Web.UI.WebControls.ObjectDataSourceSelectingEventArgs e)
    {
        string clientGUID = cClientSelecter.SelectedGUID;
        e.InputParameters["UserID"] = clientGUID;
    }

    protected void gvSessionsList_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (gvSessionsList.SelectedIndex != -1)
        {
            if (gvSessionsList.SelectedValue != null)
            {
                string clientGUID = cClientSelecter.SelectedGUID;
                // The selected key is a session start time, converted to local time and compared
                // with the client's StartSession attribute. A match opens the report without a
                // parameter; otherwise the start time is passed as StartSession.
                DateTime start = DateTime.Parse(gvSessionsList.SelectedValue.ToString()).ToLocalTime();
                DateTime SessionStart = DateTime.Parse(AbonData.GetAbAttr(clientGUID, "StartSession"));
                if (start == SessionStart)
                    Response.Redirect("CurRepExploit.aspx");
                else
                    Response.Redirect("CurRepExploit.aspx?StartSession=" + gvSessionsList.SelectedValue.ToString());
            }
            else
                Response.Redirect("SessionsList.aspx");
        }
    }
    protected void dsSessionsList_Selected(object sender, System.Web.UI.WebControls.ObjectDataSourceStatusEventArgs e)
    {
        // The ErrMsg output parameter is shown only when it is non-null.
        if (e.OutputParameters["ErrMsg"] != null)
        {
            lblErr.Text = e.OutputParameters["ErrMsg"].ToString();
            lblErr.Visible = true;
        }
    }
}

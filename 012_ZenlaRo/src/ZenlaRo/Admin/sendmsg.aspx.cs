/*
 * Sends a popup message from an admin to one client or to every client of a group; when neither a
 * group nor a client is chosen, the service is called with a null client. OnLoad fills captions
 * and the group list on the first request. DoProfileComponent fills the client list for the chosen
 * group, and Page_Load can preselect a client named in the session. btnSend_Click delivers the
 * message through the service and reports in an info label.
 */
using System;
using TIPortal;
using BasePages;
using TrafInsp;


public partial class Admin_sendmsg : BasePage
{
    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminProxy);
        if (TI.IsAdmin())
        {
            if (!IsPostBack)
            {
                lblParam.Text = Resources.tiportal.Form_ParamTitle;

                lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
                GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
                // With no groups, the label says so and the form, message box and send button are
                // hidden; returning here skips base.OnLoad.
                if (ddlUserGroup.Items.Count == 0)
                {
                    PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);
                    pnlParamHeader.Visible = false;
                    pnlParam.Visible = false;
                    txaMsg.Visible = false;
                    MsgLen.Visible = false;
                    btnSend.Visible = false;
                    return;
                }

                lblUser.Text = Resources.tiportal.Rep_ClientText + ":";
                lblCharEntered.Text = Resources.tiportal.AdminMonitor_HeaderMessPopup + ":";
                lblCharRemained.Text = Resources.tiportal.AdminAddCash_CharRem;
                btnSend.Text = Resources.tiportal.Rep_SendText;

                base.OnLoad(e);
            }
        }
        else
        {
            PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // On the first request with action=client in the query string, the client named in the
        // session entry ClientName is selected with its group, but only if ddlUser contains that
        // client.
        if (!this.Page.IsPostBack)
            if (Request.QueryString["action"] == "client")
            {
                object tiObj = TIAspNet.Session.Current["ClientName"];
                if ( tiObj != null )
                {
                    string sClientName = (string)tiObj;

                    System.Web.UI.WebControls.ListItem li =
                        ddlUser.Items.FindByText(sClientName);

                    if (li != null)
                    {
                        string sClientGroupGUID = GroupUI.GetGroupGuidByClientName(sClientName);

                        System.Web.UI.WebControls.ListItem gr = ddlUserGroup.Items.FindByValue(sClientGroupGUID);
                        // If the group GUID is not in the list, IndexOf returns -1 and the group
                        // selection is cleared.
                        ddlUserGroup.SelectedIndex = ddlUserGroup.Items.IndexOf(gr);
                        ddlUser.SelectedIndex = ddlUser.Items.IndexOf(li);
                    }
                }
            }
    }

    protected override void DoProfileComponent()
    {
        ProfileComponent(txaMsg, txaMsg.Value);
        // The group index is handled before ddlUser is filled on the first request, so the client
        // list matches the group.
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if (!IsPostBack)
            GroupUI.FillddList(ddlUser,
                GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        ProfileComponent(ddlUser, ddlUser.SelectedIndex);
        ProfileComponent(MsgLen, MsgLen.Value);
    }

    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A group change refills the client list for the new group.
        GroupUI.FillddList(ddlUser,
            GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
    }

    private void SetInfo(string strInfo)
    {
        lblInfo.Text = strInfo;
        lblInfo.Visible = true;
    }

    protected void btnSend_Click(object sender, EventArgs e)
    {
        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        SaveProfile();
        // Entry 0 of ddlUser means all clients. With group entry 0 as well, the service gets a
        // null client; otherwise each client of the group with a non-empty value gets its own
        // call.
        if (ddlUser.SelectedIndex == 0)
        {
            if(ddlUserGroup.SelectedIndex == 0)
                Serv.MessPopup(null, txaMsg.Value, 0);
            else
                foreach (System.Web.UI.WebControls.ListItem li in ddlUser.Items)
                    if(li.Value != "")
                        Serv.MessPopup(li.Value, txaMsg.Value, 0);
        }
        else
        {
            // With no selection at all, an error message is shown and nothing is sent.
            if (ddlUser.SelectedIndex == -1)
            {
                SetInfo(Resources.tiportal.Form_ChAbonError);
                return;
            }
            Serv.MessPopup(ddlUser.SelectedValue, txaMsg.Value, 0);
        }
        // Reached after every send path; the success text does not depend on the service result.
        SetInfo(Resources.tiportal.Rep_SendMsgText);
    }
}

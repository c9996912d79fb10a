/*
 * Lets an admin send a popup message to all users, to every user of a chosen group, or to one
 * user, through the TrafInsp service's MessPopup. OnLoad sets up captions and the group list on an
 * admin's first request and hides the inputs when there are no groups. Page_Load can preselect a
 * client stored in the session, DoProfileComponent ties the controls to the BasePage profile, and
 * btnSend_Click decides the recipients from the two drop-down lists.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BasePages;
using TIPortal;

public partial class Admin_sendmsg : BasePage, System.Web.SessionState.IRequiresSessionState
{
    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSendMsg);

        if (TI.IsAdmin())
        {
            if (!IsPostBack)
            {
                lblParam.Text = Resources.tiportal.Form_ParamTitle;
                lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";

                TIPortal.GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));

                // With no groups there is nothing to send to, so an error is shown, the inputs are
                // hidden and base.OnLoad is skipped.
                if (ddlUserGroup.Items.Count == 0)
                {
                    output.Error(Resources.tiportal.Form_ErrorNoUsers);

                    pnlParamHeader.Visible = false; pnlParam.Visible = false;
                    txaMsg.Visible = false; MsgLen.Visible = false; btnSend.Visible = false;

                    return;
                }

                lblUser.Text = Resources.tiportal.Rep_ClientText + ":";
                lblCharEntered.Text = Resources.tiportal.AdminMonitor_HeaderMessPopup + ":";
                lblCharRemained.Text = Resources.tiportal.AdminAddCash_CharRem;
                btnSend.Text = Resources.tiportal.Rep_SendText;
                
                // base.OnLoad is reached only on an admin's first request that has at least one
                // group.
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
        // With action=client in the query string and a client name in the session, the group and
        // user are preselected, but only if that name is among ddlUser's items.
        if (!Page.IsPostBack && Request.QueryString["action"] == "client" && (string)TIAspNet.Session.Current["ClientName"] != null)
        {
            String ClientName = (string)TIAspNet.Session.Current["ClientName"];

            ListItem li = ddlUser.Items.FindByText(ClientName);

            if (li != null)
            {
                String ClientGrpGuid = GroupUI.GetGroupGuidByClientName(ClientName);

                ListItem li1 = ddlUserGroup.Items.FindByValue(ClientGrpGuid);
                ddlUserGroup.SelectedIndex = ddlUserGroup.Items.IndexOf(li1);

                ddlUser.SelectedIndex = ddlUser.Items.IndexOf(li);
            }
        }
    }

    protected override void DoProfileComponent()
    {
        ProfileComponent(txaMsg, txaMsg.Value);
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        // On the first request the user list is filled from the group selected at this point,
        // between registering the group list and the user list.
        if (!IsPostBack)
            TIPortal.GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        ProfileComponent(ddlUser, ddlUser.SelectedIndex);

        ProfileComponent(MsgLen, MsgLen.Value);
    }

    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A group change reloads the user list for the new group.
        TIPortal.GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
    }

    private void SetInfo(string strInfo)
    {
        lblInfo.Text = strInfo;
        lblInfo.Visible = true;
    }

    protected void btnSend_Click(object sender, EventArgs e)
    {
        TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

        // SaveProfile runs before sending, so the chosen controls' values are saved even when the
        // send stops with an error.
        SaveProfile();

        // User index 0 means no single user: group index 0 sends to everyone with a null
        // recipient, otherwise each user in the list with a non-empty value gets the message.
        if (ddlUser.SelectedIndex == 0)
        {
            // группа

            if (ddlUserGroup.SelectedIndex == 0)
            {
                // "Все"
                Serv.MessPopup(null, txaMsg.Value, 0);
            }
            else
            {
                // по пользователям
                foreach (ListItem el in ddlUser.Items)
                {
                    if (el.Value != "")
                    {
                        Serv.MessPopup(el.Value, txaMsg.Value, 0);
                    }
                }
            }
        }
        else
        {
            // пользователь не выбран
            if (ddlUser.SelectedIndex == -1)
            {
                SetInfo(Resources.tiportal.Form_ChAbonError);
                return;
            }

            // пользователь
            Serv.MessPopup(ddlUser.SelectedValue, txaMsg.Value, 0);
        }
        // Confirmation shown after every send path that did not return early.
        SetInfo(Resources.tiportal.Rep_SendMsgText);
    }
}

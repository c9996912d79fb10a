/*
 * Builds the signed-in user's account summary page. On every request, postbacks included,
 * Page_Load looks up the user record and its tariff description by the user's GUID. It shows or
 * hides table rows depending on which fields hold values, and fills labels with money, time,
 * network and access details. Page_Load sets DefTariff, DefCurr and MoneyTraffTotal, which the
 * grid helpers and footer read, before it binds gvTariffs. Picking a grid row or clicking the
 * money total redirects to a detail page. Without a service or a TI user identity, only an
 * explanatory message is shown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Resources;
using System.Drawing;
using TIPortal;
using TrafInsp;

public partial class User_Default : System.Web.UI.Page
{
    /// <summary>
    /// Both objects are taken from the current identity when the page instance is constructed,
    /// before any page event runs. Page_Load tests Serv for null but calls Perm directly on its
    /// first lines.
    /// </summary>
    ITrafInspAdmin Serv = (ITrafInspAdmin)TIIdentity.Current.TIService();
    IPermissions Perm = (IPermissions)TIIdentity.Current.Permissions();

    /// <summary>
    /// Filled by Page_Load from the user record and read by GetTariffName, GetMoneyTraff and the
    /// footer. They stay empty when the non-TI-user branch runs.
    /// </summary>
    string DefCurr = "";
    string DefTariff = "";
    /// <summary>
    /// Traffic charge total for the tariffs grid footer. It must be assigned before
    /// gvTariffs.DataBind, because the footer text is written while the grid binds.
    /// </summary>
    double MoneyTraffTotal;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Produces a title such as: server name - menu caption - "login".
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_UserDefault + " - \"" + TIIdentity.Current.LoginName + "\"";
        // The GUID is upper-cased once, and this same string goes to the record lookup and to both
        // popup service calls.
        string UserID = Perm.TIUserGUID().ToUpper();
        if ((Serv != null) && (TIIdentity.Current.IsTIUser()))
        {
            divNoInfo.Visible = false;
            UserItem User = UserItem.GetUserItem(UserID);
            DefCurr = User.UiCurrency;
            DefTariff = User.UiTariff;

            string PopupText = "";
            object SendSource; object TimesSkip;
            // A null PopupText means there is no pending message, and the popup table is then
            // hidden.
            Serv.GetMessPopup(UserID, out PopupText, out SendSource, out TimesSkip);
            if (PopupText != null)
            {
                PopupMesTitle.Text = Resources.tiportal.UserDefault_PopupMesTitle;
                PopupMesSend.Text = Resources.tiportal.UserDefault_PopupMesSend;
				MessPopupSend.Text = SendSource.ToString();
                PopupMesText.Text = PopupText;
                PopupMesWarn.Text = Resources.tiportal.UserDefault_PopupMesWarn;
                // Once the text is copied into the labels, the service is called for the same user
                // with a null message and a zero count.
                Serv.MessPopup(UserID, null, 0);
                tblPopupMes.Visible = true;
            }
            else tblPopupMes.Visible = false;

            // Both null and empty display names hide the group row.
            if (User.UiGroupDisplayName != "" && User.UiGroupDisplayName != null)
            {
                lblGroupName.Text = User.UiGroupDisplayName;
                tblrowGroupName.Visible = true;
            }
            else
                tblrowGroupName.Visible = false;

            // DateTime.MinValue marks an unset date, and the label then keeps its markup default.
            if (User.UiCreateDate != DateTime.MinValue) lblCreateDate.Text = User.UiCreateDate.ToString();
            if (User.UiStartSession != DateTime.MinValue) lblStartSession.Text = User.UiStartSession.ToString();

            TariffDescData TariffDesc = TariffDescData.GetTariff(User.UiTariff);

            // The time-charge rows appear only for a positive time price. The group name cells are
            // re-split 1/3 or 2/2, so both layouts span four columns.
            if (TariffDesc.TarPriceTime > 0)
            {
                // UiBillTime is divided by 86400, treating it as seconds. For example, 90000 /
                // 86400 gives 1.0417 days.
                double TimeSpan = User.UiBillTime / (24d*60*60);

                if (User.UiTariffTimeDaily == false)
                {
                    PriceTimeTitle.Text = Resources.tiportal.UserDefault_PriceTimeTitle+"<br/>(" + Resources.tiportal.UserDefault_PriceTimeInfo0 + ")";
                    PriceTimeTab1.Text = Resources.tiportal.UserDefault_PriceTimeTab1 + ", " + Resources.tiportal.UserDefault_PriceTimeTab1_0;
                    // Non-daily tariffs show hours with two decimals: 1.0417 * 24 gives "25.00".
                    PriceTimeTab2v.Text = (TimeSpan * 24d).ToString("#0.00") + " " + Resources.tiportal.Tarif_Hours;
                }
                else
                {
                    PriceTimeTitle.Text = Resources.tiportal.UserDefault_PriceTimeTitle+"<br/>(" + Resources.tiportal.UserDefault_PriceTimeInfo1 + ")";
                    PriceTimeTab1.Text = Resources.tiportal.UserDefault_PriceTimeTab1 + ", " + Resources.tiportal.UserDefault_PriceTimeTab1_1;
                    // Daily tariffs show whole days, so "#0" rounds 1.0417 to "1".
                    PriceTimeTab2v.Text = TimeSpan.ToString("#0") + " " + Resources.tiportal.Tarif_Days;
                }
                // Tariff prices carry the tariff's currency, while the balance, cash and totals
                // carry the user's currency.
                PriceTimeTab1v.Text = TariffDesc.TarPriceTime.ToString(Resources.tiportal.CurFormatString) + " " + TariffDesc.TarCurrency;
                PriceTimeTab3v.Text = User.UiMoneyTime.ToString(Resources.tiportal.CurFormatString) + " " + TariffDesc.TarCurrency;
                tblrowPriceTime.Visible = true;
                tblrowPriceTimev.Visible = true;
                tblrowGroupNameT.ColSpan = 1;
                tblrowGroupNameV.ColSpan = 3;
            }
            else
            {
                tblrowPriceTime.Visible = false;
                tblrowPriceTimev.Visible = false;
                tblrowGroupNameT.ColSpan = 2;
                tblrowGroupNameV.ColSpan = 2;
            }

            // Saved here for gvTariffs_RowDataBound, which writes it into the footer during the
            // DataBind call below.
            MoneyTraffTotal = User.UiMoneyTraffic;
            // The link text is the traffic charge plus the time charge, for example 12.5 + 3 =
            // 15.5. Clicking it opens the exploitation report.
            double MoneyTotal = User.UiMoneyTraffic + User.UiMoneyTime;
            lbtnMoneyTotal.Text = MoneyTotal.ToString(Resources.tiportal.CurFormatString) + " " + User.UiCurrency;

            gvTariffs.DataSource = User.UiTariffs;
            gvTariffs.DataBind();
            TarifCash.Text = User.UiCash.ToString(Resources.tiportal.CurFormatString) + " " + User.UiCurrency;

            // The credit limit row appears only when the tariff grants a positive credit.
            if (TariffDesc.TarCredit > 0)
            {
                tblrowCreditLimit.Visible = true;
                TarifCredit.Text = TariffDesc.TarCredit.ToString(Resources.tiportal.CurFormatString) + " " + TariffDesc.TarCurrency;
            }
            else
            {
                tblrowCreditLimit.Visible = false;
            }
            // A negative balance is drawn in red; zero or above is drawn in green.
            if (User.UiBalance < 0)
                TarifBalance.ForeColor = Color.Red;
            else
                TarifBalance.ForeColor = Color.Green;


            TarifBalance.Text = User.UiBalance.ToString(Resources.tiportal.CurFormatString) + " " + User.UiCurrency;

            // The three access group rows appear whenever the list is non-null, even if it holds
            // no items.
            if (User.UiAccGroups != null)
            {
                tblrowAccGroupsTitle.Visible = true;
                tblrowAccGroups.Visible = true;
                tblrowAccGroupsSep.Visible = true;
                gvAccGroups.DataSource = User.UiAccGroups;
                gvAccGroups.DataBind();
            }
            else
            {
                tblrowAccGroupsTitle.Visible = false;
                tblrowAccGroups.Visible = false;
                tblrowAccGroupsSep.Visible = false;
            }
            // UserInfo
            UserIdTitle.Text = Resources.tiportal.UserDefault_UserIDTitle;
            // The display name comes from the identity's login, not from the user record.
            UserIdDisplayName.Text = TIIdentity.Current.LoginName;
            if (User.UiLogonName != null && User.UiLogonName != "")
            {
                UserIdLoginTitle.Text = Resources.tiportal.UserDefault_UserNameTitle;
                UserIDLogonName.Text = User.UiLogonName;
                tblrowLogonName.Visible = true;
            }
            else
                tblrowLogonName.Visible = false;
            if (User.UiUserIPAddr != null)
            {
                UserIDLogonIPTitle.Text = Resources.tiportal.UserDefault_UserIDLogonIPTitle;
                string StrIP = User.UiUserIPAddr;
                if (User.UiUserIPAddr2 != "0.0.0.0")
                    StrIP += " - " + User.UiUserIPAddr2;
                UserIDLogonIP.Text = StrIP;
                tblrowLogonIP.Visible = true;
            }
            else
                tblrowLogonIP.Visible = false;
            if (User.UiUserMAC != null)
            {
                UserIDMACTitle.Text = Resources.tiportal.UserDefault_UserIDMACTitle;
                UserIDMAC.Text = User.UiUserMAC;
                tblrowMAC.Visible = true;
            }
            else
                tblrowMAC.Visible = false;
            UserIDEMailTitle.Text = Resources.tiportal.UserDefault_UserIDEMailTitle;

            if (User.UiUserEMail != null)
                UserIDEMail.Text = User.UiUserEMail.Replace(",", "<br/>");
            else
                UserIDEMail.Text = "";

            UserIDStateTitle.Text = Resources.tiportal.UserDefault_UserIDStateTitle;
            // The base state text depends on the block reason and on whether the balance is
            // negative. A suffix is appended only when the block reason is positive.
            UserIDState.Text = PubFunc.UserStateAsStr(User.UiBlockReason, User.UiBalance < 0);
            if (User.UiBlockReason > 0)
            {
                // Reason 1 is refined by bill state: 0 adds the stop text, 1 adds the pause text,
                // and any other value adds the generic reason text.
                if (User.UiBlockReason == 1)
                {
                    if (User.UiBillState==0)
                      UserIDState.Text += " - " + Resources.tiportal.UserDefault_UserStateInfoStop;
                    else if (User.UiBillState == 1)
                        UserIDState.Text += " - " + Resources.tiportal.UserDefault_UserStateInfoPause;
                    else
                        UserIDState.Text += " - " + PubFunc.BlockReasonAsStr(User.UiBlockReason);
                }
                else
                    UserIDState.Text += " - " + PubFunc.BlockReasonAsStr(User.UiBlockReason);
            }

            UserAccessTitle.Text = Resources.tiportal.UserDefault_UserAccessTitle;
            UserAccessTypeTitle.Text = Resources.tiportal.UserDefault_UserAccessTypeTitle;
            UserAccessType.Text = PubFunc.UserAccessTypeAsStr(User.UiBillMode);

            UserAccessDateLimTitle.Text = Resources.tiportal.UserDefault_UserAccessDateLimTitle;
            if (User.UiDate2 != DateTime.MinValue)
            {
                UserAccessDateLim.Text = User.UiDate2.ToString("d");
                tblrowDateLim.Visible = true;
            }
            else
                tblrowDateLim.Visible = false;


            UserAccessSrvTitle.Text = Resources.tiportal.UserDefault_UserAccessSrvTitle;
            UserAccessSrv.Text = "";
            // Bits 1, 2, 4 and 8 each add one service line, separated by <br/>. For example, mask
            // 5 lists the bit-1 and bit-4 texts, and higher bits are ignored.
            int Msk = User.UiServiceMask;
            if ((Msk & 1) > 0)
            {
                UserAccessSrv.Text = Resources.tiportal.UserDefault_ServiseMskBit1;
            }
            if ((Msk & 2) > 0)
            {
                if (UserAccessSrv.Text != "") UserAccessSrv.Text += "<br/>";
                UserAccessSrv.Text += Resources.tiportal.UserDefault_ServiseMskBit2;
            }
            if ((Msk & 4) > 0)
            {
                if (UserAccessSrv.Text != "") UserAccessSrv.Text += "<br/>";
                UserAccessSrv.Text += Resources.tiportal.UserDefault_ServiseMskBit4;
            }
            if ((Msk & 8) > 0)
            {
                if (UserAccessSrv.Text != "") UserAccessSrv.Text += "<br/>";
                UserAccessSrv.Text += Resources.tiportal.UserDefault_ServiseMskBit8;
            }


            UserBandInTitle.Text = Resources.tiportal.UserDefault_UserInBandwidth;
            // Each bandwidth row appears only for a positive value, in kbit/s.
            if (User.UiInBandwidth > 0)
            {
                UserBandInVal.Text = User.UiInBandwidth.ToString() + " " + Resources.tiportal.kbit_sec;
                tblrowBandIn.Visible = true;
            }
            else
                tblrowBandIn.Visible = false;

            UserBandOutTitle.Text = Resources.tiportal.UserDefault_UserOutBandwidth;
            if (User.UiOutBandwidth > 0)
            {
                UserBandOutVal.Text = User.UiOutBandwidth.ToString() + " " + Resources.tiportal.kbit_sec;
                tblrowBandOut.Visible = true;
            }
            else
                tblrowBandOut.Visible = false;
        }
        else
        {
            // выводим сообщение об ошибке
            if (TIIdentity.Current.IsAuthenticated == false)
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            else
                if (TIIdentity.Current.PermLevel == APIPermLevel.User)
                {
                    // This branch is reached when the user is authenticated at User level but Serv
                    // is null or the identity is not a TI user.
                    lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
                }
                else
                {
                    // Any other permission level gets a message naming the login.
                    lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " " + TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIUser2;
                }

            // Shows only the message and hides the whole data block.
            divNoInfo.Visible = true;
            divAllData.Visible = false;
        }
    }

    /// <summary>
    /// Adds the default-tariff marker when the row's Tariff string exactly equals the user's
    /// default tariff.
    /// </summary>
    protected string GetTariffName(object dataItem)
    {
        String TariffID = DataBinder.Eval(dataItem,"Tariff").ToString();
        String TariffDName = DataBinder.Eval(dataItem, "TariffDisplayName").ToString();
        if (TariffID == DefTariff)
            return TariffDName+" "+Resources.tiportal.Form_DefaultTar;
        else
            return TariffDName;
    }
    /// <summary>
    /// The value goes through its string form, so a DBNull (whose string is empty) is returned as
    /// an empty string. Anything else is parsed and formatted with the boportal format string and
    /// DefCurr.
    /// </summary>
    protected string GetMoneyTraff(object dataItem)
    {
        String MoneyTraff = DataBinder.Eval(dataItem, "MoneyTraffic").ToString();
        if (MoneyTraff != "")
            return double.Parse(MoneyTraff).ToString(boportal.CurFormatString) + " " + DefCurr;
        else
            return MoneyTraff;
    }
    /// <summary>
    /// Data rows with a nonzero BlockReason turn red and get the reason as a tooltip. The footer
    /// gets the total title and MoneyTraffTotal.
    /// </summary>
    protected void gvTariffs_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The cast requires the BlockReason field to be a boxed int.
            int BlockReason = (int)DataBinder.Eval(e.Row.DataItem, "BlockReason");
            if (BlockReason != 0)
            {
                e.Row.BackColor = Color.Red;
                e.Row.ToolTip = PubFunc.BlockReasonAsStr(BlockReason);
            }
        }

        if (e.Row.RowType == DataControlRowType.Footer)
        {
            e.Row.Cells[0].Text = Resources.tiportal.UserDefault_MoneyTraffTotalTitle;
            e.Row.Cells[1].Text = MoneyTraffTotal.ToString(Resources.tiportal.CurFormatString) + " " + DefCurr;
        }
    }
    /// <summary>
    /// Redirects to the tariff page, passing the selected row's key value as TariffUkey.
    /// </summary>
    protected void gvTariffs_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (gvTariffs.SelectedIndex != -1)
        {
            Response.Redirect("Tariff.aspx?TariffUkey=" + gvTariffs.SelectedValue.ToString());
        }
    }
    /// <summary>
    /// Uses the same blocked-row marking as the tariffs grid, but this grid has no footer.
    /// </summary>
    protected void gvAccGroups_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            int BlockReason = (int)DataBinder.Eval(e.Row.DataItem, "BlockReason");
            if (BlockReason != 0)
            {
                e.Row.BackColor = Color.Red;
                e.Row.ToolTip = PubFunc.BlockReasonAsStr(BlockReason);
            }
        }
    }
    /// <summary>
    /// Redirects to the access group page, passing the selected row's key value as AccGroupUkey.
    /// </summary>
    protected void gvAccGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (gvAccGroups.SelectedIndex != -1)
        {
            Response.Redirect("AccGroup.aspx?AccGroupUkey=" + gvAccGroups.SelectedValue.ToString());
        }
    }
    /// <summary>
    /// Leads from the money total to the exploitation report.
    /// </summary>
    protected void lbtnMoneyTotal_Click(object sender, EventArgs e)
    {
        Response.Redirect("CurRepExploit.aspx");
    }
}

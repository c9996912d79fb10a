/*
 * Shows an admin the account details of the client picked in cClientSelecter: the user record, the
 * description of its default tariff, its tariffs grid and its access-group grid. Both Page_Load
 * and the selector's button event call BindUserInfo, so on that postback the data is bound twice,
 * and only when IsAdmMsgPanel1.IsAdm is true. BindUserInfo fills DefCurr, DefTariff and
 * MoneyTraffTotal before gvTariffs.DataBind, because GetTariffName, GetMoneyTraff and the footer
 * in gvTariffs_RowDataBound read them while rows are bound. Selecting a grid row or the
 * money-total link redirects to another admin page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TrafInsp;

public partial class Admin_Users : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    /// <summary>
    /// These three fields are set by BindUserInfo and read by the gvTariffs binding helpers and
    /// footer; they keep these defaults unless BindUserInfo got a non-empty GUID earlier in the
    /// same request.
    /// </summary>
    string DefCurr = "";
    string DefTariff = "";
    double MoneyTraffTotal = 0;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // The title joins the server name, the menu caption and the login name in quotes,
        // separated by " - ".
        Page.Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminUsers + " - \"" + TIIdentity.Current.LoginName + "\"";

        // This runs on every load, postbacks included; for a non-admin the whole data block is
        // hidden and nothing is read.
        if (IsAdmMsgPanel1.IsAdm)
           BindUserInfo();
        else
           divAllData.Visible = false;
    }

    /// <summary>
    /// Marks the tariff row that is the user's default: when the row's Tariff equals DefTariff, the
    /// default-tariff caption is appended after the display name, otherwise only the display name
    /// is returned.
    /// </summary>
    protected String GetTariffName(Object dataItem)
    {
        string TariffName = DataBinder.Eval(dataItem, "Tariff").ToString();
        string TariffDName = DataBinder.Eval(dataItem, "TariffDisplayName").ToString();

        if (TariffName == DefTariff)
            return TariffDName + " " + Resources.tiportal.Form_DefaultTar ;
        else
            return TariffDName ;
    }

    /// <summary>
    /// An empty MoneyTraffic value is returned as is; otherwise it is parsed with double.Parse
    /// under the current culture and formatted with the boportal currency format plus DefCurr.
    /// </summary>
    protected String GetMoneyTraff(Object dataItem)
    {
        string strMT = DataBinder.Eval(dataItem, "MoneyTraffic").ToString();
        if (strMT != "")
        {
            return double.Parse(strMT).ToString(Resources.boportal.CurFormatString) + " " + DefCurr ;
        }
        else
            return strMT;
    }

    private void BindUserInfo()
    {
        // A null or empty GUID means no client is chosen, so the user panel is hidden and nothing
        // else is set.
        string Guid = cClientSelecter.SelectedGUID;
        if (Guid != null && Guid != "")
        {
            pUserData.Visible = true;
            // читаем информацию по выбранному клиенту
            UserItem ui = UserItem.GetUserItem(Guid);

            // Set here because gvTariffs is bound further down and its row helpers and footer use
            // these values.
            DefCurr = ui.UiCurrency;
            DefTariff = ui.UiTariff;

            if ((ui.UiGroupDisplayName != "") && (ui.UiGroupDisplayName != null))
            {
                lblGroupName.Text = ui.UiGroupDisplayName;
                tblrowGroupName.Visible = true;
            }
            else
                tblrowGroupName.Visible = false;

            // DateTime.MinValue stands for "no date"; the label is then left with whatever text it
            // already had.
            if (ui.UiCreateDate != DateTime.MinValue)
                lblCreateDate.Text = ui.UiCreateDate.ToString();

            if (ui.UiStartSession != DateTime.MinValue)
                lblStartSession.Text = ui.UiStartSession.ToString();

            // Only the description of the user's default tariff is loaded; its time price decides
            // whether the time-pricing rows appear.
            TariffDescData tdd = TariffDescData.GetTariff(ui.UiTariff);
            if (tdd.TarPriceTime > 0)
            {
                // UiBillTime is treated as seconds: 86400 per day, 3600 per hour. For example
                // 172800 gives 2 days, or 48.00 hours in the non-daily branch.
                double TimeCount = ui.UiBillTime / 86400;

                // Non-daily time billing shows the billed time in hours with two decimals; daily
                // billing shows whole days, formatted with "#0".
                if (ui.UiTariffTimeDaily == false)
                {
                    PriceTimeTitle.Text = Resources.tiportal.UserDefault_PriceTimeTitle + "<br/>(" + Resources.tiportal.UserDefault_PriceTimeInfo0 + ")";
                    PriceTimeTab1.Text = Resources.tiportal.UserDefault_PriceTimeTab1 + ", " + Resources.tiportal.UserDefault_PriceTimeTab1_0;
                    PriceTimeTab2v.Text = (ui.UiBillTime / 3600.0).ToString("#0.00") + " " + Resources.tiportal.Tarif_Hours;
                }
                else
                {
                    PriceTimeTitle.Text = Resources.tiportal.UserDefault_PriceTimeTitle + "<br/>(" + Resources.tiportal.UserDefault_PriceTimeInfo1 + ")";
                    PriceTimeTab1.Text = Resources.tiportal.UserDefault_PriceTimeTab1 + ", " + Resources.tiportal.UserDefault_PriceTimeTab1_1;
                    PriceTimeTab2v.Text = TimeCount.ToString("#0") + " " + Resources.tiportal.Tarif_Days;
                }

                PriceTimeTab1v.Text = tdd.TarPriceTime.ToString(Resources.tiportal.CurFormatString) + " " + tdd.TarCurrency;
                PriceTimeTab3v.Text = ui.UiMoneyTime.ToString(Resources.tiportal.CurFormatString) + " " + tdd.TarCurrency;

                tblrowPriceTime.Visible = true;
                tblrowPriceTimev.Visible = true;

                // With the time rows shown, the group-name cells span 1 and 3 columns, and 2 and 2
                // otherwise, so the row covers four columns either way.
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

            // Kept for the gvTariffs footer, which is rendered during the DataBind below.
            MoneyTraffTotal = ui.UiMoneyTraffic;

            // The total is traffic money plus time money, e.g. 10.5 + 4.5 gives 15 in the user's
            // currency.
            double MoneyTotal = ui.UiMoneyTraffic + ui.UiMoneyTime ;

            lbtnMoneyTotal.Text = MoneyTotal.ToString(Resources.tiportal.CurFormatString) + " " + ui.UiCurrency;

            // DataBind raises gvTariffs_RowDataBound for each row and the footer, which rely on
            // DefTariff, DefCurr and MoneyTraffTotal set above.
            gvTariffs.DataSource = ui.UiTariffs;
            gvTariffs.DataBind();

            TarifCash.Text = ui.UiCash.ToString(Resources.tiportal.CurFormatString) + " " + ui.UiCurrency ;

            // The credit-limit row appears only when the tariff grants a credit above zero.
            if (tdd.TarCredit > 0)
            {
                tblrowCreditLimit.Visible = true ;
                TarifCredit.Text = tdd.TarCredit.ToString(Resources.tiportal.CurFormatString) + " " + tdd.TarCurrency;
            }
            else
                tblrowCreditLimit.Visible = false ;

            // A negative balance is drawn in red; zero or positive in green.
            if (ui.UiBalance < 0)
                TarifBalance.ForeColor = System.Drawing.Color.Red;
            else
                TarifBalance.ForeColor = System.Drawing.Color.Green;

            TarifBalance.Text = ui.UiBalance.ToString(Resources.tiportal.CurFormatString) + " " + ui.UiCurrency;

            // группы доступа
            if (ui.UiAccGroups != null)
            {
                tblrowAccGroupsTitle.Visible = true;
                tblrowAccGroups.Visible = true;
                tblrowAccGroupsSep.Visible = true;
                gvAccGroups.DataSource = ui.UiAccGroups;
                gvAccGroups.DataBind();
            }
            else
            {
                tblrowAccGroupsTitle.Visible = false;
                tblrowAccGroups.Visible = false;
                tblrowAccGroupsSep.Visible = false;
            }

            // параметры доступа
            UserIdTitle.Text = Resources.tiportal.UserDefault_UserIDTitle;

            UserIdDisplayName.Text = ui.UiDisplayName;

            // The logon row is shown only for a non-empty logon name.
            if ((ui.UiLogonName != null) && (ui.UiLogonName != ""))
            {
                UserIdLoginTitle.Text = Resources.tiportal.UserDefault_UserNameTitle;
                UserIDLogonName.Text = ui.UiLogonName;
                tblrowLogonName.Visible = true;
            }
            else
                tblrowLogonName.Visible = false;

            if (ui.UiUserIPAddr != null)
            {
                UserIDLogonIPTitle.Text = Resources.tiportal.UserDefault_UserIDLogonIPTitle;
                string UserDisIP = ui.UiUserIPAddr;
                if (ui.UiUserIPAddr2 != "0.0.0.0")
                {
                    UserDisIP = UserDisIP + " - " + ui.UiUserIPAddr2;
                }
                UserIDLogonIP.Text = UserDisIP;
                tblrowLogonIP.Visible = true;
            }
            else
                tblrowLogonIP.Visible = false;

            if (ui.UiUserMAC != null)
            {
                UserIDMACTitle.Text = Resources.tiportal.UserDefault_UserIDMACTitle;
                UserIDMAC.Text = ui.UiUserMAC;
                tblrowMAC.Visible = true;
            }
            else
                tblrowMAC.Visible = false;

            UserIDEMailTitle.Text = Resources.tiportal.UserDefault_UserIDEMailTitle;
            // The addresses are HTML-encoded first and only then are commas turned into <br/>, so
            // each address goes on its own line while the inserted breaks stay markup.
            if (ui.UiUserEMail != null)
                UserIDEMail.Text = HttpUtility.HtmlEncode(ui.UiUserEMail).Replace(",", "<br/>");
            else
                UserIDEMail.Text = "";

            UserIDStateTitle.Text = Resources.tiportal.UserDefault_UserIDStateTitle;
            // The state text depends on the block reason and on whether the balance is negative; a
            // block reason above zero also appends its description.
            UserIDState.Text = TIPortal.PubFunc.UserStateAsStr(ui.UiBlockReason, (ui.UiBalance < 0));
            if (ui.UiBlockReason > 0)
                UserIDState.Text += " - " + TIPortal.PubFunc.BlockReasonAsStr(ui.UiBlockReason);

            UserAccessTitle.Text = Resources.tiportal.UserDefault_UserAccessTitle;
            UserAccessTypeTitle.Text = Resources.tiportal.UserDefault_UserAccessTypeTitle;
            UserAccessType.Text = TIPortal.PubFunc.UserAccessTypeAsStr(ui.UiBillMode);

            UserAccessDateLimTitle.Text = Resources.tiportal.UserDefault_UserAccessDateLimTitle;
            // The date limit is shown in short date format, and its row only when a date is set.
            if (ui.UiDate2 != DateTime.MinValue)
            {
                UserAccessDateLim.Text = ui.UiDate2.ToString("d");
                tblrowDateLim.Visible = true;
            }
            else
                tblrowDateLim.Visible = false;

            UserAccessSrvTitle.Text = Resources.tiportal.UserDefault_UserAccessSrvTitle;
            UserAccessSrv.Text = "";
            // Each of the four low bits adds its caption, separated by <br/>; e.g. mask 5 (bits
            // 0x1 and 0x4) shows the Bit1 and Bit4 captions on two lines. Higher bits add nothing.
            int ServiceMask = ui.UiServiceMask;

            if ((ServiceMask & 0x0001) > 0)
                UserAccessSrv.Text = Resources.tiportal.UserDefault_ServiseMskBit1;

            if ((ServiceMask & 0x0002) > 0)
            {
                if (UserAccessSrv.Text != "") UserAccessSrv.Text += "<br/>";
                UserAccessSrv.Text += Resources.tiportal.UserDefault_ServiseMskBit2;
            }

            if ((ServiceMask & 0x0004) > 0)
            {
                if (UserAccessSrv.Text != "") UserAccessSrv.Text += "<br/>";
                UserAccessSrv.Text += Resources.tiportal.UserDefault_ServiseMskBit4;
            }

            if ((ServiceMask & 0x0008) > 0)
            {
                if (UserAccessSrv.Text != "") UserAccessSrv.Text += "<br/>";
                UserAccessSrv.Text += Resources.tiportal.UserDefault_ServiseMskBit8;
            }

            UserBandInTitle.Text = Resources.tiportal.UserDefault_UserInBandwidth;
            // Bandwidth rows appear only for a limit above zero, shown in kbit/s; the outgoing
            // limit below follows the same rule.
            if (ui.UiInBandwidth > 0)
            {
                UserBandInVal.Text = ui.UiInBandwidth.ToString() + " " + Resources.tiportal.kbit_sec;
                tblrowBandIn.Visible = true;
            }
            else
                tblrowBandIn.Visible = false;

            UserBandOutTitle.Text = Resources.tiportal.UserDefault_UserOutBandwidth;
            if (ui.UiOutBandwidth > 0)
            {
                UserBandOutVal.Text = ui.UiOutBandwidth.ToString() + " " + Resources.tiportal.kbit_sec;
                tblrowBandOut.Visible = true;
            }
            else
                tblrowBandOut.Visible = false;
        }
        else
            pUserData.Visible = false;
    }

    /// <summary>
    /// Rebinds for the newly selected client after the selector's button is pressed.
    /// </summary>
    protected void cClientSelecter_SelectBtnClicked(object sender, EventArgs e)
    {
        BindUserInfo();
    }

    protected void gvTariffs_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // In data rows, a nonzero block reason paints the row red and puts the reason's text
            // in its tooltip.
            int BlockReason = (int)DataBinder.Eval(e.Row.DataItem, "BlockReason");
            if (BlockReason != 0)
            {
                e.Row.BackColor = System.Drawing.Color.Red;
                e.Row.ToolTip = TIPortal.PubFunc.BlockReasonAsStr(BlockReason);
            }
        }

        // The footer shows the total traffic money saved in MoneyTraffTotal, with the user's
        // currency.
        if (e.Row.RowType == DataControlRowType.Footer)
        {
            e.Row.Cells[0].Text = Resources.tiportal.UserDefault_MoneyTraffTotalTitle;
            e.Row.Cells[1].Text = MoneyTraffTotal.ToString(Resources.tiportal.CurFormatString) + " " + DefCurr;
        }
    }

    protected void gvTariffs_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedValue is passed as TariffUkey to the tariff page; a negative index means no row
        // is selected.
        if (gvTariffs.SelectedIndex >= 0)
            Response.Redirect("Tariff.aspx?TariffUkey=" + gvTariffs.SelectedValue.ToString());
    }

    protected void gvAccGroups_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            int BlockReason = (int)DataBinder.Eval(e.Row.DataItem, "BlockReason");
            if (BlockReason != 0)
            {
                e.Row.BackColor = System.Drawing.Color.Red;
                e.Row.ToolTip = TIPortal.PubFunc.BlockReasonAsStr(BlockReason);
            }
        }
    }

    protected void gvAccGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same pattern as the tariffs grid: the selected value goes to AccGroup.aspx as
        // AccGroupUkey.
        if (gvAccGroups.SelectedIndex >= 0)
            Response.Redirect("AccGroup.aspx?AccGroupUkey=" + gvAccGroups.SelectedValue.ToString());
    }

    protected void lbtnMoneyTotal_Click(object sender, EventArgs e)
    {
        // The money-total link goes to the exploitation report page.
        Response.Redirect("CurRepExploit.aspx");
    }
}

/*
 * Shows the details of one account group, chosen by the AccGroupUkey query parameter, to
 * administrators only. Page_Load loads the group and its current tariff and fills the state,
 * billing, session, time-price, credit and balance labels. It then binds the group's tariff list
 * to gvTariffs. Before that bind it stores the group's currency, default tariff and traffic-money
 * total in fields, which the grid's template helpers and footer handler read while DataBind runs.
 * Selecting a grid row redirects to Tariff.aspx with both the tariff key and the group key.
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

public partial class Admin_AccGroup : System.Web.UI.Page
{
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Empty until Page_Load loads a group; GetTariffName and GetMoneyTraff read these during
    /// gvTariffs.DataBind, which runs after they are assigned.
    /// </summary>
    private string DefCurr = "";
    private string DefTariff = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminUsers + " - \"" + TIIdentity.Current.LoginName + "\"";
        // Non-administrators get the whole data block hidden and nothing is loaded.
        if (!IsAdmMsgPanel1.IsAdm)
        {
            divAllData.Visible = false;
            return;
        }

        // Kept in a field so the row-selection redirect can pass it on; if the parameter is
        // missing, every label keeps its markup default.
        AccGroupID = Request.QueryString["AccGroupUkey"];
        if (AccGroupID != null)
        {
            AccGroupData item = AccGroupData.GetAccGroupData(AccGroupID);
            // A null GUID is treated as "group not found", leaving the page empty.
            if (item.AcgGUID != null)
            {
                lblDisplayName.Text = item.AcgDisplayName;
                // The state text depends on the block reason and on whether the balance is
                // negative; the reason text is appended only when the reason is above zero.
                lblState.Text = TIPortal.PubFunc.UserStateAsStr(item.AcgBlockReason, (item.AcgBalance < 0));
                if (item.AcgBlockReason > 0)
                    lblState.Text += " - " + TIPortal.PubFunc.BlockReasonAsStr(item.AcgBlockReason);

                lblBillMode.Text = TIPortal.PubFunc.UserAccessTypeAsStr(item.AcgBillMode);
                if (item.AcgBlockUserIfNoWork)
                    lblStateBlockType.Text = Resources.tiportal.Form_Yes;
                else
                    lblStateBlockType.Text = Resources.tiportal.Form_No;

                DefCurr = item.AcgCurrency;
                DefTariff = item.AcgTariff;

                // A default DateTime means no session has been recorded, so the label is left
                // blank.
                if (item.AcgStartSession != new DateTime())
                    lblStartSession.Text = item.AcgStartSession.ToString();

                if (item.AcgStartActiveSess != new DateTime())
                    lblStartActiveSess.Text = item.AcgStartActiveSess.ToString();

                // выводим данные о тарифе
                TariffDescData tariff = TariffDescData.GetTariff(item.AcgTariff);

                // выводим информацию о минутном тарифе если он доступен
                if (tariff.TarPriceTime > 0)
                {
                    // Bill time is divided by 3600.0 for hours or by 86400 for days, e.g. 5400
                    // gives "1.50" hours and 172800 gives "2" days with the formats used below.
                    double hh = tariff.TarTimeDaily ? item.AcgBillTime / (24 * 3600) : item.AcgBillTime / 3600.0;
                    if (!tariff.TarTimeDaily)
                    {
                        PriceTimeTitle.Text = Resources.tiportal.UserDefault_PriceTimeTitle + "<br/>(" + Resources.tiportal.UserDefault_PriceTimeInfo0 + ")";
                        PriceTimeTab1.Text = Resources.tiportal.UserDefault_PriceTimeTab1 + ", " + Resources.tiportal.UserDefault_PriceTimeTab1_0;
                        PriceTimeTab2v.Text = hh.ToString("#0.00") + " " + Resources.tiportal.Tarif_Hours;
                    }                    
                    else
                    {
                        PriceTimeTitle.Text = Resources.tiportal.UserDefault_PriceTimeTitle + "<br/>(" + Resources.tiportal.UserDefault_PriceTimeInfo1 + ")";
                        PriceTimeTab1.Text = Resources.tiportal.UserDefault_PriceTimeTab1 + ", " + Resources.tiportal.UserDefault_PriceTimeTab1_1;
                        PriceTimeTab2v.Text = hh.ToString("#0") + " " + Resources.tiportal.Tarif_Days;
                    }
                    // Tariff prices use the tariff's currency, while the totals below use the
                    // group's currency.
                    PriceTimeTab1v.Text = tariff.TarPriceTime.ToString(Resources.tiportal.CurFormatString) + " " + tariff.TarCurrency;
                    PriceTimeTab3v.Text = item.AcgMoneyTime.ToString(Resources.tiportal.CurFormatString) + " " + tariff.TarCurrency;

                    // Both time-price table rows appear only when the tariff has a time price
                    // above zero.
                    tblrowPriceTime.Visible = true;
                    tblrowPriceTimev.Visible = true;
                }
                else
                {
                    tblrowPriceTime.Visible = false;
                    tblrowPriceTimev.Visible = false;
                }

                // Saved for the grid footer, which gvTariffs_RowDataBound fills during the
                // DataBind below.
                MoneyTraffTotal = item.AcgMoneyTraffic;
                // The total is traffic money plus time money, e.g. 12.50 + 3.00 shown as 15.50 in
                // the group currency.
                double x = item.AcgMoneyTraffic + item.AcgMoneyTime;
                lblMoneyTotal.Text = x.ToString(Resources.tiportal.CurFormatString) + " " + item.AcgCurrency;

                // Выводим список тарифов в таблицу
                gvTariffs.DataSource = item.AcgTariffs;
                gvTariffs.DataBind();

                TarifCash.Text = item.AcgCash.ToString(Resources.tiportal.CurFormatString) + " " + item.AcgCurrency;
                if (tariff.TarCredit > 0)
                {
                    // The credit-limit row appears only when the tariff's credit is above zero.
                    tblrowCreditLimit.Visible = true;
                    TarifCredit.Text = tariff.TarCredit.ToString(Resources.tiportal.CurFormatString) + " " + tariff.TarCurrency;
                }
                else
                {
                    tblrowCreditLimit.Visible = false;
                }
                // установка цвета в зависимости от знака
                if (item.AcgBalance < 0)
                    TarifBalance.ForeColor = System.Drawing.Color.Red;
                else
                    TarifBalance.ForeColor = System.Drawing.Color.Green;
                // The balance is red when negative and green otherwise, including zero.
                TarifBalance.Text = item.AcgBalance.ToString(Resources.tiportal.CurFormatString) + " " + item.AcgCurrency;
            }
        }
    }

    /// <summary>
    /// Called from the grid template; it marks the group's default tariff by appending the
    /// default-tariff suffix when the row's Tariff key equals DefTariff.
    /// </summary>
    protected string GetTariffName(object dataItem)
    {
        string tarName = DataBinder.Eval(dataItem, "Tariff").ToString();
        string tarNameDis = DataBinder.Eval(dataItem, "TariffDisplayName").ToString();
        if (tarName == DefTariff)
            return tarNameDis + " " + Resources.tiportal.Form_DefaultTar;
        else
            return tarNameDis;
    }

    /// <summary>
    /// An empty MoneyTraffic value is returned as is; otherwise it is parsed with the current
    /// culture and formatted with the boportal currency format plus DefCurr.
    /// </summary>
    protected string GetMoneyTraff(object dataItem)
    {
        string str = DataBinder.Eval(dataItem, "MoneyTraffic").ToString();
        if (str != "")
            return Double.Parse(str).ToString(Resources.boportal.CurFormatString) + " " + DefCurr;
        else
            return str;
    }

    protected void gvTariffs_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The cast needs BlockReason to be a boxed int; any non-zero reason paints the row red
            // and explains it in the tooltip.
            int state = (int)DataBinder.Eval(e.Row.DataItem, "BlockReason");
            if (state != 0)
            {
                e.Row.BackColor = System.Drawing.Color.Red;
                e.Row.ToolTip = TIPortal.PubFunc.BlockReasonAsStr(state);
            }
        }
        if (e.Row.RowType == DataControlRowType.Footer)
        {
            // The footer shows the group-wide traffic money total saved in Page_Load, not a sum of
            // the rows.
            e.Row.Cells[0].Text = Resources.tiportal.UserDefault_MoneyTraffTotalTitle;
            e.Row.Cells[1].Text = MoneyTraffTotal.ToString(Resources.tiportal.CurFormatString) + " " + DefCurr;
        }
    }

    protected void gvTariffs_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when no row is selected; SelectedValue comes from the grid's data
        // key.
        if (gvTariffs.SelectedIndex != -1)
            Response.Redirect("Tariff.aspx?TariffUkey=" + gvTariffs.SelectedValue.ToString() + "&AccgroupUkey=" + AccGroupID);
    }

    private string AccGroupID;
    private double MoneyTraffTotal;
}

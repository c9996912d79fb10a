/*
 * Shows an administrator one tariff with its usage statistics, picked by the TariffUkey query
 * value. The tariff is bound either to the client whose key is in the session's ClientGUID or to
 * the account group given in AccGroupUkey. Page_Load checks admin rights, loads the description
 * into tardesc and the statistics into tarstat, and then either calls BindTariffInfo or hides the
 * data block behind a message. BindTariffInfo reads only those two fields. It turns byte counters
 * into megabytes by dividing by 1048576, scales prices by percentage corrections, works out
 * remaining limits, and shows or hides table rows.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;

using TrafInsp;

public partial class Admin_Tariff : System.Web.UI.Page
{
    TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Page_Load sets both fields before it calls BindTariffInfo, which uses them without null
    /// checks.
    /// </summary>
    private TariffDescData tardesc;
    private StatTariffItem tarstat;

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminUsers + " - \"" +
            TIIdentity.Current.LoginName + "\"";

        // Non-admins see neither data nor a message, and the rest of the method is skipped.
        if (!IsAdmMsgPanel1.IsAdm)
        {
            divAllData.Visible = false;
            return;
        }

        // проверка входных параметров
        string tdesc = Request.QueryString["TariffUkey"];
        // With no TariffUkey, no branch runs and every block keeps the visibility its markup gives
        // it.
        if (tdesc != null) // передан GUID тарифа
        {
            tardesc = TariffDescData.GetTariff(tdesc);
            // A found tariff is recognised by a non-null TarGUID, not by a null result.
            if (tardesc.TarGUID != null) // есть такой тариф
            {
                string agreg = Request.QueryString["AccGroupUkey"];
                if (agreg == null) // привязан к клиенту - выбранному пользователю
                {
                    string obj = (string)TIAspNet.Session.Current["ClientGUID"];
                    // A missing or empty client key in session shows a message built with the
                    // users menu title, and the data block is hidden.
                    if (String.IsNullOrEmpty(obj))
                    {
                        lblNoInfo.Text = String.Format(Resources.tiportal.NoInfo_NoSelectedClient, Resources.tiportal.MasterMenu_AdminUsers);
                        divNoInfo.Visible = true;
                        divAllData.Visible = false;
                        return;
                    }
                    tarstat = StatTariffItem.GetStatTariffByUser(tdesc, obj);
                    // As with the tariff, a null StiGUID means no statistics were found for this
                    // pair.
                    if (tarstat.StiGUID != null) // есть такой пользователь
                    {
                        BindTariffInfo();
                    }
                    else
                    {
                        lblNoInfo.Text = String.Format(Resources.tiportal.NoInfo_NoUserTariffData, TIIdentity.Current.LoginName);
                        divNoInfo.Visible = true;
                        divAllData.Visible = false;
                        return;
                    }
                }
                else // привязан к агрегату
                {
                    tarstat = StatTariffItem.GetStatTariffByAccGroup(tdesc, agreg);
                    if (tarstat.StiGUID != null) // есть такой аккаунт
                    {
                        BindTariffInfo();
                    }
                    else
                    {
                        // The group key comes from the query string, so it is HTML-encoded before
                        // it goes into the label.
                        lblNoInfo.Text = String.Format(Resources.tiportal.NoInfo_NoAccGroupTariffData, HttpUtility.HtmlEncode(agreg));
                        divNoInfo.Visible = true;
                        divAllData.Visible = false;
                        return;
                    }
                }
            }
            else
            {
                // No return is needed because this is the method's last step.
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoTariffData;
                divNoInfo.Visible = true;
                divAllData.Visible = false;
            }
        }
    }

    protected void BindTariffInfo() // привязка полученных данных о тарифе к полям на форме
    {
        lblUserDisplayName.Text = tarstat.StiObjectDisplayName;
        lblTariff.Text = tardesc.TarDisplayName;
        lblTrafOverExclTitle.Text = Resources.tiportal.UserTraffic_TrafCostTitle;

        // ss holds the remaining included traffic and tt the used included traffic, both in MB.
        double ss, tt;

        // фрагмент, отображающий тариф с включенным трафиком
        if (tardesc.TarTrafExclude > 0)
        {
            // устанавливаем параметры, видимые только для таких тарифов
            tblrowBillTypeT.RowSpan = 5;
            // Three extra rows for included traffic become visible, so the title cell spans 5 rows
            // instead of 3.
            tblrowTarfExcl.Visible = true;
            tblrowTrafExclT.Visible = true;
            tblrowTrafExclV.Visible = true;
            // видимые только для такой конфигурации
            lblTrafOverExclTitle.Text += " (" + Resources.tiportal.UserTraffic_TrafCostAddTitle + ")";
            lblTrafExclGiven.Text = tardesc.TarTrafExclude.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
            ss = 0;
            // StiBillTraffic0 is in bytes, so 52428800 bytes gives 50 MB. With 100 MB included,
            // the page shows 50 spent and 50 remaining. With 150 MB used, spent is capped at 100
            // and remaining stays at 0.
            tt = (double)tarstat.StiBillTraffic0 / (double)1048576;
            if (tt > tardesc.TarTrafExclude)
            {
                lblTrafExclSpent.Text = tardesc.TarTrafExclude.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
            }
            else
            {
                ss = tardesc.TarTrafExclude - tt;
                lblTrafExclSpent.Text = tt.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
            }
            lblTrafExclRem.Text = ss.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
        }
        else
        {
            tblrowBillTypeT.RowSpan = 3;
            // Without included traffic these rows are hidden and the title cell spans 3 rows.
            tblrowTarfExcl.Visible = false;
            tblrowTrafExclT.Visible = false;
            tblrowTrafExclV.Visible = false;
        }

        lblBillType.Text = TIPortal.PubFunc.BillTypeAsStr(tardesc.TarBillType);

        // StiBillTraffic is printed as it is, with an MB suffix but without the byte division used
        // for the other counters.
        lblTrafExp.Text = tarstat.StiBillTraffic.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
        lblTrafPriceTitle.Text = Resources.tiportal.UserDefault_TrafCostTab1 + " " + Resources.tiportal.Tarif_Mb;
        // The price and the charged amount are both shown in the object's default currency.
        lblTrafPrice.Text = tardesc.TarPrice.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
        lblTrafAcc.Text = tarstat.StiMoneyTraffic.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;

        // The default mark is added when the object's default tariff key equals this statistics
        // key.
        if (tarstat.StiObjectDefTariff == tarstat.StiGUID) lblTariff.Text += " " + Resources.tiportal.Form_DefaultTar;

        // The names don't match their use: timeleft holds the cache percentage, timeelapsed is
        // reused for several megabyte values, and totaltime holds a byte count.
        double ret, it, ip, timeleft, timeelapsed, totaltime;

        if (tarstat.StiIsSMTPOn)
        {
            // The mail price is the base price scaled by TarMailCorr percent; for example, 2.00 at
            // 50 gives 1.00.
            ret = tardesc.TarPrice * tardesc.TarMailCorr / 100.0;
            lblSMTPPrice.Text = ret.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur
                + " / " + tardesc.TarMailCorr.ToString() + " %";
            it = (double)tarstat.StiRxMailBytes / (double)1048576;
            lblSMTPRx.Text = it.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
            // The mail rows appear only while SMTP accounting is on for this object.
            tblrowSMTPT.Visible = true;
            tblrowSMTPV.Visible = true;
        }
        else
        {
            tblrowSMTPT.Visible = false;
            tblrowSMTPV.Visible = false;
        }
        
        if (tarstat.StiIsProxyOn)
        {
            // чтобы не делить на ноль, сначла проверяем значение переменной
            double dt = tarstat.StiRxCacheBytes + tarstat.StiRxProxyBytes;
            // Cache and proxy bytes are added up first, so the total can be tested before anything
            // is divided by it.
            ip = (double)dt / (double)1048576;
            lblProxyTotal.Text = ip.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
            // The cache price uses the same percentage scaling as the mail price, with
            // TarProxyCacheCorr.
            ret = tardesc.TarPrice * tardesc.TarProxyCacheCorr / 100.0;
            lblCachePrice.Text = ret.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur
                + " / " + tardesc.TarProxyCacheCorr.ToString() + " %";
            if (dt > 0)
            {
                // This is the cache share of proxied traffic: 25 MB from the cache and 75 MB
                // through the proxy give 25.0 %.
                timeleft = 100L * tarstat.StiRxCacheBytes / (double)(
                tarstat.StiRxCacheBytes + tarstat.StiRxProxyBytes);
                lblCacheEff.Text = timeleft.ToString("#0.0") + " %";
            }
            else lblCacheEff.Text = "0";
            timeelapsed = (double)tarstat.StiRxCacheBytes / (double)1048576;
            lblCacheRx.Text = timeelapsed.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
            tblrowProxyT.Visible = true;
            tblrowProxyCacheT.Visible = true;
            tblrowIncomProxyT.Visible = true;
            tblrowProxyV.Visible = true;
        }
        else
        {
            tblrowProxyT.Visible = false;
            tblrowProxyCacheT.Visible = false;
            tblrowIncomProxyT.Visible = false;
            tblrowProxyV.Visible = false;
        }

        // The received total adds plain, cache and mail bytes. The "#,###" format prints a zero
        // total as an empty string.
        totaltime = (double)(tarstat.StiRxBytes + tarstat.StiRxCacheBytes + tarstat.StiRxMailBytes);

        lblRxBytes.Text = totaltime.ToString("#,###");
        // The same byte total is then shown in megabytes.
        timeelapsed = totaltime / (double)1048576;
        lblRxMb.Text = timeelapsed.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;

        // Sent bytes follow the same pattern, with the same empty output for zero.
        lblTxBytes.Text = tarstat.StiTxBytes.ToString("#,###");
        timeelapsed = (double)tarstat.StiTxBytes / (double)1048576;
        lblTxMb.Text = timeelapsed.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;

        // фрагмент, отображающий информацию о лимитах
        if (tardesc.TarDayLimit != 0 || tardesc.TarWeekLimit != 0 || tardesc.TarMonthLimit != 0)
        {
            // The table appears when any of the three limits is set, and each row below appears
            // only for its own non-zero limit.
            tblLimits.Visible = true;
            // количество строк в секции зависит от того, имеются ли вообще лимиты и в скольки периодах.
            // определим строки, в которых нет смысла показывать информацию и скроем их.
            if(tardesc.TarDayLimit != 0)
            {
                tblrowDayLimit.Visible = true;
                // TarLimitIsTraff chooses megabytes or currency for both the limit and its
                // remainder.
                if (tardesc.TarLimitIsTraff)
                {
                    lblDayLimit.Text = tardesc.TarDayLimit.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
                }
                else
                {
                    lblDayLimit.Text = tardesc.TarDayLimit.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
                }
                // превышен ли лимит
                if (tarstat.StiBlockReason == 12)
                {
                    // The code treats block reason 12 as the day limit being exhausted and
                    // replaces the remainder with a red notice.
                    lblDayRemainder.Text = Resources.tiportal.UserTariff_LimitExh + "!";
                    lblDayRemainder.ForeColor = Color.Red;
                }
                else
                {
                    if (tardesc.TarLimitIsTraff)
                    {
                        // The remainder is the limit minus StiDayTraffic, for example 100 - 30 =
                        // 70 MB. It is not clamped, so usage over the limit without block reason
                        // 12 prints a negative value.
                        lblDayRemainder.Text = (tardesc.TarDayLimit - tarstat.StiDayTraffic).ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
                    }
                    else
                    {
                        lblDayRemainder.Text = (tardesc.TarDayLimit - tarstat.StiDayTraffic).ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
                    }
                    lblDayRemainder.ForeColor = Color.Green;
                }
            }
            else
            {
                tblrowDayLimit.Visible = false;
            }
            if (tardesc.TarWeekLimit != 0)
            {
                tblrowWeekLimit.Visible = true;
                if (tardesc.TarLimitIsTraff)
                {
                    lblWeekLimit.Text = tardesc.TarWeekLimit.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
                }
                else
                {
                    lblWeekLimit.Text = tardesc.TarWeekLimit.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
                }
                // превышен ли лимит
                if (tarstat.StiBlockReason == 13)
                {
                    // This follows the day row's pattern, using block reason 13 and
                    // StiWeekTraffic.
                    lblWeekRemainder.Text = Resources.tiportal.UserTariff_LimitExh + "!";
                    lblWeekRemainder.ForeColor = Color.Red;
                }
                else
                {
                    if (tardesc.TarLimitIsTraff)
                    {
                        lblWeekRemainder.Text = (tardesc.TarWeekLimit - tarstat.StiWeekTraffic).ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
                    }
                    else
                    {
                        lblWeekRemainder.Text = (tardesc.TarWeekLimit - tarstat.StiWeekTraffic).ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
                    }
                    lblWeekRemainder.ForeColor = Color.Green;
                }
            }
            else
            {
                tblrowWeekLimit.Visible = false;
            }
            if (tardesc.TarMonthLimit != 0)
            {
                tblrowMonthLimit.Visible = true;
                if (tardesc.TarLimitIsTraff)
                {
                    lblMonthLimit.Text = tardesc.TarMonthLimit.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
                }
                else
                {
                    lblMonthLimit.Text = tardesc.TarMonthLimit.ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
                }
                // превышен ли лимит
                if (tarstat.StiBlockReason == 14)
                {
                    // This follows the same pattern for the month, using block reason 14 and
                    // StiMonthTraffic.
                    lblMonthRemainder.Text = Resources.tiportal.UserTariff_LimitExh + "!";
                    lblMonthRemainder.ForeColor = Color.Red;
                }
                else
                {
                    if (tardesc.TarLimitIsTraff)
                    {
                        lblMonthRemainder.Text = (tardesc.TarMonthLimit - tarstat.StiMonthTraffic).ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;
                    }
                    else
                    {
                        lblMonthRemainder.Text = (tardesc.TarMonthLimit - tarstat.StiMonthTraffic).ToString(Resources.tiportal.CurFormatString) + " " + tarstat.StiObjectDefCur;
                    }
                    lblMonthRemainder.ForeColor = Color.Green;
                }
            }
            else
            {
                tblrowMonthLimit.Visible = false;
            }

        }
        else
        {
            // With no limits set, the whole limits table is hidden.
            tblLimits.Visible = false;
        }
    }
}

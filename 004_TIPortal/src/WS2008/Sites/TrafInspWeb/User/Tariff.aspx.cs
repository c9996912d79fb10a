/*
 * Shows a traffic-inspection user the statistics of one tariff, for that user or for an account
 * group. Page_Load checks the current identity and reads TariffUkey and the optional AccGroupUkey
 * from the query string. It then loads the tariff description and the matching statistics into the
 * tardesc and tarstat fields, and calls BindTariffInfo only when both lookups return a non-null
 * GUID. BindTariffInfo reads those two fields to fill labels and to show or hide table rows. Every
 * failure path writes a message to lblNoInfo, shows divNoInfo and hides divAllData.
 */
#region Using

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TrafInsp;
using TIPortal;

#endregion Using

public partial class User_Tariff : System.Web.UI.Page
{
	#region privVars

	/// <summary>
	/// Both are taken from TIIdentity.Current when the page object is constructed, before Page_Load
	/// runs. Serv may be null, and Page_Load tests for that before any data is loaded.
	/// </summary>
	private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
	private IPermissions Perm = TIIdentity.Current.Permissions();

	/// <summary>
	/// Set only in Page_Load. BindTariffInfo dereferences both without checks, so it must run only
	/// after both are loaded with non-null GUIDs.
	/// </summary>
	private TariffDescData tardesc;
	private StatTariffItem tarstat;

	#endregion privVars

	/// <summary>
	/// Without a TariffUkey parameter, only divNoInfo is hidden and no data is bound.
	/// </summary>
	protected void Page_Load(object sender, EventArgs e)
	{
		// Title in header frame
		Master.Page.Title = TIIdentity.Current.TIServerName + " - "
				+ Resources.tiportal.MasterMenu_UserDefault + " - \""
				+ TIIdentity.Current.LoginName +"\"";


		// Needs both a service connection and a TI user. If either is missing, the else branch
		// picks a message in order: not authenticated, then no permission level, then not a TI
		// user.
		if (Serv != null && TIIdentity.Current.IsTIUser()) // This is TIuser and auth ok
		{
			divNoInfo.Visible = false;

			string tarGUID = Request.QueryString["TariffUkey"];
			if (tarGUID != null)
			{
				tardesc = TariffDescData.GetTariff (tarGUID);
				// GetTariff's result is used without a null check, and a null TarGUID on it is
				// treated as "tariff not found".
				if (tardesc.TarGUID != null)
				{
					string accgroupID = Request.QueryString["AccGroupUkey"];

					string userGUID;
					// With no AccGroupUkey, statistics are looked up for the logged-in user.
					// Otherwise the group key from the query string is used as given.
					if (accgroupID == null)
					{
						// The user GUID is upper-cased before the lookup.
						userGUID
									= Perm.TIUserGUID().ToUpper();

						tarstat = StatTariffItem.GetStatTariffByUser(tarGUID, userGUID);
						if (tarstat.StiGUID != null)
						{
							BindTariffInfo();
						}
						else
						{
							lblNoInfo.Text = string.Format(Resources.tiportal.NoInfo_NoUserTariffData, TIIdentity.Current.LoginName);
							divNoInfo.Visible = true;
							divAllData.Visible = false;
						}
					}
					else
					{
						tarstat = StatTariffItem.GetStatTariffByAccGroup(tarGUID, accgroupID);
						if (tarstat.StiGUID != null)
						{
							BindTariffInfo();
						}
						else
						{
							// The group key comes from the request, so it is HTML-encoded before
							// it goes into the label text.
							lblNoInfo.Text = string.Format(Resources.tiportal.NoInfo_NoAccGroupTariffData, HttpUtility.HtmlEncode(accgroupID));
							divNoInfo.Visible = true;
							divAllData.Visible = false;
						}
					}
				}
				else
				{
					lblNoInfo.Text = Resources.tiportal.NoInfo_NoTariffData;
					divNoInfo.Visible = true;
					divAllData.Visible = false;
				}
			}
		}
		else // Not valid login
		{
			// Print inforamtion
			if (!TIIdentity.Current.IsAuthenticated)
				lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
			else if (TIIdentity.Current.PermLevel == APIPermLevel.None)
				lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
			else
				lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " "
					+ TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIUser2;
			divNoInfo.Visible = true;
			divAllData.Visible = false;
		}
	}

	/// <summary>
	/// Fills the display from tardesc (tariff settings) and tarstat (usage and money counters). It
	/// keeps these sections in order: included traffic, billing, SMTP, proxy, totals, limits.
	/// </summary>
	protected void BindTariffInfo()
	{
		lblUserDisplayName.Text = tarstat.StiObjectDisplayName;
		lblTariff.Text = tardesc.TarDisplayName;
		lblTrafOverExclTitle.Text = Resources.tiportal.UserTraffic_TrafCostTitle;

		// Three extra included-traffic rows are shown only for a positive allowance, so the
		// bill-type cell spans 5 rows instead of 3.
		if (tardesc.TarTrafExclude > 0)
		{
			tblrowBillTypeT.RowSpan = 5;
			tblrowTarfExcl.Visible = true;
			tblrowTrafExclT.Visible = true;
			tblrowTrafExclV.Visible = true;

			lblTrafOverExclTitle.Text = lblTrafOverExclTitle.Text + " (" + Resources.tiportal.UserTraffic_TrafCostAddTitle + ")";

			lblTrafExclGiven.Text = tardesc.TarTrafExclude.ToString(Resources.tiportal.MbFormatString)
				+ " "+Resources.tiportal.Tarif_Mb;

			double trafrem=0;
			// Billed bytes are converted to MB to compare with the allowance. For example,
			// 52428800 bytes gives 50 MB; with a 100 MB allowance, 50 is shown as spent and 50 as
			// remaining. With 150 MB used, spent is capped at 100 and trafrem stays 0.
			double spend=(double)(tarstat.StiBillTraffic0 / (1024.0 * 1024));
			if (spend > tardesc.TarTrafExclude)
			{
				lblTrafExclSpent.Text = tardesc.TarTrafExclude.ToString(Resources.tiportal.MbFormatString) + " "
					+ Resources.tiportal.Tarif_Mb;
			}
			else
			{
				trafrem = tardesc.TarTrafExclude - spend;

				lblTrafExclSpent.Text =  spend.ToString(Resources.tiportal.MbFormatString)
					+ " "+Resources.tiportal.Tarif_Mb;
			}

			lblTrafExclRem.Text = trafrem.ToString(Resources.tiportal.MbFormatString)
				+ " "+Resources.tiportal.Tarif_Mb;
		}
		else
		{
			tblrowBillTypeT.RowSpan = 3;
			tblrowTarfExcl.Visible = false;
			tblrowTrafExclT.Visible = false;
			tblrowTrafExclV.Visible = false;
          }

		lblBillType.Text = TIPortal.PubFunc.BillTypeAsStr(tardesc.TarBillType);

		// StiBillTraffic is formatted as MB directly, with no byte division, unlike
		// StiBillTraffic0 above.
		lblTrafExp.Text = tarstat.StiBillTraffic.ToString(Resources.tiportal.MbFormatString)
			+ " "+Resources.tiportal.Tarif_Mb;

		lblTrafPriceTitle.Text = Resources.tiportal.UserDefault_TrafCostTab1 + " "
			+ Resources.tiportal.Tarif_Mb;
		lblTrafPrice.Text = tardesc.TarPrice.ToString(Resources.tiportal.CurFormatString)
			+ " " + tarstat.StiObjectDefCur;

		lblTrafAcc.Text = tarstat.StiMoneyTraffic.ToString(Resources.tiportal.CurFormatString)
			+ " " + tarstat.StiObjectDefCur;

		// Marks the tariff as the default when the object's default tariff equals the statistics
		// item's GUID.
		if (tarstat.StiObjectDefTariff == tarstat.StiGUID)
			lblTariff.Text = lblTariff.Text + " " + Resources.tiportal.Form_DefaultTar;

		if (tarstat.StiIsSMTPOn)
		{
			// The mail price is the base price scaled by a percentage. For example, TarPrice 2.0
			// with TarMailCorr 50 gives 1.0.
			double smtpPrice = tardesc.TarPrice * tardesc.TarMailCorr / 100;
			lblSMTPPrice.Text = smtpPrice.ToString(Resources.tiportal.CurFormatString)
				+ " " + tarstat.StiObjectDefCur + " / " + tardesc.TarMailCorr + " %";

			double smtpRx = tarstat.StiRxMailBytes / (1024.0 * 1024);
			lblSMTPRx.Text = smtpRx.ToString(Resources.tiportal.MbFormatString)
			+ " " + Resources.tiportal.Tarif_Mb;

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
			// Proxy total is cache bytes plus proxy bytes, converted to MB on the next line.
			double proxyTotalBytes= tarstat.StiRxCacheBytes + tarstat.StiRxProxyBytes;
			double proxyTotalMb = (double)proxyTotalBytes / (1024.0 * 1024);
			lblProxyTotal.Text = proxyTotalMb.ToString(Resources.tiportal.MbFormatString) + " " + Resources.tiportal.Tarif_Mb;

			double cachePrice = tardesc.TarPrice * tardesc.TarProxyCacheCorr / 100;
			lblCachePrice.Text = cachePrice.ToString(Resources.tiportal.CurFormatString)+ " " + tarstat.StiObjectDefCur
				+ " / " + tardesc.TarProxyCacheCorr + " %";

			// Guards the division against a zero total. Efficiency is the cache share in percent,
			// cast to long, so 300 cache and 700 proxy bytes give 30, shown as "30.0 %".
			if (proxyTotalBytes > 0)
			{
				long cacheEff = (long)(100 * tarstat.StiRxCacheBytes
					/ (tarstat.StiRxCacheBytes + tarstat.StiRxProxyBytes));
				lblCacheEff.Text = cacheEff.ToString("#0.0")+ " %";
			}
			else lblCacheEff.Text = "0";

			double cacheRxMb = tarstat.StiRxCacheBytes / (1024.0 * 1024);
			lblCacheRx.Text = cacheRxMb.ToString(Resources.tiportal.MbFormatString)
				+ " " + Resources.tiportal.Tarif_Mb;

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

		// Incoming traffic 
		double rx = tarstat.StiRxBytes + tarstat.StiRxCacheBytes + tarstat.StiRxMailBytes;
		lblRxBytes.Text = rx.ToString("#,###");

		double rxMb = rx / (1024.0 * 1024);
		lblRxMb.Text = rxMb.ToString(Resources.tiportal.MbFormatString)
			+ " " + Resources.tiportal.Tarif_Mb; 

		// Outgoing traffic 
		lblTxBytes.Text = tarstat.StiTxBytes.ToString("#,###");

		// Outgoing traffic is StiTxBytes alone, converted from bytes to MB.
		double txMb = tarstat.StiTxBytes / (1024.0 * 1024);
		lblTxMb.Text = txMb.ToString(Resources.tiportal.MbFormatString)
			+ " " + Resources.tiportal.Tarif_Mb;

		// Limits 
		if (tardesc.TarDayLimit == 0 && tardesc.TarWeekLimit == 0 && tardesc.TarMonthLimit == 0)
			tblLimits.Visible = false;
		else 
		{
			tblLimits.Visible = true;
			if (tardesc.TarDayLimit != 0)
			{
				tblrowDayLimit.Visible = true;
				// TarLimitIsTraff decides whether limits and remainders are shown as MB or as
				// currency.
				if (tardesc.TarLimitIsTraff)
					lblDayLimit.Text = tardesc.TarDayLimit.ToString(Resources.tiportal.MbFormatString)
						+ " " + Resources.tiportal.Tarif_Mb;
				else lblDayLimit.Text = tardesc.TarDayLimit.ToString(Resources.tiportal.CurFormatString)
						+ " " + tarstat.StiObjectDefCur;

				// Remainder
				if (tarstat.StiBlockReason == 12) // day limit
				{
					// When we exhausted limit on day start
					lblDayRemainder.Text = Resources.tiportal.UserTariff_LimitExh + "!";
					// Block reason 12 replaces the remainder with an exhausted message in red.
					lblDayRemainder.ForeColor = System.Drawing.Color.Red;
				}
				else
				{
					// The remainder is limit minus the day counter, for example 500 - 120 = 380.
					// It is not clamped, so usage above the limit without block reason 12 shows a
					// negative value.
					if (tardesc.TarLimitIsTraff)
						lblDayRemainder.Text = (tardesc.TarDayLimit - tarstat.StiDayTraffic).ToString(Resources.tiportal.MbFormatString)
							+ " " + Resources.tiportal.Tarif_Mb;
					else lblDayRemainder.Text = (tardesc.TarDayLimit - tarstat.StiDayTraffic).ToString(Resources.tiportal.CurFormatString)
							+ " " + tarstat.StiObjectDefCur;
					lblDayRemainder.ForeColor = System.Drawing.Color.Green;
				}
			}
			else
				tblrowDayLimit.Visible = false;

			if (tardesc.TarWeekLimit != 0)
			{
				tblrowWeekLimit.Visible = true;
				if (tardesc.TarLimitIsTraff)
					lblWeekLimit.Text = tardesc.TarWeekLimit.ToString(Resources.tiportal.MbFormatString)
						+ " " + Resources.tiportal.Tarif_Mb;
				else lblWeekLimit.Text = tardesc.TarWeekLimit.ToString(Resources.tiportal.CurFormatString)
						+ " " + tarstat.StiObjectDefCur;

				// Block reason 13 marks the week limit as exhausted, in the same way as 12 for the
				// day.
				if (tarstat.StiBlockReason == 13)
				{
					lblWeekRemainder.Text = Resources.tiportal.UserTariff_LimitExh + "!";
					lblWeekRemainder.ForeColor = System.Drawing.Color.Red;
				}
				else
				{
					if (tardesc.TarLimitIsTraff)
						lblWeekRemainder.Text = (tardesc.TarWeekLimit - tarstat.StiWeekTraffic).ToString(Resources.tiportal.MbFormatString)
						+ " " + Resources.tiportal.Tarif_Mb;
					else lblWeekRemainder.Text = (tardesc.TarWeekLimit - tarstat.StiWeekTraffic).ToString(Resources.tiportal.CurFormatString)
						+ " " + tarstat.StiObjectDefCur;

					lblWeekRemainder.ForeColor = System.Drawing.Color.Green;
				}
			}
			else
				tblrowWeekLimit.Visible = false;

			if (tardesc.TarMonthLimit != 0)
			{
				tblrowMonthLimit.Visible = true;
				if (tardesc.TarLimitIsTraff)
					lblMonthLimit.Text = tardesc.TarMonthLimit.ToString(Resources.tiportal.MbFormatString)
						+ " "+ Resources.tiportal.Tarif_Mb;
				else lblMonthLimit.Text = tardesc.TarMonthLimit.ToString(Resources.tiportal.CurFormatString)
						+ " " + tarstat.StiObjectDefCur;

				// Block reason 14 marks the month limit as exhausted. The remainder below is the
				// month limit minus StiMonthTraffic.
				if (tarstat.StiBlockReason == 14)
				{
					lblMonthRemainder.Text = Resources.tiportal.UserTariff_LimitExh + "!";
					lblMonthRemainder.ForeColor = System.Drawing.Color.Red;
				}
				else
				{
					if (tardesc.TarLimitIsTraff)
						lblMonthRemainder.Text = (tardesc.TarMonthLimit - tarstat.StiMonthTraffic).ToString(Resources.tiportal.MbFormatString)
						+ " " + Resources.tiportal.Tarif_Mb;
					else lblMonthRemainder.Text = (tardesc.TarMonthLimit - tarstat.StiMonthTraffic).ToString(Resources.tiportal.CurFormatString)
						+ " " + tarstat.StiObjectDefCur;
					lblMonthRemainder.ForeColor = System.Drawing.Color.Green;
				}
			}
			else
				tblrowMonthLimit.Visible = false;
		}
	}
}

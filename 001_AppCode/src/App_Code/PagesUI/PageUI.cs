/*
 * Static helpers that build text and controls for report pages: log captions stamped with the
 * generation time, readable period strings from date ranges, scheme-prefixed links, mailto tables,
 * grid header labels, message tables and culture selection. The methods share no state of their
 * own, but several read per-request state: the session and query string in SetMasterPage, the
 * current identity in GetCaption, PutNoInfo and AddUnknownUser, and the current thread culture
 * wherever dates become text. GetLocNSPeriod converts both dates to local time and then hands them
 * to GetNSPeriod, and both GetLogCaption overloads append GetExtCaption.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;
using TrafInsp;
using GalleTia.Portal.Infrastructure;
using TIAspNet;

namespace TIPortal
{
	public class PageUI
	{
		/// <summary>
		/// Placeholders: {0} is the colspan so the caption row spans the whole grid, {1} the
		/// caption, {2} the smaller-font text from GetExtCaption.
		/// </summary>
		public const string cstrLogCapTmpl = "<tr id='gv_cap'><td colspan='{0}' class='lbtitle'>{1}<span style='font-size:11px;font-weight:normal;'>{2}</span></td></tr>";
		public const string cstrLogCapTmpl2 = "{0}<span style='font-size:11px;font-weight:normal;'>{1}</span>";

		public static string GetLogCaption(int iColumnsCount, string Caption, bool IsExtDB)
		{
			return string.Format(cstrLogCapTmpl, iColumnsCount, Caption, GetExtCaption(IsExtDB));
		}

		public static string GetLogCaption(string Caption, bool IsExtDB)
		{
			return string.Format(cstrLogCapTmpl2, Caption, GetExtCaption(IsExtDB));
		}

		public static string GetExtCaption(bool IsExtDB)
		{
			// The external-database note is appended only when IsExtDB is true.
			return Resources.tiportal.Rep_FormedText + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + (IsExtDB ? ", " + Resources.tiportal.Rep_ExtBaseText : "");
		}
		
		public static void SetMasterPage(System.Web.UI.Page page)
		{
			string strConsoleKey = "console";
			string strMmc = "mmc";
			// The session flag makes console mode sticky: once a request carries console=mmc,
			// later requests without the parameter still get the alternate master page.
			if ((string)Session.Current[strConsoleKey] != strMmc)
			{
				// Without the flag in the session or the query string, the method returns and the
				// page keeps its own master page.
				if (System.Web.HttpContext.Current.Request.QueryString[strConsoleKey] != strMmc)
					return;
				else
					Session.Current[strConsoleKey] = strMmc;
			}
			page.MasterPageFile = System.Web.Hosting.HostingEnvironment.ApplicationVirtualPath.ToLower() + "/MasterPage2.master";
		}

		public static void SetGWHeader(int iInit, GridViewRowEventArgs e, string[] strHeaderArr)
		{
			// strHeaderArr is indexed from 0 for cell iInit, so it needs at least Cells.Count -
			// iInit entries or the indexing throws.
			for (int i = iInit; i < e.Row.Cells.Count; i++)
			{
				TableCell cell = e.Row.Cells[i];
				if (cell.Controls.Count > 0)
				{
					Type t = cell.Controls[0].GetType();
					// The control is matched by its type name; a cell whose first control is
					// anything else keeps its text.
					if (t.Name == "DataControlLinkButton")
					{
						LinkButton LB =  cell.Controls[0] as LinkButton;
						LB.Text = strHeaderArr[i - iInit];
					}
				}
				else
					cell.Text = strHeaderArr[i - iInit];
			}
		}
		
		/**
		 * Shrink string and output gray font for using tooltips in acselect
		 * can't use SetShrinkText from HtmlUtil due to header in acselect has different from data font
		 */	 
		public static void SetShrinkText(System.Web.UI.Control control, string strMsg, int iLen)
		{
			Label lbl = new Label();
			// Example: "abcdefgh" with iLen 5 shows "abcde..." and puts the full text in the
			// tooltip; a null or short message is shown as is.
			if (strMsg != null && strMsg.Length > iLen)
			{
				lbl.ToolTip = strMsg;
				lbl.Text = strMsg.Substring(0, iLen) + "...";
			}
			else
				lbl.Text = strMsg;
			control.Controls.Add(lbl);
		}
        /**
		*
		* transforms port hostname += port
		*
		*/		
		public static string GetLinkString(string strLink, string strPort)
		{
			// Ports 80, 21 and 443 only get their scheme prefix; any other port gets the http
			// prefix plus ":port", so ("host", "8080") becomes the http prefix + "host:8080", and
			// "0" means no port suffix.
			if (strPort == "80")
			{
				if (!strLink.StartsWith(TiUtil.Http))
					strLink = TiUtil.Http + strLink;
			}
			else if (strPort == "21")
			{
				if (!strLink.StartsWith(TiUtil.Ftp))
					strLink = TiUtil.Ftp + strLink;
			}
			else if (strPort == "443")
			{
				if (!strLink.StartsWith(TiUtil.Https))
					strLink = TiUtil.Https + strLink;
			}
			else 
			{
				if (!strLink.StartsWith(TiUtil.Http))
					strLink = TiUtil.Http + strLink;
				if (strPort != "0")
					strLink += TiUtil.Colon + strPort;
			}
			return strLink;
		}

		public static HtmlTable SetMailLinks(string strLinks)
		{
			string strName;
            string strPosh = null;
			HtmlTable tab = null;
			// Each pass reads an optional quoted name and then an address in angle brackets; the
			// loop stops on the first pass that finds no address, and null is returned if no
			// address was found at all.
			do 
			{
                strPosh = null;
				// Reset on every pass so a name from an earlier entry is never reused for a later
				// address.
				strName = null;
				int iDogia = strLinks.IndexOf('"');
				if (iDogia != -1 && strLinks.Trim().Length > iDogia)
				{
					int iSecDogia = strLinks.IndexOf('"', iDogia + 1);
					if (iSecDogia != -1)
					{
						strName = strLinks.Substring(iDogia + 1, iSecDogia - iDogia - 1);
						strLinks = strLinks.Substring(iSecDogia + 1);
						// A lone backslash as the name means the name itself was quoted with
						// escaped quotes; trace for "\"Ann\"" <a@b>: the first name is the
						// backslash, the next quote sits after Ann\, and Substring(0, iSecDogia -
						// 1) drops that backslash, giving Ann.
						if (strName == @"\")
						{
							iSecDogia = strLinks.IndexOf('"');
							if (iSecDogia != -1)
							{
								strName = strLinks.Substring(0, iSecDogia - 1);
								strLinks = strLinks.Substring(iSecDogia + 1);
							}
						}
					}
				}
				int iPosh = strLinks.IndexOf('<');
				if (iPosh != -1 && strLinks.Trim().Length > iPosh)
				{
					int iSecPosh = strLinks.IndexOf('>');
					if (iSecPosh != -1)
					{
						HtmlTableRow htmlRow = new HtmlTableRow();
						HtmlTableCell htmlCell = new HtmlTableCell();
						HyperLink hl = new HyperLink();
						
						strPosh = strLinks.Substring(iPosh + 1, iSecPosh - iPosh - 1);
						strLinks = strLinks.Substring(iSecPosh + 1);
						// The display text is HTML-encoded and falls back to the address when no
						// quoted name came before it.
						hl.Text = HttpUtility.HtmlEncode(strName != null ? strName : strPosh);
						hl.ToolTip = strPosh;
                        hl.NavigateUrl = TiUtil.MailTo + strPosh;
						
						if (tab == null)
							tab = new HtmlTable();
						htmlCell.Controls.Add(hl);
						htmlRow.Controls.Add(htmlCell);
						tab.Controls.Add(htmlRow);
					}
				}
			} while (strPosh != null);
            
            return tab;
		}

		/**
		 * Set info text for error message
		 */
		public static void SetInfo(Label lblInfo, string strInfo)
		{
			// A null label makes this a no-op.
			if(lblInfo != null)
			{
				lblInfo.Visible = true;
				lblInfo.ForeColor = System.Drawing.Color.Red;
				lblInfo.Text = strInfo;
			}
		}
		
		/**
		 * Adds login and version on form header
		 */	
		public static string GetCaption(string strRepCaption)
		{	
			ITrafInspAdmin ti = TIIdentity.Current.TIService();
			// Produces: server name - caption - "login"; with no service the caption is returned
			// unchanged.
			if (ti != null)
				return (TIIdentity.Current.TIServerName + " - " + strRepCaption + " - \"" + TIIdentity.Current.LoginName + "\"");
			else
				return strRepCaption;
		}

		/**
		* Put message for nodata situation
		* for better recognitio of the situation reason
		*/
		public static void PutNoInfo(Label lblNoInfo)
		{
			// The branches are checked in order and the first match wins, so the permission-level
			// message hides all the others.
			if(TIIdentity.Current.PermLevel != APIPermLevel.PermView)
				lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " " + TIIdentity.Current.LoginName + " "+ Resources.tiportal.NoInfo_NotTIUser2;
			else if(TIIdentity.Current.IsTIUser())
				lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + 
					TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIAdmin2;
			else if(!TIIdentity.Current.IsAuth)
				lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;			
			else
				lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
			lblNoInfo.Visible = true;
		}

		public static CultureInfo GetSpecificCulture(string[] strArrUserLang)
		{
			CultureInfo ci;
				
			// Only the first language entry is used; a name the CultureInfo constructor does not
			// recognise makes it throw.
			if(strArrUserLang != null && strArrUserLang.Length > 0)
				ci = new CultureInfo(strArrUserLang[0]);
			else
				ci = Thread.CurrentThread.CurrentUICulture;
							
			// A neutral culture such as "en" is replaced by the first specific culture in
			// GetCultures order whose parent has the same LCID.
			if (ci.IsNeutralCulture)
			{
				CultureInfo[] arrCI = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
				bool bFound = false;
				foreach (CultureInfo culture in arrCI) 
				{
					if (culture.Parent.LCID == ci.LCID) 
					{
						ci = culture;
						bFound = true;
						break;
					}
				}
				//Using English by default if no culture corresponded to specific language was found
				if (!bFound)
					ci = new CultureInfo("en-US");
			}
			return ci;
		}

		public static string GetPeriod(string strHeader, string strDate1, string strDate2)
		{
			return GetPeriod(strHeader, DateTime.Parse(strDate1), DateTime.Parse(strDate2));
		}

		public static string GetPeriod(string strHeader, DateTime dt1, DateTime dt2)
		{
			string strPeriod = null;
			TimeSpan ts = dt2 - dt1;
			// A time part counts only when the hour or minute is non-zero; seconds are ignored.
			bool bTime1 = ((dt1.Hour > 0) || (dt1.Minute > 0));
			bool bTime2 = ((dt2.Hour > 0) || (dt2.Minute > 0));
			
			if (!string.IsNullOrEmpty(strHeader)) strPeriod = strHeader + ": ";
				
			// A single day is shown when both ends fall on the same date with a time part, or when
			// the span is exactly midnight to the next midnight.
			if (((dt1.Date == dt2.Date) && (bTime1 || bTime2)) || ((ts.TotalDays == 1.0) && !bTime1 && !bTime2))
			{
				strPeriod += dt1.ToLongDateString();
			    if (bTime1) strPeriod += " " + Resources.tiportal.Form_FromDateShort + " " + TiUtil.TimeToString(dt1);
			    if (bTime2) strPeriod += " " + Resources.tiportal.Form_ToDateShort + " " + TiUtil.TimeToString(dt2);
			}
            else if (((dt1.Day == 1) && (dt1.AddMonths(1) == dt2)) || ((dt1.Date == DateTime.Now.AddDays(1 - DateTime.Now.Day).Date) && (dt2.Date == DateTime.Now.AddDays(1).Date) && !bTime1 && !bTime2))
			{
				// The second 'y' pattern is used when the culture has one; otherwise the month
				// name, year and a short year label are joined.
				if (dt1.GetDateTimeFormats('y').Length > 1 && dt1.GetDateTimeFormats('y')[1] != null)
				    strPeriod += dt1.GetDateTimeFormats('y')[1];
				else
				    strPeriod += Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(dt1.Month) + " " + dt1.Year.ToString() + " " + Resources.tiportal.Rep_YearShort;
			}
			else
			{
				string strDatePeriod1 = dt1.ToShortDateString();
				// The end is exclusive, so midnight of the 1st to midnight of the 8th prints the
				// 1st to the 7th; with a time part the real end date and time are printed instead.
				string strDatePeriod2 = dt2.AddDays(-1).ToShortDateString();
				if (bTime1) strDatePeriod1 += " " + Resources.tiportal.Form_FromDateShort + " " + TiUtil.TimeToString(dt1);
				if (bTime2) strDatePeriod2 = dt2.ToShortDateString() + " " + Resources.tiportal.Form_ToDateShort + " " + TiUtil.TimeToString(dt2);
				strPeriod += strDatePeriod1 + " - " + strDatePeriod2;		    
			}
			
			return strPeriod;
		}
		
		public static string GetUnit(DropDownList ddlUnit, ref ulong ulfactor)
		{
			string strUnit = ddlUnit.SelectedItem.Text ;
			// Indices 0 and 1 leave ulfactor at the caller's value; a list with no selected item
			// makes SelectedItem null and the text read throws.
			switch (ddlUnit.SelectedIndex) {
				case 2 : ulfactor = TiUtil.Kb; break;
				case 3 : ulfactor = TiUtil.Mb; break;
				case 4 : ulfactor = TiUtil.Gb; break;
			}
			return strUnit;
		}

		public static string GetLocNSPeriod(bool IsPeriod, string strDate1, string strDate2)
		{
			string strFormat = "s";
			DateTime dtStart = DateTime.Parse(strDate1);
			// ToLocalTime treats a parsed value of unspecified kind as UTC; the sortable "s"
			// pattern lets GetNSPeriod parse the result again.
			DateTime loc = dtStart.ToLocalTime();
			strDate1 = loc.ToString(strFormat);
			DateTime dtEnd = DateTime.Parse(strDate2);
			strDate2 = dtEnd.ToLocalTime().ToString(strFormat);
            return GetNSPeriod(IsPeriod, strDate1, strDate2);
		}
		/// <summary>
		/// Get time period in NetStat format
		/// </summary>
		/// <param name="IsPeriod">short date format for Netstat in one day format if any value equals TRUE</param>
		/// <param name="strDate1"></param>
		/// <param name="strDate2"></param>
		/// <returns>sdate % stime - edate % etime</returns>
		public static string GetNSPeriod(bool IsPeriod, string strDate1, string strDate2)
		{
			string strLink,sdate, edate;
			bool shortFormat = false;

			DateTime  dt1 = DateTime.Parse(strDate1);
			DateTime  dt2 = DateTime.Parse(strDate2);
			TimeSpan  ts  = dt2 - dt1;	//Диапазон дат
			// The span becomes a date counted from year 1, month 1, day 1, so Year > 1 means at
			// least a year and Month > 1 at least 31 days; Day is never below 1, so the middle
			// test turns on whether the day of the month differs.
			DateTime  tm  = new DateTime(ts.Ticks);

			//Если интервал дат только часов, то используется короткий формат
			if(tm.Year > 1)
			{
				sdate   = dt1.ToShortTimeString()+ " "+ dt1.ToShortDateString();
				edate   = dt2.ToShortTimeString()+ " "+ dt2.ToShortDateString();
			}
			else if( tm.Month > 1 || (tm.Day >=1 && dt1.Day!=dt2.Day) )
			{		
				sdate   = dt1.ToShortTimeString() + " " + dt1.ToString(Resources.tiportal.DTF_ddMM);
				edate   = dt2.ToShortTimeString() + " " + dt2.ToString(Resources.tiportal.DTF_ddMM);
			}
			else //Интервал в одном дне
			{		
				sdate   = dt1.ToShortTimeString();
				edate   = dt2.ToShortTimeString();
				// Example: 10:00 to 14:00 on one day gives "10:00 - 14:00", with the day and month
				// added only when IsPeriod is true.
				if(IsPeriod)
					shortFormat = true;
			}
			strLink = sdate + " - " +edate;
			if(shortFormat)
				strLink += " "+dt1.ToString(Resources.tiportal.DTF_ddMM);

			return strLink;

		}

		public static void AddUnknownUser(ListItemCollection lic)
		{
			// Nothing is added unless TI.IsAdmin2() is true.
			if (TI.IsAdmin2())
			{
				ListItem liUnknownUser = new ListItem(Resources.tiportal.Rep_UnknownUserGUID, TiUtil.UnknownUserGUID);
				// An empty list gets just the unknown-user item; a single-item list gets an "All"
				// item at index 0 and the unknown user at 1, which pushes the existing item to 2;
				// longer lists get the unknown user at index 1.
				if (lic.Count == 0)
					lic.Add(liUnknownUser);
				else if (lic.Count == 1)
				{
					lic.Insert(0, new ListItem(Resources.tiportal.Form_AllText, ""));
					lic.Insert(1, liUnknownUser);
				}
				else
					lic.Insert(1, liUnknownUser);
			}
		}

        public static HtmlTable GetMessagesTable(Message message)
		{
            // The single message goes into a one-item list so both overloads build the same table.
            List<Message> messageList = new List<Message>(1);
            messageList.Add(message);
            return GetMessagesTable(messageList);
		}

        public static HtmlTable GetMessagesTable(List<Message> messageList)
        {
            HtmlTable htmlTable = new HtmlTable();
            htmlTable.Attributes.Add("class", "report_c");
            htmlTable.Attributes.Add("align", "center");
            htmlTable.CellSpacing = 0;
            htmlTable.Border = 1;
            htmlTable.Style.Value = "border-collapse:collapse;";
            HtmlTableRow row;
            HtmlTableCell cell;

            row = new HtmlTableRow();
            // The header row is added even when the list is empty, so the table is never empty.
            row.Controls.Add(HtmlUtil.CreateHtmlCell(Resources.tiportal.AdminMonitor_HeaderMessPopup, "background-color: #F2FFFF;color: #151C77;font-weight: bold;"));
            htmlTable.Rows.Add(row);

            if (messageList.Count > 0)
            {
                string color;
                foreach (Message itemMessage in messageList)
                {
                    row = new HtmlTableRow();

                    // Errors are red, warnings green, and any other type gets no inline color.
                    if (itemMessage.Type == MessageType.Error)
                        color = "color:red;";
                    else if (itemMessage.Type == MessageType.Warning)
                        color = "color:green;";
                    else
                        color = null;
                    cell = HtmlUtil.CreateHtmlCell(itemMessage.Text, color);
                    row.Controls.Add(cell);
                    htmlTable.Rows.Add(row);
                }
            }

            return htmlTable;
        }

        /// <summary>
        /// Returns an HTML fragment with the address beside an info icon linking to whois.aspx,
        /// with the address passed under the TiUtil.NameForWhois parameter; the image and page
        /// paths are relative to the current page.
        /// </summary>
        public static string GetIPInfoButton(string ip)
        {
            System.Text.StringBuilder url = new System.Text.StringBuilder();
            url.Append("<table style='border:none' cellpadding=\"0\" cellspacing=\"0\"><tr style='border:none'><td align='right' style='border:none'>");
            url.Append(ip);
            url.Append("</td>");
            url.Append("<td align='right' style='border:none'><a href='whois.aspx?");
            url.Append(TiUtil.NameForWhois + "=" + ip);
            url.Append("'><img src='../Images/info.gif' style='border:none' alt='Whois'/></a></td></tr></table>");
            return url.ToString();
        }
    }
}

/*
 * Builds text pieces for SQL queries: zero-padded date and date-time strings, a dotted IP string
 * from a stored integer, and comma-separated lists of quoted GUID values taken from list controls.
 * The GUID-list overloads build on each other. The single drop-down version falls back to the
 * collection version when the selected value is empty. The two drop-down version returns an empty
 * string, a subquery, or one quoted value, any of which a caller can place where a list of GUIDs
 * is expected.
 */
using System;
using System.Web.UI.WebControls;
using System.Security.Principal;
using System.Resources;
using TrafInsp;

namespace TIPortal
{
	public class SQLite
	{
		public const string strHyphen			= "-";
		public const string strDF2				= "d2";

		public const string Desc				= " DESC";

		/// <summary>
		/// Month and day are padded to two digits and the year is not, so month 3 and day 5 of year
		/// 2024 give "2024-03-05".
		/// </summary>
		public static string GetDateString(DateTime dt)
		{
			return dt.Year.ToString() 
                + strHyphen
				+ dt.Month.ToString(strDF2)
                + strHyphen
				+ dt.Day.ToString(strDF2);
		}

        /// <summary>
        /// ToUniversalTime leaves a value whose Kind is already Utc unchanged and treats
        /// Unspecified as local time before formatting.
        /// </summary>
        public static string GetUtcDateTimeString(DateTime dt)
        {
            DateTime dtUtc = dt.ToUniversalTime();
            return GetDateTimeString(dtUtc);
        }

        public static string GetLocalDateTimeString(DateTime dt)
        {
            DateTime dtLocal = dt.ToLocalTime();
            return GetDateTimeString(dtLocal);
        }

		/// <summary>
		/// Uses a 24-hour clock with no fractional seconds and no offset; hour 9, minute 7 and
		/// second 3 give "09:07:03".
		/// </summary>
		public static string GetDateTimeString(DateTime dt)
		{
			return dt.Year.ToString()
				+ strHyphen
				+ dt.Month.ToString(strDF2)
				+ strHyphen
				+ dt.Day.ToString(strDF2)
				+ " " 
				+ dt.Hour.ToString(strDF2)
				+ ":" 
				+ dt.Minute.ToString(strDF2)
				+ ":" 
				+ dt.Second.ToString(strDF2);
		}

		public static string GetIpStringFromInt(int iAddress)
		{
			// The unchecked cast keeps all 32 bits, so a negative stored value such as -1 becomes
			// 0xFFFFFFFF rather than failing.
			return CommonUtil.GetIPStringFromBytes(CommonUtil.GetBytesFromUint((uint)iAddress));
		}

		/// <summary>
		/// Returns null for an empty collection. Otherwise each value of the copied items is
		/// wrapped in single quotes with embedded quotes doubled, and the values are joined with ",
		/// ".
		/// </summary>
		public static string GetGuidList(ListItemCollection licSrc)
		{
			string strGuidList		= null;

			if(licSrc.Count > 0)
			{
				int					iCount;
				ListItemCollection	licQuery= null;

				iCount= 1;
				licQuery= CommonUtil.CopyItemsWithOutAll(licQuery, licSrc);

				foreach(ListItem item in licQuery)
				{
                    string strItem = item.Value;

                    if (strItem == "{00000000-0000-0000-0000-000000000000}")     // SQL does not support {00000000-0000-0000-0000-000000000000}
                        strItem = "";
					strGuidList += "'" + strItem.Replace("'", "''") + "'";

					// iCount starts at 1 and is compared before it is incremented, so with three
					// items a separator follows items 1 and 2 but not item 3.
					if(iCount++ < licQuery.Count)
						strGuidList += ", ";
				}

			}

			return strGuidList;
		}

		/// <summary>
		/// Returns null for a null or empty list. A non-empty selected value yields just that value
		/// quoted; an empty selected value yields every item through the collection overload.
		/// </summary>
		public static string GetGuidList(DropDownList ddList)
		{
			string strGuidList = null; 

			if(ddList != null && ddList.Items.Count > 0)
			{
				if(ddList.SelectedValue != "")
				{
					// strGuidList is still null here, and concatenating null with a string gives
					// just the string.
					strGuidList += "'" + ddList.SelectedValue.Replace("'", "''") + "'";
				}
				else
				{
					strGuidList = SQLite.GetGuidList(ddList.Items);
				}
			}

			return strGuidList;
		}

		/// <summary>
		/// Index 0 in both lists yields "". Index 0 in the user list with more than one user item
		/// yields a subquery for the non-group members of the chosen group. Anything else quotes
		/// the selected user value, including index 0 in a user list that has one item or none.
		/// </summary>
		public static string GetGuidList(DropDownList ddlUserGroup, DropDownList ddlUser)
		{
			string strGuidList = null;

			if(ddlUserGroup.SelectedIndex == 0 && ddlUser.SelectedIndex == 0)			// 1. All groups selected
			{
				strGuidList = "";
			}			
			else if(ddlUser.Items.Count > 1 && ddlUser.SelectedIndex == 0)		// 2. Particular group selected
			{
				strGuidList = "Select GUID from UsersAndGroups" +
					" where OwnerGroup='" + ddlUserGroup.SelectedValue.Replace("'", "''") + "' and IsGroup=0";
			}
			else													// 3. User selected
			{
				strGuidList = "'" + ddlUser.SelectedValue.Replace("'", "''") + "'";
			}
				
			return strGuidList;
		}
	}
}

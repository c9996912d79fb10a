/*
 * Builds the SQL pieces of the billing journal report: the select list, a left join that adds each
 * bill event's UserLog details, and a WHERE clause for the period, the chosen event flags and a
 * client, a group or the administrator's groups. The constructor fixes the table (UserBillLog),
 * the UsersConfig database and an index name, and keeps the report type and the two drop-down
 * lists these overrides read. BuildFields, BuildAdvBody and BuildLogWhere supply the base log
 * object's columns, join and filter.
 */
using System;
using System.Web.UI.WebControls;
using TrafInsp;
using TIPortal;
using BasePages;

namespace TIDataObjects
{
	/// <summary>
	/// The billing journal (UserBillLog with the details of UserLog) of a client, of a group
	/// or of the groups of the administrator, in the period: the events of ddlFlags, or all of them
	/// </summary>
	public class BillingData : BasicLogDataObject
	{
		public const string UserBillLog = "UserBillLog";

		private ReportType reportType;
		private DropDownList ddlFlags;
		private DropDownList ddlUserGroup;
		private string user;

		public BillingData(BasePage page, GridView gridView, string repTitleTemplate, ReportType reportType,
			DropDownList ddlFlags, DropDownList ddlUserGroup, string user,
			DateTime dateStart, DateTime dateEnd, Label lblCaption)
			: base(UserBillLog, null, page, gridView, repTitleTemplate, dateStart, dateEnd, lblCaption, LogDBType.UsersConfig)
		{
			index = "IX_USerBillLog_Time_ChangeFlag_BlockReason_Guid";
			this.reportType = reportType;
			this.ddlFlags = ddlFlags;
			this.ddlUserGroup = ddlUserGroup;
			this.user = user;
		}

		protected override string BuildFields()
		{
			// For ReportType.User the {0} slot is empty, so the result has no DisplayName column;
			// otherwise each row looks its name up in UsersAndGroups by GUID. {1} is the GUID
			// column as converter renders it for this database.
			return fields = String.Format(@"UserBillLog.Active as ""Active"", UserBillLog.Time as ""Time"", {1}, {0}UserBillLog.ChangeFlag as ""ChangeFlag"", UserLog.BillState as ""BillState"", UserBillLog.BlockReason as ""BlockReason"", UserLog.Date1 as ""Date1"", UserLog.Date2 as ""Date2"", UserLog.AddCash as ""AddCash"", UserBillLog.Balance as ""Balance"", UserBillLog.Cash as ""Cash"", UserBillLog.MoneyTraffic as ""MoneyTraffic"", UserBillLog.MoneyTime as ""MoneyTime"", UserLog.AdminName as ""AdminName"", UserLog.AdminNote as ""AdminNote""",
				reportType == ReportType.User ? "" : "(Select DisplayName from UsersAndGroups where UsersAndGroups.GUID = UserBillLog.GUID) as \"DisplayName\", ",
				converter.SQLGuidToString(UserBillLog, "GUID"));
		}

		protected override string BuildAdvBody()
		{
			// A left join keeps bill events with no UserLog row; their UserLog columns (BillState,
			// Date1, AdminName and so on) come back null.
			return " left join UserLog on UserLog.LogRef = UserBillLog.LogRef ";
		}

		public override string BuildLogWhere(string d1, string d2)
		{
			// The period is half-open: a row at exactly d2 is left out. d1 and d2 must be text
			// DateTime.Parse accepts, or a FormatException is thrown. Rows with ChangeFlag 0 are
			// always excluded.
			string where = string.Format("{0}.Time>='{1}' and {0}.Time<'{2}' and {3}", UserBillLog,
				converter.ToSQLStr(DateTime.Parse(d1)), converter.ToSQLStr(DateTime.Parse(d2)), converter.WhereServerID(UserBillLog));
			where += " and not (UserBillLog.ChangeFlag = 0)";

			long flags;
			// Index 0 of ddlFlags means all events, and a value that is not a number adds no
			// filter. The bit test needs every bit of the chosen value: 6 matches ChangeFlag 7 or
			// 14 but not 2.
			if (ddlFlags != null && ddlFlags.SelectedIndex > 0 && long.TryParse(ddlFlags.SelectedValue, out flags))
			{
				where += string.Format(" and UserBillLog.ChangeFlag & {0}={0}", flags);
			}

			string group = ddlUserGroup != null ? ddlUserGroup.SelectedValue : null;
			// A given user wins over the group list; only with neither does the administrator
			// limit below apply.
			if (!string.IsNullOrEmpty(user))
			{
				where += string.Format(" and UserBillLog.GUID = '{0}'", user.Replace("'", "''"));
			}
			else if (!string.IsNullOrEmpty(group))
			{
				// The all-zero GUID value is turned into converter.CheckStrValNULL on OwnerGroup
				// instead of an equality test; any other value is compared as a string with its
				// quotes doubled.
				string xgroup = (group == "{00000000-0000-0000-0000-000000000000}") ? converter.CheckStrValNULL("OwnerGroup") : string.Format("(OwnerGroup='{0}')", group.Replace("'", "''"));
				where += string.Format(" and UserBillLog.GUID in (select GUID from UsersAndGroups where IsGroup=0 and {0})", xgroup);
			}
			else if (ddlUserGroup != null && TIIdentity.Current.PermLevel != APIPermLevel.SuperAdmin)
			{
				where += string.Format(" and UserBillLog.GUID in (select GUID from UsersAndGroups where IsGroup=0 and OwnerGroup in ({0}))", SQLite.GetGuidList(ddlUserGroup.Items));
			}
			return where;
		}
	}
}

/*
 * Builds the SQL pieces for the user billing log report on top of BasicLogDataProvider. GetData
 * stores the BillingParams and picks the report type, then runs the base paging query. That query
 * calls back into BuildFields, BuildAdvBody and BuildLogWhere, and each of them reads that stored
 * state. Because of this, GetData must set _p and reportType before the base query is built.
 */
using System;
using System.Data.SqlClient;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.CommonWeb;
using GalleTia.Portal.Common.CommonWeb.Session;
using GalleTia.Portal.Common.Enums;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.CommonWeb.Exceptions;
using TrafInsp;
using TIPortal;
using BasePages;
using Resources;

namespace GalleTia.Portal.DAL.DataProviders
{
    public class Billing : BasicLogDataProvider
    {
        public const string UserBillLog = "UserBillLog";

        BillingParams _p;

        /// <summary>
        /// Passes the UserBillLog table and the UsersConfig database type to the base, and names an
        /// index for the base to use as a hint.
        /// </summary>
        public Billing(DateTime startDate, DateTime endDate)
            : base(UserBillLog, startDate, endDate, LogDBType.UsersConfig)
        {
            index = "IX_USerBillLog_Time_ChangeFlag_BlockReason_Guid";
        }

        protected override string BuildFields()
        {
            // Placeholder {1} places the GUID converted to a string right after Time; {0} adds a
            // DisplayName subquery that is left out for user reports, where the rows belong to a
            // single user.
            string result = String.Format(@"UserBillLog.Active as ""Active"", UserBillLog.Time as ""Time"", {1}, {0}UserBillLog.ChangeFlag as ""ChangeFlag"", UserLog.BillState as ""BillState"", UserBillLog.BlockReason as ""BlockReason"", UserLog.Date1 as ""Date1"", UserLog.Date2 as ""Date2"", UserLog.AddCash as ""AddCash"", UserBillLog.Balance as ""Balance"",  UserBillLog.Cash as ""Cash"", UserBillLog.MoneyTraffic as ""MoneyTraffic"", UserBillLog.MoneyTime as ""MoneyTime"", UserLog.AdminName as ""AdminName"", UserLog.AdminNote as ""AdminNote""", 
              reportType == ReportType.User ? "" : "(Select DisplayName from UsersAndGroups where UsersAndGroups.GUID = UserBillLog.GUID) as \"DisplayName\", ",
              converter.SQLGuidToString(UserBillLog, "GUID"));

            return result;
        }

        protected override string BuildAdvBody()
        {
            // A left join keeps billing rows that have no matching UserLog entry; their UserLog
            // columns come back null.
            return " left join UserLog on UserLog.LogRef = UserBillLog.LogRef ";
        }

        public override string BuildLogWhere()
        {
            // Starts with an always-true condition so every later filter can be appended with "
            // and"; on the SQLiteExt database the server ID condition takes its place.
            string res = "(0=0)";
            if (GetDBType() == APIDBType.SQLiteExt)
            {
                res = converter.WhereServerID(UserBillLog);
            }
            // The range is half-open: rows at StartDate are included and rows at EndDate are not.
            res += string.Format(" and {0}.Time >= '{1}'", UserBillLog, converter.DateTimeToSqlString(_p.StartDate));
            res += string.Format(" and {0}.Time < '{1}'", UserBillLog, converter.DateTimeToSqlString(_p.EndDate));
            res = string.Format("{0} and not (UserBillLog.ChangeFlag = 0/* or (UserBillLog.ChangeFlag = 16 and (UserBillLog.BlockReason = 0 or UserBillLog.BlockReason = 5))*/)", res);

            long flags;
            // A non-numeric Flags value is ignored. A numeric one requires all of its bits to be
            // set; for example 6 keeps rows whose ChangeFlag has both the 2 and 4 bits.
            if (!string.IsNullOrEmpty(_p.Flags) && long.TryParse(_p.Flags, out flags))
            {
                res += string.Format(" and UserBillLog.ChangeFlag & {0}={0}", flags);
            }

            // A user filter takes precedence over a group filter, and either one replaces the
            // group-list restriction. Single quotes are doubled so the value stays inside the SQL
            // string literal.
            if (!string.IsNullOrEmpty(_p.User))
            {
                res = string.Format("{0} and UserBillLog.GUID = '{1}'", res, _p.User.Replace("'", "''"));
            }
            else if (!string.IsNullOrEmpty(_p.Group))
            {
                // One fixed group value selects a null test on OwnerGroup; any other value is
                // matched exactly.
                string xgroup = (_p.Group == "{00000000-0000-0000-0000-000000000000}") ? converter.IsNull("OwnerGroup") : string.Format("(OwnerGroup='{0}')", _p.Group.Replace("'", "''"));
                res = string.Format("{0} and UserBillLog.GUID in (select GUID from UsersAndGroups where/* IsAccGroup=0 and*/ IsGroup=0 and {1})", res, xgroup);
            }
            else if (TIIdentity.Current.PermLevel != APIPermLevel.SuperAdmin)
            {
                // GroupList is inserted into the IN list as given, so it must already be valid SQL
                // list text.
                string tgroup = "OwnerGroup in (" + _p.GroupList + ")";
                res = string.Format("{0} and UserBillLog.GUID in (select GUID from UsersAndGroups where/* IsAccGroup=0 and*/ IsGroup=0 and {1})", res, tgroup);
            }
            return res;
        }

        public OutputParams GetData(BillingParams p)
        {
            // Must be stored first because BuildLogWhere reads _p while the base builds the query.
            _p = p;
            if (p.IsUserRep)
            {
                reportType = ReportType.User;
            }
            else
            {
                reportType = ReportType.AdminNormal;
            }

            return GetOutputParams(GetData(_p.SortExpression, _p.StartRowIndex, _p.MaximumRows));
        }
    }
}

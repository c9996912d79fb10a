/*
 * Provides proxy log data from the ProxyLog table. The constructor fixes the table, date range,
 * database type and index name. GetData(ProxyParams) stores the parameters and picks the report
 * type, then calls the inherited paged GetData and wraps the dataset with GetOutputParams.
 * BuildFields and BuildLogWhere read reportType and _p, so the parameters must be stored first.
 * BuildFields shortens the column list for user reports. BuildLogWhere adds a host or URI filter,
 * a content type, and a user, group or permission limit to the base where clause.
 */
using System;
using System.Data;
using GalleTia.Portal.Common.BasicLog;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.DataAccess;
using Resources;
using System.Data.Common;
using GalleTia.Trafinsp.DBConverter;
using TrafInsp;

namespace GalleTia.Portal.DAL.DataProviders
{
    public class Proxy: BasicLogDataProvider
    {
        ProxyParams _p;
        public Proxy(DateTime startDate, DateTime endDate)
            : base("ProxyLog", startDate, endDate, APIDBType.Proxy)
        {
            // Set after the base constructor has run, replacing whatever index name the base
            // holds.
            index = "IX_ProxylLog_Time_ContType1_Host_RelURI_UserGuid";
        }

        protected override string BuildFields()
        {
            // User reports leave out UserName and the extra admin columns. Each alias is quoted so
            // the result columns keep exactly these names.
            string userNameClause = reportType == ReportType.User ? "" : @"UserName as ""UserName"",";
            string userColumns = reportType == ReportType.User ? "" : @",HostIP as ""HostIP"",CacheStatus as ""CacheStatus"",CacheRule as ""CacheRule"",ContType as ""ContType"",RespContType as ""RespContType"",RespCharSet as ""RespCharSet"",RespContentEncoding as ""RespContentEncoding"",UserAgent as ""UserAgent"",Redirect as ""Redirect"",Filter as ""Filter"",Reffered as ""Reffered"",SpeedLimitRx as ""SpeedLimitRx"",SpeedLimitTx as ""SpeedLimitTx"",Route as ""Route""/*,QueueStatus as ""QueueStatus"",BillAppMode as ""BillAppMode""*/,Forward as ""Forward""";
            string groupColumns = reportType == ReportType.AdminDetail ? "" : "";
            return String.Format(@"Time as ""Time"",{0}Method as ""Method"",RespStatus as ""RespStatus"",Rx as ""Rx"",Tx as ""Tx"",CacheRead as ""CacheRead"",Host as ""Host"",HostPort as ""HostPort"",RelURI as ""RelURI""{1}{2}", userNameClause, userColumns, groupColumns);
        }

        public override string BuildLogWhere()
        {
            string logWhereClause = base.BuildLogWhere();
            // Matches the text as a substring of either Host or RelURI. Single quotes are doubled
            // to keep the SQL literal intact.
            if (!string.IsNullOrEmpty(_p.Filter)) 
                logWhereClause = string.Format("{0} and (Host like '%{1}%' or RelURI like '%{1}%')", logWhereClause, _p.Filter.Replace("'", "''"));
            // Only a one-character value is used. Its character code becomes the number compared
            // with ContType1 and ContType2; for example "A" gives 65.
            if (!string.IsNullOrEmpty(_p.ContentType) && _p.ContentType.Length == 1)
            {
                int ct = (int)_p.ContentType[0];
                logWhereClause = string.Format("{0} and (ContType1={1} or ContType2={1})", logWhereClause, ct);
            }
            // The limits apply in order of priority: a chosen user, then a chosen group, then a
            // limit based on permissions.
            if (!string.IsNullOrEmpty(_p.User)) 
                logWhereClause = string.Format("{0} and UserGUID = '{1}'", logWhereClause, _p.User.Replace("'", "''"));
            else if (!string.IsNullOrEmpty(_p.Group))
            {
                // The group value becomes an OwnerGroup condition. That condition limits UserGUID
                // to entries marked as neither a group nor an account group.
                string groupWhereClause = _p.Group == "{00000000-0000-0000-0000-000000000000}" ? converter.IsNull("OwnerGroup") : string.Format("(OwnerGroup='{0}')", _p.Group.Replace("'", "''"));
                logWhereClause = string.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", logWhereClause, groupWhereClause);
            }
            else
            {
                // When no user or group is chosen, non-admins only see users whose OwnerGroup is
                // in GroupList, which is inserted into the IN list as given. Admins get no extra
                // limit.
                IPermissions p = TIIdentity.Current.Permissions();
                APIPermLevel userPermLevel = p.PermLevel();
                if (userPermLevel != APIPermLevel.Admin)
                {
                    string filterByUserGroup = @"OwnerGroup in (" + _p.GroupList + ")";
                    logWhereClause = string.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", logWhereClause, filterByUserGroup);
                }
            }
            return logWhereClause;
        }

        public OutputParams GetData(ProxyParams p)
        {
            _p = p;
            // The report type decides which columns BuildFields returns.
            if (p.IsUserRep) reportType = ReportType.User;
            else reportType = ReportType.AdminNormal;
            DataSet ds = GetData(_p.SortExpression, _p.StartRowIndex, _p.MaximumRows);
            return GetOutputParams(ds);
        }
    }
}

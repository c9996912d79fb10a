using System;

using GalleTia.Portal.Common.Parameters;
using TrafInsp;

namespace GalleTia.Portal.DAL.DataProviders
{
    /// <summary>
    /// Antivirus log (AVLog): the checks of one period, of a user, a group or the groups of the
    /// administrator, or the checks of one mail message.
    /// </summary>
    public class Antivirus : BasicLogDataProvider
    {
        public const string AVLog = "AVLog";

        private AntivirusParams _p;

        public Antivirus(DateTime startDate, DateTime endDate)
            : base(AVLog, startDate, endDate, APIDBType.dbAVLog)
        {
        }

        /// <summary>
        /// Columns: Time, DisplayName (not in the user's report), Engine, Service, VirType,
        /// VirSubType, VirName, Action, Src, SrcId
        /// </summary>
        protected override string BuildFields()
        {
            string userName = reportType == ReportType.User ? "" : "(Select DisplayName from UsersAndGroups where UserGuid=GUID) as \"DisplayName\",";

            return String.Format("Time as \"Time\", {0} Engine as \"Engine\", Service as \"Service\", VirType as \"VirType\", VirSubType as \"VirSubType\", VirName as \"VirName\", Action as \"Action\", Src as \"Src\", {1} as \"SrcId\" ",
                userName,
                converter.SQLGuidToString("SrcId", false));
        }

        public override string BuildLogWhere()
        {
            if (!String.IsNullOrEmpty(_p.Message))
            {
                // the checks of one message (its SMTP message id)
                return String.Format("{0} and SrcId='{1}'", converter.WhereServerID(AVLog), _p.Message.Replace("'", "''"));
            }

            string where = base.BuildLogWhere();
            if (!String.IsNullOrEmpty(_p.User))
            {
                where = String.Format("{0} and UserGUID = '{1}'", where, _p.User.Replace("'", "''"));
            }
            else if (!String.IsNullOrEmpty(_p.Group))
            {
                string groupCondition = _p.Group == "{00000000-0000-0000-0000-000000000000}"
                    ? converter.IsNull("OwnerGroup")
                    : String.Format("(OwnerGroup='{0}')", _p.Group.Replace("'", "''"));
                where = String.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", where, groupCondition);
            }
            else if (TIIdentity.Current.PermLevel != APIPermLevel.Admin)
            {
                // an administrator without full rights sees the users of his groups only
                string groupCondition = String.IsNullOrEmpty(_p.GroupList) ? "(0=1)" : "OwnerGroup in (" + _p.GroupList + ")";
                where = String.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", where, groupCondition);
            }
            return where;
        }

        /// <summary>
        /// The grid sorts by the names of the business data (Client, Source)
        /// </summary>
        protected override string BuildOrder(string sortExpression)
        {
            if (!String.IsNullOrEmpty(sortExpression))
            {
                string[] parts = sortExpression.Trim().Split(new char[] { ' ' }, 2);
                if (parts[0] == "Client")
                {
                    parts[0] = "DisplayName";
                }
                else if (parts[0] == "Source")
                {
                    parts[0] = "Src";
                }
                sortExpression = String.Join(" ", parts);
            }
            return base.BuildOrder(sortExpression);
        }

        public OutputParams GetData(AntivirusParams p)
        {
            _p = p;
            reportType = ReportType.AdminNormal;
            index = String.IsNullOrEmpty(p.Message) ? null : "IX_AVLog_SrcId";

            return GetOutputParams(GetData(p.SortExpression, p.StartRowIndex, p.MaximumRows));
        }
    }
}

/*
 * Builds the column list and WHERE clause for an antivirus log report, using the base class with
 * the "AVLog" name and the AV log database. The constructor records the report type, the user, the
 * selected group and an optional message id. BuildFields chooses the SELECT columns, and adds a
 * display-name subquery unless the report is per-user. BuildLogWhere starts from the base
 * date-range condition and narrows it by user, by group, or by the groups listed in the drop-down.
 * When a message id is given, it instead replaces the whole condition with a source-id match.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TrafInsp;
using TIAspNet;

using TIAntiSpam;
namespace TIDataObjects
{
    public class AVDataObject : BasicLogDataObject
    {
        /// <summary>
        /// Kept so that BuildLogWhere can read the drop-down's current item list when neither a
        /// user nor a group is set.
        /// </summary>
        private DropDownList ddlUserGroup;
        private string group;
        private string user;
        private string messId;
        private ReportType reportType;

        public AVDataObject( BasePages.BasePage page
                            , GridView gridView
                            , string repTitleTemplate
                            , ReportType reportType
                            , DropDownList ddlUserGroup
                            , string user
                            , string messId
                            , DateTime dateStart
                            , DateTime dateEnd
                            , Label lblCaption
                            )
            : base( "AVLog"
                  , null
                  , page
                  , gridView
                  , repTitleTemplate
                  , dateStart
                  , dateEnd
                  , lblCaption
                  , APIDBType.dbAVLog
                  )
        {
            this.index = "";
            this.reportType = reportType;
            this.ddlUserGroup = ddlUserGroup;
            this.user = user;
            // The group is taken from SelectedValue once, here, so later changes to the selection
            // do not affect this object.
            group = ddlUserGroup.SelectedValue;

            this.messId = messId;
            // With a message id, index is set to the SrcId index name; otherwise it stays empty.
            if (this.messId != null)
                this.index = "IX_AVLog_SrcId";
        }

        protected override string BuildFields()
        {
            // Per-user reports leave this slot empty. The other report types get a correlated
            // subquery that looks up DisplayName in UsersAndGroups by GUID; its trailing comma
            // keeps the list valid before Engine.
            string groupCondition =(reportType == BasicLogDataObject.ReportType.User ? "" : "(Select DisplayName from UsersAndGroups where UserGuid=GUID) as \"DisplayName\",");

            // The result is also stored in the inherited fields member, and SrcId goes through
            // converter.SQLGuidToString.
            return fields = string.Format("Time as \"Time\", {0} Engine as \"Engine\", Service as \"Service\", VirType as \"VirType\", VirSubType as \"VirSubType\", VirName as \"VirName\", Action as \"Action\", Src as \"Src\", {1} as \"SrcId\" "
                                            ,groupCondition
                                            ,converter.SQLGuidToString("SrcId", false)
                                            );
        }

        public override string BuildLogWhere(string start, string end)
        {
            string where = base.BuildLogWhere(start, end);
            // The filter is chosen in this order: message id, then user, then group, then a
            // permission-level fallback; only the first one that applies is used.
            if (messId == null)
            {
                // Single quotes are doubled so that a value such as O'Neil stays inside the SQL
                // literal as O''Neil.
                if (!string.IsNullOrEmpty(user))
                {
                    where = string.Format("{0} and UserGUID = '{1}'", where, user.Replace("'", "''"));
                }
                else
                    if (!string.IsNullOrEmpty(group))
                    {
                        // One specific group value is tested with converter.CheckStrValNULL on
                        // OwnerGroup; any other value is compared by equality after its quotes are
                        // doubled.
                        string gRootGuid = group == "{00000000-0000-0000-0000-000000000000}"
                                                ? converter.CheckStrValNULL("OwnerGroup")
                                                : String.Format("(OwnerGroup='{0}')", group.Replace("'", "''"));

                        where = String.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", where, gRootGuid);
                    }
                    else 
                        if (TIIdentity.Current.PermLevel != APIPermLevel.plUser)
                        {
                            // When there is no user or group and the caller is not a plain user,
                            // results are limited to users whose OwnerGroup is in the drop-down's
                            // items. A plain user in that case keeps only the base condition.
                            string guidList = "OwnerGroup in (" + TIPortal.SQLite.GetGuidList(this.ddlUserGroup.Items) + ")";
                            where = String.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", where, guidList);

                        }
            }
            else
            {
                where = String.Format("SrcId='{0}'"
                            , messId.Replace("'", "''") );
            }
            return where;
        }
    }
}

/*
 * Data object for proxy-log reports, built on BasicLogDataObject. GetFields chooses the selected
 * columns by report type and passes them to the base constructor. BuildLogWhere adds to the base
 * date condition a URI filter, a content-type filter, and a user, group or permission restriction.
 * Values placed inside the SQL text have their single quotes doubled.
 */
using System;
using System.Web.UI.WebControls;
using System.Web;
using BasePages;

using Resources;
using TIPortal;

namespace TIDataObjects
{
    /// <summary>
    /// ProxyDataObject class
    /// </summary>
    public class ProxyDataObject : BasicLogDataObject
    {
        String uriFilter;
        DropDownList contType;
        DropDownList ddlUserGroup;
        string group;
        string user;

        public ProxyDataObject(BasePage page, GridView gridView, string repTitleTemplate,
            BasicLogDataObject.ReportType reportType, String _uriFilter, DropDownList contType, DropDownList ddlUserGroup,
            string group, string user, DateTime dateStart, DateTime dateEnd, Label lblCaption)
            : base("ProxyLog", GetFields(reportType), page, gridView, repTitleTemplate, dateStart, dateEnd, lblCaption, TrafInsp.APIDBType.CDBT_PROXYLOG_MSMQul)
        {
            // Sets the inherited index name used for this log.
            index = "IX_ProxylLog_Time_ContType1_Host_RelURI_UserGuid";
            // _uriFilter must not be null, since it is trimmed here.
            uriFilter = _uriFilter.Trim();
            this.contType = contType;
            this.ddlUserGroup = ddlUserGroup;
            this.user = user;
            this.group = group;
        }

        static string GetFields(BasicLogDataObject.ReportType reportType)
        {
            // User reports omit the user name and all extended columns, leaving the time, method,
            // status, traffic, cache read, host, port and relative URI columns; other report types
            // get the full list.
            string userName = reportType == BasicLogDataObject.ReportType.User ? "" : "UserName as \"UserName\",";

            string additinalFields = reportType == BasicLogDataObject.ReportType.User ? "" :
                ",HostIP as \"HostIP\",CacheStatus as \"CacheStatus\",CacheRule as \"CacheRule\",ContType as \"ContType\"," +
                      "RespContType as \"RespContType\",RespCharSet as \"RespCharSet\",RespContentEncoding as \"RespContentEncoding\"," +
                      "UserAgent as \"UserAgent\",Redirect as \"Redirect\",Filter as \"Filter\",Reffered as \"Reffered\",SpeedLimitRx as \"SpeedLimitRx\"," +
                      "SpeedLimitTx as \"SpeedLimitTx\",Route as \"Route\"/*,QueueStatus as \"QueueStatus\",BillAppMode as \"BillAppMode\"*/,Forward as \"Forward\"";
            string additinalFields2 = reportType == BasicLogDataObject.ReportType.AdminDetail ? "" : "";

            string fields = String.Format("Time as \"Time\",{0}Method as \"Method\",RespStatus as \"RespStatus\",Rx as \"Rx\",Tx as \"Tx\"," +
                       "CacheRead as \"CacheRead\",Host as \"Host\",HostPort as \"HostPort\",RelURI as \"RelURI\"{1}{2}", userName, additinalFields, additinalFields2);
            return fields;
        }

        public override string BuildLogWhere(string d1, string d2)
        {
            string where = base.BuildLogWhere(d1, d2);
            // The filter matches as a substring of either Host or RelURI; "o'k" is written as
            // 'o''k' inside the LIKE patterns.
            if (!String.IsNullOrEmpty(uriFilter))
            {
                where = String.Format("{0} and (Host like '%{1}%' or RelURI like '%{1}%')", where, uriFilter.Replace("'", "''"));
            }
            // The first entry means no content-type filter. Only one-character values are applied,
            // compared by character code with both content-type columns, so "A" becomes 65; longer
            // values add no condition.
            if (contType.SelectedIndex > 0)
            {
                string value = contType.SelectedValue; //value could be like 'Image/*' 
                if (value.Length == 1)
                {
                    int c = value[0];
                    where = String.Format("{0} and (ContType1={1} or ContType2={1})", where, c);
                }
            }

            // A user GUID takes precedence over a group, and either one takes precedence over the
            // permission default.
            if (!String.IsNullOrEmpty(user))
            {
                where = String.Format("{0} and UserGUID = '{1}'", where, user.Replace("'", "''"));
            }
            else if (!String.IsNullOrEmpty(group))
            {
                string sGroup = "";
                // For the all-zero group value, the condition comes from converter.CheckStrValNULL
                // on OwnerGroup instead of an equality test.
                if (group == "{00000000-0000-0000-0000-000000000000}")
                {
                    sGroup = converter.CheckStrValNULL("OwnerGroup");
                }
                else
                {
                    sGroup = String.Format("(OwnerGroup='{0}')", group.Replace("'", "''"));
                }
                where = String.Format("{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", where, sGroup);
            }
            else
            {
                TrafInsp.IPermissions perms = TrafInsp.TIIdentity.Current.Permissions();
                TrafInsp.APIPermLevel permLevel = perms.PermLevel();
                // Non-admins who chose neither a user nor a group are limited to users whose owner
                // group is one of the items in ddlUserGroup.
                if (permLevel != TrafInsp.APIPermLevel.APIPermLevel_Admin)
                {
                    String sGroup = "OwnerGroup in (" + SQLite.GetGuidList(ddlUserGroup.Items) + ")";
                    where = String.Format(
                        "{0} and UserGUID in (select GUID from UsersAndGroups where IsAccGroup=0 and IsGroup=0 and {1})", where, sGroup);
                }
            }
            return where;
        }
        public override string GetCaption()
        {
            // Appends the byte unit text to the base caption.
            return base.GetCaption() + ", " + Resources.tiportal.Form_ByteText;
        }
    }
}

using System;
using System.Web.UI.WebControls;
using TrafInsp;
using BasePages;

namespace TIDataObjects
{
    /// <summary>
    /// The log of changes to the administrators' accounts (AdminLog) in the period of the page's
    /// txbFDateStart/txbFDateEnd: who was changed, and how (ChangeFlag bits: 1 added, 2 deleted, 4 group,
    /// 8 login, 16 enabled or disabled as Disabled says, 32 level)
    /// </summary>
    public class AdminLog : BasicLogDataObject
    {
        public const string AdminLogTable = "AdminLog";

        public AdminLog(BasePage page, GridView gridView, string repTitleTemplate)
            : base(AdminLogTable, "Time as \"Time\", Login as \"Login\", PermLevel as \"PermLevel\", AdminGroup as \"AdminGroup\", " +
                "ChangeFlag as \"ChangeFlag\", Disabled as \"Disabled\"", page, gridView, repTitleTemplate, LogDBType.UsersConfig)
        {
        }
    }
}

/*
 * Holds the antivirus report filters (user, group, group list and message text) and passes the
 * date range and grid view to the base parameter constructor.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using GalleTia.Portal.Common.Statistic;

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    public class AntivirusParams : BasicParams
    {
        public string User;
        public string Group;
        public string GroupList;
        public string Message;

        public AntivirusParams(DateTime startDate, DateTime endDate, GridView gv) : base(startDate, endDate, gv) { }
    }
}

/*
 * Serializable parameter object that extends BasicParams with user, group, group list, content
 * type and filter strings plus the IsUserRep flag. The constructor only forwards the date range
 * and GridView to the base, so every added field keeps its default until a caller sets it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using System.Web.UI.WebControls;
using GalleTia.Portal.Common;

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    public class ProxyParams : BasicParams
    {
        public string User;
        public string Group;
        public string GroupList;
        public string ContentType;
        public string Filter;

        //Для отчётов приём пользователя
        public bool IsUserRep;

        #region constructors
        public ProxyParams(DateTime startDate, DateTime endDate, GridView gv)
            : base(startDate, endDate, gv)
        {
        }
        #endregion
    }
}

/*
 * Holds a billing report's filters (user, group, group list, event flags, own-report flag), with
 * the date range and grid passed on to BasicParams.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GalleTia.Portal.Common
{
	namespace Parameters
	{
		#region Billig
		[Serializable]
		public class BillingParams : BasicParams
		{
			public string User = null;
			public string Group = null;
            public string GroupList = null;
			public string Flags = null;
			public bool IsUserRep;
			public BillingParams(DateTime startDate, DateTime endDate, GridView gv)
				: base(startDate, endDate, gv)
			{
			}
		}
		#endregion Billig
	}
}

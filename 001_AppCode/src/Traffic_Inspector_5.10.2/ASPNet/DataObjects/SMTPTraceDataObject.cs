/*
 * SMTP trace log report that selects a fixed column set from SMTPTraceLog and can narrow the rows
 * to one message ID on top of the base date filter.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using TrafInsp;
using System.Web.UI.WebControls;
using Resources;
using BasePages;

namespace TIDataObjects
{
	public class SMTPTraceDataObject : BasicLogDataObject
	{
		/// <summary>
		/// Declared here, this enum hides the base class ReportType inside this class.
		/// </summary>
		public enum ReportType { AdminNormal, AdminDetail, User };

		string strMessId;

		/// <summary>
		/// Passes null fields so the base calls BuildFields, and sets the time index used as the
		/// query hint.
		/// </summary>
		public SMTPTraceDataObject(BasePage page, GridView gridView, string repTitleTemplate, string strMessId, string strD1, string strD2)
			: base("SMTPTraceLog", null, page, gridView, repTitleTemplate, LogDBType.SMTPTrace)
		{
			this.index = "IX_SMTPTraceLog_Time";
			this.strMessId = strMessId;
		}

		protected override string BuildFields()
		{
			// The rule column name is wrapped in the converter's brackets, and MessId is converted
			// to a string the same way for every database type.
			return fields = String.Format(@"Time as ""Time"", ClientIP as ""ClientIP"", SMTPRecv as ""SMTPRecv"", SMTPSend as ""SMTPSend"", Rx as ""Rx"", Tx as ""Tx"", {0}rule{1} as ""Rule"", Action as ""Action"", Weigh as ""Weigh"", Tag as ""Tag"", {2}",
       converter.GetOpeningBracket(), converter.GetClosingBracket(),
       converter.SQLGuidToString("MessId"));
		}

		public override string BuildLogWhere(string d1, string d2)
		{
			string dbWhere = base.BuildLogWhere(d1, d2);
			// A null ID keeps only the base filter; single quotes are doubled so the value stays
			// inside the SQL literal.
			if (strMessId != null)
			{
				dbWhere = String.Format("{0} and (MessId='{1}')", dbWhere, strMessId.Replace("'", "''"));
			}
			return dbWhere;
		}
	}
}

/*
 * Searches the SMTP send log with optional filters on sender, recipient and subject. The
 * constructor names the table, column list and index, and stores each filter trimmed and
 * lower-cased. BuildLogWhere then appends one LIKE condition per non-empty filter to the base
 * date-range WHERE clause.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TrafInsp;

namespace TIDataObjects
{
	public class SMTPSendDataObject : BasicLogDataObject
	{
		public SMTPSendDataObject(BasePages.BasePage page, GridView gridView, string repTitleTemplate,
			string _fltSender, bool _fltSenderStrong, string _fltRecipient, bool _fltRecipientStrong, string _fltSubject, bool _fltSubjectStrong)
			: base("SMTPSendLog", GetFields(ReportType.AdminNormal), page, gridView, repTitleTemplate, (TrafInsp.APIDBType)15)
		{
			index = "IX_SMTPSendLog_Time_MailFrom_RcptTo_Subject";
			// Trim is called on every filter, so each filter string passed in must be non-null.
			fltSender = _fltSender.Trim().ToLower();
			fltSenderStrong = _fltSenderStrong;

			fltRecipient = _fltRecipient.Trim().ToLower();
			fltRecipientStrong = _fltRecipientStrong;

			fltSubject = _fltSubject.Trim().ToLower();
			fltSubjectStrong = _fltSubjectStrong;

		}
		#region private fields
		string fltSender;
		bool fltSenderStrong;

		string fltRecipient;
		bool fltRecipientStrong;

		string fltSubject;
		bool fltSubjectStrong;
		#endregion

		#region protected and private methods
		private static string GetFields(ReportType reportType)
		{
			string strFields
				= "Time as \"Time\", "
				+ "Size as \"Size\", " //Size
				+ "MailFrom as \"MailFrom\", " //Sender
				+ "RcptTo as \"RcptTo\", " //Recipient
				+ "Subject as \"Subject\"" //Subject
				;
			return strFields;
		}

		public override string BuildLogWhere(string startDate, string endDate)
		{
			string _where = base.BuildLogWhere(startDate, endDate);
			// Strong means exact match: no % wildcards are added. Otherwise the text matches
			// anywhere, so a non-strong sender "bob" adds "and (MailFrom like '%bob%')".
			string sLikeSign = fltSenderStrong ? "" : "%";
			if (!String.IsNullOrEmpty(fltSender))
				_where = String.Format("{0} and (MailFrom like '{1}{2}{3}')", _where, sLikeSign, fltSender.Replace("'", "''"), sLikeSign);

			sLikeSign = fltRecipientStrong ? "" : "%";
			if (!String.IsNullOrEmpty(fltRecipient))
				_where = String.Format("{0} and (RcptTo like '{1}{2}{3}')", _where, sLikeSign, fltRecipient.Replace("'", "''"), sLikeSign);

			// Each filter chooses its own wildcard setting. A filter that is empty after trimming
			// adds no condition.
			sLikeSign = fltSubjectStrong ? "" : "%";
			if (!String.IsNullOrEmpty(fltSubject))
				_where = String.Format("{0} and (Subject like '{1}{2}{3}')", _where, sLikeSign, fltSubject.Replace("'", "''"), sLikeSign);
			
			return _where;
		}

		public enum ReportType
		{
			AdminNormal,
			AdminDetail,
			User
		}
		#endregion

	}
}

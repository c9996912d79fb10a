/*
 * Builds the SMTP filter-log query for a report grid. The constructor passes a fixed column list
 * and log source to BasicLogDataObject and keeps the filter values, and BuildLogWhere later turns
 * them into the WHERE clause. The clause is either a message-ID lookup or a mix of sender,
 * recipient and subject LIKE filters. The constructor picks the index name that fits the same
 * branch. Sender, recipient and subject are trimmed and lower-cased once here, so BuildLogWhere
 * compares in that form.
 */
using System;
using TrafInsp;
using System.Web.UI.WebControls;
using BasePages;


namespace TIDataObjects
{
    public class SMTPFilteredDataObject : BasicLogDataObject
    {
        public SMTPFilteredDataObject(BasePage page, GridView gridView, string repTitleTemplate,
            string _fltSender, bool _fltSenderStrong, string _fltRecipient, bool _fltRecipientStrong,
            string _fltSubject, bool _fltSubjectStrong, string _fltMessId,
            string strD1, string strD2)
            : base("SMTPFltLog", GetFields(ReportType.AdminNormal, strD1, strD2), page, gridView, repTitleTemplate,
                APIDBType.TI_DB_INCOMING_SMTP)
        {
            // The sender, recipient and subject arguments must not be null, since Trim is called
            // on them; only the message ID may be null.
            fltSender = _fltSender.Trim().ToLower();
            fltSenderStrong = _fltSenderStrong;
            fltRecipient = _fltRecipient.Trim().ToLower();
            fltRecipientStrong = _fltRecipientStrong;
            fltSubject = _fltSubject.Trim().ToLower();
            fltSubjectStrong = _fltSubjectStrong;
            fltMessId = _fltMessId;
            if (fltMessId == null)
            {
                index = "IX_SMTPFilterLog_Time_MailFrom_RcptTo_Subject";
            }
            else
            {
                index = "IX_SMTPFilterLog_MessID";
            }
        }

        private static string GetFields(ReportType reportType, string strD1, string strD2)
        {
            DataConverter dbcv = DataConverter.SelectDataConverter(strD1, strD2);

            // Rule is the only column wrapped in the converter's brackets; the converter is chosen
            // from strD1 and strD2.
            return string.Format("Time as \"Time\", ClientIP as \"ClientIP\", MessSize as \"MessSize\", " +
                "MailFrom as \"MailFrom\", RcptTo as \"RcptTo\", Subject as \"Subject\", State as \"State\", " +
                "{0}rule{1} as \"Rule\", Reason as \"Reason\", ReasonInfo as \"ReasonInfo\"",
                dbcv.GetOpeningBracket(), dbcv.GetClosingBracket());
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside the quoted literal, e.g. o'neil
            // becomes o''neil.
            return value.Replace("'", "''");
        }


        public enum ReportType { AdminNormal, AdminDetail, User };

        private string fltSender;
        private bool fltSenderStrong;

        private string fltRecipient;
        private bool fltRecipientStrong;

        private string fltSubject;
        private bool fltSubjectStrong;

        private string fltMessId;


        public override string BuildLogWhere(string d1, string d2)
        {
            string wWhere = base.BuildLogWhere(d1, d2);
            if (fltMessId == null)
            {
                // Without the strong flag the value gets % on both sides: sender bob gives
                // MailFrom like '%bob%', and with the flag MailFrom like 'bob'.
                string match = fltSenderStrong ? "" : "%";
                if (!String.IsNullOrEmpty(fltSender))
                {

                    wWhere = String.Format("{0} and (MailFrom like '{1}{2}{3}')", wWhere, match, EscapeSql(fltSender), match);
                }

                match = fltRecipientStrong ? "" : "%";
                if (!String.IsNullOrEmpty(fltRecipient))
                {
                    wWhere = String.Format("{0} and (RcptTo like '{1}{2}{3}')", wWhere, match, EscapeSql(fltRecipient), match);
                }

                match = fltSubjectStrong ? "" : "%";
                if (!String.IsNullOrEmpty(fltSubject))
                {
                    wWhere = String.Format("{0} and (Subject like '{1}{2}{3}')", wWhere, match, EscapeSql(fltSubject), match);
                }
            }
            else
            {
                // A message ID replaces the whole clause, so the base date condition and the other
                // filters are not applied.
                wWhere = string.Format("MessId='{0}'", EscapeSql(fltMessId));
            }
            return wWhere;
        }
    }
}

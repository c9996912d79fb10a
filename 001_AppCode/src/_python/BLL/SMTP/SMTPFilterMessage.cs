/*
 * Carries one SMTP filter record as ten string properties, each a plain get/set over its own
 * private field, with no checks, conversions or defaults other than null. Nothing here reads or
 * writes data; whatever fills an instance decides what it holds.
 */
using System.Data;

namespace GalleTia.Portal.BLL.SMTP
{
    public class SMTPFilterMessage
    {
        private string _time;
        private string _clientIP;
        private string _messSize;
        private string _mailFrom;
        private string _rcptTo;
        private string _subject;
        private string _state;
        private string _rule;
        private string _reason;
        private string _reasonInfo;

        /// <summary>
        /// Time and MessSize are strings like every other property, so sorting or comparing by them
        /// is textual unless the caller converts them first; for example "9" sorts after "10".
        /// </summary>
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public string ClientIP
        {
            get { return _clientIP; }
            set { _clientIP = value; }
        }

        public string MessSize
        {
            get { return _messSize; }
            set { _messSize = value; }
        }

        public string MailFrom
        {
            get { return _mailFrom; }
            set { _mailFrom = value; }
        }

        public string RcptTo
        {
            get { return _rcptTo; }
            set { _rcptTo = value; }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        public string ReasonInfo
        {
            get { return _reasonInfo; }
            set { _reasonInfo = value; }
        }
    }
}

/*
 * Holds the fields of one SMTP message row as plain strings, including its time and size, with no
 * parsing or validation. Every accessor is marked DebuggerStepThrough, so the debugger steps over
 * these getters and setters instead of into them.
 */
using System.Diagnostics;
using System.Web;

namespace GalleTia.Portal.BLL.SMTP
{
    /// <summary>
    /// Every property is read-write and starts as null until it is assigned.
    /// </summary>
    public class SMTPMessage
    {
        private string _messID;
        private string _image;
        private string _clientIP;
        private string _time;
        private string _sender;
        private string _recipient;
        private string _subject;
        /// <summary>
        /// Size is kept as text, so any numeric sorting or arithmetic has to parse it first.
        /// </summary>
        private string _size;
        private string _status;

        public string MessID
        {
            [DebuggerStepThrough]
            get { return _messID; }
            [DebuggerStepThrough]
            set { _messID = value; }
        }
        public string Image
        {
            [DebuggerStepThrough]
            get { return _image; }
            [DebuggerStepThrough]
            set { _image = value; }
        }

        public string ClientIP
        {
            [DebuggerStepThrough]
            get { return _clientIP; }
            [DebuggerStepThrough]
            set { _clientIP = value; }
        }
        /// <summary>
        /// Time is also text; no date format is enforced here.
        /// </summary>
        public string Time
        {
            [DebuggerStepThrough]
            get { return _time; }
            [DebuggerStepThrough]
            set { _time = value; }
        }
        public string Sender
        {
            [DebuggerStepThrough]
            get { return _sender; }
            [DebuggerStepThrough]
            set { _sender = value; }
        }
        public string Recipient
        {
            [DebuggerStepThrough]
            get { return _recipient; }
            [DebuggerStepThrough]
            set { _recipient = value; }
        }
        public string Subject
        {
            [DebuggerStepThrough]
            get { return _subject; }
            [DebuggerStepThrough]
            set { _subject = value; }
        }
        public string Size
        {
            [DebuggerStepThrough]
            get { return _size; }
            [DebuggerStepThrough]
            set { _size = value; }
        }
        public string Status
        {
            [DebuggerStepThrough]
            get { return _status; }
            [DebuggerStepThrough]
            set { _status = value; }
        }
    }
}

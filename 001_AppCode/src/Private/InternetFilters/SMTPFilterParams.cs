/*
 * Serializable filter for SMTP message queries: a date range, a message type, sender, receiver,
 * subject, IP, and byte-size bounds kept as strings.
 */
#region

using System;

#endregion

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    public struct SMTPFilterParams
    {
        public DateTime DateStart;
        public DateTime DateEnd;
        public SMTPMessageType SMTPMessageType;
        public string Sender;
        public string Receiver;
        public string Subject;
        public string IP;
        public string ByteSizeFrom;
        public string ByteSizeTo;
    }
}

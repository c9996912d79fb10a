/*
 * Prepares SMTP message lists for export in two forms. The Excel path converts each message,
 * HTML-encodes its text fields and serializes the list as flat XML, while the print path only
 * converts the time and client IP. Both format methods change the SMTPMessage objects in place and
 * return the same list instance, so the caller's list is altered as well. A Time that
 * DateTime.Parse rejects, or a ClientIP that int.Parse rejects, throws and stops the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using GalleTia.Portal.Common;
using GalleTia.Portal.DAL.Converters;

namespace GalleTia.Portal.BLL.SMTP
{
    public class SMTPMessagesFormatter
    {
        public static string GetForExcel(List<SMTPMessage> unformattedMessages)
        {
            List<SMTPMessage> formattedMessages = FormatForExcel(unformattedMessages);
            return ToXml(formattedMessages);
        }

        /// <summary>
        /// Runs in place: the returned list is the argument itself, with its messages rewritten.
        /// </summary>
        private static List<SMTPMessage> FormatForExcel(List<SMTPMessage> smtpMessages)
        {
            foreach (SMTPMessage i_Message in smtpMessages)
            {
                if (!string.IsNullOrEmpty(i_Message.Time))
                {
                    // The stored time is parsed, shifted to the server's local time and
                    // re-rendered through DataConverter.
                    DateTime dateTime = DateTime.Parse(i_Message.Time).ToLocalTime();
                    i_Message.Time = DataConverter.DateTimeToString(dateTime);
                }

                if (!string.IsNullOrEmpty(i_Message.ClientIP))
                {
                    // The IP is stored as a signed integer string and is reinterpreted as unsigned
                    // before conversion; in an unchecked context "-1" becomes 4294967295.
                    i_Message.ClientIP = DataConverter.IPAddrToStr((UInt32)int.Parse(i_Message.ClientIP));
                }

                //XSS filtering
                if (!string.IsNullOrEmpty(i_Message.Recipient))
                {
                    // HtmlEncode also turns double quotes into &quot;, so these values can sit
                    // inside the double-quoted attributes that ToXml writes. Time, Size, ClientIP
                    // and Status are written without encoding.
                    i_Message.Recipient = HttpUtility.HtmlEncode(i_Message.Recipient);
                }
                if (!string.IsNullOrEmpty(i_Message.Sender))
                {
                    i_Message.Sender = HttpUtility.HtmlEncode(i_Message.Sender);
                }
                if (!string.IsNullOrEmpty(i_Message.Subject))
                {
                    i_Message.Subject = HttpUtility.HtmlEncode(i_Message.Subject);
                }
            }

            return smtpMessages;
        }

        /// <summary>
        /// Builds &lt;Root&gt; holding one self-closing &lt;Row&gt; per message, with the
        /// attributes Time, Sender, Recipient, Subject, Size, ClientIP and Status in that fixed
        /// order. An empty list gives "&lt;Root&gt;&lt;/Root&gt;".
        /// </summary>
        private static string ToXml(List<SMTPMessage> formattedMessages)
        {
            int index = 0;
            StringBuilder xml = new StringBuilder();
            xml.Append("<Root>");
            foreach (SMTPMessage message in formattedMessages)
            {
                xml.Append("<Row ");
                    xml.Append("Time=\"");
                    xml.Append(message.Time);
                    xml.Append("\" ");
                            
                    xml.Append("Sender=\"");
                    xml.Append(message.Sender);
                    xml.Append("\" ");
                           
                    xml.Append("Recipient=\"");
                    xml.Append(message.Recipient);
                    xml.Append("\" ");

                    xml.Append("Subject=\"");
                    xml.Append(message.Subject);
                    xml.Append("\" ");

                    xml.Append("Size=\"");
                    xml.Append(message.Size);
                    xml.Append("\" ");

                    xml.Append("ClientIP=\"");
                    xml.Append(message.ClientIP);
                    xml.Append("\" ");

                    xml.Append("Status=\"");
                    xml.Append(message.Status);
                    xml.Append("\" ");
                xml.Append("/>");
                index++;
            }
            xml.Append("</Root>");
            return xml.ToString();
        }

        public static List<SMTPMessage> GetForPrint(List<SMTPMessage> unformattedMessages)
        {
            List<SMTPMessage> formattedmMessages = FormatForPrint(unformattedMessages);
            return formattedmMessages;
        }

        /// <summary>
        /// Does the same time and IP conversion as FormatForExcel but no HTML encoding, since the
        /// result stays as objects and is not written into XML text here.
        /// </summary>
        private static List<SMTPMessage> FormatForPrint(List<SMTPMessage> smtpMessages)
        {            
            foreach (SMTPMessage message in smtpMessages)
            {
                if (!string.IsNullOrEmpty(message.Time))
                {
                    DateTime dateTime = DateTime.Parse(message.Time).ToLocalTime();                    
                    message.Time = DataConverter.DateTimeToString(dateTime);
                }

                if (!string.IsNullOrEmpty(message.ClientIP))
                {
                    message.ClientIP = DataConverter.IPAddrToStr((UInt32)int.Parse(message.ClientIP));
                }
            }

            return smtpMessages;
        }

    }
}

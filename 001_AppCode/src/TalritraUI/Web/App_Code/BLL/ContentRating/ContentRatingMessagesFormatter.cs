/*
 * Prepares content-rating messages for export by rewriting each message's Time as local time, then
 * either returns the list for printing or serializes it to an XML string for Excel. Both public
 * entry points run the same in-place time conversion on the caller's objects. GetForExcel then
 * passes the converted list to ToXml, which writes one Row element per message with its fields as
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using GalleTia.Portal.DAL.Converters;

namespace GalleTia.Portal.BLL.ContentRating
{
    public class ContentRatingMessagesFormatter
    {
        public static string GetForExcel(List<ContentRatingMessage> unformattedMessages)
        {
            // Conversion runs before serialization, so the XML carries the local-time strings, and
            // the caller's list holds them afterwards too.
            List<ContentRatingMessage> Messages = FormatForExcel(unformattedMessages);
            string xml = ToXml(Messages);
            return xml;
        }

        private static List<ContentRatingMessage> FormatForExcel(List<ContentRatingMessage> contentRatingMessages)
        {
            foreach (ContentRatingMessage msg in contentRatingMessages)
            {
                // A null or empty Time is left untouched. Any other value must parse, or
                // DateTime.Parse throws FormatException and stops the loop with earlier messages
                // already converted.
                if (!string.IsNullOrEmpty(msg.Time))
                {
                    // A string with no offset parses with Kind Unspecified, which ToLocalTime
                    // treats as UTC. A string carrying an offset or Z already parses as local time
                    // and is not shifted.
                    DateTime localDateTime = DateTime.Parse(msg.Time).ToLocalTime();
                    msg.Time = DataConverter.DateTimeToString(localDateTime);
                }
            }
            return contentRatingMessages;
        }

        private static string ToXml(List<ContentRatingMessage> formattedMessages)
        {
            int index = 0;
            StringBuilder xml = new StringBuilder();
            // The result is a Root element holding one self-closing Row per message, with
            // attributes in a fixed order and no XML declaration. An empty list gives just the
            // Root start and end tags.
            xml.Append("<Root>");

            foreach (ContentRatingMessage row in formattedMessages)
            {
                xml.Append("<Row ");

                xml.Append("Time=\"");
                xml.Append(EscapeAttribute(row.Time));
                xml.Append("\" ");

                xml.Append("Request=\"");
                xml.Append(EscapeAttribute(row.Request));
                xml.Append("\" ");

                xml.Append("Host=\"");
                xml.Append(EscapeAttribute(row.Host));
                xml.Append("\" ");

                xml.Append("UserName=\"");
                xml.Append(EscapeAttribute(row.UserName));
                xml.Append("\" ");

                xml.Append("ContentName=\"");
                xml.Append(EscapeAttribute(row.ContentName));
                xml.Append("\" ");

                xml.Append("Engine=\"");
                xml.Append(EscapeAttribute(row.Engine));
                xml.Append("\" ");

                xml.Append("IsBlocked=\"");
                xml.Append(EscapeAttribute(row.IsBlocked));
                xml.Append("\" ");

                xml.Append("FilterName=\"");
                xml.Append(EscapeAttribute(row.FilterName));
                xml.Append("\" ");

                xml.Append("/>");
                index++;
            }

            xml.Append("</Root>");
            return xml.ToString();
        }

        private static string EscapeAttribute(object value)
        {
            // Returning null makes the attribute come out empty, because appending a null string
            // to a StringBuilder adds nothing.
            if (value == null)
                return null;
            // SecurityElement.Escape replaces the XML-special characters with entities, so a&b
            // becomes a&amp;b and a quote cannot end the attribute early.
            return SecurityElement.Escape(value.ToString());
        }

        public static List<ContentRatingMessage> GetForPrint(List<ContentRatingMessage> unformattedMessages)
        {
            List<ContentRatingMessage> Messages = FormatForPrint(unformattedMessages);
            return Messages;
        }

        /// <summary>
        /// Performs the same conversion as FormatForExcel, but the print path hands the objects
        /// back without serializing them.
        /// </summary>
        private static List<ContentRatingMessage> FormatForPrint(List<ContentRatingMessage> contentRatingMessages)
        {
            foreach (ContentRatingMessage msg in contentRatingMessages)
            {
                if (!string.IsNullOrEmpty(msg.Time))
                {
                    DateTime localDateTime = DateTime.Parse(msg.Time).ToLocalTime();
                    msg.Time = DataConverter.DateTimeToString(localDateTime);
                }
            }
            return contentRatingMessages;
        }
    }
}

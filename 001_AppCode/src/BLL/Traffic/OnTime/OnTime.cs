/*
 * Holds traffic values for each period, grouped under named records, and turns the whole set into
 * one XML string. Data maps the indexes 0 to 4 onto Rx, Tx, Cache, Mail and Accrued, so callers
 * can loop over columns by number. Record keeps a name with its list of Data rows, and ListData is
 * a list of records. ToXml writes a Root element, then one Record element for each record, then
 * one self-closing Data element for each of its rows. Only the record name is HTML-encoded; the
 * Data fields are written as they are.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Resources;
using GalleTia.Portal.Common.Parameters.Traffic;

namespace GalleTia.Portal.BLL.Traffic.OnTime
{
    public class Data 
    {
        public String Period;
        public String Rx;
        public String Tx;
        public string Cache;
        public string Mail;
        public string Accrued; 

        /// <summary>
        /// An index outside 0 to 4 matches no branch, so the call changes nothing.
        /// </summary>
        public void SetValue(string value, int index)
        {
            if (index == 0) Rx = value;
            else if (index == 1) Tx = value;
            else if (index == 2) Cache = value;
            else if (index == 3) Mail = value;
            else if (index == 4) Accrued = value;
        }

        public string GetValue(int index)
        {
            // An index outside 0 to 4 returns this empty string. A field that was never set
            // returns null.
            string value = string.Empty;
            if (index == 0)  value = Rx;
            else if (index == 1) value = Tx;
            else if (index == 2) value = Cache;
            else if (index == 3) value = Mail;
            else if (index == 4) value = Accrued;
            return value;
        }       
    }

    public class Record
    {
        public String Name;
        public List<Data> ListData = new List<Data>();
    }

    public class ListData : List<Record>
    {
        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<Root>");
            foreach (Record record in this)
            {
                builder.Append("<Record ");
                builder.Append("Name=\"");
                // Encoding turns quotes and angle brackets in the name into entities, so they
                // cannot end the Name attribute early.
                builder.Append(HttpUtility.HtmlEncode(record.Name));
                builder.Append("\">");
                foreach (Data data in record.ListData)
                {
                    builder.Append("<Data ");
                    builder.Append("Period=\"");
                    builder.Append(data.Period);
                    builder.Append("\" ");

                    builder.Append("Rx=\""); 
                    builder.Append(data.Rx);
                    builder.Append("\" ");

                    builder.Append("Tx=\"");
                    builder.Append(data.Tx);
                    builder.Append("\" ");

                    builder.Append("Cache=\"");
                    builder.Append(data.Cache);
                    builder.Append("\" ");

                    builder.Append("Mail=\"");
                    builder.Append(data.Mail);
                    builder.Append("\" ");

                    builder.Append("Accrued=\"");
                    builder.Append(data.Accrued);
                    builder.Append("\" ");

                    builder.Append("/>");
                }
                builder.Append("</Record>");                
            }
            builder.Append("</Root>");
            return builder.ToString();
        }
    }
}

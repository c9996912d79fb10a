/*
 * Holds the fields of one antivirus event as plain strings and serialises a list of them to XML.
 * Callers fill Data objects through their properties and add them to a ListData. ToXml then writes
 * one Data element per entry under a Root element, in list order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace GalleTia.Portal.BLL.Antivirus
{
    /// <summary>
    /// Class to store data about particular event
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Every field, including the time, is free text with no parsing or validation, and each
        /// starts as null.
        /// </summary>
        private string _time;
        private string _client;
        private string _engine;
        private string _service;
        private string _virType;
        private string _virSubType;
        private string _virName;
        private string _action;
        private string _source;

        /// <summary>
        /// Time
        /// </summary>
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Client
        /// </summary>
        public string Client
        {
            get { return _client; }
            set { _client = value; }
        }

        /// <summary>
        /// Engine
        /// </summary>
        public string Engine
        {
            get { return _engine; }
            set { _engine = value; }
        }

        /// <summary>
        /// Service
        /// </summary>
        public string Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// Virus type
        /// </summary>
        public string VirType
        {
            get { return _virType; }
            set { _virType = value; }
        }

        /// <summary>
        /// Virus subtype
        /// </summary>
        public string VirSubType
        {
            get { return _virSubType; }
            set { _virSubType = value; }
        }

        /// <summary>
        /// Virus name
        /// </summary>
        public string VirName
        {
            get { return _virName; }
            set { _virName = value; }
        }

        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Source
        /// </summary>
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }
    }

    /// <summary>
    /// List of written data
    /// </summary>
    public class ListData : List<Data>
    {
        /// <summary>
        /// Save this data to XML
        /// </summary>
        /// <returns>XML-data</returns>
        public string ToXml()
        {
            // The XML is built by hand as text, not through an XML writer.
            StringBuilder _xml = new StringBuilder();
            // An empty list yields <Root></Root>.
            _xml.Append("<Root>");

            foreach (Data _item in this)
            {
                _xml.Append("<Data ");
                // HtmlEncode escapes ampersands, angle brackets and double quotes, so a value
                // cannot end its attribute early.
                _xml.Append("Time=\""); _xml.Append(HttpUtility.HtmlEncode(_item.Time)); _xml.Append("\" ");
                _xml.Append("Client=\""); _xml.Append(HttpUtility.HtmlEncode(_item.Client)); _xml.Append("\" ");
                _xml.Append("Engine=\""); _xml.Append(HttpUtility.HtmlEncode(_item.Engine)); _xml.Append("\" ");
                _xml.Append("Service=\""); _xml.Append(HttpUtility.HtmlEncode(_item.Service)); _xml.Append("\" ");
                _xml.Append("VirType=\""); _xml.Append(HttpUtility.HtmlEncode(_item.VirType)); _xml.Append("\" ");
                _xml.Append("VirSubType=\""); _xml.Append(HttpUtility.HtmlEncode(_item.VirSubType)); _xml.Append("\" ");
                _xml.Append("VirName=\""); _xml.Append(HttpUtility.HtmlEncode(_item.VirName)); _xml.Append("\" ");
                _xml.Append("Action=\""); _xml.Append(HttpUtility.HtmlEncode(_item.Action)); _xml.Append("\" ");
                _xml.Append("Source=\""); _xml.Append(HttpUtility.HtmlEncode(_item.Source)); _xml.Append("\" ");
                // Each entry is one self-closing element with the same nine attributes in a fixed
                // order, ending with a space before />.
                _xml.Append("/>");
            }

            _xml.Append("</Root>");

            return _xml.ToString();
        }
    }
}

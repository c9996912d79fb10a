/*
 * Loads antispam letters for a date range from the service's antispam plugin. The constructor
 * copies the filter and sort settings from SpamLettersParams and obtains the plugin controller.
 * Any failure there is swallowed and leaves Plgn null, in which case GetData returns null and
 * GetCountRecords returns 0. Both public methods build an XML parameter string with GetXmlParams
 * and pass it to ListMessages. In list mode the reply is read into a DataSet, and in count mode
 * (enumerate="yes") the reply is parsed as an integer.
 */
using System;
using System.Data;
using TrafInsp;
using Interop.TIAntiSpam;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using GalleTia.Portal.Common.Parameters;

/// <summary>
/// Загрузка токенов антиспама в объект типизированного набора данных
/// </summary>
namespace TIDataObjects
{
    public class TIASLetters
    {
        #region
        private int iStatusType;
        private DateTime dt1;
        private DateTime dt2;
        private string _guid;
        private string _sender;
        private string _receiver;
        private string _subject;
        private bool _sortNew;
        /// <summary>
        /// Pairs a field name sent to the plugin with its optional filter text.
        /// </summary>
        protected struct Field
        {
            public string name;
            public string filter;

            public Field(string name, string filter)
            {
                this.name = name;
                this.filter = filter;
            }
        }
        /// <summary>
        /// Field names in the order used by the filters array; "date" has no filter and also
        /// decides whether a default root order is added.
        /// </summary>
        private static string[] fields = new string[] { "from", "subject", "to", "date" };
        private const string cstrParam = "parameter";
        private const string cstrOrder = "order";
        private const string cstrField = "field";
        private const string cstrValue = "value";
        /// <summary>
        /// Stays null if obtaining the plugin failed in the constructor; both loaders check it.
        /// </summary>
        private ITIAntiSpamController Plgn;
        /// <summary>
        /// Replaced with a new DataSet on each GetData call that reaches the plugin.
        /// </summary>
        private DataSet ds;
        #endregion
        #region Конструктор
        /// <summary>
        /// конструктор
        /// </summary>
        public TIASLetters(SpamLettersParams p)
        {
            dt1 = p.DateStart;
            dt2 = p.DateEnd;
            iStatusType = p.StatusType;
            _guid = p.Guid;
            _sender = p.Sender;
            _receiver = p.Receiver;
            _subject = p.Subject;

            _sortNew = p.IsSortNew;
            try
            {
                TrafInsp.ITrafInspAdmin p1 = TrafInsp.TIIdentity.Current.TIService();
                Plgn = (ITIAntiSpamController)p1.GetPluginIntf(7);
            }
            catch
            {
            }
        }
        #endregion //Конструктор
        #region Загрузка данных
        /// <summary>
        /// Matching is case-sensitive and needs a leading space: "subject DESC" is descending,
        /// while "subject desc" or "DESC" alone is ascending. The sortExpression must not be null.
        /// </summary>
        protected SortDirection GetSortDirection(string sortExpression)
        {
            SortDirection sd = SortDirection.Ascending;
            if (sortExpression.Contains(" DESC"))
            {
                sd = SortDirection.Descending;
            }
            return sd;
        }

        protected XmlNode CreateParameter(XmlDocument xdoc, string name, string sortDirect, string value)
        {
            XmlNode xmlTemplateNode = xdoc.CreateElement(cstrParam);
            XmlAttribute xmlFieldAttrbute = xdoc.CreateAttribute(cstrField);
            xmlFieldAttrbute.Value = name;
            xmlTemplateNode.Attributes.Append(xmlFieldAttrbute);

            if (sortDirect != null)
            {
                xmlFieldAttrbute = xdoc.CreateAttribute(cstrOrder);
                xmlFieldAttrbute.Value = sortDirect;
                xmlTemplateNode.Attributes.Append(xmlFieldAttrbute);
            }
            if (value != null)
            {
                xmlFieldAttrbute = xdoc.CreateAttribute(cstrValue);
                xmlFieldAttrbute.Value = "%" + value + "%";
                xmlTemplateNode.Attributes.Append(xmlFieldAttrbute);
            }
            return xmlTemplateNode;
        }

        /// <summary>
        /// Формирование строки XML параметров запроса
        /// </summary>
        /// <param name="sortExpression"></param>
        /// <param name="startRowIndex"></param>
        /// <param name="maximumRows"></param>
        /// <returns></returns>
        protected string GetXmlParams(bool IsGetCountRecords, string sortExpression, int startRowIndex, int maximumRows)
        {
            XmlNode xmlNodeTemplate;
            XmlDocument doc1 = new XmlDocument();
            XmlNode m_XmlParams = doc1.CreateElement("parameters");

            if (IsGetCountRecords)
            {
                XmlAttribute enumar = doc1.CreateAttribute("enumerate");
                enumar.Value = "yes";
                m_XmlParams.Attributes.Append(enumar);
            }

            XmlAttribute force = doc1.CreateAttribute("first");
            force.Value = startRowIndex.ToString();
            m_XmlParams.Attributes.Append(force);

            force = doc1.CreateAttribute("count");
            force.Value = maximumRows.ToString();
            m_XmlParams.Attributes.Append(force);

            // If the sort does not mention "date", a root order of "-" for IsSortNew or "+"
            // otherwise is added. This is a substring test, so any expression containing "date"
            // suppresses it.
            if (!sortExpression.Contains(fields[3]))
            {
                force = doc1.CreateAttribute(cstrOrder);
                force.Value = (_sortNew ? "-" : "+");
                m_XmlParams.Attributes.Append(force);
            }

            #region status
            // int.MaxValue means no status filter; any other value becomes a tag parameter.
            if (iStatusType != int.MaxValue)
            {
                xmlNodeTemplate = doc1.CreateElement(cstrParam);
                XmlAttribute xmlFieldAttrbute = doc1.CreateAttribute(cstrField);
                xmlFieldAttrbute.Value = "tag";
                xmlNodeTemplate.Attributes.Append(xmlFieldAttrbute);

                xmlFieldAttrbute = doc1.CreateAttribute(cstrValue);
                xmlFieldAttrbute.Value = iStatusType.ToString();
                xmlNodeTemplate.Attributes.Append(xmlFieldAttrbute);

                m_XmlParams.AppendChild(xmlNodeTemplate);
            }
            #endregion
            #region filters
            // Sender maps to from, subject to subject and receiver to to. Date carries no filter
            // and appears only when it is the sort field.
            Field[] filters = { new Field(fields[0], _sender),
                                new Field(fields[1], _subject),
                                new Field(fields[2], _receiver),
                                new Field(fields[3], null) }; 
            foreach (Field field in filters)
            {
                string sortDirect = null;
                string value = null;
                if (!string.IsNullOrEmpty(sortExpression) && sortExpression.Contains(field.name))
                {
                    sortDirect = (GetSortDirection(sortExpression) == SortDirection.Ascending ? "+" : "-");
                }
                if (!string.IsNullOrEmpty(field.filter))
                {
                    value = field.filter;
                }
                // Fields with neither a sort nor a filter are left out of the parameters.
                if (sortDirect != null || value != null)
                {
                    xmlNodeTemplate = CreateParameter(doc1, field.name, sortDirect, value);
                    m_XmlParams.AppendChild(xmlNodeTemplate);
                }
            }
            #endregion
            return m_XmlParams.OuterXml;
        }
        public DataSet GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            if (Plgn != null)
            {
                string sXml;
                bool bNeedEmptySet = true;
                sXml = Plgn.ListMessages(dt1, dt2, _guid, GetXmlParams(false, sortExpression, startRowIndex, maximumRows));
                ds = new DataSet();
                // A null reply, or XML that yields no tables, leaves bNeedEmptySet true, so the
                // result still has one empty table when the plugin is present.
                if (sXml != null)
                {
                    ds.ReadXml(new StringReader(sXml));
                    if (ds.Tables.Count > 0)
                    {
                        bNeedEmptySet = false;
                    }
                }
                if (bNeedEmptySet)
                {
                    ds.Tables.Add(new DataTable());
                }
            }
            return ds;
        }

        #endregion

        #region Загрузка количества записей
        /// <summary>
        /// Asks the plugin for a count with enumerate="yes", first and count of 0 and no sort. A
        /// reply that TryParse rejects, or a null reply, gives 0.
        /// </summary>
        public int GetCountRecords()
        {
            int iRecords = 0;
            if (Plgn != null)
            {
                string sRecords = Plgn.ListMessages(dt1, dt2, _guid, GetXmlParams(true, String.Empty, 0, 0));
                int.TryParse(sRecords, out iRecords);
            }
            return iRecords;
        }

        #endregion
    }
}

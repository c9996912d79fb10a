using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.Infrastructure;
using TrafInsp;

namespace GalleTia.Portal.DAL
{
    /// <summary>
    /// Base class of the data providers: builds the SQL of a report, runs it on the
    /// Traffic Inspector server (DBQuery) and returns the rows as a DataSet.
    /// The server answers &lt;Rows&gt;&lt;Row alias="value" .../&gt;...&lt;/Rows&gt; and throws on error.
    /// </summary>
    public abstract class BaseDataProvider
    {
        private const string GuidColumnPrefix = "_GUID_";

        private APIDBType dbType;

        protected DateTime startDate;
        protected DateTime endDate;

        /// <summary>
        /// Converter of the SQL syntax of the database that holds the period
        /// </summary>
        protected SqlSyntaxConverter converter;

        /// <summary>
        /// Number of records of the last query: -1 when it failed (or did not run), 0 when it is empty
        /// </summary>
        protected int recordsCount = -1;

        /// <summary>
        /// Errors and warnings of the queries
        /// </summary>
        protected List<Message> messages = new List<Message>();

        /// <summary>
        /// Select list of the secondary (counting) query, set before GetSQL is called for it
        /// </summary>
        protected string strSQLSecondary;

        /// <param name="startDate">Start of the report period</param>
        /// <param name="endDate">End of the report period</param>
        /// <param name="dbType">Log database of the report when the local database holds the period</param>
        protected BaseDataProvider(DateTime startDate, DateTime endDate, APIDBType dbType)
        {
            this.startDate = startDate;
            this.endDate = endDate;
            this.converter = SqlSyntaxConverter.GetConverter(startDate, endDate);
            this.dbType = converter.IsExternalDB ? APIDBType.SQLiteExt : dbType;
        }

        /// <summary>
        /// Creates a provider that queries the same database as its owner (the secondary queries)
        /// </summary>
        private BaseDataProvider(BaseDataProvider owner)
        {
            this.startDate = owner.startDate;
            this.endDate = owner.endDate;
            this.converter = owner.converter;
            this.dbType = owner.dbType;
        }

        /// <summary>
        /// Returns the SQL of the report.
        /// </summary>
        /// <param name="sender">The provider itself for the main query; another object for the secondary (counting) query, whose select list is strSQLSecondary</param>
        protected abstract string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender);

        /// <summary>
        /// Log database the queries are sent to
        /// </summary>
        public APIDBType GetDBType()
        {
            return dbType;
        }

        public virtual DataSet GetData()
        {
            return GetData(null, 0, 0);
        }

        /// <summary>
        /// Runs the query and returns its rows (one table, string columns in the order of the select list).
        /// The DataSet has no table when the query failed or found nothing.
        /// </summary>
        public DataSet GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            DataSet ds = new DataSet();
            TextReader reader = DoQuery(sortExpression, startRowIndex, maximumRows);
            if (reader != null)
            {
                ds.ReadXml(reader);
                foreach (DataTable table in ds.Tables)
                {
                    MoveGuidCopiesToEnd(table);
                }
            }
            return ds;
        }

        /// <summary>
        /// Runs the main query. Returns the XML of the rows, or null on error (the error is in messages).
        /// </summary>
        protected virtual TextReader DoQuery(string sortExpression, int startRowIndex, int maximumRows)
        {
            string xml = ExecuteQuery(GetSQL(sortExpression, startRowIndex, maximumRows, this));
            if (xml == null)
            {
                return null;
            }
            recordsCount = CountRows(xml);
            return new StringReader(xml);
        }

        /// <summary>
        /// Packs the rows and the state of the last query for the business layer
        /// </summary>
        protected OutputParams GetOutputParams(DataSet ds)
        {
            OutputParams output = new OutputParams();
            output.Messages = messages;
            output.Dataset = ds;

            int rows = (ds != null && ds.Tables.Count > 0) ? ds.Tables[0].Rows.Count : 0;
            output.IsDataAvailable = recordsCount > 0 && rows > 0;
            output.ItemsCount = output.IsDataAvailable ? Math.Max(recordsCount, rows) : 0;
            return output;
        }

        /// <summary>
        /// Runs the counting query: GetSQL with strSQLSecondary as its select list.
        /// Returns -1 on error.
        /// </summary>
        protected int QueryCount(string sortExpression)
        {
            strSQLSecondary = "count(*) as \"RecordsCount\"";
            SecondaryDataProvider secondary = new SecondaryDataProvider(this);
            string sql = CutOrderBy(GetSQL(sortExpression, 0, 0, secondary));
            string xml = ExecuteQuery(sql);
            if (xml == null)
            {
                return -1;
            }

            XmlDocument doc = LoadXml(xml);
            XmlElement row = doc.DocumentElement == null ? null : doc.DocumentElement.SelectSingleNode("Row") as XmlElement;
            int count = 0;
            if (row != null && row.Attributes.Count > 0)
            {
                Int32.TryParse(row.Attributes[0].Value, out count);
            }
            return count;
        }

        /// <summary>
        /// Sends the SQL to the server. Returns its answer, or null when it failed; the error
        /// message of the server is added to messages.
        /// </summary>
        protected string ExecuteQuery(string sql)
        {
            if (String.IsNullOrEmpty(sql))
            {
                recordsCount = 0;
                return null;
            }
            try
            {
                return TIIdentity.Current.TIService().DBQuery(GetDBType(), sql, 0);
            }
            catch (Exception ex)
            {
                Exception error = ex.InnerException != null && ex is System.Reflection.TargetInvocationException ? ex.InnerException : ex;
                recordsCount = -1;
                messages.Add(new Message(MessageType.Error, error.Message));
                return null;
            }
        }

        protected static XmlDocument LoadXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return doc;
        }

        protected static int CountRows(string xml)
        {
            int count = 0;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Depth == 1)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Removes the ORDER BY clause that ends the statement (outside brackets and quotes):
        /// a counting query has no use for it.
        /// </summary>
        private static string CutOrderBy(string sql)
        {
            if (String.IsNullOrEmpty(sql))
            {
                return sql;
            }

            int depth = 0;
            int lastOrderBy = -1;
            char quote = '\0';
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    continue;
                }
                switch (c)
                {
                    case '\'':
                    case '"':
                    case '`':
                        quote = c;
                        break;
                    case '[':
                        quote = ']';
                        break;
                    case '(':
                        depth++;
                        break;
                    case ')':
                        depth--;
                        break;
                    default:
                        if (depth == 0 && (c == 'o' || c == 'O') && IsOrderBy(sql, i))
                        {
                            lastOrderBy = i;
                        }
                        break;
                }
            }
            return lastOrderBy < 0 ? sql : sql.Substring(0, lastOrderBy);
        }

        private static bool IsOrderBy(string sql, int index)
        {
            if (index > 0 && (Char.IsLetterOrDigit(sql[index - 1]) || sql[index - 1] == '_'))
            {
                return false;
            }
            if (String.Compare(sql, index, "order", 0, 5, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            int i = index + 5;
            if (i >= sql.Length || !Char.IsWhiteSpace(sql[i]))
            {
                return false;
            }
            while (i < sql.Length && Char.IsWhiteSpace(sql[i]))
            {
                i++;
            }
            return String.Compare(sql, i, "by", 0, 2, StringComparison.OrdinalIgnoreCase) == 0
                && (i + 2 >= sql.Length || !Char.IsLetterOrDigit(sql[i + 2]));
        }

        /// <summary>
        /// The server also writes each GUID column as _GUID_&lt;alias&gt;. The copies go to the end
        /// of the table, so that the columns keep the positions of the select list.
        /// </summary>
        private static void MoveGuidCopiesToEnd(DataTable table)
        {
            List<DataColumn> copies = new List<DataColumn>();
            foreach (DataColumn column in table.Columns)
            {
                string name = column.ColumnName;
                if (name.StartsWith(GuidColumnPrefix, StringComparison.Ordinal)
                    && table.Columns.Contains(name.Substring(GuidColumnPrefix.Length)))
                {
                    copies.Add(column);
                }
            }
            foreach (DataColumn column in copies)
            {
                column.SetOrdinal(table.Columns.Count - 1);
            }
        }

        /// <summary>
        /// The sender of the secondary queries: it marks them as not the main one
        /// </summary>
        private sealed class SecondaryDataProvider : BaseDataProvider
        {
            public SecondaryDataProvider(BaseDataProvider owner)
                : base(owner)
            {
            }

            protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
            {
                return null;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using TrafInsp;

namespace TIDataObjects
{
    /// <summary>
    /// Base class of the data objects: runs the SQL of GetSQL() on the database of GetDBType()
    /// through the TI server (DBQuery) and gives the answer, &lt;Rows&gt;&lt;Row col="..."/&gt;...&lt;/Rows&gt;,
    /// as XML or as a DataSet. It is the object of the ObjectDataSource controls (GetData).
    /// </summary>
    public abstract class TIBasicDataObject
    {
        /// <summary>
        /// Result of the last query. Every version of the portal named the values its own way:
        /// the names of one meaning share a value.
        /// </summary>
        public enum QueryResult
        {
            OK = 0, qrOk = 0,
            EmptyResultSet = 1, OK_NoData = 1, qrNoContent = 1, NOTFOUND = 1, ApplyFiltr = 1,
            Error = 2, Failure_data = 2,
            Failure_conn = 3
        }

        public delegate void TIDatasetStatusEventHandler(object sender, TIDatasetStatusEventArgs e);

        /// <summary>
        /// The server reported an error (ErrInfo holds its message)
        /// </summary>
        public event TIDatasetStatusEventHandler OnQueryError;
        /// <summary>
        /// The request was aborted while the query ran
        /// </summary>
        public event EventHandler OnQueryAbort;
        /// <summary>
        /// The query did not end within Timeout seconds
        /// </summary>
        public event EventHandler OnQueryTimeout;

        public QueryResult queryResult = QueryResult.OK;
        public string errorStr;
        /// <summary>
        /// Rows of the last query (TIPagedDataObject makes it the count of the whole report).
        /// Right after the query it is -1 when the server has more rows than the page (GetLimit).
        /// </summary>
        public int rows;
        public DataConverter converter;
        /// <summary>
        /// Seconds a query may run, 0 for no limit
        /// </summary>
        public int Timeout;

        /// <summary>
        /// Fields of the count query (the secondary query of a paged report)
        /// </summary>
        protected string strSQLCount = "count(*) as \"Count\"";
        /// <summary>
        /// Fields of the secondary query; the count unless a report asks for its own fields
        /// </summary>
        protected string strSQLSecondary;

        // rows of the page (rows may be -1 when the server has more)
        private int pageRows;

        /// <summary>
        /// Secondary fields default to the count until a report asks for its own.
        /// </summary>
        protected TIBasicDataObject()
        {
            strSQLSecondary = strSQLCount;
            // The ObjectDataSource of Mono creates a new object for the count method (GetCountRecords):
            // it gets the rows of the last query of this report in the same request.
            HttpContext context = HttpContext.Current;
            // Another object of the same report in this request already ran its query; its row
            // count is taken over here.
            if (context != null && context.Items[RowsKey] != null)
            {
                rows = (int)context.Items[RowsKey];
            }
        }

        private string RowsKey
        {
            // Each concrete type has its own key, so two reports on one page do not share a count.
            get { return "TIDataObjects.rows:" + GetType().FullName; }
        }

        protected abstract string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender);

        protected virtual APIDBType GetDBType()
        {
            return converter != null && converter.f_extdb ? APIDBType.SQLiteExt : APIDBType.dbUserCounterLog;
        }

        /// <summary>
        /// Rows of a page, 0 for all rows
        /// </summary>
        protected virtual int GetLimit()
        {
            return 0;
        }

        /// <summary>
        /// Rows skipped before the page
        /// </summary>
        protected virtual int GetOffset()
        {
            return 0;
        }

        /// <summary>
        /// Called after every query that did not fail, to count the rows
        /// </summary>
        protected virtual void OnData()
        {
            // With no override, a report with more rows counts only the rows of its page.
            if (rows < 0)
            {
                rows = pageRows;
            }
        }

        /// <summary>
        /// True for the local log database (SQLite: "indexed by", strftime), false for the external one
        /// </summary>
        public static bool IsLogDBType(APIDBType dbType)
        {
            return dbType != APIDBType.SQLiteExt && dbType != APIDBType.adtMSSQL && dbType != APIDBType.Access;
        }

        /// <summary>
        /// The period of a log report (the start included, the end excluded) and the server of an external database
        /// </summary>
        public virtual string BuildLogWhere(string d1, string d2)
        {
            if (converter == null)
            {
                // When there is no converter, one is chosen from the period; null dates are passed
                // as empty strings.
                converter = DataConverter.SelectDataConverter(d1 ?? "", d2 ?? "");
            }
            string where = "";
            if (!string.IsNullOrEmpty(d1) && d1.Trim() != "")
            {
                where += string.Format("Time>='{0}' and ", converter.ToSQLStr(DateTime.Parse(d1)));
            }
            if (!string.IsNullOrEmpty(d2) && d2.Trim() != "")
            {
                where += string.Format("Time<'{0}' and ", converter.ToSQLStr(DateTime.Parse(d2)));
            }
            // Each date clause ends with "and ", so WhereServerID always closes the condition,
            // even with no dates.
            return where + converter.WhereServerID();
        }

        /// <summary>
        /// Runs the query: the Row XML of the server, or null when it failed (queryResult Error, errorStr)
        /// or returned no row (queryResult EmptyResultSet)
        /// </summary>
        public virtual StringReader DoQuery(string sortExpression, int startRowIndex, int maximumRows)
        {
            // Reset first, so a failed query never leaves the count or error of an earlier one.
            queryResult = QueryResult.OK;
            errorStr = null;
            rows = 0;
            pageRows = 0;

            string xml;
            int limit = GetLimit();
            int offset = GetOffset();
            bool clientPaging = false;
            try
            {
                string sql = GetSQL(sortExpression, startRowIndex, maximumRows, this);
                if (string.IsNullOrEmpty(sql) || sql.Trim() == "")
                {
                    queryResult = QueryResult.EmptyResultSet;
                    return Done(null);
                }
                // AddLimit is called only when a page is asked for; otherwise the SQL goes out as
                // written.
                if (limit > 0 || offset > 0)
                {
                    sql = AddLimit(sql, limit, offset, out clientPaging);
                }

                ITrafInspAdmin service;
                try
                {
                    // A failure to reach the service is Failure_conn; any later failure is Error.
                    service = TIIdentity.Current.TIService();
                }
                catch (Exception ex)
                {
                    queryResult = QueryResult.Failure_conn;
                    OnError(this, NewArgs(ex.Message));
                    return Done(null);
                }
                xml = RunQuery(service, GetDBType(), sql);
            }
            catch (ThreadAbortException)
            {
                queryResult = QueryResult.Error;
                if (OnQueryAbort != null)
                {
                    OnQueryAbort(this, EventArgs.Empty);
                }
                // OnQueryAbort is raised before the abort goes on up the stack.
                throw;
            }
            catch (TimeoutException)
            {
                queryResult = QueryResult.Error;
                errorStr = Resources.tiportal.Rep_DBTimeoutText;
                if (OnQueryTimeout != null)
                {
                    OnQueryTimeout(this, EventArgs.Empty);
                }
                SetError(errorStr);
                return Done(null);
            }
            catch (Exception ex)
            {
                // the server throws its error with the message to show
                queryResult = QueryResult.Error;
                OnError(this, NewArgs(ex.Message));
                return Done(null);
            }

            if (string.IsNullOrEmpty(xml))
            {
                queryResult = QueryResult.EmptyResultSet;
                return Done(null);
            }

            XmlDocument doc = new XmlDocument();
            // Without a resolver, the answer cannot make the parser load external DTDs or
            // entities.
            doc.XmlResolver = null;
            List<XmlNode> list = new List<XmlNode>();
            try
            {
                doc.LoadXml(xml);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    // Whitespace and text between the rows are not counted as rows.
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        list.Add(node);
                    }
                }
            }
            catch (XmlException)
            {
                queryResult = QueryResult.Error;
                OnError(this, NewArgs(Resources.tiportal.Rep_DBIncorrectData));
                return Done(null);
            }

            // a dialect without LIMIT returns the rows before the page too
            int skip = clientPaging ? Math.Min(offset, list.Count) : 0;
            int count = list.Count - skip;
            bool more = limit > 0 && count > limit;
            if (skip > 0 || more)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Keeps rows from skip up to skip + limit, excluding the upper bound. With
                    // limit 0, only the skipped rows are removed.
                    if (i < skip || (limit > 0 && i >= skip + limit))
                    {
                        doc.DocumentElement.RemoveChild(list[i]);
                    }
                }
                // The XML is rebuilt only when rows were removed; otherwise the server text is
                // passed on unchanged.
                xml = doc.OuterXml;
                if (more)
                {
                    count = limit;
                }
            }

            pageRows = count;
            // A value of -1 tells OnData, or an override, that the server has more rows than the
            // page.
            rows = more ? -1 : count;
            // The server sent a document, but it held no row, or the offset lay past the last row.
            if (count == 0)
            {
                queryResult = QueryResult.EmptyResultSet;
                return Done(null);
            }
            return Done(new StringReader(xml));
        }

        /// <summary>
        /// Counts the rows and keeps the count for the next object of this report in the request
        /// </summary>
        private StringReader Done(StringReader result)
        {
            // OnData runs only when the query did not fail; rows is stored in either case, and
            // after a failure it is 0.
            if (queryResult == QueryResult.OK || queryResult == QueryResult.EmptyResultSet)
            {
                OnData();
            }
            HttpContext context = HttpContext.Current;
            if (context != null)
            {
                context.Items[RowsKey] = rows;
            }
            return result;
        }

        private static TIDatasetStatusEventArgs NewArgs(string message)
        {
            TIDatasetStatusEventArgs args = new TIDatasetStatusEventArgs();
            args.ErrInfo = message;
            return args;
        }

        /// <summary>
        /// Adds the page to the query: LIMIT offset, count (one more row than the page, to know
        /// whether the report goes on). MS SQL has no LIMIT: its rows are skipped here (clientPaging).
        /// </summary>
        private string AddLimit(string sql, int limit, int offset, out bool clientPaging)
        {
            clientPaging = false;
            APIDBExtType dialect;
            if (converter != null)
            {
                // A converter decides the dialect: its external type, or SQLite for the local log.
                // Without a converter, only the log database gets LIMIT, and any other database is
                // paged here.
                dialect = converter.f_extdb ? converter.f_DBExtType : APIDBExtType.dbeNONE;
            }
            else if (IsLogDBType(GetDBType()))
            {
                dialect = APIDBExtType.dbeNONE;
            }
            else
            {
                clientPaging = true;
                return sql;
            }

            // Trailing semicolons and spaces are stripped so the appended LIMIT stays inside the
            // statement: "select ... ;" becomes "select ...".
            sql = sql.TrimEnd();
            while (sql.EndsWith(";"))
            {
                sql = sql.Substring(0, sql.Length - 1).TrimEnd();
            }
            switch (dialect)
            {
                case APIDBExtType.dbeNONE:
                    // SQLite takes LIMIT offset, count, where -1 means no upper bound. The page
                    // asks for one row more than it shows: limit 20 and offset 40 give "LIMIT 40,
                    // 21", and a 21st row means the report goes on.
                    return sql + string.Format("\r\nLIMIT {0}, {1}", offset, limit > 0 ? limit + 1 : -1);
                case APIDBExtType.dbeMySQL:
                    // MySQL accepts no negative count, so the largest unsigned 64-bit value stands
                    // for "all rows after the offset".
                    return sql + string.Format("\r\nLIMIT {0}, {1}", offset, limit > 0 ? (limit + 1).ToString() : "18446744073709551615");
                case APIDBExtType.dbePGSQL:
                    // With no limit, only the OFFSET clause is appended, after a line break.
                    return sql + (limit > 0 ? string.Format("\r\nLIMIT {0}", limit + 1) : "\r\n") + string.Format(" OFFSET {0}", offset);
                default:
                    clientPaging = true;
                    return sql;
            }
        }

        /// <summary>
        /// Asks the server, within Timeout seconds when it is set
        /// </summary>
        private string RunQuery(ITrafInspAdmin service, APIDBType dbType, string sql)
        {
            if (Timeout <= 0)
            {
                return service.DBQuery(dbType, sql, 0);
            }
            // Wait throws AggregateException when DBQuery throws. The inner exception is thrown
            // again with its stack, so the catch blocks of DoQuery see the server's message.
            Task<string> task = Task.Factory.StartNew(delegate { return service.DBQuery(dbType, sql, 0); });
            try
            {
                // On timeout, the DBQuery call is not cancelled here.
                if (!task.Wait(TimeSpan.FromSeconds(Timeout)))
                {
                    throw new TimeoutException();
                }
            }
            catch (AggregateException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            return task.Result;
        }

        /// <summary>
        /// Reports a failed query: the OnQueryError event, then SetError
        /// </summary>
        protected void OnError(object sender, TIDatasetStatusEventArgs e)
        {
            if (OnQueryError != null)
            {
                OnQueryError(sender, e);
            }
            SetError(e.ErrInfo);
        }

        /// <summary>
        /// Keeps the message of a failed query; data objects that know where to show it override this
        /// </summary>
        protected virtual void SetError(string error)
        {
            errorStr = error;
        }

        /// <summary>
        /// The page of rows (the select method of the ObjectDataSource); a data set with one empty
        /// table when there is no row
        /// </summary>
        public DataSet GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            StringReader reader = DoQuery(sortExpression, startRowIndex, maximumRows);
            if (reader != null)
            {
                DataSet result = new DataSet();
                try
                {
                    result.ReadXml(reader);
                }
                catch (Exception)
                {
                    // Unreadable XML clears the tables, so the empty data set below is returned.
                    queryResult = QueryResult.Error;
                    OnError(this, NewArgs(Resources.tiportal.Rep_DBIncorrectData));
                    result.Tables.Clear();
                }
                if (result.Tables.Count > 0)
                {
                    return result;
                }
            }
            // The empty data set has one table, so bound controls still get a table without rows.
            DataSet empty = new DataSet();
            empty.Tables.Add(new DataTable());
            return empty;
        }

        public virtual DataSet GetData(string sortExpression)
        {
            return GetData(sortExpression, 0, 0);
        }

        public virtual DataSet GetData()
        {
            return GetData(string.Empty);
        }

        /// <summary>
        /// The count (or another secondary query) of a report: the owner builds the SQL with this
        /// object as the sender and the fields strSQLSecondary
        /// </summary>
        public class SecondaryDataObject : TIBasicDataObject
        {
            private TIBasicDataObject owner;
            private int limit;
            private int offset;

            public SecondaryDataObject(TIBasicDataObject owner)
            {
                this.owner = owner;
                // The secondary query uses the owner's dialect and time limit.
                converter = owner.converter;
                Timeout = owner.Timeout;
            }

            public override StringReader DoQuery(string sortExpression, int startRowIndex, int maximumRows)
            {
                // The page of the secondary query itself; DoGetCountRecords passes 0 and 0, so the
                // count has no LIMIT.
                limit = maximumRows;
                offset = startRowIndex;
                return base.DoQuery(sortExpression, startRowIndex, maximumRows);
            }

            protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
            {
                // The owner builds the SQL, and it sees this object as the sender, so it can
                // choose strSQLSecondary instead of its own fields.
                return owner.GetSQL(sortExpression, startRowIndex, maximumRows, sender);
            }

            protected override APIDBType GetDBType()
            {
                return owner.GetDBType();
            }

            protected override int GetLimit()
            {
                return limit;
            }

            protected override int GetOffset()
            {
                return offset;
            }

            /// <summary>
            /// Rows of the owner's whole report, 0 when the count failed (the owner reports the error)
            /// </summary>
            public int DoGetCountRecords()
            {
                // The count fields are set again, since an earlier secondary query may have
                // changed them.
                owner.strSQLSecondary = owner.strSQLCount;
                StringReader reader = DoQuery(null, 0, 0);
                if (reader == null)
                {
                    // An empty result is a count of 0 with no error; any other failure is shown
                    // through the owner.
                    if (queryResult != QueryResult.EmptyResultSet)
                    {
                        owner.OnError(owner, NewArgs(errorStr));
                    }
                    return 0;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(reader);
                // The count is the first attribute of the first row; a value that does not parse
                // leaves 0.
                XmlElement row = (XmlElement)doc.DocumentElement.SelectSingleNode("*");
                int count = 0;
                if (row != null && row.Attributes.Count > 0)
                {
                    int.TryParse(row.Attributes[0].Value, out count);
                }
                return count;
            }
        }
    }
}

using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

using TrafInsp;

namespace GalleTia.Portal.DAL.DataProviders
{
    /// <summary>
    /// Data provider that returns one page of the report (startRowIndex, maximumRows)
    /// and counts the records of the whole report for the pager.
    /// </summary>
    public abstract class PagedDataProvider : BaseDataProvider
    {
        /// <summary>
        /// How the records of the report are counted
        /// </summary>
        public enum PageCounterMode
        {
            /// <summary>
            /// No counting query: one more row than the page is read, so the pager
            /// knows whether a next page exists
            /// </summary>
            Quick,
            /// <summary>
            /// A counting query gives the exact number of records
            /// </summary>
            Numeric
        }

        protected PageCounterMode pageCounterMode;

        protected PagedDataProvider(PageCounterMode pageCounterMode, DateTime startDate, DateTime endDate, APIDBType dbType)
            : base(startDate, endDate, dbType)
        {
            this.pageCounterMode = pageCounterMode;
        }

        /// <summary>
        /// Runs the query of the page; recordsCount gets the number of records of the report
        /// (for Quick mode: the rows up to this page, plus one when more rows follow).
        /// </summary>
        protected override TextReader DoQuery(string sortExpression, int startRowIndex, int maximumRows)
        {
            if (maximumRows <= 0)
            {
                return base.DoQuery(sortExpression, startRowIndex, maximumRows);
            }
            if (startRowIndex < 0)
            {
                startRowIndex = 0;
            }

            // Quick mode reads one row more than the page, to know whether the next page exists
            int limit = pageCounterMode == PageCounterMode.Quick ? maximumRows + 1 : maximumRows;
            int skip;
            string sql = LimitQuery(GetSQL(sortExpression, startRowIndex, maximumRows, this), limit, startRowIndex, out skip);
            string xml = ExecuteQuery(sql);
            if (xml == null)
            {
                return null;
            }

            XmlDocument doc = LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            if (root != null)
            {
                // MSSQL has no offset: the rows before the page are dropped here
                while (skip > 0 && root.FirstChild != null)
                {
                    root.RemoveChild(root.FirstChild);
                    skip--;
                }
            }
            int rows = root == null ? 0 : root.ChildNodes.Count;

            if (pageCounterMode == PageCounterMode.Quick)
            {
                if (rows > maximumRows)
                {
                    root.RemoveChild(root.LastChild);
                }
                recordsCount = startRowIndex + rows;
            }
            else if (rows < maximumRows && (rows > 0 || startRowIndex == 0))
            {
                // the page is the last one: no need to count
                recordsCount = startRowIndex + rows;
            }
            else
            {
                recordsCount = QueryCount(sortExpression);
                if (recordsCount < 0)
                {
                    return null;
                }
            }
            return new StringReader(doc.OuterXml);
        }

        /// <summary>
        /// Restricts the query to the rows of the page: LIMIT/OFFSET, or TOP on MSSQL, where
        /// the rows before the page (skip) have to be dropped from the answer.
        /// </summary>
        private string LimitQuery(string sql, int limit, int offset, out int skip)
        {
            skip = 0;
            if (String.IsNullOrEmpty(sql))
            {
                return sql;
            }

            string top = converter.SelectTOP(offset + limit);
            if (!String.IsNullOrEmpty(top))
            {
                skip = offset;
                Regex select = new Regex(@"^\s*select\b", RegexOptions.IgnoreCase);
                return select.Replace(sql, "$0" + top, 1);
            }
            return sql.TrimEnd() + String.Format(" LIMIT {0} OFFSET {1}", limit, offset);
        }
    }
}

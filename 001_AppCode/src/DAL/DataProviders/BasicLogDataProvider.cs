using System;
using System.Text.RegularExpressions;

using TrafInsp;

namespace GalleTia.Portal.DAL.DataProviders
{
    /// <summary>
    /// Paged provider of a log table for a period:
    /// select {fields} from {table} {index} {advbody} where {logwhere} order by {sort}
    /// </summary>
    public abstract class BasicLogDataProvider : PagedDataProvider
    {
        /// <summary>
        /// Kind of the report: the client's own one, or the administrator's one (normal or detailed)
        /// </summary>
        public enum ReportType
        {
            User,
            AdminNormal,
            AdminDetail
        }

        private string tableName;

        /// <summary>
        /// Index of the local log database to select by (indexed by), or empty
        /// </summary>
        protected string index;

        protected ReportType reportType = ReportType.AdminNormal;

        /// <param name="tableName">Log table of the report</param>
        protected BasicLogDataProvider(string tableName, DateTime startDate, DateTime endDate, APIDBType dbType)
            : base(PageCounterMode.Numeric, startDate, endDate, dbType)
        {
            this.tableName = tableName;
        }

        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
        {
            bool mainQuery = sender == this;
            string sql = String.Format("select {0} from {1} {2} {3} where {4}",
                mainQuery ? BuildFields() : strSQLSecondary,
                tableName,
                BuildLogIndex(),
                BuildAdvBody(),
                BuildLogWhere());
            if (mainQuery)
            {
                sql += " " + BuildOrder(sortExpression);
            }
            return sql;
        }

        /// <summary>
        /// Select list of the report
        /// </summary>
        protected virtual string BuildFields()
        {
            return "*";
        }

        /// <summary>
        /// Joins that follow the log table
        /// </summary>
        protected virtual string BuildAdvBody()
        {
            return String.Empty;
        }

        /// <summary>
        /// Condition of the report: the server (external database) and the period
        /// </summary>
        public virtual string BuildLogWhere()
        {
            return String.Format("{0} and {1}.Time >= '{2}' and {1}.Time < '{3}'",
                converter.WhereServerID(tableName),
                tableName,
                converter.DateTimeToSqlString(startDate),
                converter.DateTimeToSqlString(endDate));
        }

        /// <summary>
        /// ORDER BY of the report; the default order is by time
        /// </summary>
        protected virtual string BuildOrder(string sortExpression)
        {
            string order = SanitizeSortExpression(sortExpression);
            if (String.IsNullOrEmpty(order))
            {
                order = converter.DefaultOrder();
            }
            if (String.IsNullOrEmpty(order))
            {
                return String.Empty;
            }
            return "order by " + converter.GetOrderFields(order);
        }

        /// <summary>
        /// The index is named only to the local log database
        /// </summary>
        private string BuildLogIndex()
        {
            if (!String.IsNullOrEmpty(index) && !converter.IsExternalDB)
            {
                return "indexed by " + index;
            }
            return String.Empty;
        }

        /// <summary>
        /// Keeps of a sort expression only column names, commas and ASC/DESC
        /// </summary>
        protected static string SanitizeSortExpression(string sortExpression)
        {
            if (String.IsNullOrEmpty(sortExpression))
            {
                return sortExpression;
            }
            return Regex.Replace(sortExpression, @"[^\w\s,\.""\[\]`]", String.Empty).Trim();
        }
    }
}

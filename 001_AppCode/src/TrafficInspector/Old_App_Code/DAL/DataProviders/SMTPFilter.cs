/*
 * Reads the SMTP filter log entries for one message ID within a time range. GetData first builds
 * the complete SELECT into _query, then calls the base GetData, which obtains its SQL through
 * GetSQL, and that override returns the stored text. Because of this, _query must be set before
 * the base fetch, and the paging arguments passed to the base have no effect. The record count and
 * the base messages are then copied into an OutputParams result.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GalleTia.Portal.DAL.RecordsConverter;
using GalleTia.Portal.DAL.Converters;

using System.Data;

using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common;


namespace GalleTia.Portal.DAL.DataProviders
{
    public class SMTPFilter : BaseDataProvider
    {
        /// <summary>
        /// Same object as the base converter, used for dialect-specific brackets, date literals and
        /// the server-ID condition.
        /// </summary>
        SqlSyntaxConverter _converter;
        private int _itemsCount;

        #region Query

        private string _query = string.Empty;
        #endregion

        public int ItemsCount()
        {
            return _itemsCount;
        }

        #region Messages
        private ReportMessages _messages;

        public ReportMessages Messages
        {
            get { return _messages; }
            set { _messages = value; }
        }
        #endregion

        #region Constructor
        public SMTPFilter(DateTime startDate, DateTime endDate)
            : base(startDate, endDate, TrafInsp.APIDBType.SMTP)
        {
            this._converter = this.converter;
        }
        #endregion

        /// <summary>
        /// Ignores the sort and paging arguments; ordering comes from the filter parameters already
        /// built into _query.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
        {
            return this._query;
        }
        #region GetData

        public OutputParams GetData(SMTPTraceFilterParams filterParams)
        {
            this._query = BuildSelectClause(filterParams);
            // The null sort and zero paging values are placeholders, because GetSQL ignores them.
            DataSet ds = base.GetData(null, 0, 0);
            _itemsCount = this.recordsCount;
            OutputParams p = new OutputParams();
            p.Messages = this.messages;

            // Counts of 0 and -1 both report no data; only a positive count attaches the DataSet
            // and the item count.
            if (recordsCount != 0 && recordsCount != -1)
            {
                p.IsDataAvailable = true;
                p.Dataset = ds;
                p.ItemsCount = recordsCount;
            }
            else
            {
                p.IsDataAvailable = false;
            }
            return p;
        }
        #endregion

        private string BuildSelectClause(SMTPTraceFilterParams filterParams)
        {
            string query = 
                "select time as \"Time\", " +
                "clientip as \"ClientIP\", " +
                "messsize as \"MessSize\", " +
                "mailfrom as \"MailFrom\", " +
                "rcptto as \"RcptTo\", " +
                "subject as \"Subject\", " +
                "state as \"State\", " +
                _converter.GetOpeningBracket() + "rule" +
                _converter.GetClosingBracket() +
                " as \"Rule\", " +
                "reason as \"Reason\", " +
                "reasoninfo as \"ReasonInfo\", " +
                "messid " + _converter.GetFieldAliasInQuotes("MessId") +
                " from SMTPFltLog " +
                this.BuildWhereClause(filterParams) +
                this.BuildOrderByClause(filterParams);
            return query;
        }

        private string BuildWhereClause(SMTPTraceFilterParams filterParams)
        {
            // The time range is half-open: StartDate is included and EndDate is excluded. The
            // server-ID condition from the converter comes first.
            string whereClause = 
                " where " + _converter.WhereServerID() + 
                " and Time >= '" + _converter.DateTimeToSqlString(filterParams.StartDate) +
                "' and Time < '" + _converter.DateTimeToSqlString(filterParams.EndDate) +
                "' and MessId='" + EscapeSqlString(filterParams.MessID) + "' ";
            return whereClause;
        }

        private string BuildOrderByClause(SMTPTraceFilterParams filterParams)
        {
            string orderBy = " order by " + SanitizeSortExpression(filterParams.SortParams.SortExpression);
            return orderBy;
        }

        /// <summary>
        /// Doubles single quotes so that MessID stays inside its literal: O'Neil becomes O''Neil.
        /// Null comes back as null, which concatenates as an empty string and gives MessId=''.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Removes every character except word characters, whitespace, commas, dots, double quotes,
        /// square brackets and backticks: "Time DESC;--" becomes "Time DESC". Null or empty input
        /// is returned unchanged.
        /// </summary>
        private static string SanitizeSortExpression(string sortExpression)
        {
            if (string.IsNullOrEmpty(sortExpression))
                return sortExpression;
            return Regex.Replace(sortExpression, @"[^\w\s,\.""\[\]`]", string.Empty);
        }
    }
}

/*
 * Builds a SQL query over SMTPTraceLog filtered by server, time range and message ID, runs it
 * through the base provider and wraps the result in OutputParams. GetData stores the query in
 * _query, which the GetSQL override hands back when the base class asks for SQL, so the query has
 * to be built before the base GetData runs. Sorting is accepted only for whitelisted column names,
 * and the method falls back to ordering by time. Dialect details such as identifier brackets,
 * alias quoting and date literals come from the SqlSyntaxConverter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using TrafInsp;
using Oracle.DataAccess.Client;


using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.DAL.Common;
namespace GalleTia.Portal.DAL.DataProviders
{
    public class SMTPTrace : BaseDataProvider
    {
        /// <summary>
        /// Ignores the sort and paging arguments and returns the query last prepared by
        /// GetData(traceParams).
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows,
                                       BaseDataProvider sender)
        {
            return _query;
        }

        private SqlSyntaxConverter _converter;
        private int _itemsCount;
        /// <summary>
        /// Holds recordsCount from the most recent GetData call; it is 0 before the first call.
        /// </summary>
        public int ItemsCount()
        {
         return _itemsCount;
        }
        private string _query = string.Empty;

        #region Constructors
        public SMTPTrace(DateTime startDate, DateTime endDate)
            : base(startDate, endDate, APIDBType.APIDBTypeSMTPTraceLog)
        {
            _converter = converter;
        }
        #endregion
         
        public  OutputParams GetData(SMTPTraceFilterParams traceParams)
        {
             // Must come before the base GetData call, because that call reads _query back through
             // GetSQL.
             _query = BuildSelectClause(traceParams);
             DataSet ds = GetData(null,0,0);
             _itemsCount = recordsCount;
             OutputParams outputParams = new OutputParams();
             outputParams.Messages = messages;
             // Both 0 and -1 count as no data; Dataset and ItemsCount then keep their defaults,
             // while messages are passed on in every case.
             if (recordsCount != 0 && recordsCount != -1 )
             {
                 outputParams.IsDataAvailable = true;
                 outputParams.Dataset = ds;
                 outputParams.ItemsCount = recordsCount;
             }
             else
             {
                 outputParams.IsDataAvailable = false;
             }
             return outputParams;
        }

        private string BuildSelectClause(SMTPTraceFilterParams traceParams)
        {
            // The rule column is wrapped in the converter's identifier brackets, and the messid
            // alias is quoted by the converter; the other aliases use double quotes directly.
            string query = "select time as \"Time\", clientip as \"ClientIP\", smtprecv as \"SMTPRecv\", smtpsend as \"SMTPSend\", rx as \"Rx\", tx as \"Tx\", " +
                _converter.GetOpeningBracket() +  "rule" + _converter.GetClosingBracket() +
                " as \"Rule\", action as \"Action\", weigh as \"Weigh\", tag as \"Tag\", messid " +
                        _converter.GetFieldAliasInQuotes("MessId") +
                            " from SMTPTraceLog " + BuildWhereClause(traceParams) + BuildOrderByClause(traceParams);
                
            return query;
        }
     
        private string BuildWhereClause(SMTPTraceFilterParams traceParams)
        {
            // The start time is inclusive and the end time exclusive. A null MessID becomes '',
            // and single quotes are doubled, so O'Brien becomes O''Brien.
            string whereClause =  
                                      " where " + _converter.WhereServerID() +
                                      " and Time >= '" + _converter.DateTimeToSqlString(traceParams.StartDate) + "' and Time < '" +
                                      _converter.DateTimeToSqlString(traceParams.EndDate) + "' and MessId='"+ (traceParams.MessID ?? string.Empty).Replace("'", "''") +"' ";
     
            return whereClause;
        }

      
        /// <summary>
        /// Whitelist of column names allowed in ORDER BY.
        /// </summary>
        private static readonly string[] SortableColumns =
            { "Time", "ClientIP", "SMTPRecv", "SMTPSend", "Rx", "Tx", "Rule", "Action", "Weigh", "Tag", "MessId" };

        private string BuildOrderByClause(SMTPTraceFilterParams traceParams)
        {
            string sortExpression = traceParams.SortParams.SortExpression ?? string.Empty;
            List<string> items = new List<string>();
            // Each comma-separated part is kept only if it is a listed column optionally followed
            // by ASC or DESC. For example, "Time DESC, foo, Rx asc x" gives " order by Time DESC".
            foreach (string part in sortExpression.Split(','))
            {
                string[] tokens = part.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2 || !IsSortableColumn(tokens[0]))
                    continue;
                if (tokens.Length == 2 && !tokens[1].Equals("ASC", StringComparison.OrdinalIgnoreCase)
                    && !tokens[1].Equals("DESC", StringComparison.OrdinalIgnoreCase))
                    continue;
                items.Add(string.Join(" ", tokens));
            }
            if (items.Count == 0)
                items.Add("time");
            string orderBy = " order by " + string.Join(", ", items.ToArray());
            return orderBy;
        }

        private static bool IsSortableColumn(string token)
        {
            foreach (string column in SortableColumns)
            {
                // Accepts a column name bare, in double quotes, in square brackets or in
                // backticks, ignoring case.
                if (token.Equals(column, StringComparison.OrdinalIgnoreCase)
                    || token.Equals("\"" + column + "\"", StringComparison.OrdinalIgnoreCase)
                    || token.Equals("[" + column + "]", StringComparison.OrdinalIgnoreCase)
                    || token.Equals("`" + column + "`", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

     }
}

/*
 * Builds SQL that reports traffic per time interval for clients, groups and external counters,
 * then reads the result into a DataSet. GetData(OnTimeParams) copies the report settings into
 * fields. GetSQL walks typesList, picks a builder from each item's Text code, joins the pieces
 * with union and adds an order by. Client and group builders take traffic as the difference
 * between counter readings at the start and end of each interval and session, and counter builders
 * do the same per LastReset; GetInterval supplies the interval key. GetData then folds the rows of
 * flagged items into one summed row per interval.
 */
using System;
using System.IO;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections;
using TrafInsp;

using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Lexems;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.Parameters.Traffic;
using GalleTia.Portal.Common.Traffic;

using TIDataObjects;

namespace GalleTia.Portal.DAL.DataProviders.Traffic
{
    public sealed class OnTimeData : BaseTrafData
    {
        /// <summary>
        /// Selects hourly or daily grouping and is set by GetData(OnTimeParams). GetInterval reads
        /// it, so it must be set before any SQL is built.
        /// </summary>
        GroupingType _grouping;
        
        public OnTimeData(DateTime startDate, DateTime endDate)
            : base(startDate, endDate)
        { }

        /// <summary>
        /// Returns only the from part of a derived table: one group per DateParts, GUID,
        /// StartSession and Tariff over UserBillLog rows that have a session and fall in the
        /// half-open range dateStart to dateEnd. Unless noGuidFilter is set, rows must also belong
        /// to userList. The caller writes the select list, which may use only those grouped columns
        /// or aggregates such as Min(Time) and Max(Time).
        /// </summary>
        private string GetClientScriptByInterval(string userList)
        {
            // The tariff test is appended to the inner join condition, so bill rows pair only with
            // counter rows of that tariff. A null tariffGUID leaves every tariff in; for example,
            // {T} appends and UserCounterLog.Tariff='{T}'.
            string tariff = tariffGUID == null ? "" : "and UserCounterLog.Tariff='" + tariffGUID + "'";

            return @"                                           from
                                                                 (
                                                                     Select " + GetInterval("UserBillLog") + @" as DateParts, UserBillLog.Time, UserBillLog.GUID, UserBillLog.StartSession, UserBillLog.RowID, Tariff  
                                                                     from UserBillLog inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef " + tariff + @"
                                                                     where " + converter.WhereServerID("UserBillLog") + @" and UserBillLog.Time>='" + converter.DateTimeToSqlString(dateStart) + @"' and UserBillLog.Time<'" + converter.DateTimeToSqlString(dateEnd) + @"' and (StartSession is not null)
						                                                                                 " + (this.noGuidFilter ? "" : "and UserBillLog.GUID in (" + userList + ")") + @"
                                                                 ) as TableDatePart
                                                           group by DateParts, GUID, StartSession, Tariff";
        }

        /* ТРАФИК */
        private string GetClientScript(string userList, string query)
        {
            // Appends the interval column, the summed traffic columns and the from clause to
            // query, which already holds "Select " and possibly a GUID column. The filtered row
            // set is built once and spliced into both the start (Min) and stop (Max) subqueries,
            // so both work on the same rows.
            string ScriptByInterval = GetClientScriptByInterval(userList);

            // D1 finds a baseline reading for each GUID, interval, session and tariff. Normally
            // this is the highest RowID among earlier bill rows of the same session, used when any
            // of them has a counter row of that tariff; otherwise it is the interval's first row.
            // D2 takes the reading at the interval's last row. T2 subtracts D1 from D2 for each
            // counter, and the outer level sums by the caller's group by. For example, 1000
            // RxBytes before the interval and 1500 at its last row give 500.
            query += @"T2.DateParts as ""Interval"", SUM(RxBytes) as ""RxBytes"", SUM(TxBytes) as ""TxBytes"", 
                  SUM(CacheBytes) as ""CacheBytes"", SUM(RxMailBytes) as ""RxMailBytes"", SUM(TxMailBytes) as ""TxMailBytes"", 
                  SUM(BillTraffic) as ""BillTraffic"", SUM(MoneyTraffic) as ""MoneyTraffic"", SUM(MoneyTime) as ""MoneyTime"" 
            from 
                  (
                        Select 
                             D1.GUID, D1.DateParts, SUM(D2.RxBytes - D1.RxBytes)as RxBytes, 
                             SUM(D2.TxBytes - D1.TxBytes) as TxBytes, SUM(D2.CacheBytes - D1.CacheBytes) as CacheBytes, 
                             SUM(D2.RxMailBytes - D1.RxMailBytes) as RxMailBytes, 
                             SUM(D2.TxMailBytes - D1.TxMailBytes) as TxMailBytes, 
                             SUM(D2.BillTraffic - D1.BillTraffic) as BillTraffic" +
        "/*, \r\n                             SUM(D2.MoneyTraffic - D1.MoneyTraffic) as MoneyTraffic,\r\n                             SUM(D2.MoneyTime - D1.MoneyTime) as MoneyTime,*/" +
        GetScriptPatch1() + ",\r\n                             D1.StartSession, D1.Tariff \r\n                        from \r\n                             (\r\n" +
        "                                   Select \r\n                                         Start.GUID, Start.DateParts, \r\n                                         Start.StartSession, \r\n         " +
        "                                Start.MinRowID as MinRowID, UserCounterLog.RxBytes as RxBytes, \r\n                                         UserCounterLog.TxBytes as TxBytes, UserCounterLog.CacheBytes as CacheBytes, \r\n                                         UserCounterLog.RxMailBytes as RxMailBytes, UserCounterLog.TxMailBytes as TxMailBytes, \r\n                                         " +
        "/*UserCounterLog.BillTraffic as BillTraffic, UserCounterLog.MoneyTraffic as MoneyTraffic, \r\n                                         UserBillLog.MoneyTime as MoneyTime,*/ Start.Tariff" +
        GetScriptPatch2() + "\r\n                                   from \r\n                                         (\r\n                                              " +
        " Select \r\n                                                  case when Max(UserCounterLog.RowID) is not null then Max(UserBillLog.RowID) else MinRowID end as MinRowID, UBL1.GUID, \r\n                                                  UBL1.DateParts, UBL1.StartSession, UBL1.Tariff\r\n                                               from \r\n                                                  (\r\n                                                      Select \r\n                                                         DateParts, Min(UserBillLog.RowID) as MinRowID, StartTable.GUID, StartTable.MinTime, StartTable.StartSession, StartTable.Tariff \r\n                                                      from UserBillLog \r\n                                                      inner join \r\n                                              " +
        "        ( \r\n                                                         Select DateParts, GUID, Min(Time) as MinTime, Min(RowID) as MinRowID, StartSession, Tariff" +
        ScriptByInterval +
        @"
                                                      ) as StartTable on UserBillLog.Time=StartTable.MinTime and UserBillLog.GUID=StartTable.GUID and UserBillLog.StartSession=StartTable.StartSession 
                                                      group by DateParts, StartTable.GUID, StartTable.MinTime, StartTable.StartSession, StartTable.Tariff 
                                                  ) as UBL1
                                               left join UserBillLog on UserBillLog.Time<UBL1.MinTime and UserBillLog.GUID=UBL1.GUID and UserBillLog.StartSession=UBL1.StartSession 
                                               left join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and UBL1.Tariff=UserCounterLog.Tariff
                                               group by UBL1.GUID, DateParts, UBL1.StartSession, UBL1.Tariff, UBL1.MinRowID
                                         )  as Start
                                         inner join UserBillLog on Start.MinRowID=UserBillLog.RowID
                                   " +
        "      inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and Start.Tariff=UserCounterLog.Tariff" +
        GetScriptPatch3() + "\r\n                             ) as D1 \r\n                             inner join \r\n          " +
        "                   (\r\n                                   Select \r\n                                         IntervalTable.DateParts, IntervalTable.GUID, UserBillLog.LogRef,\r\n                                         IntervalTable.StartSession as StartSession, \r\n                                         IntervalTable.MaxRowID as MaxRowID, UserCounterLog.RxBytes as RxBytes, \r\n                                         UserCounterLog.TxBytes as TxBytes, UserCounterLog.CacheBytes as CacheBytes, \r\n                                         UserCounterLog.RxMailBytes as RxMailBytes, UserCounterLog.TxMailBytes as TxMailBytes, \r\n                                         /*UserCounterLog.BillTraffic as BillTraffic, UserCounterLog.MoneyTraffic as MoneyTraffic, \r\n                                         UserBillLog.MoneyTime as MoneyTime,*/ IntervalTable.Tariff" +
        GetScriptPatch2() + "\r\n                                   from \r\n                                         (\r\n                                            Select \r\n                                               DateParts, Max(UserBillLog.RowID) as MaxRowID, StopTable.GUID, StopTable.StartSession, StopTable.Tariff \r\n                                            from UserBillLog \r\n                                            inner join \r\n                                            ( \r\n                                                Select DateParts, GUID, Max(Time) as MaxTime, Tariff, StartSession " +
        ScriptByInterval +
        @"
                                            ) as StopTable on UserBillLog.Time=StopTable.MaxTime and UserBillLog.GUID=StopTable.GUID  and UserBillLog.StartSession=StopTable.StartSession
                                            inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef
                                            group by DateParts, StopTable.GUID, StopTable.Tariff, StopTable.StartSession 
                                         ) as IntervalTable
                                         inner join UserBillLog on IntervalTable.MaxRowID=UserBillLog.RowID
                                         " +
        "inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and IntervalTable.Tariff=UserCounterLog.Tariff" +
        GetScriptPatch3() + "\r\n                             ) as D2 on D2.StartSession=D1.StartSession and D2.GUID=D1.GUID and D1.DateParts=D2.DateParts and D1.Tariff=D2.Tariff\r\n                        group by D1.GUID, D1.DateParts, D1.StartSession, D1.Tariff \r\n                  ) T2\r\n" +
        "            group by ";

            // The text ends in "group by " with no columns, so the caller must append them.
            // BillTraffic and the money columns are commented out of the visible D1 and D2 lists,
            // so the sums over them depend on the text added by GetScriptPatch1, 2 and 3.
            return query;
        }

        /// <summary>
        /// Builds a complete per-interval traffic query. For Client, userList is already a quoted
        /// GUID list and is used as is, with results grouped per client. For Group and
        /// SelectedGroup, unless noGuidFilter is set, the list names owner groups and becomes a
        /// subquery of their non-group members. Group outputs the list literal as GUID and groups
        /// only by interval, so it yields one total per interval.
        /// </summary>
        private string GetClientsQuery(string userList, ScriptTypeFor typeScript)
        {
            string query = "Select ";
            if (typeScript == ScriptTypeFor.Client || typeScript == ScriptTypeFor.SelectedGroup)
            {
                // A row per member GUID, converted to a string by the converter, which matches the
                // T2.GUID group by appended at the end.
                query += converter.SQLGuidToString("T2", "GUID") + ", ";
            }

            if (typeScript != ScriptTypeFor.Client)
            {
                if (!noGuidFilter)
                {
                    if (typeScript == ScriptTypeFor.Group)
                    {
                        // The label is taken before the rewrite below, so the output keeps the
                        // original list text even when the filter is switched.
                        query += userList + " as \"GUID\", ";
                        // This one literal is rewritten to '' so that the owner-group filter below
                        // takes its empty-entry branch alone.
                        if (userList == "'{00000000-0000-0000-0000-000000000000}'")
                        {
                            userList = "''";
                        }
                    }
                    string where = null;
                    string strWhere = null;

                    // A '' entry adds the condition converter.IsNull builds for OwnerGroup. A list
                    // that is only '' uses that condition alone. Otherwise the first four
                    // characters are cut off, which expects the list to start with '', followed by
                    // the real entries; for example, '', '{A}' gives (OwnerGroup in ('{A}') or
                    // <IsNull condition>).
                    int indexOfVoid = userList.LastIndexOf("''");
                    if (indexOfVoid >= 0)
                    {
                        where = converter.IsNull("OwnerGroup");

                        bool nullOnly = userList == "''";

                        if (!nullOnly)
                        {
                            strWhere = " or " + where;
                            userList = userList.Substring(4);
                            strWhere = "(OwnerGroup in (" + userList + ")" + strWhere + ")";
                        }
                        else
                        {
                            strWhere = where;
                        }
                    }
                    else
                    {
                        strWhere = "OwnerGroup in (" + userList + ")";
                    }
                    // The list becomes a subquery limited to this server and to IsGroup=0 rows, so
                    // group rows are left out and only non-group members reach the GUID filter.
                    userList = "Select GUID from UsersAndGroups where " + converter.WhereServerID() + " and " + strWhere + " and IsGroup=0/* and IsAccGroup=0*/";
                }
            }

            // GetClientScript leaves the query ending in group by, so the grouping columns must
            // follow at once and match the columns selected before it.
            query = GetClientScript(userList, query);

            if (typeScript == ScriptTypeFor.Client || typeScript == ScriptTypeFor.SelectedGroup)
            {
                query += "T2.GUID, ";
            }
            query += "T2.DateParts";

            return query;
        }

        /// <summary>
        /// Controls the shape of GetClientsQuery. Client groups by member GUID from a direct list,
        /// Group returns one labelled row per interval, and SelectedGroup groups by member GUID so
        /// an outer query can sum the rows.
        /// </summary>
        private enum ScriptTypeFor
        {
            Client,
            Group,
            SelectedGroup
        }

        /// <summary>
        /// Quotes one group GUID for the IN lists built from it; for example, {G} becomes '{G}'.
        /// </summary>
        private string GetGroupsQuery(string groupGuid)
        {
            return GetClientsQuery("'" + groupGuid + "'", ScriptTypeFor.Group);
        }

        /// <summary>
        /// Wraps the SelectedGroup client query in an outer select that sums every column per
        /// Interval and labels each row with the item's VirtCntGuid attribute. All members of the
        /// selected groups therefore fold into one row per interval. Identifiers are quoted with
        /// the converter's brackets.
        /// </summary>
        private string GetSelectedGroupsQuery(ListItem selectedItem)
        {
            string guid = selectedItem.Attributes["VirtCntGuid"];
            string query = @"
                 Select 
                    " + converter.SQLGuidValueToString(guid) + String.Format(" as \"GUID\", {0}Interval{1} as \"Interval\", SUM({0}RxBytes{1}) as \"RxBytes\", SUM({0}TxBytes{1}) as \"TxBytes\", SUM({0}CacheBytes{1}) as \"CacheBytes\", \r\n" +
                   "                   SUM({0}RxMailBytes{1}) as \"RxMailBytes\", SUM({0}TxMailBytes{1}) as \"TxMailBytes\", SUM({0}BillTraffic{1}) as \"BillTraffic\", SUM({0}MoneyTraffic{1}) as \"MoneyTraffic\", SUM({0}MoneyTime{1}) as \"MoneyTime\" ", converter.GetOpeningBracket(), converter.GetClosingBracket()) +
                   @" 
                 from 
                    (
                        ";
            // For two fixed VirtCntGuid values, a current user whose permission level equals the
            // enum's default value gets no GUID filter on this inner query.
            if (guid == "{04148472-37F5-4B8C-AE21-DC56C255D862}" || guid == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}")
            {
                if (TIIdentity.Current.PermLevel == default(TrafInsp.APIPermLevel))
                {
                    this.noGuidFilter = true;
                }
            }
            // The inner query must be built while noGuidFilter holds this value, because
            // GetClientScriptByInterval reads the flag at build time.
            query += GetClientsQuery(selectedItem.Value, ScriptTypeFor.SelectedGroup);
            query += @"
                    ) as L2 
                    group by " + String.Format("{0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());
            // Resetting the flag here keeps it from carrying into queries built for later items in
            // typesList.
            this.noGuidFilter = false;
            return query;
        }

        /// <summary>
        /// Returns a complete select over ExtCounterLog rows of this server in the half-open date
        /// range for the listed counter GUIDs, each tagged with an interval key. GetInterval is
        /// called without a table prefix here.
        /// </summary>
        private string GetCountersScriptByInterval(string userList)
        {
            return @"
					                  Select 
						                   GUID, LastReset, Time, " + GetInterval() + @" as DateParts, RowID, RxBytes, TxBytes 
					                  from ExtCounterLog  
					                  where " + converter.WhereServerID() + @" and Time>='" + converter.DateTimeToSqlString(dateStart) + @"' and Time<'" + converter.DateTimeToSqlString(dateEnd) + @"' 
                            and GUID in (" + userList + ")";
        }

        /* СЧЕТЧИКИ */
        private string GetCountersQuery(string userList)
        {
            // In C#, appending a string to a null string yields that string, so the first +=
            // works.
            string query = null;

            // The same filtered set feeds both T1's start readings and T2's maximum readings.
            string ScriptByInterval = GetCountersScriptByInterval(userList);

            // For each GUID, LastReset and interval, T1 takes the baseline: the highest RowID
            // among rows before the interval's first row with the same GUID and LastReset, or that
            // first row when there is none (Coalesce). T2 takes the maximum RxBytes and TxBytes in
            // the interval. The differences are summed per GUID and interval, so readings split by
            // resets add up. LastReset is compared null-safely, and columns counters lack return 0
            // so the column list matches the client queries under union. For example, a max of 900
            // and a baseline of 400 give 500.
            query += @"
              Select 
                 " + converter.SQLGuidToString("T1", "GUID") + @", T1.DateParts as ""Interval"", SUM(MaxRxBytes - MinRxBytes) as ""RxBytes"", 
                 SUM(MaxTxBytes - MinTxBytes) as ""TxBytes"", 0 as ""CacheBytes"", 0 as ""RxMailBytes"", 0 as ""TxMailBytes"", 0 as ""BillTraffic"", 0 as ""MoneyTraffic"", 0 as ""MoneyTime"" 
              from 
              (
                 Select 
                    /*GUID, LastReset, DateParts, Min(RxBytes) as MinRxBytes, Min(TxBytes) as MinTxBytes*/ 
                    GUID, LastReset, DateParts, RxBytes as MinRxBytes, TxBytes as MinTxBytes 
                 from 
                 (
                     Select 
                           Start.GUID, Start.DateParts, Start.LastReset, 
                           Start.MinRowID as MinRowID, ExtCounterLog.RxBytes as RxBytes, 
                           ExtCounterLog.TxBytes as TxBytes
                     from 
                     (
						                       Select 
                              Coalesce(Max(ExtCounterLog.RowID), MinRowID) as MinRowID, ECL1.GUID, ECL1.DateParts, ECL1.LastReset
						                       from 
							                     (
                              Select DateParts, Min(ECL1.RowID) as MinRowID, MinTime, ECL1.GUID, ECL1.LastReset 
                                                                  from ExtCounterLog as ECL1 
                              inner join 
                              ( 
                                Select DateParts, Min(Time) as MinTime, GUID, LastReset 
                                from 
								                                (" + ScriptByInterval + @") as TableDatePart
						                        group by DateParts, GUID, LastReset
                              ) as StartTable on ECL1.time=StartTable.MinTime and ECL1.GUID=StartTable.GUID and (ECL1.LastReset=StartTable.LastReset or (ECL1.LastReset is null and StartTable.LastReset is null)) 
                              group by DateParts, ECL1.GUID, MinTime, ECL1.LastReset 
							                     ) as ECL1
							                     left join ExtCounterLog on ExtCounterLog.Time<ECL1.MinTime and ExtCounterLog.GUID=ECL1.GUID and (ExtCounterLog.LastReset=ECL1.LastReset or (ExtCounterLog.LastReset is null and ECL1.LastReset is null)) 
							                     group by ECL1.GUID, DateParts, ECL1.LastReset, ECL1.MinRowID
						                 )  as Start
						                 inner join ExtCounterLog on Start.MinRowID=ExtCounterLog.RowID
                 ) as D0 
                 /*group by GUID, LastReset, DateParts*/
              ) as T1 inner join (
                 Select 
                    GUID, LastReset, DateParts, Max(RxBytes) as MaxRxBytes, Max(TxBytes) as MaxTxBytes 
                 from (" + ScriptByInterval + @") as D1 
                 group by GUID, LastReset, DateParts
              ) as T2 on T2.GUID=T1.GUID and (T2.LastReset=T1.LastReset or (T2.LastReset is null and T1.LastReset is null)) and T2.DateParts=T1.DateParts 
              group by T1.GUID/*, T1.LastReset*/, T1.DateParts";

            return query;
        }

        /// <summary>
        /// Uses the same outer wrapping as GetSelectedGroupsQuery, but around GetCountersQuery for
        /// the item's Value, giving one summed row per Interval under the item's VirtCntGuid.
        /// </summary>
        private string GetAllCountersQuery(ListItem counter)
        {
            string guid = counter.Attributes["VirtCntGuid"];
            string query = @"
                Select 
                   " + converter.SQLGuidValueToString(guid) + String.Format(" as \"GUID\", {0}Interval{1} as \"Interval\", SUM({0}RxBytes{1}) as \"RxBytes\", SUM({0}TxBytes{1}) as \"TxBytes\", SUM({0}CacheBytes{1}) as \"CacheBytes\", \r\n" +
                   "                   SUM({0}RxMailBytes{1}) as \"RxMailBytes\", SUM({0}TxMailBytes{1}) as \"TxMailBytes\", SUM({0}BillTraffic{1}) as \"BillTraffic\", SUM({0}MoneyTraffic{1}) as \"MoneyTraffic\", SUM({0}MoneyTime{1}) as \"MoneyTime\" ", converter.GetOpeningBracket(), converter.GetClosingBracket()) +
                   @"
                from 
                  (" + GetCountersQuery(counter.Value) + @"
                  ) as L3 
                  group by " + String.Format("{0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());
            return query;
        }

        /// <summary>
        /// Builds the report SQL from typesList by each item's Text code: 0 clients, 1 a group, 2
        /// counters, 3 and 5 selected groups, 7 to 9 counter totals. Codes 4 and 6 add no SQL but
        /// set flags that make GetData fold those GUIDs' rows afterwards. The pieces are appended
        /// to this.query, which is returned unchanged when typesList is null.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
        {
            if (typesList != null)
            {
                string tempQuery = null;
                foreach (ListItem item in this.typesList)
                {
                    if (item.Value != null)
                    {
                        if (item.Text == "0")
                        {
                            tempQuery = GetClientsQuery(item.Value, ScriptTypeFor.Client);
                        }
                        else if (item.Text == "1")
                        {
                            tempQuery = GetGroupsQuery(item.Value);
                        }
                        else if (item.Text == "2")
                        {
                            tempQuery = GetCountersQuery(item.Value);
                        }
                        else if (item.Text == "4" || item.Text == "6")
                        {
                            tempQuery = null;

                            if (item.Text == "4")
                            {
                                this.selectedClients = true;
                            }
                            else
                            {
                                this.selectedGroups = true;
                            }
                        }
                        else if (item.Text == "3" || item.Text == "5")
                        {
                            tempQuery = GetSelectedGroupsQuery(item);
                        }
                        else if (item.Text == "7" || item.Text == "8" || item.Text == "9")
                        {
                            tempQuery = GetAllCountersQuery(item);
                        }

                        if (tempQuery != null)
                        {
                            // The first piece starts the query and later ones are joined with
                            // union. SQL union needs every builder to return the same column list
                            // in the same order, and it also drops duplicate rows.
                            if (string.IsNullOrEmpty(this.query))
                            {
                                this.query = tempQuery;
                            }
                            else
                            {
                                this.query += @"
                                    union 
                                 " + tempQuery;
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(this.query))
                {
                    // A caller's sort expression is used unless baseSort is set. Otherwise the
                    // query is ordered by the bracket-quoted Interval, except for admin reports,
                    // which get no order by.
                    if (!string.IsNullOrEmpty(sortExpression) && !this.baseSort)
                    {
                        this.query += @"
                         order by " + sortExpression;
                    }
                    else
                    {
                        if (!this.adminRep)
                            this.query += String.Format(" order by {0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());
                    }
                }                
            } 
            return this.query;      
        }

        public override DataSet GetData()
        {
            // The XML returned by DoQuery is read into a DataSet. The flags set while building the
            // SQL are cleared before folding, so a later call folds again only if they are set
            // again.
            DataSet result = new DataSet();
            TextReader source = DoQuery(null, 0, 0);
            if (source != null)
            {
                result.ReadXml(source);
                if (result.Tables.Count > 0)
                {
                    if (this.selectedClients)
                    {
                        this.selectedClients = false;
                        // Both folds add rows to the first table, using the GUID lists of the
                        // items whose Text is 4 or 6.
                        this.FillSelectedItem(result.Tables[0], "4");
                    }

                    if (this.selectedGroups)
                    {
                        this.selectedGroups = false;
                        this.FillSelectedItem(result.Tables[0], "6");
                    }
                }
            }

            // When nothing came back, an empty table is added with the TrafTimeCommon column names
            // as string columns, so callers can always read Tables[0].
            if (result.Tables.Count == 0)
            {
                DataTable table = new DataTable();
                for (int i = 0; i < TrafTimeCommon.ColumnNames.Length; i++)
                {
                    table.Columns.Add(new DataColumn(TrafTimeCommon.ColumnNames[i], typeof(string)));
                }

                result.Tables.Add(table);
            }

            return result;
        }

        public OutputParams GetData(OnTimeParams p)
        {
            // GetSQL, GetInterval and GetClientScriptByInterval read these fields, so they must be
            // set before the query runs. Types and SelectedCounters arrive serialized and are
            // turned back into item collections.
            adminRep = p.IsAdminRep;
            baseSort = p.IsBaseSort;
            _grouping = p.grouping;
            typesList = p.DeSerializeListItemCollection(p.Types);
            selectedCounters = p.DeSerializeListItemCollection(p.SelectedCounters);
            tariffGUID = p.tariffGUID;
            return GetOutputParams(this.GetData());
        }

        private string GetInterval()
        {
            return GetInterval(null);
        }

        /// <summary>
        /// Returns a SQL expression that turns Time into an interval key in the server's local
        /// time. The offset is the local UTC difference in whole minutes at call time; for example,
        /// UTC+3 gives 180 and UTC-5 gives -300. Hourly keys combine day of month and hour, daily
        /// keys month and day, so the key carries no year, and hourly keys carry no month.
        /// </summary>
        private string GetInterval(string table)
        {
            string res = null;
            string tableName = String.IsNullOrEmpty(table) ? "" : table + ".";
            int timeZoneDif;
            DateTime t = DateTime.Now;
            TimeSpan span = t.Subtract(t.ToUniversalTime());
            timeZoneDif = (int)Math.Round(span.TotalMinutes);

            if (TIBasicDataObject.IsLogDBType(GetDBType()))
            {
                string expr = "%d%H";
                string expr2 = "%m%d";
                if (this._grouping == GroupingType.Day)
                {
                    expr = expr2;
                }
                // Log databases use strftime. For example, offset 180 gives datetime(Time, '+180
                // minutes') and the hourly key "0514" for 14:00 on day 5. A negative offset is
                // written as '-300 minutes', because the number keeps its own sign and only
                // non-negative values get a "+".
                res = "strftime(\"" + expr + "\", datetime(" + tableName + "Time, '" + (timeZoneDif >= 0 ? "+" : "") + timeZoneDif + " minutes'))";
            }
            else
            {
                string par1 = "dd";
                string par2 = "hh";
                if (this._grouping == GroupingType.Day)
                {
                    par1 = "mm";
                    par2 = "dd";
                }

                // Other databases use DatePart arithmetic. Hourly keys are day*100+hour, so day 5
                // at 14:00 gives 514; daily keys are month*100+day, so March 5 gives 305. The keys
                // are numbers here, unlike the zero-padded text above. Each {0} is replaced by
                // converter.GetDatePartSymb around the part name.
                res = String.Format(@"(DatePart({0}" + par1 + @"{0}, DateAdd({0}mi{0}, " + timeZoneDif + ", " + tableName + @"Time))*100+DatePart({0}" + par2 + @"{0}, DateAdd({0}mi{0}, " + timeZoneDif + ", " + tableName + @"Time)))", converter.GetDatePartSymb()); 
            }

            return res;
        }

        /// <summary>
        /// Adds one summed row per interval for the item whose Text equals counterType. Rows whose
        /// first column is in the item's GUID list are totalled over the six columns at indexes 2
        /// to 7, and each total is written under the item's VirtCntGuid. The member rows stay in
        /// the table beside the new ones.
        /// </summary>
        private void FillSelectedItem(DataTable table, string counterType)
        {
            ListItem item = this.typesList.FindByText(counterType);
            if (item != null)
            {
                string guids = item.Value;
                // When the list holds a '' entry, guids is passed by reference to
                // GetGuidListWithOutVoid, then the same fixed literal GetClientsQuery rewrites for
                // groups is appended. The literal is preceded by ", " unless the list came back
                // empty.
                int indexOfVoid = guids.LastIndexOf("''");

                if (indexOfVoid >= 0)
                {
                    GetGuidListWithOutVoid(ref guids, indexOfVoid);
                    guids = guids + (guids != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'";
                }

                // The list goes into a DataTable filter IN clause, so its quoted, comma-separated
                // form must also be valid filter syntax.
                DataRow[] selRows = table.Select(TrafTimeCommon.ColumnNames[0] + " in(" + guids + ")");
                if (selRows != null && selRows.GetLength(0) > 0)
                {
                    string[] colTrValueStrings = new string[] { TrafTimeCommon.ColumnNames[2],
                                                                TrafTimeCommon.ColumnNames[3],
                                                                TrafTimeCommon.ColumnNames[4],
                                                                TrafTimeCommon.ColumnNames[5],
                                                                TrafTimeCommon.ColumnNames[6],
                                                                TrafTimeCommon.ColumnNames[7]};

                    double[] ddTraffics = new double[] {0, 0, 0, 0, 0, 0};

                    // Collects distinct interval values in order of first appearance; Contains
                    // compares with Equals, so equal strings count once.
                    ArrayList intervals = new ArrayList();

                    foreach (DataRow row in selRows)
                    {
                        if (!(intervals.Contains(row[TrafTimeCommon.ColumnNames[1]])))
                        {
                            intervals.Add(row[TrafTimeCommon.ColumnNames[1]]);
                        }
                    }

                    if (intervals.Count > 0)
                    {
                        // Copying the member rows into a clone keeps the per-interval filtering
                        // below on members only, not on the table the new sum rows are added to.
                        DataTable tableLocal = table.Clone();
                        DataRow tableLocalRow;
                        foreach (DataRow row in selRows)
                        {
                            tableLocalRow = tableLocal.NewRow();
                            foreach (DataColumn col in row.Table.Columns)
                            {
                                tableLocalRow[col.ColumnName] = row[col.ColumnName];
                            }
                            tableLocal.Rows.Add(tableLocalRow);
                        }

                        int i = 0;
                        foreach (string interv in intervals)
                        {
                            // i follows interv's position, so intervals[i] is the same value as
                            // interv.
                            DataRow[] selRowsLocal = tableLocal.Select(TrafTimeCommon.ColumnNames[1] + @"='" + intervals[i] + @"'");
                            foreach (DataRow row in selRowsLocal)
                            {
                                for (int rowI = 0; rowI < colTrValueStrings.Length; rowI++)
                                {
                                    double ddValue = 0;
                                    // The cast needs string values, which ReadXml gives when it
                                    // infers the schema. A value that fails to parse adds 0,
                                    // because TryParse then outputs 0.
                                    double.TryParse((string)row[colTrValueStrings[rowI]], out ddValue);
                                    ddTraffics[rowI] += ddValue;
                                }                           
                            }

                            // The new row gets only the GUID, the interval and the six sums. Each
                            // accumulator is zeroed as it is written, so the next interval starts
                            // from 0; for example, values 100 and 250 in the first summed column
                            // give 350.
                            tableLocalRow = table.NewRow();
                            tableLocalRow[TrafTimeCommon.ColumnNames[0]] = item.Attributes["VirtCntGuid"];
                            tableLocalRow[TrafTimeCommon.ColumnNames[1]] = (string)interv;
                            for (int rowI = 0; rowI < colTrValueStrings.Length; rowI++)
                            {
                                tableLocalRow[colTrValueStrings[rowI]] = ddTraffics[rowI].ToString();
                                ddTraffics[rowI] = 0;
                            }
                            table.Rows.Add(tableLocalRow);
                            i++;
                        }                   
                    }
                }
            }
        }
    }
}

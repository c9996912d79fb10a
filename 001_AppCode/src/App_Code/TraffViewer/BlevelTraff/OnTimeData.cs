/*
 * Builds SQL that totals user, group and counter traffic into hour or day buckets over a date
 * range, runs it, and shapes the result into a DataSet for histograms and sorted tables.
 * GetData(OnTimeParams) copies the request into fields, then GetData runs the query and reads its
 * XML reply into a DataSet. GetSQL walks typesList, picks a query builder for each item's type
 * code and joins the pieces with UNION. Every builder emits the same ten columns (GUID, Interval,
 * byte sums and money sums) so the union lines up, and all of them use GetInterval for the bucket
 * key. Type codes 4 and 6 add no SQL; instead they set flags that make GetData append summed rows
 * after reading.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Web.UI.WebControls;
using System.IO;
using TIDataObjects;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.Parameters.Traffic;
using GalleTia.Portal.Common.Traffic;
using TIPortal;
using TrafInsp;

namespace GalleTia.Portal.DAL.DataProviders.Traffic
{
    /// <summary>
    ///  ласс предоставл€ет интерфейс дл€ извлечени€ данных из таблиц, посв€щенных трафику и его переделкам,
    /// с целью построени€ гистограмм и сортированных таблиц 
    /// </summary>
    public sealed class OnTimeData2 : BaseTrafData
    {
        #region Fields

        /// <summary>
        /// Marker for the void entry in a GUID list, written as an empty quoted SQL literal. A list
        /// equal to it holds only the void entry. FillSelectedItem swaps it for the zero GUID
        /// literal, which is what GetClientsQuery's coalesce yields for rows whose GUID finds no
        /// UsersAndGroups match.
        /// </summary>
        const string sqliteVoidGuid = "''";

        /// <summary>
        /// Bucket size for GetInterval: GroupingType.Day gives month-and-day keys, and any other
        /// value gives day-and-hour keys. GetData(OnTimeParams) sets it before the query is built.
        /// </summary>
        private GroupingType _grouping;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Passes the report range to the base class; the query builders use dateStart as an
        /// inclusive bound and dateEnd as an exclusive one.
        /// </summary>
        public OnTimeData2(DateTime startDate, DateTime endDate):base(startDate, endDate)
        { }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns a WHERE fragment that matches UsersAndGroups rows by owner group. Without the
        /// void marker it is simply "OwnerGroup in (list)". With the marker, the marker is taken
        /// out of the list and an OR adds non-group rows whose owner group is null, because SQL IN
        /// never matches NULL. The caller wraps the result in parentheses so the OR stays inside
        /// its AND.
        /// </summary>
        protected string GetGuidCondition(string userList)
        {
            const string conditionFormat = "UsersAndGroups.OwnerGroup";
            
            string NullName = null;
            string retVal = conditionFormat;

            // True only when the marker is the whole list, so no other GUIDs remain to go into an
            // IN clause.
            bool emptyVoidCond = (userList == sqliteVoidGuid);

            int voidInd = userList.LastIndexOf(sqliteVoidGuid);
            if (voidInd >= 0)
            {
                // ест SQLite одно "зло" - при выполнении пустого запроса "select * from TestTable where TextField in ('')" будет выдан пустой результат, в то врем€ как
                // "select * from TestTable where TextField in (NULL)"
                // будет выдана одна запись, соответствующа€ группе по умолчанию. ѕоэтому, когда в списке GUID'ов есть {00000000-0000-0000-0000-000000000000}
                // используеть св€зку 
                // select * from TestTable where (TextField in (//{другие GUID с VOIDы}//) or (TextField=NULL and IsAccGroup=0))

                NullName = converter.IsNull("UsersAndGroups.OwnerGroup");
                
                if (!emptyVoidCond)
                {
                    // Rewrites userList in place without the marker before it goes into the IN
                    // clause.
                    GetGuidListWithOutVoid(ref userList, voidInd);
                    retVal = "UsersAndGroups.OwnerGroup in (" + userList + ") or (" + NullName + "";
                }
                else
                    retVal = "(" + NullName + "";
                // Both branches leave an open parenthesis, and this line closes it. For example, a
                // userList of exactly "''" gives "(<null test> and UsersAndGroups.IsGroup=0 ...)".
                retVal += " and UsersAndGroups.IsGroup=0 /*and UsersAndGroups.IsAccGroup=0*/)";
            }
            else
            {
                retVal = retVal + " in (" + userList + ")";
            }
            return retVal;
        }

        /// <summary>
        /// Builds per-bucket totals for users. For Client, the filter is on UsersAndGroups.GUID and
        /// rows keep their own GUID. For Group and SelectedGroup, the filter goes through
        /// GetGuidCondition and the inner rows carry OwnerGroup as GUID, so traffic is summed per
        /// owner group. Through Coalesce, tariff settings come from the session snapshot in
        /// UserStopSessLog when it is present, and from TariffDesc otherwise.
        /// </summary>
        private string GetClientsQuery(string userList, ScriptTypeFor typeScript)
        {
            string subquery = null;

            string whereCondition;
            // The Client condition carries its own closing parenthesis for the " and (" passed as
            // argument {9}; the GetGuidCondition result has one appended below.
            if (typeScript == ScriptTypeFor.Client)
                whereCondition = "UsersAndGroups.GUID in (" + userList + "))";
            else
            {
                // With noGuidFilter, both this condition and the " and (" opener are left out, so
                // no owner filter applies and the parentheses still balance.
                if (this.noGuidFilter)
                    whereCondition = "";
                else
                    whereCondition = GetGuidCondition(userList) + ")";
            }


            // The outer select joins back to UsersAndGroups so it can also group by DisplayName.
            // MoneyTraffic sums BillTraffic*Price and MoneyTime sums BillTime*PriceTime. Rows must
            // satisfy Time >= dateStart and Time < dateEnd, so a row at exactly dateEnd is
            // excluded. When tariffGUID is set, its single quotes are doubled inside the literal.
            subquery = string.Format(@"
            Select 
                  {0} as ""GUID"", Time as ""Interval"",  
                  Sum(RxBytes) as ""RxBytes"", Sum(TxBytes) as ""TxBytes"", Sum(CacheBytes) as ""CacheBytes"", Sum(RxMailBytes) as ""RxMailBytes"", Sum(TxMailBytes) as ""TxMailBytes"", 
                  Sum(BillTraffic) as ""BillTraffic"", Sum(BillTraffic*Price) as ""MoneyTraffic"", Sum(BillTime*PriceTime) as ""MoneyTime""
            From
                  (           
                        Select 
                              UsersAndGroups.{1}, {2} as Time, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, 
                              {3}GetBillTime(UserTrafficLog.DayWork, UserTrafficLog.TimeWork, Coalesce(UserStopSessLog.TimeDaily, TariffDesc.TimeDaily), 0) as BillTime, {3}GetBillTraffic(RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, Coalesce(UserStopSessLog.ProxyCacheCorr, TariffDesc.ProxyCacheCorr), 
                              Coalesce(UserStopSessLog.MailCorr, TariffDesc.MailCorr),  Coalesce(UserStopSessLog.TxCorr, TariffDesc.TxCorr), Coalesce(UserStopSessLog.BillType, TariffDesc.BillType), 
                              Coalesce(UserStopSessLog.TrafExclude, TariffDesc.TrafExclude)) as BillTraffic, Coalesce(UserStopSessLog.Price, TariffDesc.Price) as Price, 
                              Coalesce(UserStopSessLog.PriceTime, TariffDesc.PriceTime) as PriceTime
                        from 
                              UsersAndGroups 
                              left join UserTrafficLog on UsersAndGroups.GUID=UserTrafficLog.GUID {4}
                              left join UserStopSessLog on UserTrafficLog.Tariff=UserStopSessLog.Tariff and UserStopSessLog.{5}=UserTrafficLog.GUID and UserStopSessLog.StartSession=UserTrafficLog.StartSession
                              left join TariffDesc on UserTrafficLog.Tariff=TariffDesc.GUID 
                        where {6} and (UserTrafficLog.Time>='{7}') and (UserTrafficLog.Time<'{8}'){9}",
            converter.SQLGuidToString("coalesce(UsersAndGroups.GUID, '{00000000-0000-0000-0000-000000000000}')", false),
            (typeScript != ScriptTypeFor.Client) ? "OwnerGroup as GUID" : "GUID",
            GetInterval("UserTrafficLog"),
            converter.GetObjectOwnerName(),
            tariffGUID == null ? "" : "and UserTrafficLog.Tariff='" + tariffGUID.Replace("'", "''") + "'",
            string.Format("{0}user{1}", converter.GetOpeningBracket(), converter.GetClosingBracket()),
            converter.WhereServerID("UsersAndGroups"),
            converter.DateTimeToSqlString(dateStart),
            converter.DateTimeToSqlString(dateEnd),
            noGuidFilter ? "" : " and (")
             + whereCondition
             + @"
                  ) as ResTable
	          left join UsersAndGroups on UsersAndGroups.GUID=ResTable.GUID
            group by UsersAndGroups.GUID, DisplayName, Time";
            return subquery;
        }

        /// <summary>
        /// Reuses the group path of GetClientsQuery for one group GUID by quoting it into a
        /// one-item list.
        /// </summary>
        private string GetGroupsQuery(string groupGuid)
        {
            return GetClientsQuery("'" + groupGuid + "'", ScriptTypeFor.Group);
        }

        /// <summary>
        /// Wraps the SelectedGroup form of GetClientsQuery in an outer select that sums all its
        /// rows per bucket under the item's VirtCntGuid attribute, so the whole selection shows as
        /// one series. The item's Value is the quoted GUID list passed down.
        /// </summary>
        private string GetSelectedGroupsQuery(ListItem selectedItem)
        {
            string vcGUID = selectedItem.Attributes["VirtCntGuid"];
            string subquery = @"
                 Select 
                    " + converter.SQLGuidValueToString(vcGUID) + string.Format(@" as ""GUID"", {0}Interval{1} as ""Interval"", SUM({0}RxBytes{1}) as ""RxBytes"", SUM({0}TxBytes{1}) as ""TxBytes"", SUM({0}CacheBytes{1}) as ""CacheBytes"", 
                   SUM({0}RxMailBytes{1}) as ""RxMailBytes"", SUM({0}TxMailBytes{1}) as ""TxMailBytes"", SUM({0}BillTraffic{1}) as ""BillTraffic"", SUM({0}MoneyTraffic{1}) as ""MoneyTraffic"", SUM({0}MoneyTime{1}) as ""MoneyTime"" ", converter.GetOpeningBracket(), converter.GetClosingBracket()) + @" 
                 from 
                    (
                        ";
            // For these two VirtCntGuid values, a user whose permission level is GroupAll gets the
            // inner query with no owner-group filter. The flag must be set before GetClientsQuery
            // reads it.
            if (vcGUID == "{04148472-37F5-4B8C-AE21-DC56C255D862}" || vcGUID == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}")
            {
                if (TrafInsp.TIIdentity.Current.PermLevel == APIPermLevel.GroupAll)
                    noGuidFilter = true;
            }

            subquery += this.GetClientsQuery(selectedItem.Value, ScriptTypeFor.SelectedGroup);
            subquery += @"
                    ) as L2 
                    group by " + string.Format("{0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());
            // Cleared right after use so that later items in GetSQL are filtered again.
            noGuidFilter = false;
            return subquery;
        }

        /// <summary>
        /// Produces per-counter Rx and Tx totals per bucket from CounterTrafficLog; the six other
        /// value columns are zero to keep the union column layout. The date range sits in the left
        /// join's ON clause, so a counter with no traffic still gives one row, and its null sums
        /// coalesce to 0.
        /// </summary>
        private string GetCountersQuery(string userList)
        {
            string subquery = null;
            // ServerID is projected into CNT only when the converter reports an external database.
            string extServID = converter.IsExternalDB ? ", ServerID" : "";
            subquery = subquery + @"
		    Select 
		       " + converter.SQLGuidToString("GUID") + @", " + string.Format("{0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket()) + @" as ""Interval"", coalesce(SUM(RxBytes), 0) as ""RxBytes"", coalesce(SUM(TxBytes), 0) as ""TxBytes"", 
		       0 as ""CacheBytes"", 0 as ""RxMailBytes"", 0 as ""TxMailBytes"", 0 as ""BillTraffic"", 0 as ""MoneyTraffic"", 0 as ""MoneyTime"" 
            from (  
                  Select 
                      CNT.GUID, " + GetInterval("CounterTrafficLog") + @" as " + string.Format("{0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket()) + @", 
                      Sum(CounterTrafficLog.RxBytes) as RxBytes, Sum(CounterTrafficLog.TxBytes) as TxBytes
                  from (Select GUID" + extServID + @" from ExtCounterDesc ) as CNT 
                  left join CounterTrafficLog on CNT.GUID=CounterTrafficLog.GUID and CounterTrafficLog.Time>='" + converter.DateTimeToSqlString(dateStart) + @"' and CounterTrafficLog.Time<'" + converter.DateTimeToSqlString(dateEnd) + @"' 
                  where " + converter.WhereServerID("CNT");
            // The inner query groups by raw log Time, and the outer query regroups by GUID and
            // Interval to merge log times that share a bucket. For example, with a zero offset,
            // rows at 14:00 and 14:30 on day 5 both map to 514 on the non-log path and sum into
            // one row.
            subquery = subquery + @" and CNT.GUID in (" + userList + @") 
                  group by CNT.GUID, CounterTrafficLog.Time
               ) as T1
            group by " + string.Format("{0}GUID{1}, {0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());

            return subquery;
        }

        /// <summary>
        /// Wraps counters the same way GetSelectedGroupsQuery wraps users: all counters in the
        /// item's Value are summed per bucket under its VirtCntGuid.
        /// </summary>
        private string GetAllCountersQuery(ListItem counter)
        {
            string vcGUID = counter.Attributes["VirtCntGuid"];

            string er = @"
                Select 
                   " + converter.SQLGuidValueToString(vcGUID) + string.Format(@" as ""GUID"", {0}Interval{1} as ""Interval"", SUM({0}RxBytes{1}) as ""RxBytes"", SUM({0}TxBytes{1}) as ""TxBytes"", SUM({0}CacheBytes{1}) as ""CacheBytes"", 
                   SUM({0}RxMailBytes{1}) as ""RxMailBytes"", SUM({0}TxMailBytes{1}) as ""TxMailBytes"", SUM({0}BillTraffic{1}) as ""BillTraffic"", SUM({0}MoneyTraffic{1}) as ""MoneyTraffic"", SUM({0}MoneyTime{1}) as ""MoneyTime"" ", converter.GetOpeningBracket(), converter.GetClosingBracket()) + @"
                from 
                  (" + this.GetCountersQuery(counter.Value) + @"
                  ) as L3 
                  group by " + string.Format("{0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());
            return er;
        }

        /// <summary>
        /// Builds the whole statement from typesList, where each item's Text is a type code and its
        /// Value a quoted GUID list; items with a null Value are skipped. Codes 0, 1 and 2 give
        /// individual client, group and counter queries, 3 and 5 give selected groups, and 7 to 9
        /// give counter sets. The pieces are appended to the inherited query field with UNION,
        /// which in SQL also drops duplicate rows. When typesList is null, query is returned as it
        /// stands.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
        {
            if (this.typesList != null)
            {
                string subquery = null;
                foreach (ListItem i in this.typesList)
                {
                    if (i.Value != null)
                    {
                        if (i.Text == "0")
                        {//Individual TI_CLIENTS
                            subquery = this.GetClientsQuery(i.Value, ScriptTypeFor.Client);
                        }
                        else if (i.Text == "1")
                        {//Individual TI_GROUPS
                            subquery = this.GetGroupsQuery(i.Value);
                        }
                        else if (i.Text == "2")
                        {//Individual TI_COUNTERS
                            subquery = this.GetCountersQuery(i.Value);
                        }
                        else if (i.Text == "4" || i.Text == "6")
                        {
                            // These codes produce no SQL; GetData later builds their summed rows
                            // from the rows that other items return.
                            subquery = null;
                            if (i.Text == "4")
                                selectedClients = true;
                            else selectedGroups = true;
                        }
                        else
                            if (i.Text == "3" || i.Text == "5")//Selected TI_CLIENTS & TI_GROUPS
                        {
                            subquery = this.GetSelectedGroupsQuery(i);
                        }
                        else
                            if (i.Text == "7" || //Selected Counters Excluding Gateway
                                i.Text == "8" || //Selected Counters Including Gateway
                                i.Text == "9")   //Selected Counters Only Gateway
                        {
                            subquery = this.GetAllCountersQuery(i);
                        }

                        if (subquery != null)
                        {
                            if (string.IsNullOrEmpty(query))
                            {
                                // fill query
                                query = subquery;
                            }
                            else
                            {
                                query += @"
                                    union 
                                 " + subquery;
                            }
                        }
                    }
                }

                // An explicit sortExpression wins unless baseSort is set. Otherwise the rows are
                // ordered by Interval, except in admin reports, which get no ORDER BY here.
                if (!string.IsNullOrEmpty(query))
                {
                    // sort query
                    if (!string.IsNullOrEmpty(sortExpression) && !baseSort)
                    {
                        query += @"
                         order by " + sortExpression;
                    }
                    else if (!adminRep)
                    {
                        query += string.Format(" order by {0}Interval{1}", converter.GetOpeningBracket(), converter.GetClosingBracket());
                    }
                }
            }

            return query;
        } // GetSQL

        /// <summary> —формировать запрос суммарного трафика и т.д. на основе типов деревьев узлов </summary>
        /// <returns> —формированный набор данных Dataset  Ќужно бы вернуть Stream, но запросы будут 
        /// составл€тьс€ из нескольких типов даннных </returns>
        public override DataSet GetData()
        {
            DataSet ds = new DataSet();
            
            // The XML reply is read with no schema, so ReadXml infers every column as a string;
            // FillSelectedItem relies on this when it casts values.
            TextReader xmlModels = DoQuery(null, 0, 0);
            if (xmlModels != null)
            {
                ds.ReadXml(xmlModels);
                if (ds.Tables.Count > 0)
                {
                    // calc clients|groups grouped by counter
                    if (selectedClients)
                    {
                        // The selectedClients and selectedGroups flags are set in GetSQL for codes
                        // 4 and 6. Each is cleared before use so a later call starts without it,
                        // and the summed rows go into the first table.
                        selectedClients = false;
                        FillSelectedItem(ds.Tables[0], "4");
                    }
                    if (selectedGroups)
                    {
                        selectedGroups = false;
                        FillSelectedItem(ds.Tables[0], "6");
                    }
                }
            }

            // When the query gave nothing, an empty table with every column name typed as string
            // is added, so callers still get headers.
            if (ds.Tables.Count == 0)
            {
                // empty table to header columns
                DataTable dtable = new DataTable();
                for (int i = 0; i < TrafTimeCommon.ColumnNames.Length; i++)
                {
                    dtable.Columns.Add(new DataColumn(TrafTimeCommon.ColumnNames[i], typeof(String)));
                }
                ds.Tables.Add(dtable);
            }

            return ds;
        }

        /// <summary>
        /// The request fields must be stored before GetData, because GetSQL, GetInterval and the
        /// query builders read them while the query is made.
        /// </summary>
        public OutputParams GetData(OnTimeParams p)
        {
            adminRep = p.IsAdminRep;
            baseSort = p.IsBaseSort;
            _grouping = p.grouping;
            typesList = p.DeSerializeListItemCollection(p.Types);
            selectedCounters = p.DeSerializeListItemCollection(p.SelectedCounters);
            tariffGUID = p.tariffGUID;
            return GetOutputParams(GetData());
        }

        /// <summary>
        /// Returns the bucket key expression with no table prefix on Time.
        /// </summary>
        private string GetInterval()
        {
            return GetInterval(null);
        }

        /// <summary>
        /// Returns a SQL expression that turns a row's Time into a bucket key after shifting it by
        /// the web server's current UTC offset in minutes. That one offset, taken now, is applied
        /// to every row in the range.
        /// </summary>
        private string GetInterval(string table)
        {
            string subquery = null;
            string prefix = "";
            if (!string.IsNullOrEmpty(table))
                prefix = table + ".";

            int timezoneOffset = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;

            // On the log database path, strftime builds the key. Hourly keys are day then hour
            // ("%d%H"), so day 5 at 14:00 gives "0514". Daily keys are month then day ("%m%d"), so
            // March 5 gives "0305".
            string sqlite_hh_dd_rule = "%d%H", sqlite_dd_mm_rule = "%m%d";
            if (_grouping == GroupingType.Day)
                sqlite_hh_dd_rule = sqlite_dd_mm_rule;


            // On other databases, the key is the first DatePart times 100 plus the second. Day
            // grouping gives month*100+day, so March 5 gives 305. Otherwise the key is
            // day*100+hour, so day 5 at 14:00 gives 514.
            string dbo_hh_dd_rule = "dd", dbo_dd_mm_rule = "hh";
            if (_grouping == GroupingType.Day)
            {
                dbo_hh_dd_rule = "mm";
                dbo_dd_mm_rule = "dd";
            }

            if (TIBasicDataObject.IsLogDBType(GetDBType()))
            {
                subquery = "strftime(\"" + sqlite_hh_dd_rule + "\", datetime(" + prefix + "Time, '" + timezoneOffset.ToString() + " minute'))";
            }
            else
            {
                subquery = "(DatePart({0}" + dbo_hh_dd_rule + "{0}, DateAdd({0}mi{0}, " + timezoneOffset.ToString() + ", " + prefix + "Time))*100" +
                    "+DatePart({0}" + dbo_dd_mm_rule + "{0}, DateAdd({0}mi{0}, " + timezoneOffset.ToString() + ", " + prefix + "Time)))";

                // {0} marks where the converter's quoting symbol goes around each DatePart part
                // name.
                subquery = string.Format(subquery, converter.GetDatePartSymb());
            }

            return subquery;
        }

        /// <summary>
        /// Appends one row per bucket that sums the rows of the GUIDs listed in the typesList item
        /// whose Text is counterType; each new row is labelled with that item's VirtCntGuid.
        /// Nothing is added if the item is missing or no rows match.
        /// </summary>
        private void FillSelectedItem(DataTable table, string counterType)
        {
            ListItem li = typesList.FindByText(counterType);
            if (li != null)
            {
                string ids = li.Value;
                int voidInd = ids.LastIndexOf(sqliteVoidGuid);
                if (voidInd >= 0)
                {
                    GetGuidListWithOutVoid(ref ids, voidInd);
                    // The marker becomes the zero GUID literal, because that is how
                    // GetClientsQuery reports rows with no matching GUID.
                    ids = ids + ((ids != "") ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'";
                }

                // Matches on the first column, the GUID, using a DataTable filter IN list.
                DataRow[] summRows = table.Select(TrafTimeCommon.ColumnNames[0] + " in(" + ids + ")");
                if ((summRows != null) && (summRows.GetLength(0) > 0))
                {
                    // used fields
                    string[] fieldList = { TrafTimeCommon.ColumnNames[2], TrafTimeCommon.ColumnNames[3], TrafTimeCommon.ColumnNames[4], TrafTimeCommon.ColumnNames[5], TrafTimeCommon.ColumnNames[6], TrafTimeCommon.ColumnNames[7] };
                    // Running sums per field, reset after each bucket's row is written.
                    double[] valList = { 0, 0, 0, 0, 0, 0, 0 };
                    // get unique intervals
                    ArrayList intervals = new ArrayList();
                    // Buckets are collected without duplicates, in the order they are first seen.
                    foreach (DataRow row in summRows)
                    {
                        if (!intervals.Contains(row[TrafTimeCommon.ColumnNames[1]]))
                        {
                            intervals.Add(row[TrafTimeCommon.ColumnNames[1]]);
                        }
                    }
                    // calculate each interval value
                    if (intervals.Count > 0)
                    {
                        // Matched rows are copied to a clone so that the per-bucket select below
                        // sees only them, and not other GUIDs' rows or the rows appended here.
                        DataTable compiledTable = table.Clone();
                        int i = 0;
                        foreach (DataRow row in summRows)
                        {
                            DataRow newRow = compiledTable.NewRow();
                            foreach (DataColumn Col in row.Table.Columns)
                                newRow[Col.ColumnName] = row[Col.ColumnName];
                            compiledTable.Rows.Add(newRow);
                        }
                        foreach (object i1 in intervals)
                        {
                            // intervals[i] and i1 are the same element, since i advances once per
                            // pass.
                            DataRow[] rows = compiledTable.Select(TrafTimeCommon.ColumnNames[1] + "='" + intervals[i] + "'");
                            foreach (DataRow dataRow in rows)
                            {
                                for (int j = 0; j < fieldList.Length; j++)
                                {
                                    double val = 0;
                                    // A value that does not parse adds 0. For example, RxBytes
                                    // "100" and "50" in one bucket give a new row holding "150".
                                    double.TryParse((string)dataRow[fieldList[j]], out val);
                                    valList[j] += val;
                                }
                            }
                            // add new row
                            DataRow nr = table.NewRow();
                            nr[TrafTimeCommon.ColumnNames[0]] = li.Attributes["VirtCntGuid"];
                            nr[TrafTimeCommon.ColumnNames[1]] = (string)i1;
                            for (int j = 0; j < fieldList.Length; j++)
                            {
                                nr[fieldList[j]] = valList[j].ToString();
                                valList[j] = 0;
                            }
                            table.Rows.Add(nr);
                            i++;
                        }
                    }
                }
            }
        }

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// Chooses the filter form in GetClientsQuery: Client filters on the user's own GUID, and
        /// the other two filter through owner groups via GetGuidCondition.
        /// </summary>
        private enum ScriptTypeFor
        {
            /// <summary>
            /// ѕоиск по конкретному клиенту
            /// </summary>
            Client = 0,       
            /// <summary>
            /// ѕоиск по группе клиентов
            /// </summary>
            Group,
            /// <summary>
            /// ѕоиск по выбранной группе.
            /// </summary>
            SelectedGroup,
        }

        #endregion Nested Types
    }
}

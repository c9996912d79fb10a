/*
 * Builds SQL that sums traffic and billing per GUID and per time interval for clients, groups and
 * counters, and reads the reply into a DataSet. GetSQL walks the ListItems in _licTypesLst. Each
 * item's Text picks a query kind and its Value holds a GUID list, and the per-item queries are
 * joined with union. Every query yields the same ten columns in the same order, so the union lines
 * up. Kinds "4" and "6" add no SQL but set IsSelClientsBuild or IsSelGroupsBuild, and GetData then
 * calls FillSelItem to add summed rows to the result.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Collections;

using TIXmlDb;
using TrafInsp;
using TIControls;
using eWorld.UI;

namespace TIDataObjects
{
    public class TrafTimeData2 : BaseTrafData
    {
        /// <summary>
        /// Columns of the fallback table in GetData. FillSelItem also uses these names by index:
        /// [0] is the GUID column it filters on, [1] is the interval, and [2] to [7] are the values
        /// it sums.
        /// </summary>
        private static string[] strClmArr = { "_GUID_GUID", "Interval", "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "BillTraffic", "MoneyTraffic" };
        /// <summary>
        /// A token of two single quotes that may appear inside a GUID list. GetGuidCond and
        /// FillSelItem look for its last occurrence and handle such lists separately.
        /// </summary>
        private const string cstrVoidGuid = "''";
        /// <summary>
        /// When greater than zero, GetInterval keys rows by month and day instead of by day and
        /// hour.
        /// </summary>
        public int _iGrTime;

        /// <summary>
        /// Builds the owner-group part of the group queries' WHERE clause. The result has no outer
        /// parentheses, because GetClientsQuery adds them.
        /// </summary>
        protected string GetGuidCond(string strUList)
        {
            string strNull = null;
            string strField = "UsersAndGroups.OwnerGroup";
            // True only when the whole list is the marker itself, with no other GUIDs.
            bool fChBadOwnGr = strUList == cstrVoidGuid;

            int iOffs = strUList.LastIndexOf(cstrVoidGuid);
            if (iOffs >= 0)
            {
                // Null test that _dc builds for the OwnerGroup column. Lists containing the marker
                // also accept users who pass it.
                strNull = _dc.CheckStrValNULL(strField);
                if (!fChBadOwnGr)
                {
                    // The list is handed by ref to GetGuidListWithOutVoid together with the
                    // marker's position, and the rewritten list is what goes into the IN clause.
                    GetGuidListWithOutVoid(ref strUList, iOffs);
                    strField = strField + " in (" + strUList + ") or (" + strNull;
                }
                else
                {
                    strField = "(" + strNull;
                }
                // Closes the parenthesis opened in either branch. Example: a mixed list gives
                // "OwnerGroup in (list) or (null test and IsGroup=0)".
                strField += " and UsersAndGroups.IsGroup=0 /*and UsersAndGroups.IsAccGroup=0*/)";
            }
            else
            {
                strField = strField + " in (" + strUList + ")";
            }
            return strField;
        }

        /// <summary> строки SQL-запроса по статистики по клиентам
        /// </summary>
        /// <param name="strUList">GUID клиентов</param>
        /// <param name="IsForGroup">Признак типа запроса</param>
        /// <returns>строка SQL-запроса</returns>
        protected string GetClientsQuery(string strUList, int IsForGroup)
        {
            string strQuery;
            string strWhereOwner;
            // IsForGroup 0 filters on the users' own GUIDs. Any positive value (1 from
            // GetGroupsQuery, 2 from GetSelGroupsQuery) filters by owner group through
            // GetGuidCond. The trailing ")" closes the " and (" that the query text adds only when
            // IsNoGuidFilter is false.
            if (IsForGroup == 0)
            {
                strWhereOwner = "UsersAndGroups.GUID in (" + strUList + "))";
            }
            else if (IsNoGuidFilter)
            {
                strWhereOwner = "";
            }
            else
            {
                strWhereOwner = GetGuidCond(strUList) + ")";
            }
            // For group kinds, the inner select renames OwnerGroup to GUID, so each user's rows
            // are counted for the owning group. Per-session values in UserStopSessLog override the
            // TariffDesc defaults through Coalesce. MoneyTraffic and MoneyTime multiply by the
            // price on each row before summing. The "user" column is quoted with _dc's bracket
            // pair because USER is a reserved SQL word. A non-null tariffGUID limits the traffic
            // join to that tariff. If the outer join finds no UsersAndGroups row, the coalesce
            // reports a fixed GUID literal.
            strQuery = @"
            Select 
                  " + _dc.SQLGuidToString("coalesce(UsersAndGroups.GUID, '{00000000-0000-0000-0000-000000000000}')", false) + @" as ""GUID"", Time as ""Interval"",  
                  Sum(RxBytes) as ""RxBytes"", Sum(TxBytes) as ""TxBytes"", Sum(CacheBytes) as ""CacheBytes"", Sum(RxMailBytes) as ""RxMailBytes"", Sum(TxMailBytes) as ""TxMailBytes"", 
                  Sum(BillTraffic) as ""BillTraffic"", Sum(BillTraffic*Price) as ""MoneyTraffic"", Sum(BillTime*PriceTime) as ""MoneyTime""
            From
                  (           
                        Select 
                              UsersAndGroups." + (IsForGroup > 0 ? "OwnerGroup as GUID" : "GUID") + @", " + GetInterval("UserTrafficLog") + @" as Time, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, 
                              " + _dc.GetFunObject() + "GetBillTime(UserTrafficLog.DayWork, UserTrafficLog.TimeWork, Coalesce(UserStopSessLog.TimeDaily, TariffDesc.TimeDaily), 0) as BillTime, " +
                              _dc.GetFunObject() + @"GetBillTraffic(RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, Coalesce(UserStopSessLog.ProxyCacheCorr, TariffDesc.ProxyCacheCorr), 
                              Coalesce(UserStopSessLog.MailCorr, TariffDesc.MailCorr),  Coalesce(UserStopSessLog.TxCorr, TariffDesc.TxCorr), Coalesce(UserStopSessLog.BillType, TariffDesc.BillType), 
                              Coalesce(UserStopSessLog.TrafExclude, TariffDesc.TrafExclude)) as BillTraffic, Coalesce(UserStopSessLog.Price, TariffDesc.Price) as Price, 
                              Coalesce(UserStopSessLog.PriceTime, TariffDesc.PriceTime) as PriceTime
                        from 
                              UsersAndGroups 
                              left join UserTrafficLog on UsersAndGroups.GUID=UserTrafficLog.GUID " +
                              (tariffGUID == null ? "" : "and UserTrafficLog.Tariff='" + tariffGUID + "'") + @"
                              left join UserStopSessLog on UserTrafficLog.Tariff=UserStopSessLog.Tariff and UserStopSessLog." + 
string.Format("{0}user{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) +  
@"=UserTrafficLog.GUID and UserStopSessLog.StartSession=UserTrafficLog.StartSession
                              left join TariffDesc on UserTrafficLog.Tariff=TariffDesc.GUID 
                        where " + _dc.WhereServerID("UsersAndGroups") + 
" and (UserTrafficLog.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + @"') and (UserTrafficLog.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + @"')" + 
(IsNoGuidFilter ? "" : " and (")
                  + strWhereOwner + @"
                  ) as ResTable
	          left join UsersAndGroups on UsersAndGroups.GUID=ResTable.GUID
            group by UsersAndGroups.GUID, DisplayName, Time";
            return strQuery;
        }

        /// <summary>
        /// Groups reuse the clients query with IsForGroup set to 1, so rows are keyed by owner
        /// group.
        /// </summary>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            return GetClientsQuery(strGroupGuid, 1);
        }

        /// <summary>
        /// Sums the group rows of every GUID in liSelGr.Value into one row per interval. Each row
        /// is labelled with the item's VirtCntGuid attribute instead of a real GUID.
        /// </summary>
        protected string GetSelGroupsQuery(ListItem liSelGr)
        {
            string strGuid = liSelGr.Attributes["VirtCntGuid"];

            string strQuery = @"
                 Select 
                    " + _dc.SQLGuidValueToString(strGuid) + string.Format(@" as ""GUID"", {0}Interval{1} as ""Interval"", SUM({0}RxBytes{1}) as ""RxBytes"", SUM({0}TxBytes{1}) as ""TxBytes"", SUM({0}CacheBytes{1}) as ""CacheBytes"", 
                   SUM({0}RxMailBytes{1}) as ""RxMailBytes"", SUM({0}TxMailBytes{1}) as ""TxMailBytes"", SUM({0}BillTraffic{1}) as ""BillTraffic"", SUM({0}MoneyTraffic{1}) as ""MoneyTraffic"", SUM({0}MoneyTime{1}) as ""MoneyTime"" ", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + @" 
                 from 
                    (";
            // For these two fixed GUIDs, at Filial permission level, the inner query is built
            // without any GUID filter.
            if (strGuid == "{04148472-37F5-4B8C-AE21-DC56C255D862}" || 
                strGuid == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}")
            {
                if (TIIdentity.Current.PermLevel == APIPermLevel.Filial)
                {
                    IsNoGuidFilter = true;
                }
            } 
            strQuery += GetClientsQuery(liSelGr.Value, 2) +
                    @"
                    ) as L2 
                    group by " + string.Format("{0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // Reset right after use, so the next item GetSQL builds is filtered again.
            IsNoGuidFilter = false;
            return strQuery;
        }

        protected string GetCountersQuery(string strUList)
        {
            // Yields one row per counter GUID and interval. The date range sits in the ON clause
            // rather than in WHERE, so a listed counter with no traffic still gives a row, with a
            // NULL interval and zero bytes from coalesce. Columns counters lack are returned as
            // constant 0 to keep the union layout.
            string strQuery = null;
            // Adds ServerID to the CNT derived table when _dc.f_extdb is set. Outside that
            // subquery, only the columns listed there can be referenced through CNT.
            string strVersionInfo = _dc.f_extdb ? ", ServerID" : "";
                    //Подсчет трафика по списку счетчиков
            strQuery = strQuery + @"
		    Select 
		       " + _dc.SQLGuidToString("GUID") + string.Format(@", {0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) +@" as ""Interval"", coalesce(SUM(RxBytes), 0) as ""RxBytes"", coalesce(SUM(TxBytes), 0) as ""TxBytes"", 
		       0 as ""CacheBytes"", 0 as ""RxMailBytes"", 0 as ""TxMailBytes"", 0 as ""BillTraffic"", 0 as ""MoneyTraffic"", 0 as ""MoneyTime"" 
            from (  
                  Select 
                      CNT.GUID, " + GetInterval("CounterTrafficLog") + " as " + string.Format("{0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) +@", 
                      Sum(CounterTrafficLog.RxBytes) as RxBytes, Sum(CounterTrafficLog.TxBytes) as TxBytes
                  from (Select GUID"+strVersionInfo+@" from ExtCounterDesc ) as CNT 
                  left join CounterTrafficLog on CNT.GUID=CounterTrafficLog.GUID and CounterTrafficLog.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and CounterTrafficLog.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + @"' 
                  where " + _dc.WhereServerID("CNT") + " and CNT.GUID in (" + strUList + @") 
                  group by CNT.GUID, CounterTrafficLog.Time
               ) as T1
            group by " + string.Format("{0}GUID{1}, {0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            return strQuery;
        }

        /// <summary>
        /// Counterpart of GetSelGroupsQuery for counters. It sums GetCountersQuery over the item's
        /// GUID list into one row per interval, labelled with its VirtCntGuid attribute.
        /// </summary>
        protected string GetCountersQuery2(ListItem liCnt)
        {
            string strGuid = liCnt.Attributes["VirtCntGuid"];

            string strQuery = @"
                Select 
                   " + _dc.SQLGuidValueToString(strGuid) + string.Format(@" as ""GUID"", {0}Interval{1} as ""Interval"", SUM({0}RxBytes{1}) as ""RxBytes"", SUM({0}TxBytes{1}) as ""TxBytes"", SUM({0}CacheBytes{1}) as ""CacheBytes"", 
                   SUM({0}RxMailBytes{1}) as ""RxMailBytes"", SUM({0}TxMailBytes{1}) as ""TxMailBytes"", SUM({0}BillTraffic{1}) as ""BillTraffic"", SUM({0}MoneyTraffic{1}) as ""MoneyTraffic"", SUM({0}MoneyTime{1}) as ""MoneyTime"" ", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + @"
                from 
                  (
                      " + GetCountersQuery(liCnt.Value) + @"
                  ) as L3 
                  group by " + string.Format("{0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            return strQuery;
        }

        /// <summary>
        /// Local offset from UTC in minutes, read once when the object is created; a zone three
        /// hours ahead gives 180. GetInterval shifts every Time by this amount before taking its
        /// parts.
        /// </summary>
        int _iDiffTime = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;
        protected string GetInterval()
        {
            return GetInterval(null);
        }

        /// <summary>
        /// Returns an SQL expression that encodes the shifted Time as day and hour, or as month and
        /// day when _iGrTime &gt; 0. strTable, when given, qualifies the Time column.
        /// </summary>
        protected string GetInterval(string strTable)
        {
            string strIntFmt = null;
            string strPref = String.IsNullOrEmpty(strTable) ? "" : strTable + ".";

            #region перевод времени при построении отчетов
            // Example: day 5 at 14 o'clock gives the text "0514" in this strftime branch, but the
            // number 514 in the DatePart branch below (5*100+14). The key format therefore depends
            // on the database type.
            if (TIBasicDataObject.IsLogDBType(GetDBType()))
            {
                string strIntFmtDay = "%d%H";
                string strIntFmtGr = "%m%d";
                if (_iGrTime > 0)
                {
                    strIntFmtDay = strIntFmtGr;
                }
                strIntFmt = "strftime(\"" + strIntFmtDay + "\", datetime(" + strPref + "Time, '" + _iDiffTime.ToString() + " minute'))";
            }
            else	//Все остальные - в том числе и EDBType.SQLServer
            {
                string strIntFmtDay = "dd";
                string strIntFmtHour = "hh";
                if (_iGrTime > 0)
                {
                    strIntFmtDay = "mm";
                    strIntFmtHour = "dd";
                }
                // GetDatePartSymb supplies the quote placed around the part names dd, hh, mm and
                // mi.
                strIntFmt = string.Format("(DatePart({0}" + strIntFmtDay + "{0}, DateAdd({0}mi{0}, " + _iDiffTime.ToString() + ", " + strPref + "Time))*100+DatePart({0}" + strIntFmtHour + "{0}, DateAdd({0}mi{0}, " + _iDiffTime.ToString() + ", " + strPref + "Time)))", _dc.GetDatePartSymb());
            }
            #endregion
            return strIntFmt;
        }

        /// <summary>
        /// Appends each item's query to whatever _strQuery already holds, joined with union, which
        /// also drops duplicate rows. If _licTypesLst is null, _strQuery is returned unchanged.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            if (_licTypesLst != null)
            {            
                string strQuery = null;                //Единичный запрос
                foreach (ListItem liItem in _licTypesLst)
                {
                    if (liItem.Value != null)
                    {
                        if (liItem.Text == "0") //Подсчет трафика по списку клиентов
                        {
                            strQuery = GetClientsQuery(liItem.Value, 0);
                        }
                        else if (liItem.Text == "1") //Подсчет трафика по списку групп
                        {
                            strQuery = GetGroupsQuery(liItem.Value);
                        }
                        else if (liItem.Text == "2") //Подсчет трафика по списку счетчиков
                        {
                            strQuery = GetCountersQuery(liItem.Value);
                        }
                        else if (liItem.Text == "4" || liItem.Text == "6")
                        {
                            // These kinds build no SQL. The summed rows FillSelItem adds come only
                            // from rows that other items in the same list return.
                            strQuery = null;
                            if (liItem.Text == "4")
                            {
                                IsSelClientsBuild = true;
                            }
                            else
                            {
                                IsSelGroupsBuild = true;
                            }
                        }
                        else if (liItem.Text == "3" || liItem.Text == "5") //Подсчет трафика по списку выбранных групп
                        {
                            strQuery = GetSelGroupsQuery(liItem);
                        }
                        else if (liItem.Text == "7" || liItem.Text == "8" || liItem.Text == "9") //Подсчет трафика по выбранному(-ым) счетчику(-ам)
                        {
                            strQuery = GetCountersQuery2(liItem);
                        }
                        // A null query from this item adds nothing to the union.
                        if (strQuery != null)
                        {
                            if (_strQuery == null)
                            {
                                _strQuery = strQuery;
                            }
                            else
                            {
                                _strQuery += @"
                                    union 
                                 " + strQuery;
                            }
                        }
                    }
                }
                // Ordering is added once, after all the unions. The caller's sortExpression is
                // used unless _IsBaseSort is set. Otherwise the order is "Interval", unless
                // _IsAdminRep is set, which leaves the order unspecified.
                if (_strQuery != null)
                {
                    if (sortExpression != "" && !_IsBaseSort)
                    {
                        _strQuery += @"
                         order by " + sortExpression;
                    }
                    else if (!_IsAdminRep)
                    {
                        _strQuery += " order by \"Interval\"";
                    }
                }
            }
            return _strQuery;
        }

        /// <summary>
        /// After reading the XML reply, each flag GetSQL set is cleared before its FillSelItem
        /// call, so the summed rows are added only once per build.
        /// </summary>
        public override DataSet GetData(string sortExpression)
        {
            DataSet dsTmp = new DataSet();

            TextReader textReader = DoQuery(sortExpression, 0, 0);
            if (textReader != null)
            {
                dsTmp.ReadXml(textReader);

                if (dsTmp.Tables.Count > 0)
                {
                    if (IsSelClientsBuild) //группы клиентов
                    {
                        IsSelClientsBuild = false;
                        FillSelItem(dsTmp.Tables[0], "4");
                    }

                    if (IsSelGroupsBuild) //группы групп клиентов
                    {
                        IsSelGroupsBuild = false;
                        FillSelItem(dsTmp.Tables[0], "6");
                    }
                }
            }

            // Without any table, an empty one with string columns named after strClmArr is
            // returned, so binding code still finds the columns.
            if (dsTmp.Tables.Count == 0) //для сводного отчета нет выводuмых данных
            {
                DataTable dtNew = new DataTable();
                for (int i = 0; i < strClmArr.Length; i++)
                {
                    dtNew.Columns.Add(new DataColumn(strClmArr[i], typeof(string)));
                }
                dsTmp.Tables.Add(dtNew);
            }

            return dsTmp;
        }

        /// <summary>
        /// Adds to dt one summed row per distinct Interval, taken over the rows whose GUID is in
        /// the list of the strType item. The new rows carry the item's VirtCntGuid attribute as
        /// GUID. TxMailBytes and MoneyTime stay unset. Example: two matching rows at Interval "514"
        /// with RxBytes "100" and "50" give a new row with RxBytes "150".
        /// </summary>
        protected void FillSelItem(DataTable dt, string strType)
        {
            ListItem li = _licTypesLst.FindByText(strType);
            if (li != null)
            {
                string strGuidList = li.Value;
                // Once the list is rewritten, the GUID literal that GetClientsQuery's coalesce
                // emits for unmatched rows is added, so those rows are summed too. The ", " is
                // skipped when the rewritten list is empty.
                int iOffs = strGuidList.LastIndexOf(cstrVoidGuid);
                if (iOffs >= 0)
                {
                    GetGuidListWithOutVoid(ref strGuidList, iOffs);
                    strGuidList += (strGuidList != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'"; 
                }
                // DataTable.Select with an IN filter. If no row matches, nothing is added.
                DataRow[] dr = dt.Select(strClmArr[0] + " in(" + strGuidList + ")");
                if (dr != null && dr.GetLength(0) > 0)
                {
                    string[] astrDtClmNames = { strClmArr[2], strClmArr[3], strClmArr[4], strClmArr[5], strClmArr[6], strClmArr[7] };
                    double[] adblSum = new double[] { 0, 0, 0, 0, 0, 0, 0 };

                    // Distinct Interval values in first-seen order. ArrayList.Contains compares
                    // them with Equals.
                    ArrayList alTimes = new ArrayList();
                    foreach (DataRow _dr in dr)
                    {
                        if (!alTimes.Contains(_dr[strClmArr[1]]))
                        {
                            alTimes.Add(_dr[strClmArr[1]]);
                        }
                    }

                    if (alTimes.Count > 0)
                    {
                        // Copying the matches into a clone lets each per-interval Select filter on
                        // Interval alone. The summary rows added to dt below do not affect it.
                        DataTable dtTmp = dt.Clone();
                        DataRow drNew;
                    
                        int i = 0;
                        foreach (DataRow _dr in dr)
                        {
                            drNew = dtTmp.NewRow();
                            foreach (DataColumn dc in _dr.Table.Columns)
                            {
                                drNew[dc.ColumnName] = _dr[dc.ColumnName];
                            }
                            dtTmp.Rows.Add(drNew);
                        }

                        // alTimes[i] is the same element as strTime, because i counts the
                        // iterations.
                        foreach (string strTime in alTimes)
                        {
                            DataRow[] drExists = dtTmp.Select("Interval='" + alTimes[i] + "'");
                            foreach (DataRow _dr in drExists)
                            {
                                for (int j = 0; j < astrDtClmNames.Length; j++)
                                {
                                    double dblTmp = 0;
                                    // TryParse leaves 0 when a cell does not parse, so such cells
                                    // add nothing to the sum.
                                    double.TryParse((string)_dr[astrDtClmNames[j]], out dblTmp);
                                    adblSum[j] += dblTmp;
                                }
                            }

                            // The sums are written as strings and reset to zero for the next
                            // interval.
                            drNew = dt.NewRow();
                            drNew[strClmArr[0]] = li.Attributes["VirtCntGuid"]; ;
                            drNew[strClmArr[1]] = strTime;
                            for (int j = 0; j < astrDtClmNames.Length; j++)
                            {
                                drNew[astrDtClmNames[j]] = adblSum[j].ToString();
                                adblSum[j] = 0;
                            }
                            dt.Rows.Add(drNew);
                            i++;
                        }
                    }
                }
            }
        }
    }
}

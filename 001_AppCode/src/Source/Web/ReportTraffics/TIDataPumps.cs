/*
 * Builds SQL that reports traffic per time bucket for clients, groups, selected groups and
 * counters, and post-processes the result. GetSQL walks _licTypesLst, where each item's Text is a
 * type code and its Value a GUID list. It turns each item into a per-type query and joins them
 * with union into _strQuery. Codes 4 and 6 produce no SQL; instead they set flags that GetData
 * reads after loading the XML result, calling FillSelItem to append summed rows. GetInterval
 * supplies the bucket expression for every query. Besides _strQuery, the methods share the
 * IsNoGuidFilter and IsSelClientsBuild/IsSelGroupsBuild flags.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using eWorld.UI;
using TrafInsp;
using TIDataObjects;

#region Добавление типов данных сетевого трафика
/// <summary>
/// Добавление типов данных сетевов
/// </summary>
namespace TIDataObjects
{
    /// <summary>
    /// Объект данных для построения сетевого трафика во времени
    /// </summary>
    public class TrafTimeData:BaseTrafData
    {
        /// <summary>
        /// Grouping switch read by GetInterval. A value of 0 or less buckets by day and hour; any
        /// positive value buckets by month and day.
        /// </summary>
        public int _iGrTime;

        #region Формирование запроса для раздела пользователей
        /// <summary>
        /// Сформировать подзапрос для выборки в разрезе пользователей с периодом времени
        /// </summary>
        /// <param name="strUList">Лист пользователей</param>
        /// <returns>Запрос</returns>
        protected string GetClientsTableDatePart(string strUList)
        {
            // Returns only a from and group-by part, so callers put their own Select list of
            // aggregates in front of it. Rows are limited by the server clause and the half-open
            // range from _strDate1 up to, but not including, _strDate2, and must have a
            // StartSession. A non-null tariffGUID adds a tariff join condition with its single
            // quotes doubled. Unless IsNoGuidFilter is set, strUList must be text valid inside in
            // (...), either quoted GUIDs or a subquery. DateTime.Parse throws FormatException on
            // an unparsable date.
            return string.Format(@"                                           from
                                                                 (
                                                                     Select {0} as DateParts, UserBillLog.Time, UserBillLog.GUID, UserBillLog.StartSession, UserBillLog.RowID, Tariff  
                                                                     from UserBillLog inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef {1}
                                                                     where {2} and UserBillLog.Time>='{3}' and UserBillLog.Time<'{4}' and (StartSession is not null)
											                                         {5}
                                                                 ) as TableDatePart
                                                           group by DateParts, GUID, StartSession, Tariff", 
                                                           GetInterval("UserBillLog"),
                                                           (tariffGUID == null) ? "" : "and UserCounterLog.Tariff='" + tariffGUID.ToString().Replace("'", "''") + "'",
                                                           _dc.WhereServerID("UserBillLog"), _dc.ToSQLStr(DateTime.Parse(_strDate1)), 
                                                           _dc.ToSQLStr(DateTime.Parse(_strDate2)),
                                                           (IsNoGuidFilter)?"":
                                                                "and UserBillLog.GUID in (" + strUList + ")");
        }

        /// <summary>
        /// Сформировать запрос для получения данных из пользовательского лога сетевого трафика
        /// </summary>
        /// <param name="strUList">Лист пользователей для которых нужно построить отчет</param>
        /// <param name="IsForGroup">0 - клиенты, 1 - все группы пользователей, 2 - выбранные группы пользователей</param>
        /// <returns>Сформированный запрос</returns>
        protected string GetClientsQuery(string strUList, int IsForGroup)
        {
            string strQuery = "Select ";
            // Types 0 and 2 output a GUID per user. Type 1 outputs one row per interval for the
            // whole group.
            if (IsForGroup == 0 || IsForGroup == 2)
                strQuery += _dc.SQLGuidToString("T2", "GUID") + ", ";
            
            // For group types the list is rewritten below into a subquery of member GUIDs. When
            // IsNoGuidFilter is set this is skipped, the table part drops its GUID condition, and
            // strUList is no longer used.
            if (IsForGroup > 0 && !IsNoGuidFilter)
            {
                if (IsForGroup == 1)
                {
                    // Type 1 selects the passed literal as the GUID column before the list is
                    // changed. The literal '{00000000-0000-0000-0000-000000000000}' is then turned
                    // into '' so that it takes the '' path below.
                    strQuery += strUList + " as \"GUID\", ";
                    if (strUList == "'{" + Guid.Empty + "}'")
                        strUList = "''";
                }

                string strSelAnonUser = null;
                string strGroupFilter = null;
                // A list of '' alone uses only the _dc.CheckStrValNULL condition on OwnerGroup. A
                // list with '' plus other entries uses that condition OR membership in the other
                // groups.
                bool IsWithOutAAccaunt = (strUList == "''");
                if (strUList.LastIndexOf("''") >= 0)
                {
                    strSelAnonUser = _dc.CheckStrValNULL("OwnerGroup");
                    if (!IsWithOutAAccaunt)
                    {
                        strGroupFilter = " or " + strSelAnonUser;
                        // Expects the '' entry first, followed by a comma and space. For example,
                        // "'', '{A}', '{B}'" becomes "'{A}', '{B}'", giving (OwnerGroup in ('{A}',
                        // '{B}') or <condition>).
                        strUList = strUList.Substring(4); // Отрезать {"''", 
                        strGroupFilter = "(OwnerGroup in (" + strUList + ")" +
                            strGroupFilter + ")";
                    }
                    else
                    {
                        strGroupFilter = strSelAnonUser; // чтобы не было синтаксической ошибки
                    }
                }
                else
                {
                    strGroupFilter = "OwnerGroup in (" + strUList + ")";
                }

                // Rows with IsGroup=0 are kept, so group rows themselves are excluded. The
                // IsAccGroup condition sits inside an SQL comment and has no effect.
                strUList = @"Select GUID from UsersAndGroups where " + _dc.WhereServerID() + " and " + strGroupFilter +
                    " and IsGroup=0/* and IsAccGroup=0*/";
            }

            // Built once and inserted twice: in the start table, which takes the earliest time per
            // bucket, and in the stop table, which takes the latest.
            string strTableDatePart = GetClientsTableDatePart(strUList);

            // The query treats counter values as running totals and takes the traffic per GUID,
            // interval, session and tariff as D2 minus D1. D2 is the highest RowID at the latest
            // time in the interval. D1 is the last earlier row of the same GUID and session when
            // one has a matching counter row; otherwise it is the first row in the interval.
            // Example: Rx 100 before the hour, then 150 and 400 inside it, gives 400-100=300. A
            // session that starts inside the hour gives 400-150=250. T2 then sums these over
            // sessions and tariffs. GetIn1 is spliced into the D1-level select list, GetIn2 into
            // the D1 and D2 column lists, and GetIn3 after each of their joins.
            strQuery +=
            @"T2.DateParts as ""Interval"", SUM(RxBytes) as ""RxBytes"", SUM(TxBytes) as ""TxBytes"", 
                  SUM(CacheBytes) as ""CacheBytes"", SUM(RxMailBytes) as ""RxMailBytes"", SUM(TxMailBytes) as ""TxMailBytes"", 
                  SUM(BillTraffic) as ""BillTraffic"", SUM(MoneyTraffic) as ""MoneyTraffic"", SUM(MoneyTime) as ""MoneyTime"" 
            from 
                  (
                        Select 
                             D1.GUID, D1.DateParts, SUM(D2.RxBytes - D1.RxBytes)as RxBytes, 
                             SUM(D2.TxBytes - D1.TxBytes) as TxBytes, SUM(D2.CacheBytes - D1.CacheBytes) as CacheBytes, 
                             SUM(D2.RxMailBytes - D1.RxMailBytes) as RxMailBytes, 
                             SUM(D2.TxMailBytes - D1.TxMailBytes) as TxMailBytes, 
                             SUM(D2.BillTraffic - D1.BillTraffic) as BillTraffic/*, 
                             SUM(D2.MoneyTraffic - D1.MoneyTraffic) as MoneyTraffic,
                             SUM(D2.MoneyTime - D1.MoneyTime) as MoneyTime,*/" +
                        GetIn1()+ @",
                             D1.StartSession, D1.Tariff 
                        from 
                             (
                                   Select 
                                         Start.GUID, Start.DateParts, 
                                         Start.StartSession, 
                                         Start.MinRowID as MinRowID, UserCounterLog.RxBytes as RxBytes, 
                                         UserCounterLog.TxBytes as TxBytes, UserCounterLog.CacheBytes as CacheBytes, 
                                         UserCounterLog.RxMailBytes as RxMailBytes, UserCounterLog.TxMailBytes as TxMailBytes, 
                                         /*UserCounterLog.BillTraffic as BillTraffic, UserCounterLog.MoneyTraffic as MoneyTraffic, 
                                         UserBillLog.MoneyTime as MoneyTime,*/ Start.Tariff" +
                                         GetIn2() + @"
                                   from 
                                         (
                                               Select 
                                                  case when Max(UserCounterLog.RowID) is not null then Max(UserBillLog.RowID) else MinRowID end as MinRowID, UBL1.GUID, 
                                                  UBL1.DateParts, UBL1.StartSession, UBL1.Tariff
                                               from 
                                                  (
                                                      Select 
                                                         DateParts, Min(UserBillLog.RowID) as MinRowID, StartTable.GUID, StartTable.MinTime, StartTable.StartSession, StartTable.Tariff 
                                                      from UserBillLog 
                                                      inner join 
                                                      ( 
                                                         Select DateParts, GUID, Min(Time) as MinTime, Min(RowID) as MinRowID, StartSession, Tariff" + strTableDatePart +
                                                  @"
                                                      ) as StartTable on UserBillLog.Time=StartTable.MinTime and UserBillLog.GUID=StartTable.GUID and UserBillLog.StartSession=StartTable.StartSession 
                                                      group by DateParts, StartTable.GUID, StartTable.MinTime, StartTable.StartSession, StartTable.Tariff 
                                                  ) as UBL1" +
                                         @"
                                               left join UserBillLog on UserBillLog.Time<UBL1.MinTime and UserBillLog.GUID=UBL1.GUID and UserBillLog.StartSession=UBL1.StartSession 
                                               left join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and UBL1.Tariff=UserCounterLog.Tariff
                                               group by UBL1.GUID, DateParts, UBL1.StartSession, UBL1.Tariff, UBL1.MinRowID
                                         )  as Start" +
                        @"
                                         inner join UserBillLog on Start.MinRowID=UserBillLog.RowID
                                         inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and Start.Tariff=UserCounterLog.Tariff" +
                    GetIn3() + @"
                             ) as D1 
                             inner join 
                             (
                                   Select 
                                         IntervalTable.DateParts, IntervalTable.GUID, UserBillLog.LogRef,
                                         IntervalTable.StartSession as StartSession, 
                                         IntervalTable.MaxRowID as MaxRowID, UserCounterLog.RxBytes as RxBytes, 
                                         UserCounterLog.TxBytes as TxBytes, UserCounterLog.CacheBytes as CacheBytes, 
                                         UserCounterLog.RxMailBytes as RxMailBytes, UserCounterLog.TxMailBytes as TxMailBytes, 
                                         /*UserCounterLog.BillTraffic as BillTraffic, UserCounterLog.MoneyTraffic as MoneyTraffic, 
                                         UserBillLog.MoneyTime as MoneyTime,*/ IntervalTable.Tariff" +
                                         GetIn2() + @"
                                   from 
                                         (
                                            Select 
                                               DateParts, Max(UserBillLog.RowID) as MaxRowID, StopTable.GUID, StopTable.StartSession, StopTable.Tariff 
                                            from UserBillLog 
                                            inner join 
                                            ( 
                                                Select DateParts, GUID, Max(Time) as MaxTime, Tariff, StartSession " + strTableDatePart +
                    @"
                                          ) as StopTable on UserBillLog.Time=StopTable.MaxTime and UserBillLog.GUID=StopTable.GUID  and UserBillLog.StartSession=StopTable.StartSession
                                          inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef
                                          group by DateParts, StopTable.GUID, StopTable.Tariff, StopTable.StartSession 
                                    ) as IntervalTable
                                    inner join UserBillLog on IntervalTable.MaxRowID=UserBillLog.RowID
                                    inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and IntervalTable.Tariff=UserCounterLog.Tariff" +
                    GetIn3() + @"
                             ) as D2 on D2.StartSession=D1.StartSession and D2.GUID=D1.GUID and D1.DateParts=D2.DateParts and D1.Tariff=D2.Tariff
                        group by D1.GUID, D1.DateParts, D1.StartSession, D1.Tariff 
                  ) T2
            group by ";
            // The grouping must match the select list: GUID appears in both only for types 0 and
            // 2.
            if (IsForGroup == 0 || IsForGroup == 2)
                strQuery += "T2.GUID, ";
            strQuery += "T2.DateParts";

            return strQuery;
        }
        #endregion

        #region Формирование запроса для раздела группы
        /// <summary>
        /// Сформировать запрос для всех групп пользователей
        /// </summary>
        /// <param name="strGroupGuid">GUID группы</param>
        /// <returns>Запрос</returns>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            // Wraps the GUID in quotes, so {X} becomes '{X}'. Passing the empty GUID in braces
            // leads GetClientsQuery onto its '' path.
            return GetClientsQuery("'" + strGroupGuid + "'", 1);
        }
        #endregion

        #region Формирование запроса для раздела выбранные группы
        /// <summary>
        /// Сформировать запрос для выбранных групп
        /// </summary>
        /// <param name="liSelGr">Выбранная группа</param>
        /// <returns>Запрос</returns>
        protected string GetSelGroupsQuery(ListItem liSelGr)
        {
            // The item's VirtCntGuid attribute becomes the GUID of every output row, so the
            // selection collapses into one row per interval. Column names are wrapped in the
            // bracket strings from _dc.
            string strVCntGuid = liSelGr.Attributes["VirtCntGuid"];

            string strQuery = @"
                 Select 
                    " + _dc.SQLGuidValueToString(strVCntGuid) + string.Format(@" as ""GUID"", {0}Interval{1} as ""Interval"", SUM({0}RxBytes{1}) as ""RxBytes"", SUM({0}TxBytes{1}) as ""TxBytes"", SUM({0}CacheBytes{1}) as ""CacheBytes"", 
                   SUM({0}RxMailBytes{1}) as ""RxMailBytes"", SUM({0}TxMailBytes{1}) as ""TxMailBytes"", SUM({0}BillTraffic{1}) as ""BillTraffic"", SUM({0}MoneyTraffic{1}) as ""MoneyTraffic"", SUM({0}MoneyTime{1}) as ""MoneyTime"" ",
                    _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + @" 
                 from 
                    (
                        ";

            //Анонимную группу не учитывать по байтам
            if ((strVCntGuid == "{04148472-37F5-4B8C-AE21-DC56C255D862}") ||
                (strVCntGuid == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}"))
            {
                // For the two listed GUIDs under the TrinityAccessServer permission level,
                // IsNoGuidFilter makes the inner query cover every GUID in the log for the server
                // instead of the selected users.
                if (TIIdentity.Current.PermLevel == APIPermLevel.TrinityAccessServer)
                    IsNoGuidFilter = true;
            }

            // Type 2 keeps one row per user GUID inside; the outer select here sums them again per
            // Interval.
            strQuery += GetClientsQuery(liSelGr.Value, 2);
            strQuery += @"
                    ) as L2 
                    group by " + string.Format("{0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // IsNoGuidFilter is instance state read by GetClientsQuery and
            // GetClientsTableDatePart. It is cleared once the text is built so it does not reach
            // the next item in GetSQL.
            IsNoGuidFilter = false;

            return strQuery;
        }
        #endregion

        #region Формирование запроса для раздела счетчики
        /// <summary>
        /// Сформировать подзапрос для выборки в разрезе счетчиков с периодом 
        /// </summary>
        /// <param name="strUList">Лист счетчиков</param>
        /// <returns>Запрос</returns>
        protected string GetCountersTableDatePart(string strUList)
        {
            // Unlike the client version, this returns a complete Select with an unqualified
            // interval expression and the same half-open date range. strUList must be valid inside
            // in (...).
            return @"
					                  Select 
						                  GUID, LastReset, Time, " + GetInterval() + @" as DateParts, RowID, RxBytes, TxBytes 
					                  from ExtCounterLog  
					                  where " + _dc.WhereServerID() + @" and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + @"' 
                            and GUID in (" + strUList + ")";
        }

        /// <summary>
        /// Сформировать часть запроса для счетчиков
        /// </summary>
        /// <param name="strUList">Лист счетчиков</param>
        /// <returns>Запрос</returns>
        protected string GetCountersQuery(string strUList)
        {
            // strQuery starts as null, and appending a string to null yields that string.
            string strQuery = null,
                strTableDatePart = GetCountersTableDatePart(strUList);

            // Per GUID, LastReset and interval, traffic is the maximum counter value in the
            // interval minus a baseline. The baseline is the last earlier row with the same GUID
            // and LastReset, or the first row in the interval when there is none. Max stands for
            // the end value, which holds while a counter only grows within one LastReset;
            // LastReset is matched with null equal to null. Example: baseline 1000 and values 1200
            // and 1500 give 500. After a reset, values 20 and 80 with no earlier row give 60, so
            // the interval totals 560. The other columns are constant zeros so the rows match the
            // client query shape in a union.
            strQuery += @"
              Select 
                 " + _dc.SQLGuidToString("T1", "GUID") + @", T1.DateParts as ""Interval"", SUM(MaxRxBytes - MinRxBytes) as ""RxBytes"", 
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
                                (" + strTableDatePart + @") as TableDatePart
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
                 from (" + strTableDatePart + @") as D1 
                 group by GUID, LastReset, DateParts
              ) as T2 on T2.GUID=T1.GUID and (T2.LastReset=T1.LastReset or (T2.LastReset is null and T1.LastReset is null)) and T2.DateParts=T1.DateParts 
              group by T1.GUID/*, T1.LastReset*/, T1.DateParts";

            return strQuery;
        }

        /// <summary>
        /// Сформировать запрос для выбранных счетчиков
        /// </summary>
        /// <param name="liCnt">Выбранный счетчик</param>
        /// <returns>Запрос</returns>
        protected string GetCountersQuery2(ListItem liCnt)
        {
            // Follows the GetSelGroupsQuery pattern for counters: per-counter rows for the item's
            // Value are summed again per Interval under the item's VirtCntGuid.
            string strCntGuid = liCnt.Attributes["VirtCntGuid"],
            strQuery = @"
                Select 
                   " + _dc.SQLGuidValueToString(strCntGuid) +
                   string.Format(@" as ""GUID"", {0}Interval{1} as ""Interval"", SUM({0}RxBytes{1}) as ""RxBytes"", SUM({0}TxBytes{1}) as ""TxBytes"", SUM({0}CacheBytes{1}) as ""CacheBytes"", 
                   SUM({0}RxMailBytes{1}) as ""RxMailBytes"", SUM({0}TxMailBytes{1}) as ""TxMailBytes"", SUM({0}BillTraffic{1}) as ""BillTraffic"", SUM({0}MoneyTraffic{1}) as ""MoneyTraffic"", SUM({0}MoneyTime{1}) as ""MoneyTime"" ", 
                    _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + @"
                from 
                  (" + GetCountersQuery(liCnt.Value) + @"
                  ) as L3 
                  group by " + string.Format("{0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());

            return strQuery;
        }
        #endregion

        /// <summary>
        /// Сформировать запрос для сбора статистики
        /// </summary>
        /// <param name="sortExpression">Поля для сортировки данных</param>
        /// <param name="startRowIndex">Стартовая строка выборки данных из MS SQL</param>
        /// <param name="maximumRows">Количество выбираемых данных</param>
        /// <param name="sender">Объект</param>
        /// <returns>Сформированный запрос</returns>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows,
            TIBasicDataObject sender)
        {
            // A null list returns _strQuery unchanged. Items with a null Value are skipped.
            if( _licTypesLst != null)
            {
                string strQue = null;
                foreach (ListItem li in _licTypesLst)
                {
                    if (li.Value != null)
                    {
                        // Code 0 goes to GetClientsQuery, 1 to GetGroupsQuery, 2 to
                        // GetCountersQuery, 3 and 5 to GetSelGroupsQuery, and 7, 8 and 9 to
                        // GetCountersQuery2.
                        if (li.Text == "0")
                            strQue = GetClientsQuery(li.Value, 0);
                        else if (li.Text == "1")
                            strQue = GetGroupsQuery(li.Value);
                        else if (li.Text == "2")
                            strQue = GetCountersQuery(li.Value);
                        else if (li.Text == "4" || li.Text == "6")
                        {
                            // нужно отобрать клиентов и группы
                            strQue = null;
                            // These flags make GetData call FillSelItem, which builds summed rows
                            // out of rows returned by the other items.
                            if (li.Text == "4")
                                IsSelClientsBuild = true;
                            else
                                IsSelGroupsBuild = true;
                        }
                        else if (li.Text == "3" || li.Text == "5")
                            strQue = GetSelGroupsQuery(li);
                        else if (li.Text == "7" || li.Text == "8" || li.Text == "9")
                            strQue = GetCountersQuery2(li);

                        if (strQue != null)
                        {
                            // The first query starts _strQuery, and later ones are appended after
                            // union. Every part must therefore produce the same columns in the
                            // same order.
                            if (_strQuery == null)
                            {
                                _strQuery = strQue;
                            }
                            else
                            {
                                _strQuery += @"
                                    union 
                                 " + strQue;
                            }
                        }
                    }
                }

                if (_strQuery != null)
                {
                    // A non-empty sortExpression is appended as given unless _IsBaseSort is set.
                    // Otherwise the result is ordered by Interval, except for admin reports, which
                    // get no order by.
                    if (sortExpression != "" && !_IsBaseSort)
                    {
                        _strQuery += @"
                         order by " + sortExpression;
                    }
                    else
                    {
                        if (!_IsAdminRep)
                            _strQuery += @" order by " + string.Format("{0}Interval{1}", _dc.GetOpeningBracket(),
                                                                       _dc.GetClosingBracket());
                    }
                }
            }

            // Returns null when no item produced SQL and _strQuery was null on entry.
            return _strQuery;
        }
        /// <summary>
        /// Minutes between local time and UTC, taken once when the object is created; for example
        /// 180 at UTC+3. The same offset is applied to every row whatever its date.
        /// </summary>
        private int _iDiffTime = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;

        /// <summary>
        /// Выбрать данные из источника
        /// </summary>
        /// <param name="sortExpression">Поля для сортировки данных</param>
        /// <returns>Выбранные данные</returns>
        public override System.Data.DataSet GetData(string sortExpression)
        {
            DataSet ds=new DataSet();
            // The reader is parsed as XML. ReadXml without a schema infers string columns, and the
            // string casts in FillSelItem rely on that.
            TextReader txReader = DoQuery(sortExpression, 0, 0);
            if(txReader != null)
            {
                ds.ReadXml(txReader);
                if (ds.Tables.Count > 0)
                {
                    // Each flag is cleared before FillSelItem runs, so later calls repeat the
                    // summing only if GetSQL sets the flag again.
                    if (IsSelClientsBuild)
                    {
                        IsSelClientsBuild = false;
                        FillSelItem(ds.Tables[0], "4");
                    }

                    if (IsSelGroupsBuild)
                    {
                        IsSelGroupsBuild = false;
                        FillSelItem(ds.Tables[0], "6");
                    }
                }
            }

            // When there is no result, an empty table of the strClmArr columns, all typed as
            // string, is supplied so consumers still find the expected columns.
            if(ds.Tables.Count == 0)
            {
                DataTable dt = new DataTable();
                for(int i = 0; i < strClmArr.Length; i++)
                {
                    dt.Columns.Add(new DataColumn(strClmArr[i], typeof(string)));
                }
                ds.Tables.Add(dt);
            }

            return ds;
        }
    #region Функции, связанные с временем
    /// <summary>
    /// Вычислить функцию преобразования к временному интервалу
    /// </summary>
    /// <returns>Подзапрос</returns>
    protected string GetInterval()
    {
        // The unqualified form is used for ExtCounterLog, whose Time needs no table prefix.
        return GetInterval(null);
    }
    
    /// <summary>
    /// Вычислить функцию преобразования к временному интервалу
    /// </summary>
    /// <returns>Подзапрос</returns>
    protected string GetInterval(string strTable)
    {
        string strQuery = null,
            strTab = (string.IsNullOrEmpty(strTable)) ? "" : strTable + ".";

        // IsLogDBType selects the strftime form; the other branch builds DatePart and DateAdd.
        if (TIBasicDataObject.IsLogDBType(this.GetDBType())) // sqlite
        {
            
            string strDatePart = "%d%H";
            string strDateSelPart = "%m%d";
            
            // Example: with a 180-minute shift, a row at 21:30 on the 6th of March falls at 00:30
            // on the 7th. It gets the key 0700 in day-hour mode, or 0307 in month-day mode.
            if (_iGrTime > 0)
            {
                strDatePart = strDateSelPart;
            }

            // The key holds no month in day-hour mode and no year in month-day mode. Rows a month
            // or a year apart therefore share a bucket.
            strQuery = "strftime(\"" + strDatePart + "\", datetime(" + strTab + "Time, '"+_iDiffTime.ToString()+" minutes'))";
        }
        else // mssql
        {
            string strDatePart = "dd";
            string strDateSelPart = "hh";
            if (_iGrTime > 0)
            {
                strDatePart = "mm";
                strDateSelPart = "dd";
            }
            // Gives day*100+hour as a number, for example 7*100+0 = 700, or month*100+day when
            // _iGrTime is positive. Unlike the text key, it has no leading zero. {0} is filled
            // with _dc.GetDatePartSymb() around each date-part name.
            strQuery = string.Format("(DatePart({0}" + strDatePart + @"{0}, DateAdd({0}mi{0}, "+_iDiffTime.ToString()+@", " + strTab + @"Time))*100+DatePart({0}" + 
                            strDateSelPart + @"{0}, DateAdd({0}mi{0}, "+_iDiffTime.ToString()+@", " + strTab + @"Time)))", _dc.GetDatePartSymb());
        }

        return strQuery;
    }
    #endregion

    /// <summary>
    /// FillSelItem uses index 0 as the GUID column, 1 as Interval, and 2 through 9 as the summed
    /// value columns.
    /// </summary>
    private static string[] strClmArr = new string[] { "_GUID_GUID", "Interval", "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "BillTraffic", "MoneyTraffic", "TxMailBytes", "MoneyTime"};

    /// <summary>
    /// Просуммировать данные для группы - группы пользователей, группы счетчиков
    /// </summary>
    /// <param name="dt">Таблицы с данными</param>
    /// <param name="strType">Тип данных</param>
    protected void FillSelItem(DataTable dt, string strType)
    {
        // Nothing happens when no list item carries this type code.
        ListItem li = this._licTypesLst.FindByText(strType);
        if(li != null)
        {
            string strUserList = li.Value;
            // A '' entry is passed to GetGuidListWithOutVoid by ref and replaced by the empty GUID
            // in braces, so rows whose _GUID_GUID is that literal are matched. The comma is added
            // only if the list is not empty.
            int iVoidPos = strUserList.LastIndexOf("''");
            if(iVoidPos >= 0)
            {
                GetGuidListWithOutVoid(ref strUserList, iVoidPos);
                strUserList += ((strUserList != "") ? ", " : "") + "'{" + Guid.Empty + "}'";
            }
            // Uses DataTable.Select with an IN list, so the text must be valid filter syntax, such
            // as '{A}', '{B}'.
            DataRow[] drSel = dt.Select(@"_GUID_GUID in(" + strUserList + ")");
            if(drSel != null)
            {
                if(drSel.GetLength(0) > 0)
                {
                    string[] strValClm = new string[] {strClmArr[2], strClmArr[3], strClmArr[4], strClmArr[5], strClmArr[6], strClmArr[7], strClmArr[8], strClmArr[9]};
                    double[] dArrSum = new double[strValClm.Length];
                    ArrayList arrVal = new ArrayList();
                    foreach(DataRow dr in drSel)
                    {
                        // Collects the distinct Interval values in the order first seen; each
                        // becomes one sum row.
                        if(!arrVal.Contains(dr[strClmArr[1]]))
                        {
                            arrVal.Add(dr[strClmArr[1]]);
                        }
                    }

                    if(arrVal.Count > 0)
                    {
                        // The selected rows are copied into a table with the same schema, so sum
                        // rows added to dt are not picked up by the per-interval Select below.
                        DataTable dtSel = dt.Clone(); // Отобранные данные с типом в виде счетчика

                        int iPos = 0;
                        foreach(DataRow dr in drSel)
                        {
                            DataRow drNew = dtSel.NewRow();
                            foreach (DataColumn dataColumn in dr.Table.Columns)
                            {
                                drNew[dataColumn.ColumnName] = dr[dataColumn.ColumnName];
                            }
                            dtSel.Rows.Add(drNew);
                        }

                        // Посчитать
                        foreach(string str in arrVal)
                        {
                            // arrVal[iPos] holds the same value as str, and iPos advances with the
                            // loop.
                            DataRow[] drVal = dtSel.Select(@"Interval='" + arrVal[iPos] + "'");
                            foreach(DataRow dr in drVal)
                            {
                                for(int i = 0; i < strValClm.Length; i++)
                                {
                                    double dTrf = 0;
                                    // Text that does not parse counts as 0. For example, RxBytes
                                    // "100" and "250" in one interval give 350.
                                    Double.TryParse((string)dr[strValClm[i]], out dTrf);
                                    dArrSum[i] += dTrf;
                                }
                            }
                            // Добавить суммарное значение
                            DataRow drSum = dt.NewRow();
                            // The sum row is labelled with the item's VirtCntGuid and added to dt
                            // beside the selected rows, which remain.
                            drSum[strClmArr[0]] = li.Attributes["VirtCntGuid"];
                            drSum[strClmArr[1]] = (string)arrVal[iPos];
                            for(int i = 0; i < strValClm.Length; i++)
                            {
                                drSum[strValClm[i]] = dArrSum[i].ToString();
                                // Each sum is reset after use so the next interval starts from
                                // zero.
                                dArrSum[i] = 0;
                            }
                            dt.Rows.Add(drSum);
                            iPos++;
                        }
                    }
                }
            }
        }
    }

    }
}
#endregion

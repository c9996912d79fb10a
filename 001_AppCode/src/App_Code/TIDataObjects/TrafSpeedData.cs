/*
 * Builds SQL that turns cumulative traffic counter samples into per-interval speeds, runs it, and
 * appends aggregate rows for selected sets of items. GetSQL walks the _licTypesLst items, picks a
 * builder from each item's Text code, and joins the pieces with union. The client, group and
 * counter builders share one self-join that pairs each sample with the latest earlier sample for
 * the same GUID. Every piece yields the same seven columns (GUID, Time and five rates), so the
 * union lines up. IsSelClientsBuild and IsSelGroupsBuild are set while the SQL is built and read
 * in GetData after the rows come back, so the two steps share state on the instance.
 */
#region Using directives

using System;
using System.Collections;
using System.Web.UI.WebControls;
using TIObjects.Users;
using GalleTia.WA.Configuration;
using System.IO;
using System.Data;
using TIDataObjects;


#endregion

namespace TIDataObjects
{
    #region TrafSpeedData class
    /// <summary>
    /// Uses _dc for dialect-specific SQL fragments, plus the date range, tariffGUID, the item list
    /// and the flags, all declared in BaseTrafData.
    /// </summary>
    public class TrafSpeedData : BaseTrafData
    {
        #region Разбор SQL-Skel - Группировка по пользователям.

        /// <summary>
        /// Returns a derived table over UserCounterLog. Rows are limited to this server, to Time in
        /// [_strDate1, _strDate2), to tariffGUID when it is set (with its quotes doubled), and to
        /// the GUIDs in strUList unless IsNoGuidFilter is true. Counters are summed per user, Time
        /// and LogRef. The text ends in "as ", so the caller must append the alias (D0 or D1)
        /// directly after it.
        /// </summary>
        protected string GetClientsData(string strUList)
        {
            return @"
               (
                   Select 
                      LogRef, " + _dc.GetOpeningBracket() + "user" + _dc.GetClosingBracket() + @" as GUID, Time, Sum(RxBytes) as RX, Sum(TxBytes) as TX, 
                      Sum(CacheBytes) as CacheBytes, Sum(RxMailBytes) as RxMailBytes, Sum(TxMailBytes) as TxMailBytes
                   from UserCounterLog
                   where " + _dc.WhereServerID() + @" and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + @"' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) +
                   
                   "'" +
                   ((tariffGUID == null) ? "" :
                   " and UserCounterLog.Tariff='" + tariffGUID.ToString().Replace("'", "''") +
                   @"'") + " " +
                   @"
                   " + ((IsNoGuidFilter) ?
                   "" :
                   "and " + _dc.GetOpeningBracket() + "user" + _dc.GetClosingBracket() + " in (" + strUList + ")") +
                   @"
                   " + "group by " + _dc.GetOpeningBracket() + "user" + _dc.GetClosingBracket() + ", Time, LogRef" + @"
                ) as ";
        }

        /// <summary>
        /// With IsForGroup 0, strUList is used as a ready IN list of user GUIDs. With 1 or 2 it is
        /// read as group GUIDs and replaced by a subselect of their member users. Mode 1 also wraps
        /// the result in a per-Time sum labelled with the group GUID, while mode 2 leaves that
        /// wrapping to GetSelGroupsQuery. When IsNoGuidFilter is set, the group step is skipped.
        /// </summary>
        protected string GetClientsQuery(string strUList, int IsForGroup)
        {
            String strQuery = null;

            if (IsForGroup > 0 && !IsNoGuidFilter)
            {
                String stGroups = null;
                String stGroupFilter = null;
                if ((IsForGroup == 1))
                {
                    // The group GUID is rendered into the outer GUID column before strUList is
                    // rewritten below. The "from (" opened here is closed by the block at the end
                    // of the method.
                    strQuery +=
                    @"Select 
             " + _dc.SQLGuidValueToString(strUList) + " as " + "\"GUID\", " + _dc.GetOpeningBracket() + "Time" + _dc.GetClosingBracket() + " as " + "\"Time\", " +
            "SUM(" + _dc.GetOpeningBracket() + "RxBytes" + _dc.GetClosingBracket() + ") as " + "\"RxBytes\", " + "SUM(" + _dc.GetOpeningBracket() + "TxBytes" + _dc.GetClosingBracket() + ") as " + "\"TxBytes\", " +
            @" 
             SUM(" + _dc.GetOpeningBracket() + "CacheBytes" + _dc.GetClosingBracket() + ") as " + "\"CacheBytes\", " + "SUM(" + _dc.GetOpeningBracket() + "RxMailBytes" + _dc.GetClosingBracket() + ") as " + "\"RxMailBytes\", " +
            @"SUM(" + _dc.GetOpeningBracket() + "TxMailBytes" + _dc.GetClosingBracket() + ") as " + "\"TxMailBytes\" " +
            @"
          from (
                  ";
                    // This literal becomes an empty quoted string and a single GUID without commas
                    // gets quoted. A comma-separated list is assumed to be quoted already and is
                    // kept as given.
                    if ((strUList == "{00000000-0000-0000-0000-000000000000}"))
                    {
                        strUList = "''";
                    }
                    else if (!strUList.Contains(","))
                    {
                        strUList = "'" + strUList + "'";
                    }
                }
                // Проверка на включение в фильтр собственной группы
                bool isEmpty = (strUList == "''");
                // A "''" entry adds the dialect's NULL check on OwnerGroup, so users without an
                // owner group are included. If other GUIDs remain, the first four characters are
                // cut off, which assumes the list starts with "'', ". For example, "'', '{A}'"
                // becomes "'{A}'" and the filter becomes "(OwnerGroup in ('{A}') or <null
                // check>)".
                if (strUList.LastIndexOf("''") >= 0)
                {
                    stGroups = _dc.CheckStrValNULL("OwnerGroup");
                    if (!isEmpty)
                    {
                        stGroups = " or " + _dc.CheckStrValNULL("OwnerGroup");
                        strUList = strUList.Substring(4);
                        stGroupFilter = "(OwnerGroup in (" + strUList + ")" + stGroups + ")";
                    }
                    else
                    {
                        stGroupFilter = stGroups;
                    }
                }
                else
                {
                    stGroupFilter = "OwnerGroup in (" + strUList + ")";
                }
                // From here on strUList is a subselect of non-group members, which GetClientsData
                // places inside its IN (...) clause.
                strUList =
                    "Select GUID from UsersAndGroups where " + _dc.WhereServerID() + " and " + stGroupFilter +
                        " and IsGroup=0/* and IsAccGroup=0*/";
            }
            String stUserCountersData = GetClientsData(strUList);

            // The function from GetMaxFunc is opened here and completed by each rate expression as
            // "expr, 0)", so every rate is compared with 0.
            string stLimFunc = _dc.GetMaxFunc();

            // D0 is each sample and TimeStop is the latest earlier sample time for the same GUID.
            // The inner join then fetches that earlier sample, which must have a different LogRef.
            // Counter deltas are divided by the seconds between the two samples and scaled by
            // 8/1024. For example, 768000 bytes over 60 s gives 8*768000/60/1024 = 100. The first
            // sample of each GUID has no predecessor, so it yields no row. Output Time is the
            // earlier sample time.
            strQuery = strQuery +
                    @"Select 
   GUID as """ + "GUID" + @""", TimeStop as """ + "Time" + @""", " + stLimFunc + "8*Rx/DateInterval/1024, 0) as " + "\"RxBytes\"" + @", " + stLimFunc +
                     "8*Tx/DateInterval/1024, 0) as " + "\"TxBytes\"" + @", " + stLimFunc + @"
   8*CacheBytes/DateInterval/1024, 0) as " + "\"CacheBytes\", " + stLimFunc + "8*RxMailBytes/DateInterval/1024, 0) as " +
                     "\"RxMailBytes\"" + @", " + stLimFunc + "8*TxMailBytes/DateInterval/1024, 0) as " + "\"TxMailBytes\"" + 
                     @"
from
	(
		Select 
       D0.Guid, D0.TimeStop, D0.TimeStart, (D0.Rx-D1.Rx) as Rx, (D0.Tx-D1.Tx) as Tx, (D0.CacheBytes-D1.CacheBytes) as CacheBytes, 
       (D0.RxMailBytes-D1.RxMailBytes) as RxMailBytes, (D0.TxMailBytes-D1.TxMailBytes) as TxMailBytes, " +
    _dc.GetDateDiff(string.Format("{0}ss{0}", _dc.GetDatePartSymb()), "TimeStop", "TimeStart") + @" as DateInterval 
		from
			  ( 
					Select 
              D0.LogRef, D0.Guid, D0.Time as TimeStart, Max(D1.Time) as TimeStop, D0.Rx, D0.Tx, D0.CacheBytes, D0.RxMailBytes, D0.TxMailBytes
          from " + stUserCountersData + @"D0
				  left join " + stUserCountersData + @"D1 on D0.Guid=D1.Guid and D0.Time>D1.Time
					group by D0.LogRef, D0.Guid, D0.Time, D0.Rx, D0.Tx, D0.CacheBytes, D0.RxMailBytes, D0.TxMailBytes
			  ) as D0
        inner join
          " + stUserCountersData + @"D1 on D0.GUID=D1.Guid and D0.TimeStop=D1.Time and D0.LogRef<>D1.LogRef
	) as ResTable
  where TimeStop is not null ";
            // Closes the per-Time sum opened for mode 1. The inner query is labelled L1.
            if (IsForGroup == 1)
            {
                strQuery +=
                    @"
               ) as L1 group by " + _dc.GetOpeningBracket() + "Time" + _dc.GetClosingBracket();
            }
            return strQuery;
        }


        /// <summary>
        /// A group item produces mode 1: the members' speeds summed per Time under the group GUID.
        /// </summary>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            return GetClientsQuery(strGroupGuid, 1);
        }

        /// <summary>
        /// Sums the members' speeds per Time under the item's VirtCntGuid attribute rather than its
        /// Value. GetClientsQuery runs in mode 2 so that this method supplies the wrapper.
        /// </summary>
        protected string GetSelGroupsQuery(ListItem liSelGr)
        {
            string strGuidFill = liSelGr.Attributes["VirtCntGuid"];
            string strQuery =
                @"
                 Select 
                    " + _dc.SQLGuidValueToString(strGuidFill) + " as " +
                                          "\"GUID\", " + _dc.GetOpeningBracket() + "Time" + _dc.GetClosingBracket() + " as " +
                                          "\"Time\", " + "SUM(" + _dc.GetOpeningBracket() + "RxBytes" + _dc.GetClosingBracket() + ") as " + "\"RxBytes\", " +
                                          "SUM(" + _dc.GetOpeningBracket() + "TxBytes" + _dc.GetClosingBracket() + ") as " +
                                          "\"TxBytes\", " +
                                          "SUM(" + _dc.GetOpeningBracket() + "CacheBytes" + _dc.GetClosingBracket() + ") as " + "\"CacheBytes\", " +
                                          @" 
                    " + "SUM(" + _dc.GetOpeningBracket() + "RxMailBytes" + _dc.GetClosingBracket() + ") as " + "\"RxMailBytes\", " +
                                          "SUM(" + _dc.GetOpeningBracket() + "TxMailBytes" + _dc.GetClosingBracket() + ") as " + "\"TxMailBytes\" " + @" 
                 from 
                    (
                        ";

            // For these two attribute values and an ADMIN identity, IsNoGuidFilter is raised so
            // the nested query covers every user on the server instead of the listed groups. The
            // flag is read while GetClientsQuery builds its text, so it must be set before that
            // call.
            if ((strGuidFill == "{04148472-37F5-4B8C-AE21-DC56C255D862}") || (strGuidFill == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}"))
            {
                if (TrafInsp.TIIdentity.Current.PermLevel == TrafInsp.APIPermLevel.ADMIN)
                {
                    IsNoGuidFilter = true;
                }
            }

            strQuery +=
                GetClientsQuery(liSelGr.Value, 2) +
                @"
                    ) as L2 
                    group by " + _dc.GetOpeningBracket() + "Time" + _dc.GetClosingBracket();

            // Cleared so that later items in the same GetSQL loop are filtered normally again.
            IsNoGuidFilter = false;

            return strQuery;
        }

        /// <summary>
        /// Same shape as GetClientsData but reads ExtCounterLog, keeps only Rx and Tx, and always
        /// filters by the GUIDs in strUList. It has no tariff or LogRef grouping.
        /// </summary>
        protected string GetCountersTableDatePart(string strUList)
        {
            return @"
                        (	
                            Select 
						                   Guid, Time, Sum(RxBytes) as Rx, Sum(TxBytes) as Tx
					                  from ExtCounterLog  
					                  where " + _dc.WhereServerID() + " and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) +
                 "' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) +
                    @"' 
                            and GUID in (" + strUList + @") 
                            group by GUID, Time
                        ) as ";
        }

        /// <summary>
        /// Applies the same predecessor self-join to external counters. Cache and mail columns are
        /// constant 0 so the rows can be unioned with client rows. Unlike the client version, there
        /// is no LogRef condition on the join.
        /// </summary>
        protected string GetCountersQuery(string strUList)
        {
            String strQuery = null;
            string stCountersData = GetCountersTableDatePart(strUList);

            string stLimFunc = _dc.GetMaxFunc();

            strQuery = strQuery +
                    @"Select 
      GUID as """ + "GUID" + @""", TimeStop as """ + "Time" + @""", " + stLimFunc + "Rx*8/(DateInterval*1024), 0) as " + "\"RxBytes\"" + @", " + stLimFunc + 
                      "Tx*8/(DateInterval*1024), 0) as " + "\"TxBytes\"" + @", 
      0 as """ + "CacheBytes" +
    @""", 0 as """ + "RxMailBytes" + @""", 0 as """ + "TxMailBytes" + @"""
   from
      (
            Select 
               D0.GUID, D0.TimeStop, (D0.Rx-D1.Rx) as Rx, (D0.Tx-D1.Tx) as Tx, " +
                      _dc.GetDateDiff(string.Format("{0}ss{0}", _dc.GetDatePartSymb()), "D0.TimeStop", "D0.TimeStart") + @" as DateInterval  
            from
                  ( 
                        Select D0.GUID, D0.Time as TimeStart, Max(D1.Time) as TimeStop, D0.Rx, D0.Tx -- Rx, Tx
                        from" + stCountersData + @"D0
                        left join" + stCountersData + @"D1 on D0.GUID=D1.GUID and D0.Time>D1.Time
                     group by D0.GUID, D0.Time, D0.Rx, D0.Tx -- Rx, Tx
                  ) as D0
                  inner join" + stCountersData + @"D1 on D0.GUID=D1.GUID and D0.TimeStop=D1.Time
      ) as ResTable
      where TimeStop is not null";
            return strQuery;
        }

        /// <summary>
        /// Wraps GetCountersQuery in a per-Time sum labelled with the VirtCntGuid attribute, so
        /// several counters appear as one series.
        /// </summary>
        protected string GetCountersQuery2(ListItem liCnt)
        {
            string strGuidFill = liCnt.Attributes["VirtCntGuid"];
            string strQuery;

            strQuery = @"
                Select 
                   " + _dc.SQLGuidValueToString(strGuidFill) + " as " +
                      "\"GUID\", " + _dc.GetOpeningBracket() + "Time" + _dc.GetClosingBracket() + " as " + "\"Time\", " + "SUM(" + _dc.GetOpeningBracket() + "RxBytes" + _dc.GetClosingBracket() + ") as " +
                      "\"RxBytes\", " + "SUM(" + _dc.GetOpeningBracket() + "TxBytes" + _dc.GetClosingBracket() + ") as " + "\"TxBytes\", " + "SUM(" + _dc.GetOpeningBracket() + "CacheBytes" + _dc.GetClosingBracket() + ") as " +
                      "\"CacheBytes\", " + @" 
                    " + "SUM(" + _dc.GetOpeningBracket() + "RxMailBytes" + _dc.GetClosingBracket() + ") as " + "\"RxMailBytes\", " + "SUM(" + _dc.GetOpeningBracket() + "TxMailBytes" + _dc.GetClosingBracket() + ") as " +
                     "\"TxMailBytes\" " + @" 
                from 
                  (
                     " +
                        GetCountersQuery(liCnt.Value) +
                        @"
                  ) as L3 
                  group by " + _dc.GetOpeningBracket() + "Time" + _dc.GetClosingBracket();

            return strQuery;
        }
        #endregion

        #region GetSQL

        /// <summary>
        /// Text codes select the builder: 0 clients, 1 groups, 2 counters, 3 or 5 selected groups,
        /// and 7, 8 or 9 aggregated counters. Codes 4 and 6 add no SQL and only set flags that
        /// GetData uses later. The sort and paging arguments do not affect the text.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            if (_licTypesLst != null)
            {
                string TempStrQuery = null;

                foreach (ListItem li in _licTypesLst)
                {
                    if (li.Value != null)
                    {
                        if (li.Text == "0")
                        {
                            TempStrQuery = GetClientsQuery(li.Value, 0);
                        }
                        else if (li.Text == "1")
                        {
                            TempStrQuery = GetGroupsQuery(li.Value);
                        }
                        else if (li.Text == "2")
                        {
                            TempStrQuery = GetCountersQuery(li.Value);
                        }
                        else if (li.Text == "4" || li.Text == "6")
                        {
                            // Items 4 and 6 are aggregated in memory by FillSelItem from rows that
                            // other items return.
                            TempStrQuery = null;
                            if (li.Text == "4")
                            {
                                IsSelClientsBuild = true;
                            }
                            else
                            {
                                IsSelGroupsBuild = true;
                            }
                        }
                        else if (li.Text == "3" || li.Text == "5")
                        {
                            TempStrQuery = GetSelGroupsQuery(li);
                        }
                        else if (li.Text == "7" || li.Text == "8" || li.Text == "9")
                        {
                            TempStrQuery = GetCountersQuery2(li);
                        }

                        // Pieces are joined with union, which also drops rows that are identical
                        // in every column.
                        if (TempStrQuery != null)
                        {
                            if (_strQuery == null)
                            {
                                _strQuery = TempStrQuery;
                            }
                            else
                            {
                                _strQuery += @"
                                    union 
                                 " + TempStrQuery;
                            }
                        }
                    }
                }

                // The combined union is wrapped once and ordered by GUID and then Time through the
                // dialect's GetOrderFields.
                if (_strQuery != null)
                {
                    _strQuery = @"Select *
from
	(
      " + _strQuery + @" 
  ) as ResTbl
order by " + _dc.GetOrderFields("_GUID_GUID, Time");
                }
            }

            return _strQuery;
        }

        #endregion


        #region GetData
        /// <summary>
        /// Column names of the result. Index 0 is the GUID and index 1 is the time. FillSelItem
        /// sums indices 2 to 5, and an empty result gets exactly these six columns.
        /// </summary>
        private static string[] strClmArr = {"_GUID_GUID","Time","RxBytes","TxBytes","CacheBytes","RxMailBytes"};
        
        // Должны помочь окончательно сохранить пустые строки =)
        public override DataSet GetData(string sortExpression)
        {
            // The query result arrives as XML from DoQuery and is loaded into the DataSet. Each
            // flag is cleared before its aggregation runs.
            DataSet ds = new DataSet();
            TextReader tr = DoQuery(null, 0, 0);
            if (tr != null)
            {
                ds.ReadXml(tr);

                if (ds.Tables.Count > 0)
                {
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

            // When there is no reader or the XML has no table, a table of string columns is added,
            // so callers always find Tables[0].
            if (ds.Tables.Count == 0)
            {
                DataTable dt = new DataTable();

                for (int i = 0; i < strClmArr.Length; i++)
                {
                    dt.Columns.Add(new DataColumn(strClmArr[i], typeof (String)));
                }

                ds.Tables.Add(dt);
            }

            return ds;
        }


        /// <summary>
        /// Finds the item with the given Text code, takes its Value as a quoted GUID list, and
        /// appends one row per distinct Time to dt. Each new row carries the item's VirtCntGuid and
        /// the sums of the matched rows. The original rows stay in dt alongside the new ones.
        /// </summary>
        protected void FillSelItem(DataTable dt, string strType)
        {
            ListItem li = _licTypesLst.FindByText(strType);
            if (li != null)
            {
                string strGuidArr = li.Value;
                // A "''" entry is removed through GetGuidListWithOutVoid, and this fixed GUID
                // literal is added in its place so that rows carrying it are matched.
                int iPos = strGuidArr.LastIndexOf("''");
                if (iPos >= 0)
                {
                    GetGuidListWithOutVoid(ref strGuidArr, iPos);

                    strGuidArr += ((strGuidArr != "") ? ", " : "") + @"'{00000000-0000-0000-0000-000000000000}'";
                }

                // DataTable.Select matches the _GUID_GUID column against the list using the same
                // IN syntax.
                DataRow[] drArr = dt.Select("_GUID_GUID in(" + strGuidArr + ")");
                if (drArr != null && drArr.GetLength(0) > 0)
                {
                    string[] strClmNamesAvg = {strClmArr[2],strClmArr[3],strClmArr[4],strClmArr[5]};
                    double[] dArgs = {0,0,0,0};

                    ArrayList alTimeParams = new ArrayList();

                    // Distinct times are collected in order of first appearance, which sets the
                    // order of the appended rows.
                    foreach (DataRow dr in drArr)
                    {
                        if (!alTimeParams.Contains(dr[strClmArr[1]]))
                        {
                            alTimeParams.Add(dr[strClmArr[1]]);
                        }
                    }

                    {
                        {
                            {
                                {
                                    if (alTimeParams.Count > 0)
                                    {
                                        DataTable dt1 = dt.Clone();

                                        #region Делаем копию, чтобы после удаления старых строк был доступ к результирующему набору
                                        int iRow1 = 0;
                                        foreach (DataRow dr in drArr)
                                        {
                                            DataRow dr1 = dt1.NewRow();
                                            foreach (DataColumn dc in dr.Table.Columns)
                                            {
                                                dr1[dc.ColumnName] = dr[dc.ColumnName];
                                            }
                                            dt1.Rows.Add(dr1);
                                        }
                                        #endregion

                                        #region Формируем итоговую строку для группы
                                        // iRow1 advances in step with o, so alTimeParams[iRow1] is
                                        // the same time as o. Rows are taken from the copy dt1, so
                                        // the aggregate rows added to dt are never picked up
                                        // again.
                                        foreach (object o in alTimeParams)
                                        {
                                            DataRow[] drTemp = dt1.Select("Time='" + alTimeParams[iRow1] + "'");
                                            foreach (DataRow drTemp1 in drTemp)
                                            {
                                                for (int i = 0; i < strClmNamesAvg.Length; i++)
                                                {
                                                    double d = 0;
                                                    // Values are held as strings. A value that does not
                                                    // parse counts as 0; for example, "10" and "15.5" at
                                                    // one time give "25.5".
                                                    double.TryParse((string) drTemp1[strClmNamesAvg[i]], out d);

                                                    dArgs[i] += d;
                                                }
                                            }

                                            // The accumulators are reset after each row so sums do
                                            // not carry over between times.
                                            DataRow dr1 = dt.NewRow();
                                            dr1[strClmArr[0]] = li.Attributes["VirtCntGuid"];
                                            dr1[strClmArr[1]] = (string) o;
                                            for (int i = 0; i < strClmNamesAvg.Length; i++)
                                            {
                                                dr1[strClmNamesAvg[i]] = dArgs[i].ToString();
                                                dArgs[i] = 0;
                                            }
                                            dt.Rows.Add(dr1);

                                            iRow1++;
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}

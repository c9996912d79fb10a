/*
 * Builds SQL for a traffic report split into time intervals and turns the result into a DataSet.
 * GetSQL walks the typed list items in _licTypesLst and, by each item's code, asks
 * GetClientsQuery, GetGroupsQuery, GetSelGroupsQuery, GetCountersQuery or GetCountersQuery2 for a
 * subquery. It joins the subqueries with union and adds an order clause. Each subquery yields a
 * GUID, an Interval key from GetInterval and seven traffic columns, in the order of strClmArr.
 * GetData runs the query through DoQuery and reads the XML into a DataSet. For items coded 4 or 6,
 * which GetSQL only flags, FillSelItem then adds summed rows per interval.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Xml.Serialization;

using AjaxControlToolkit;
using TIAspNet;

namespace TIDataObjects
{
    public class TrafTimeData0 : BaseTrafData
    {
        /// <summary>
        /// Above zero, GetInterval switches from day-and-hour keys to month-and-day keys.
        /// </summary>
        public int _iGrTime;

        /// <summary>
        /// Minutes between the server's local time zone and UTC, taken once when the object is
        /// built, e.g. 180 for UTC+3; GetInterval adds it to Time before cutting out the key.
        /// </summary>
        private int _iDiffTime = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;

        /// <summary>
        /// Returns traffic per interval for the users in strUList. With IsForGroup 0 each user's
        /// Guid is kept; 1 reports the whole list under the guid passed in and expands it into
        /// member users; 2 keeps each Guid and also expands. With IsNoGuidFilter set there is
        /// neither expansion nor GUID filter.
        /// </summary>
        protected string GetClientsQuery(string strUList, int IsForGroup, DataConverter _dc)
        {
            string query = "Select ";
            if (IsForGroup == 0 || IsForGroup == 2) // Показывать договора
                query += "Guid, ";
            if (IsForGroup > 0)
            {
                if (IsNoGuidFilter == false)
                {
                    if (IsForGroup == 1)
                    {
                        // The group guid labels every result row, so it is appended before the
                        // list is rewritten below.
                        query += strUList + " as Guid, ";
                        // This exact literal is turned into '' so that the empty-entry branch
                        // below handles it like a bare ''.
                        if (strUList == "'{00000000-0000-0000-0000-000000000000}'")
                            strUList = "''";
                    }
                    string strOwnGroup = null, strOwnGroup2 = null;
                    bool blVoid = strUList == "''";
                    // An '' entry brings in the OwnerGroup condition built by CheckStrValNULL. If
                    // other guids follow, the first four characters (the '' and its ", ") are cut
                    // off, e.g. "'', 'a'" becomes "'a'", and both conditions are joined with or.
                    if (strUList.LastIndexOf("''") >= 0)
                    {
                        strOwnGroup = _dc.CheckStrValNULL("OwnerGroup");
                        if (!blVoid)
                        {
                            strOwnGroup2 = " or " + strOwnGroup;
                            strUList = strUList.Substring(4);
                            strOwnGroup = "(OwnerGroup in (" + strUList + ")" + strOwnGroup2 + ")";
                        }
                    }
                    else
                        strOwnGroup = "OwnerGroup in (" + strUList + ")";
                    // From here on, strUList is a subquery of the non-group users owned by the
                    // chosen groups, used in the GUID in (...) filters below.
                    strUList = "Select GUID from UsersAndGroups where " + _dc.WhereServerID() + " and " + strOwnGroup + " and IsGroup=0/* and IsAccGroup=0*/";
                }
            }
            // Outer level: adds up the per-session deltas of each interval.
            query += string.Format("{0}Interval{1} as {0}Interval{1}, SUM(RxBytes) as RxBytes, SUM(TxBytes) as TxBytes, SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes, SUM(BillTraffic) as BillTraffic, SUM(MoneyTraffic) as MoneyTraffic from (", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // Middle level: counters are cumulative, so per Guid, session, interval and tariff MAX
            // minus MIN is the traffic of that slice, e.g. RxBytes readings 1000 and 1600 within
            // one hour give 600.
            query += string.Format("Select Guid, Session, {0}Interval{1}, Tariff, MAX(RxBytes) - MIN(RxBytes) as RxBytes, MAX(TxBytes) - MIN(TxBytes) as TxBytes, MAX(CacheBytes) - MIN(CacheBytes) as CacheBytes, MAX(RxMailBytes) - MIN(RxMailBytes) as RxMailBytes, MAX(TxMailBytes) - MIN(TxMailBytes) as TxMailBytes, MAX(BillTraffic) - MIN(BillTraffic) as BillTraffic, MAX(MoneyTraffic) - MIN(MoneyTraffic) as MoneyTraffic from (", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // Inner level: tags each UserCounterLog row inside a session's time span with its
            // Interval key.
            query += string.Format("Select Guid, Time, Session, " + GetInterval() + " as {0}Interval{1}, Tariff, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, BillTraffic, MoneyTraffic from (Select MinRowID as Session, D0.Guid, D0.StartSession, MinTime, MaxTime from ", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // D0 takes, for each session start and user in the half-open date range, the row with
            // the lowest RowID. That row gives the session's first time, and its RowID serves as
            // the session id.
            query += "(Select UserBillLog.GUID as Guid, UserBillLog.StartSession as StartSession, UserBillLog.Time as MinTime, UBL1.MinRowID as MinRowID from UserBillLog inner join (Select Min(UBL1.RowID) as MinRowID from UserBillLog as UBL1 "
                + BuildIndex("IX_UserBillLog_Time_Guid_StartSession") + " inner join UserCounterLog on UBL1.LogRef=UserCounterLog.LogRef where " + _dc.WhereServerID("UBL1") + " and UBL1.Time>='"
                + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and UBL1.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' and UBL1.StartSession is not null " + (IsNoGuidFilter ? "" : "and UBL1.GUID in (" + strUList + ")")
                + " group by UBL1.StartSession, UBL1.GUID) as UBL1 on UBL1.MinRowID=UserBillLog.RowID) as D0 inner join";
            // D1 takes the highest RowID to get the session's last time. Joining on Guid and
            // StartSession leaves one time span per session.
            query += "(Select UserBillLog.GUID as Guid, UserBillLog.StartSession as StartSession, UserBillLog.Time as MaxTime, UBL2.MaxRowID as MaxRowID from UserBillLog inner join (Select Max(UBL2.RowID) as MaxRowID from UserBillLog as UBL2 "
                + BuildIndex("IX_UserBillLog_Time_Guid_StartSession") + " inner join UserCounterLog on UBL2.LogRef=UserCounterLog.LogRef where " + _dc.WhereServerID("UBL2") + " and UBL2.Time>='"
                + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and UBL2.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' and UBL2.StartSession is not null " + (IsNoGuidFilter ? "" : "and UBL2.GUID in (" + strUList + ")")
                + " group by UBL2.StartSession, UBL2.GUID) as UBL2 on UBL2.MaxRowID=UserBillLog.RowID) as D1 on D1.Guid=D0.Guid and D1.StartSession=D0.StartSession";
            query += string.Format(") as LS, UserCounterLog where UserCounterLog.{0}User{1}=LS.Guid and UserCounterLog.Time between LS.MinTime and LS.MaxTime) as S group by Guid, Session, {0}Interval{1}, Tariff) as I group by ", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // Mode 1 groups by interval only, so all members merge into one row per interval.
            if (IsForGroup == 0 || IsForGroup == 2)
                query += "I.Guid, ";
            query += "I.Interval";
            return query;
        }

        /// <summary>
        /// Whole-group report: mode 1 with the group guid wrapped in quotes.
        /// </summary>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            return GetClientsQuery("'" + strGroupGuid + "'", 1, _dc);
        }

        /// <summary>
        /// Sums the mode 2 client results per interval under the item's VirtCntGuid attribute.
        /// </summary>
        protected string GetSelGroupsQuery(ListItem liSelGr, DataConverter _dc)
        {
            string strVirtGuid = liSelGr.Attributes["VirtCntGuid"];
            string query = "Select '" + strVirtGuid + string.Format("' as GUID, {0}Interval{1}, SUM(RxBytes)as RxBytes, SUM(TxBytes) as TxBytes, SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes, SUM(BillTraffic) as BillTraffic, SUM(MoneyTraffic) as MoneyTraffic from (", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // For the all-groups or all-clients entry and a manager, the GUID filter is dropped.
            // It is reset right after the call so later items are filtered again.
            if ((strVirtGuid == TIPortal.TrafParamUI.AllGroupGuid || strVirtGuid == TIPortal.TrafParamUI.AllClientGuid) && TrafInsp.TIIdentity.Current.PermLevel == TrafInsp.APIPermLevel.PL_Manager)
                IsNoGuidFilter = true;
            query += GetClientsQuery(liSelGr.Value, 2, _dc);
            query += string.Format(") as L2 group by {0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            IsNoGuidFilter = false;
            return query;
        }

        /// <summary>
        /// Traffic of external counters from ExtCounterLog. Only Rx and Tx exist there, and the
        /// other five columns are 0 so the union with other subqueries lines up.
        /// </summary>
        protected string GetCountersQuery(string strUList, DataConverter _dc)
        {
            string query = null;
            query += string.Format("Select T1.GUID as GUID, T1.Interval as {0}Interval{1}, SUM(MaxRxBytes - MinRxBytes) as RxBytes, SUM(MaxTxBytes - MinTxBytes) as TxBytes, 0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic, 0 as MoneyTraffic", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // T1 holds the minimum readings and T2 the maximum readings, each per GUID, LastReset
            // and interval.
            query += string.Format(" from (Select GUID, LastReset, {0}Interval{1}, Min(RxBytes) as MinRxBytes, Min(TxBytes) as MinTxBytes from (Select GUID, LastReset, Time, " + GetInterval() + " as {0}Interval{1}, RxBytes, TxBytes from ExtCounterLog ", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + BuildIndex("IX_ExtCounterLog_Time_Guid_LastReset");
            query += " where " + _dc.WhereServerID() + " and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' and GUID in (" + strUList + ")";
            query += string.Format(") as D0 group by GUID, LastReset, {0}Interval{1}) as T1 inner join (Select GUID, LastReset, {0}Interval{1}, Max(RxBytes) as MaxRxBytes, Max(TxBytes) as MaxTxBytes from (Select GUID, LastReset, Time, ", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            query += GetInterval() + string.Format(" as {0}Interval{1}, RxBytes, TxBytes from ExtCounterLog ", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + BuildIndex("IX_ExtCounterLog_Time_Guid_LastReset");
            query += " where " + _dc.WhereServerID() + " and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' and GUID in (" + strUList + ")";
            // Joining on LastReset, with null matching null, keeps readings before and after a
            // reset apart, and the outer SUM adds them. E.g. 100→300, then a reset, then 10→50
            // gives 200+40=240.
            query += string.Format(") as D1 group by GUID, LastReset, {0}Interval{1}) as T2 on T2.GUID=T1.GUID and (T2.LastReset=T1.LastReset or (T2.LastReset is null and T1.LastReset is null)) and T2.Interval=T1.Interval group by T1.GUID/*, T1.LastReset*/, T1.Interval", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            return query;
        }

        /// <summary>
        /// Sums the counter traffic of the item's guid list per interval under its VirtCntGuid
        /// attribute.
        /// </summary>
        protected string GetCountersQuery2(ListItem liCnt, DataConverter _dc)
        {
            string query, strVirtGuid = liCnt.Attributes["VirtCntGuid"];
            query = "Select '" + strVirtGuid + string.Format("' as GUID, {0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + ", SUM(RxBytes)as RxBytes, SUM(TxBytes) as TxBytes, SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes, SUM(BillTraffic) as BillTraffic, SUM(MoneyTraffic) as MoneyTraffic from (";
            query += GetCountersQuery(liCnt.Value, _dc);
            query += string.Format(") as L3 group by {0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            return query;
        }

        /// <summary>
        /// Builds _strQuery as a union of one subquery per list item. Text holds the item's type
        /// code and Value holds a quoted guid list.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            if (_licTypesLst != null)
            {
                string strSQLBase = null;
                foreach (ListItem li in _licTypesLst)
                {
                    if (li.Value != null)
                    {
                        if (li.Text == "0") // Clients\Contracts
                        {
                            strSQLBase = GetClientsQuery(li.Value, 0, _dc);
                        }
                        else if (li.Text == "1") // Groups
                        {
                            strSQLBase = GetGroupsQuery(li.Value);
                        }
                        else if (li.Text == "2") // Counters
                        {
                            strSQLBase = GetCountersQuery(li.Value, _dc);
                        }
                        else if (li.Text == "4" || li.Text == "6")
                        {
                            // Codes 4 and 6 add no SQL. The flag makes GetData sum them later from
                            // rows already in the result.
                            strSQLBase = null;
                            if (li.Text == "4")
                                IsSelClientsBuild = true;
                            else
                                IsSelGroupsBuild = true;
                        }
                        else if (li.Text == "3" || li.Text == "5") // Sel Groups
                        {
                            strSQLBase = GetSelGroupsQuery(li, _dc);
                        }
                        else if (li.Text == "7" || li.Text == "8" || li.Text == "9")
                        {
                            strSQLBase = GetCountersQuery2(li, _dc);
                        }
                        if (strSQLBase != null)
                        {
                            if (_strQuery == null)
                            {
                                _strQuery = strSQLBase;
                            }
                            else
                            {
                                // Plain union, unlike union all, drops duplicate rows.
                                _strQuery += " union " + strSQLBase;
                            }
                        }
                    }
                }
                if (_strQuery != null)
                {
                    // An explicit sort wins unless _IsBaseSort is set. Otherwise non-admin reports
                    // sort by Interval and admin reports get no order.
                    if (sortExpression != "" && !_IsBaseSort)
                    {
                        _strQuery += " order by " + sortExpression;
                    }
                    else if (!_IsAdminRep)
                    {
                        _strQuery += string.Format(" order by {0}Interval{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
                    }
                }
            }
            return _strQuery;
        }

        /// <summary>
        /// Runs the whole query without paging and returns a DataSet that has at least one table.
        /// </summary>
        public DataSet GetData(string sortExpression)
        {
            DataSet dsReport = new DataSet();
            TextReader strXml = DoQuery(sortExpression, 0, 0);
            if (strXml != null)
            {
                dsReport.ReadXml(strXml);
                // Each flag is cleared before FillSelItem so the next call starts without it.
                if (IsSelClientsBuild)
                {
                    IsSelClientsBuild = false;
                    FillSelItem(dsReport.Tables[0], "4");
                }
                if (IsSelGroupsBuild)
                {
                    IsSelGroupsBuild = false;
                    FillSelItem(dsReport.Tables[0], "6");
                }
            }
            // If nothing was read, an empty table with string columns in strClmArr order still
            // gives callers Tables[0].
            if (dsReport.Tables.Count == 0)
            {
                DataTable dt = new DataTable();
                for (int i = 0; i < strClmArr.Length; i++)
                {
                    dt.Columns.Add(new DataColumn(strClmArr[i], typeof(String)));
                }
                dsReport.Tables.Add(dt);
            }
            return dsReport;
        }

        /// <summary>
        /// Returns the SQL expression for the interval key, with Time shifted by _iDiffTime
        /// minutes. For SQLite it is strftime text such as '1509' (day 15, hour 09), or '0307' (7
        /// March) when _iGrTime &gt; 0. Otherwise it is day*100+hour, e.g. 15*100+9 = 1509, or
        /// month*100+day = 307.
        /// </summary>
        protected string GetInterval()
        {
            string strIntv = null;
            if (GetDBType() == TrafInsp.APIDBType.DT_SQLITE)
            {
                string strIntvD = "%d%H", strIntvM = "%m%d";
                if (_iGrTime > 0)
                {
                    strIntvD = strIntvM;
                }
                strIntv = "strftime(\"" + strIntvD + "\", datetime(Time, '" + _iDiffTime.ToString() + " minute'))";
            }
            else
            {
                string strIntvD = "dd", strIntvM = "hh";
                if (_iGrTime > 0)
                {
                    strIntvD = "mm";
                    strIntvM = "dd";
                }
                strIntv = string.Format("(DatePart({0}" + strIntvD + "{0}, DateAdd({0}mi{0}, " + _iDiffTime.ToString() + ", Time))*100+DatePart({0}" + strIntvM + "{0}, DateAdd({0}mi{0}, " + _iDiffTime.ToString() + ", Time)))", _dc.GetDatePartSymb());
            }
            return strIntv;
        }

        /// <summary>
        /// Adds one row per interval found among the result rows of the guids of the item coded
        /// strType. Each new row is labelled with the item's VirtCntGuid and holds the sums.
        /// </summary>
        protected void FillSelItem(DataTable dt, string strType)
        {
            ListItem liSel = _licTypesLst.FindByText(strType);
            if (liSel != null)
            {
                string strGuid = liSel.Value;
                // An '' entry is removed by GetGuidListWithOutVoid, and the literal below is added
                // so rows carrying it are summed too.
                int iLast0 = strGuid.LastIndexOf("''");
                if (iLast0 >= 0)
                {
                    GetGuidListWithOutVoid(ref strGuid, iLast0);
                    strGuid += (strGuid != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'";
                }
                DataRow[] dr = dt.Select("GUID in(" + strGuid + ")");
                if (dr != null && dr.GetLength(0) > 0)
                {
                    string[] strInitCls = { strClmArr[2], strClmArr[3], strClmArr[4], strClmArr[5], strClmArr[6], strClmArr[7], strClmArr[8] };
                    double[] dInitVals = { 0, 0, 0, 0, 0, 0, 0 };
                    // Distinct Interval values, in first-seen order.
                    ArrayList intsDistinct = new ArrayList();
                    foreach (DataRow row in dr)
                    {
                        if (!intsDistinct.Contains(row[strClmArr[1]]))
                            intsDistinct.Add(row[strClmArr[1]]);
                    }
                    if (intsDistinct.Count > 0)
                    {
                        // The matched rows are copied into a clone. The per-interval Select below
                        // then sees only them, not the rows this loop adds to dt.
                        DataTable dtt = dt.Clone();
                        DataRow rdst;
                        int i = 0;
                        foreach (DataRow row in dr)
                        {
                            rdst = dtt.NewRow();
                            foreach (DataColumn dc in row.Table.Columns)
                            {
                                rdst[dc.ColumnName] = row[dc.ColumnName];
                            }
                            dtt.Rows.Add(rdst);
                        }
                        foreach (string strInterval in intsDistinct)
                        {
                            dr = dtt.Select("Interval='" + intsDistinct[i] + "'");
                            foreach (DataRow row in dr)
                            {
                                double dVal = 0;
                                for (int j = 0; j < strInitCls.Length; j++)
                                {
                                    dVal = 0;
                                    // Values read from XML are strings, and text that does not
                                    // parse counts as 0. E.g. RxBytes "100" and "250" at one
                                    // interval give "350".
                                    Double.TryParse((string)row[strInitCls[j]], out dVal);
                                    dInitVals[j] += dVal;
                                }
                            }
                            rdst = dt.NewRow();
                            rdst[strClmArr[0]] = liSel.Attributes["VirtCntGuid"];
                            rdst[strClmArr[1]] = (string)intsDistinct[i];
                            for (int j = 0; j < strInitCls.Length; j++)
                            {
                                rdst[strInitCls[j]] = dInitVals[j].ToString();
                                // Reset so the next interval starts from zero.
                                dInitVals[j] = 0;
                            }
                            dt.Rows.Add(rdst);
                            i++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Column order of the report rows: 0 GUID, 1 Interval, 2–8 the seven traffic sums.
        /// </summary>
        static string[] strClmArr = { "GUID", "Interval", "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "TxMailBytes", "BillTraffic", "MoneyTraffic" };
    }
}

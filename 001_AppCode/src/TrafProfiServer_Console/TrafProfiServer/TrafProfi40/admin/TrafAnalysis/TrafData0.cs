/*
 * Builds the SQL for a traffic report over a date range and loads its XML result into a DataSet.
 * GetSQL walks _licTypesLst, where each item's Text is a type code and its Value a quoted GUID
 * list, and unions one subquery per item. The subqueries give per-client, per-group or per-counter
 * traffic, or one summed row for a virtual selection. Traffic is the last snapshot minus the first
 * snapshot of each session inside the range. GetSQL also sets IsNoSort, IsAfterSort and the
 * inherited IsSelClientsBuild/IsSelGroupsBuild flags, which GetData later reads to pick a schema,
 * fill placeholder rows and sort in memory.
 */
namespace TIDataObjects
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Hosting;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    using System.Data.SqlClient;
    using System.IO;
    using TrafInsp;

    public class TrafData0 : BaseTrafData
    {
        #region Variables

        /// <summary>
        /// Set by GetSQL. True when rows are ordered by their position in _licSelectedCounters
        /// rather than by a caller's sort expression. GetData reads it to choose traf_a.xsd or
        /// traf_b.xsd.
        /// </summary>
        private bool IsNoSort = true;
        /// <summary>
        /// Marker for the void group inside a GUID list, written as an empty quoted SQL string. Its
        /// presence makes GetGuidCond add the _dc.CheckStrValNULL condition, and makes
        /// GetGroupsQuery and FillSelItem use the all-zero GUID row instead.
        /// </summary>
        private const string cstrVoidGuid = "''";
        /// <summary>
        /// Sort expression kept from GetSQL so GetData can apply it after placeholder rows are
        /// filled.
        /// </summary>
        private string strSortExpr;
        /// <summary>
        /// True when GetSQL left out ORDER BY because FillSelItem still has to overwrite row
        /// values. GetData then sorts through a DataView.
        /// </summary>
        private bool IsAfterSort = false;

        #endregion

        /// <summary>
        /// Turns a GUID list into a WHERE fragment on strField. A list that is exactly the marker
        /// yields only the _dc.CheckStrValNULL condition. A list that contains the marker elsewhere
        /// is first passed through GetGuidListWithOutVoid and then ORed with that condition, giving
        /// "(field in (...) or ...)". A list without the marker yields a plain "field in (...)".
        /// </summary>
        protected string GetGuidCond(string strUList, string strField)
        {
            string strUList0 = null, strCond = null;
            bool IsVoidGroup = strUList == cstrVoidGuid;

            // Uses the last occurrence of the marker, and GetGuidListWithOutVoid receives that
            // position.
            int posEnd = strUList.LastIndexOf(cstrVoidGuid);

            if (posEnd >= 0)
            {
                strUList0 = _dc.CheckStrValNULL("OwnerGroup");
                if (!IsVoidGroup)
                {
                    strCond = " or " + strUList0;
                    GetGuidListWithOutVoid(ref strUList, posEnd);
                    strCond = "(" + strField + " in (" + strUList + ")" + strCond + ")";
                }
                else strCond = strUList0;
            }
            else strCond = strField + " in (" + strUList + ")";
            return strCond;
        }

        /// <summary>
        /// Returns summed traffic counters per session pair. D1 takes the lowest RowID per GUID and
        /// StartSession inside the range, D2 takes the highest, and every counter is summed as D2
        /// minus D1. Example: first row RxBytes 1000 and last row RxBytes 4500 gives 3500. With
        /// IsForGroup false the result is a complete per-client query. With IsForGroup true it is a
        /// fragment grouped by ParentGUID that GetGroupsQuery or GetSelGroupsQuery wraps.
        /// </summary>
        protected string GetClientsQuery(string strUList, bool IsForGroup)
        {
            string strQuery = null, strQueryFirst, strQuerySecond, strAddTbl = null;

            if (!IsForGroup)
            {
                // Outer query for the client case. It sums the traffic rows and the zero rows
                // below per GUID and DisplayName, so each client appears once.
                strQueryFirst = "Select GUID, DisplayName, Sum(RxBytes) as RxBytes, Sum(TxBytes) as TxBytes," +
                    " Sum(CacheBytes) as CacheBytes, Sum(RxMailBytes) as RxMailBytes, Sum(TxMailBytes) as TxMailBytes," +
                    " Sum(BillTraffic) as BillTraffic, Sum(MoneyTraffic) as MoneyTraffic, Sum(MoneyTime) as MoneyTime from (";

                strQueryFirst += "Select UAG.GUID, UAG.DisplayName, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, BillTraffic, MoneyTraffic, MoneyTime from /*UsersAndGroups as UAG inner join*/ (Select";
                // Closes the "GUID in (" that the D1 and D2 subqueries open, so strUList must
                // already be a quoted, comma-separated list.
                strQuerySecond = strUList + ")";
                strQuery = " group by D1.GUID/*, D1.Tariff*/) as D0 left join UsersAndGroups as UAG on UAG.GUID=D0.GUID";

                // Adds a zero row for every listed client, so clients with no log rows in the
                // range still show up with zeros.
                strQuery += " union" +
                    " Select GUID, DisplayName, 0 as RxBytes, 0 as TxBytes, 0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes," +
                    " 0 as BillTraffic, 0 as MoneyTraffic, 0 as MoneyTime from UsersAndGroups where" + " GUID in (" + strUList + ")) as ResTbl group by GUID, DisplayName";
            }
            else
            {
                strQueryFirst = "Select";
                // When IsNoGuidFilter is set, the GUID filter is left out entirely. The D1 and D2
                // subqueries also skip opening "GUID in (".
                if (IsNoGuidFilter)
                {
                    strQuerySecond = "";
                }
                else strQuerySecond = "Select GUID from UsersAndGroups where " + GetGuidCond(strUList, "OwnerGroup") +
                    " and IsGroup=0/* and IsAccGroup=0*/)";
                strQuery = " group by D1.ParentGUID";
            }
            // The GUID or ParentGUID column is selected only when _IsAdminRep is set.
            strQueryFirst += (_IsAdminRep ? (string.Format(" D1.{0}, /*D1.Tariff,*/", IsForGroup ? "ParentGUID" : "GUID")) : "") +
                " SUM(D2.RxBytes - D1.RxBytes) as RxBytes, SUM(D2.TxBytes - D1.TxBytes) as TxBytes," +
                " SUM(D2.CacheBytes - D1.CacheBytes) as CacheBytes, SUM(D2.RxMailBytes - D1.RxMailBytes) as RxMailBytes," +
                " SUM(D2.TxMailBytes - D1.TxMailBytes) as TxMailBytes, SUM(D2.BillTraffic - D1.BillTraffic) as BillTraffic," +
                " SUM(D2.MoneyTraffic - D1.MoneyTraffic) as MoneyTraffic, SUM(D2.MoneyTime - D1.MoneyTime) as MoneyTime from";

            // D1 holds the first log row of each session: ParentGUID is looked up from
            // UsersAndGroups per row when grouping by group. BuildIndex supplies an index clause
            // for the inner scan.
            strQueryFirst +=
                " (Select UserBillLog.GUID, UserBillLog.StartSession, UBL1.MinRowID, UserCounterLog.Tariff," +
                " UserCounterLog.RxBytes, UserCounterLog.TxBytes, UserCounterLog.CacheBytes," +
                " UserCounterLog.RxMailBytes, UserCounterLog.TxMailBytes, UserCounterLog.BillTraffic, UserCounterLog.MoneyTraffic, UserBillLog.MoneyTime" +
                (IsForGroup ? ", UBL1.ParentGUID" : "") +
                " from UserBillLog" +
                " inner join (Select Min(UBL1.RowID) as MinRowID" +
                (IsForGroup ? ", (Select OwnerGroup from UsersAndGroups where GUID=UBL1.GUID) as ParentGUID" : "") +
                " from UserBillLog as UBL1 " +
                BuildIndex("IX_UserBillLog_Time_Guid_StartSession") +
                " inner join UserCounterLog on UBL1.LogRef=UserCounterLog.LogRef" +
                " where " + _dc.WhereServerID("UBL1") +
                " and UBL1.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) +
                "' and UBL1.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) +
                "' and UBL1.StartSession is not null" + (IsNoGuidFilter ? "" : " and UBL1.GUID in (");

            strQueryFirst += strQuerySecond +
                " group by UBL1.GUID, UBL1.StartSession) as UBL1 on UBL1.MinRowID=UserBillLog.RowID" +
                " inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef) as D1 inner join";

            // D2 mirrors D1 but takes the highest RowID, giving the last snapshot of each session
            // in the range.
            strQueryFirst +=
                " (Select UserBillLog.GUID, UserBillLog.StartSession, UBL2.MaxRowID, UserCounterLog.Tariff," +
                " UserCounterLog.RxBytes, UserCounterLog.TxBytes, UserCounterLog.CacheBytes," +
                " UserCounterLog.RxMailBytes, UserCounterLog.TxMailBytes, UserCounterLog.BillTraffic, UserCounterLog.MoneyTraffic, UserBillLog.MoneyTime" +
                (IsForGroup ? ", UBL2.ParentGUID" : "") +
                " from UserBillLog" +
                " inner join (Select Max(UBL2.RowID) as MaxRowID" +
                (IsForGroup ? ", (Select OwnerGroup from UsersAndGroups where GUID=UBL2.GUID) as ParentGUID" : "") +
                " from UserBillLog as UBL2 " +
                BuildIndex("IX_UserBillLog_Time_Guid_StartSession") +
                " inner join UserCounterLog on UBL2.LogRef=UserCounterLog.LogRef" +
                " where " + _dc.WhereServerID("UBL2") +
                " and UBL2.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) +
                "' and UBL2.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) +
                "' and UBL2.StartSession is not null" + (IsNoGuidFilter ? "" : " and UBL2.GUID in (");

            strQueryFirst += strQuerySecond +
                " group by UBL2.GUID, UBL2.StartSession) as UBL2 on UBL2.MaxRowID=UserBillLog.RowID" +
                " inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef) as D2" +
                " on D2.StartSession=D1.StartSession and D2.GUID=D1.GUID and D2.Tariff=D1.Tariff";

            strQueryFirst += strQuery;

            return strQueryFirst;
        }

        /// <summary>
        /// Per-group totals. Empty or missing ParentGUID values are mapped to the all-zero GUID
        /// labelled with the out-of-group resource text. Zero rows are unioned in for each
        /// requested group, so groups without traffic still appear. The outer GROUP BY on
        /// ParentGUID and DisplayName merges them with real totals.
        /// </summary>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            string strGroupGuid0 = strGroupGuid;

            string strQueryFirst = "Select ParentGUID as GUID, DisplayName, SUM(RxBytes) as RxBytes, SUM(TxBytes) as TxBytes," +
                " SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes," +
                " SUM(BillTraffic) as BillTraffic, SUM(MoneyTraffic) as MoneyTraffic, SUM(MoneyTime) as MoneyTime from (";

            // posEnd is taken before the list is stripped, so the void marker is still detected.
            int posEnd = strGroupGuid0.LastIndexOf(cstrVoidGuid);

            // Access is handled with coalesce on NULL. Other databases are handled with a CASE on
            // the empty string.
            strQueryFirst += "Select " + (GetDBType() == APIDBType.Access ?
                "coalesce(ParentGUID, '{00000000-0000-0000-0000-000000000000}')" :
                "case ParentGUID when '' then '{00000000-0000-0000-0000-000000000000}' else ParentGUID end") +
                " as ParentGUID, coalesce((Select DisplayName from UsersAndGroups where GUID=ParentGUID), '" +
                Resources.tiportal.Admin_OutOfGroup + "') as DisplayName, SUM(RxBytes) as RxBytes, SUM(TxBytes) as TxBytes," +
                " SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes," +
                " SUM(BillTraffic) as BillTraffic, SUM(MoneyTraffic) as MoneyTraffic, SUM(MoneyTime) as MoneyTime from (";
            strQueryFirst += GetClientsQuery(strGroupGuid0, true) + ") as L1 group by L1.ParentGUID";
            if (posEnd >= 0)
            {
                // When the void marker was requested, an all-zero out-of-group row is unioned in,
                // and the marker is then removed from the list.
                strQueryFirst += " union Select '{00000000-0000-0000-0000-000000000000}' as ParentGUID," +
                    " '" + Resources.tiportal.Admin_OutOfGroup + "' as DisplayName, 0 as RxBytes, 0 as TxBytes, 0 as CacheBytes," +
                    " 0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic, 0 as MoneyTraffic, 0 as MoneyTime";
                GetGuidListWithOutVoid(ref strGroupGuid0, posEnd);
            }

            // If only the marker was given, nothing is left after stripping and no per-group zero
            // rows are added.
            if (!string.IsNullOrEmpty(strGroupGuid0))
            {
                strQueryFirst += " union Select GUID as ParentGUID, (Select DisplayName from UsersAndGroups as UAG where UAG.GUID=UsersAndGroups.GUID)" +
                    " as DisplayName, 0 as RxBytes, 0 as TxBytes, 0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic," +
                    " 0 as MoneyTraffic, 0 as MoneyTime" +
                    " from UsersAndGroups where GUID in(" + strGroupGuid0 + ")/* and IsGroup=1*/";
            }

            strQueryFirst += ") as RegTable group by ParentGUID, DisplayName";

            return strQueryFirst;
        }

        /// <summary>
        /// Returns one constant zero row for a virtual selection item. GUID is its VirtCntGuid
        /// attribute and DisplayName is the text of the matching _licSelectedCounters item, with
        /// quotes doubled for SQL. GetData later overwrites the zeros through FillSelItem.
        /// </summary>
        protected string GetGroupsQuery2(ListItem liGr)
        {
            string strVirtCntGuid = liGr.Attributes["VirtCntGuid"];
            ListItem li = _licSelectedCounters.FindByValue(strVirtCntGuid);

            string strQueryFirst = "Select '" + (strVirtCntGuid ?? "").Replace("'", "''") + "' as GUID, '" + li.Text.Replace("'", "''") + "' as DisplayName, 0 as RxBytes, 0 as TxBytes," +
                " 0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic, 0 as MoneyTraffic, 0 as MoneyTime";
            return strQueryFirst;
        }

        /// <summary>
        /// Returns one row summing group-mode client traffic for the item's GUID list under the
        /// virtual GUID. coalesce keeps zeros when no rows match.
        /// </summary>
        protected string GetSelGroupsQuery(ListItem liSelGr)
        {
            string strVirtCntGuid = liSelGr.Attributes["VirtCntGuid"];
            ListItem li = _licSelectedCounters.FindByValue(strVirtCntGuid);

            string strQueryFirst =
                "Select '" + (strVirtCntGuid ?? "").Replace("'", "''") + "' as GUID, '" + li.Text.Replace("'", "''") + "' as DisplayName, coalesce(Sum(RxBytes), 0) as RxBytes, coalesce(Sum(TxBytes), 0) as TxBytes," +
                " coalesce(Sum(CacheBytes), 0) as CacheBytes, coalesce(Sum(RxMailBytes), 0) as RxMailBytes, coalesce(Sum(TxMailBytes), 0) as TxMailBytes," +
                " coalesce(Sum(BillTraffic), 0) as BillTraffic, coalesce(Sum(MoneyTraffic), 0) as MoneyTraffic, coalesce(Sum(MoneyTime), 0) as MoneyTime from (";

            // For the all-groups or all-clients entries, an OuterAdmin user gets the query without
            // any GUID filter.
            if (strVirtCntGuid == TIPortal.TrafParamUI.AllGroupGuid || strVirtCntGuid == TIPortal.TrafParamUI.AllClientGuid)
            {
                if (TIIdentity.Current.PermLevel == APIPermLevel.OuterAdmin)
                {
                    IsNoGuidFilter = true;
                }
            }
            strQueryFirst += GetClientsQuery(liSelGr.Value, true);

            strQueryFirst += ") as L3";

            // Reset right after building, so later subqueries in the same GetSQL pass are filtered
            // again.
            IsNoGuidFilter = false;

            return strQueryFirst;
        }

        /// <summary>
        /// External counter traffic from ExtCounterLog. The first and last rows per GUID and
        /// LastReset in the range are paired, and RxBytes and TxBytes are summed as last minus
        /// first. Pairs join when LastReset values are equal or both NULL. The other columns are
        /// fixed at 0. The left join from ExtCounterDesc plus coalesce keeps listed counters with
        /// no log rows as zero rows.
        /// </summary>
        protected string GetCountersQuery(string strUList)
        {
            string strQueryFirst = null;

            strQueryFirst = "Select CNT.GUID as GUID, CNT.DisplayName as DisplayName, coalesce(D0.RxBytes, 0) as RxBytes, coalesce(D0.TxBytes, 0) as TxBytes," +
                " coalesce(D0.CacheBytes, 0) as CacheBytes, coalesce(D0.RxMailBytes, 0) as RxMailBytes, coalesce(D0.TxMailBytes, 0) TxMailBytes," +
                " coalesce(D0.BillTraffic, 0) as BillTraffic, coalesce(D0.MoneyTraffic, 0) as MoneyTraffic, coalesce(D0.MoneyTime, 0) as MoneyTime" +
                " from (Select * from (Select GUID, DisplayName from ExtCounterDesc) as CNT0) as CNT" +
                " left join (Select D1.GUID as GUID,";

            strQueryFirst += " SUM(D2.RxBytes - D1.RxBytes) as RxBytes, SUM(D2.TxBytes - D1.TxBytes) as TxBytes," +
                " 0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic, 0 as MoneyTraffic, 0 as MoneyTime from";

            strQueryFirst +=
                " (Select ExtCounterLog.GUID as GUID, ExtCounterLog.LastReset as LastReset, ExtCounterLog.RxBytes as RxBytes," +
                " ExtCounterLog.TxBytes as TxBytes from ExtCounterLog inner join (Select Min(ECL1.RowID) as MinRowID from ExtCounterLog as ECL1 " +
                BuildIndex("IX_ExtCounterLog_Time_Guid_LastReset") +
                " where " + _dc.WhereServerID() +
                " and ECL1.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) +
                "' and ECL1.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) +
                "' and ECL1.GUID in (" + strUList + ") group by ECL1.GUID, ECL1.LastReset) as ECL1" +
                " on ECL1.MinRowID=ExtCounterLog.RowID group by ExtCounterLog.GUID, ExtCounterLog.LastReset, ExtCounterLog.RxBytes, ExtCounterLog.TxBytes) as D1" +
                " inner join";

            strQueryFirst +=
                " (Select ExtCounterLog.GUID as GUID, ExtCounterLog.LastReset as LastReset, ExtCounterLog.RxBytes as RxBytes," +
                " ExtCounterLog.TxBytes as TxBytes from ExtCounterLog inner join (Select Max(ECL2.RowID) as MaxRowID from ExtCounterLog as ECL2 " +
                BuildIndex("IX_ExtCounterLog_Time_Guid_LastReset") +
                " where " + _dc.WhereServerID() +
                " and ECL2.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) +
                "' and ECL2.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) +
                "' and ECL2.GUID in (" + strUList + ") group by ECL2.GUID, ECL2.LastReset) as ECL2" +
                " on ECL2.MaxRowID=ExtCounterLog.RowID group by ExtCounterLog.GUID, ExtCounterLog.LastReset, ExtCounterLog.RxBytes, ExtCounterLog.TxBytes) as D2" +
                " on (D2.LastReset is null and D1.LastReset is null or D2.LastReset=D1.LastReset) and D2.GUID=D1.GUID";

            // Both the inner subqueries and this outer filter restrict to strUList.
            strQueryFirst += " group by D1.GUID) as D0 on CNT.GUID=D0.GUID where CNT.GUID in (" + strUList + ")";

            return strQueryFirst;
        }

        /// <summary>
        /// One summed row for a virtual counter item, built over GetCountersQuery for the item's
        /// GUID list and labelled from _licSelectedCounters.
        /// </summary>
        protected string GetCountersQuery2(ListItem liCnt)
        {
            string strVirtCntGuid = liCnt.Attributes["VirtCntGuid"];
            ListItem li = _licSelectedCounters.FindByValue(strVirtCntGuid);

            string strQueryFirst = "Select '" + (strVirtCntGuid ?? "").Replace("'", "''") + "' as GUID, '" + li.Text.Replace("'", "''") + "' as DisplayName, coalesce(Sum(RxBytes), 0) as RxBytes," +
                " coalesce(Sum(TxBytes), 0) as TxBytes, coalesce(Sum(CacheBytes), 0) as CacheBytes, coalesce(Sum(RxMailBytes), 0) as RxMailBytes," +
                " coalesce(Sum(TxMailBytes), 0) as TxMailBytes, coalesce(Sum(BillTraffic), 0) as BillTraffic, coalesce(Sum(MoneyTraffic), 0) as MoneyTraffic, coalesce(Sum(MoneyTime), 0) as MoneyTime from (";
            strQueryFirst += GetCountersQuery(liCnt.Value);

            strQueryFirst += ") as ResTbl";

            return strQueryFirst;
        }

        /// <summary>
        /// Builds the whole report query by appending each item's subquery to _strQuery with UNION.
        /// Codes: 0 clients, 1 groups, 2 counters, 3/5 summed groups, 4/6 placeholder rows, 7/8/9
        /// summed counters. Codes 4 and 6 also set the flags GetData uses to fill placeholders.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            if (_licTypesLst != null)
            {
                string strSel = null;

                foreach (ListItem liGr in _licTypesLst)
                {
                    if (liGr.Value != null)
                    {
                        if (liGr.Text == "0")
                        {
                            strSel = GetClientsQuery(liGr.Value, false);
                        }
                        else if (liGr.Text == "1")
                        {
                            strSel = GetGroupsQuery(liGr.Value);
                        }
                        else if (liGr.Text == "2")
                        {
                            strSel = GetCountersQuery(liGr.Value);
                        }
                        else if (liGr.Text == "4" || liGr.Text == "6")
                        {
                            strSel = GetGroupsQuery2(liGr);
                            if (liGr.Text == "4")
                            {
                                IsSelClientsBuild = true;
                            }
                            else IsSelGroupsBuild = true;
                        }
                        else if (liGr.Text == "3" || liGr.Text == "5")
                        {
                            strSel = GetSelGroupsQuery(liGr);
                        }
                        else if (liGr.Text == "7")
                        {
                            strSel = GetCountersQuery2(liGr);
                        }
                        else if (liGr.Text == "8" || liGr.Text == "9")
                        {
                            strSel = GetCountersQuery2(liGr);
                        }

                        // The first subquery starts _strQuery and each later one is appended after
                        // " union ".
                        if (strSel != null)
                        {
                            if (_strQuery == null)
                                _strQuery = strSel;
                            else _strQuery += " union " + strSel;
                        }
                    }
                }
                // Assignment inside the condition: IsNoSort becomes true for an empty sort
                // expression or when _IsBaseSort is set. In that case, rows are wrapped with a Row
                // number equal to each GUID's index in _licSelectedCounters. Example: selected A,
                // B, C give "case GUID when 'A' then 0 when 'B' then 1 when 'C' then 2", so rows
                // come back in selection order.
                if (IsNoSort = sortExpression == "" || _IsBaseSort)
                {
                    string strQuerySecond = "Select case GUID";
                    for (int ii = 0; ii < _licSelectedCounters.Count; ii++)
                    {
                        strQuerySecond += " when '" + _licSelectedCounters[ii].Value + "' then " + ii;
                    }
                    strQuerySecond += " end as Row, GUID, DisplayName, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, BillTraffic, MoneyTraffic, MoneyTime";
                    
                    _strQuery = strQuerySecond + " from (" + _strQuery + ") as T1 order by Row";
                }
                else
                {
                    strSortExpr = sortExpression;
                    // Also an assignment. With placeholder rows present, SQL sorting would be done
                    // before FillSelItem changes their values, so the sort is deferred to GetData.
                    if (!(IsAfterSort = IsSelClientsBuild || IsSelGroupsBuild))
                    {
                        _strQuery += " order by " + sortExpression;
                    }
                }
            }
            return _strQuery;
        }

        /// <summary>
        /// Runs the query, loads the XML text into a DataSet and post-processes it. The steps are:
        /// fill placeholder rows for codes 4 and 6, sort in memory when IsAfterSort is set, and
        /// always return at least one table.
        /// </summary>
        public DataSet GetData(string sortExpression)
        {
            DataSet dsRes = new DataSet();

            TextReader tr = DoQuery(sortExpression, 0, 0);
            if (tr != null)
            {
                try
                {
                    // The schema file is chosen from IsNoSort as it stands after DoQuery returns.
                    dsRes.ReadXmlSchema(HostingEnvironment.ApplicationPhysicalPath + "App_Data\\" + (IsNoSort ? "traf_a.xsd" : "traf_b.xsd"));
                    dsRes.ReadXml(tr);
                    
                }
                catch
                {
                    // On any load failure, the error state is set and OnError is raised. The
                    // method then returns a DataSet holding one empty table instead of throwing.
                    const string strErr = "database has incorrect data";
                    queryResult = QueryResult.Error;
                    errorStr = strErr;
                    TIDatasetStatusEventArgs args = new TIDatasetStatusEventArgs();
                    args.ErrInfo = strErr;
                    OnError(this, args);

                    dsRes.Tables.Clear();
                    dsRes.Tables.Add(new DataTable());
                    return dsRes;
                }
                // Each flag is cleared before filling, so it does not carry over into the next
                // call.
                if (IsSelClientsBuild)
                {
                    IsSelClientsBuild = false;
                    FillSelItem(dsRes.Tables[0], "4");
                }

                if (IsSelGroupsBuild)
                {
                    IsSelGroupsBuild = false;
                    FillSelItem(dsRes.Tables[0], "6");
                }
            }
            // The deferred sort runs only after the placeholder rows hold their final sums.
            if (IsAfterSort)
            {
                DataView dvSort = new DataView(dsRes.Tables[0]);
                dvSort.Sort = strSortExpr;
                DataTable dt1 = dvSort.ToTable();

                dsRes.Tables.Clear();
                dsRes.Tables.Add(dt1);
            }
            if (dsRes.Tables.Count == 0)
                dsRes.Tables.Add(new DataTable());

            return dsRes;
        }

        /// <summary>
        /// Sums the eight counter columns over the rows listed in the first _licTypesLst item whose
        /// Text equals strType. The totals are written into that item's placeholder row, found by
        /// its VirtCntGuid. Example: matching rows with RxBytes 100 and 250 set the placeholder's
        /// RxBytes to 350. Nothing happens if the item, the matching rows or the placeholder row
        /// are missing.
        /// </summary>
        protected void FillSelItem(DataTable dt, string strType)
        {
            ListItem li = _licTypesLst.FindByText(strType);
            if (li != null)
            {
                string strGroupList = li.Value;
                int posEnd = strGroupList.LastIndexOf(cstrVoidGuid);

                if (posEnd >= 0)
                {
                    GetGuidListWithOutVoid(ref strGroupList, posEnd);
                    // The void marker cannot match a row, so it is swapped for the all-zero GUID
                    // that GetGroupsQuery uses for the out-of-group row.
                    strGroupList += (strGroupList != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'";
                }
                // DataTable.Select expression syntax, which accepts the same quoted list used in
                // the SQL.
                DataRow[] rows = dt.Select("GUID in(" + strGroupList + ")");
                if (rows != null && rows.GetLength(0) > 0)
                {
                    string[] strFieldsNames = new string[8]{
                "RxBytes",
                "TxBytes",
                "CacheBytes",
                "RxMailBytes",
                "TxMailBytes",
                "BillTraffic",
                "MoneyTraffic",
                "MoneyTime"
                };

                    double[] dblRes = new double[8];
                    double dbl0;
                    foreach (DataRow row in rows)
                    {
                        for (int ii = 0; ii < strFieldsNames.Length; ii++)
                        {
                            dbl0 = 0;
                            // Values that do not parse, such as DBNull, leave dbl0 at 0 and so add
                            // nothing.
                            double.TryParse(row[strFieldsNames[ii]].ToString(), out dbl0);

                            dblRes[ii] += dbl0;
                        }
                    }
                    // Only the first row with the virtual GUID receives the totals.
                    rows = dt.Select("GUID='" + li.Attributes["VirtCntGuid"] + "'");
                    if (rows != null && rows.GetLength(0) > 0)
                    {
                        DataRow row = rows[0];
                        for (int ii = 0; ii < strFieldsNames.Length; ii++)
                        {
                            row[strFieldsNames[ii]] = dblRes[ii];
                        }
                    }
                }
            }
        }
    }
}

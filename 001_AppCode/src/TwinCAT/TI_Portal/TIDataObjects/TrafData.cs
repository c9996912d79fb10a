/*
 * Builds SQL text for traffic reports and reads the XML result into a DataSet. GetSQL walks
 * _licTypesLst, whose item Text is a type code and Value a GUID list. For each item it picks a
 * builder for users, groups, external counters or single summed rows, and joins the pieces with
 * union before adding ordering. Traffic is the difference between cumulative counter readings at
 * the end and at the start of each session inside [_strDate1, _strDate2). GetData relies on flags
 * that GetSQL sets while building, and uses them to fill summed rows and sort in memory after the
 * query runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using TrafInsp;

namespace TIDataObjects
{
   /// <summary>
   /// Keeps per-query state in fields: the sort decision and fill flags set in GetSQL are read back
   /// by GetData, so one instance serves a build-then-read sequence.
   /// </summary>
   public class TrafData : BaseTrafData
   {
      /// <summary>
      /// Marker token searched for in GUID lists. When present, GetGuidCond, GetGroupsQuery and
      /// FillSelItem treat it as a request for entries with no owner group, and
      /// GetGuidListWithOutVoid takes it out before the list goes into an IN clause.
      /// </summary>
      private const string cstrVoidGuid = "''";
      /// <summary>
      /// Set in GetSQL from the sort decision: true when rows are ordered by their position in
      /// _licSelectedCounters.
      /// </summary>
      private bool IsNoSort = true;
      /// <summary>
      /// Caller's sort expression, kept by GetSQL for the in-memory sort that GetData applies when
      /// IsAfterSort is set.
      /// </summary>
      private string strSortExpr;
      /// <summary>
      /// True when GetSQL left out the SQL ORDER BY because some rows are only filled in after the
      /// query; GetData then sorts the DataTable itself.
      /// </summary>
      private bool IsAfterSort = false;
      /// <summary>
      /// When true, GetData records a read error in queryResult and errorStr but does not call
      /// SetError.
      /// </summary>
      public bool IsTableMode = false;

      /// <summary>
      /// Rewrites a comma-separated GUID list as SQL string literals: each item is trimmed, one
      /// pair of surrounding single quotes is removed, inner quotes are doubled and the item is
      /// quoted again. Example: "'{A}', B" becomes "'{A}', 'B'". Null or empty input is returned
      /// unchanged.
      /// </summary>
      private static string QuoteGuidList(string strList)
      {
         if(string.IsNullOrEmpty(strList))
            return strList;
         string[] items = strList.Split(',');
         for(int k = 0; k < items.Length; k++)
         {
            string s = items[k].Trim();
            // Already quoted items are unwrapped first so they are not quoted twice; a
            // two-character quoted item unwraps to nothing.
            if(s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'')
               s = s.Substring(1, s.Length - 2);
            items[k] = "'" + s.Replace("'", "''") + "'";
         }
         // Items are joined with comma and space, ready to sit inside an IN (...) clause.
         return string.Join(", ", items);
      }

      /// <summary>
      /// Builds a WHERE condition matching strField against the GUID list, adding
      /// _dc.CheckStrValNULL on OwnerGroup when the list contains the marker. A list that is only
      /// the marker gives just that condition; marker plus other GUIDs gives "(field in (...) or
      /// condition)"; no marker gives "field in (...)". The extra condition always names
      /// OwnerGroup, whatever strField is.
      /// </summary>
      protected string GetGuidCond(string strUList, string strField)
      {
         string strRes = null;
         string strCond = null;
         // flEmpty is true only when the whole list is exactly the marker, not when it merely
         // contains it.
         bool flEmpty = (strUList == cstrVoidGuid);
         int i = strUList.LastIndexOf(cstrVoidGuid);
         if(i >= 0)
         {
            strCond = _dc.CheckStrValNULL("OwnerGroup");
            if(!flEmpty)
            {
               strCond = " or " + strCond;
               // strUList is rewritten by GetGuidListWithOutVoid from the marker position i before
               // it is quoted into the IN list.
               GetGuidListWithOutVoid(ref strUList, i);
               strRes = "(" + strField + " in (" + QuoteGuidList(strUList) + ")" + strCond + ")";
            }
            else
               strRes = strCond;
         }
         else
            strRes = strField + " in (" + QuoteGuidList(strUList) + ")";

         return strRes;
      }

      /// <summary>
      /// Builds the per-user traffic query from UserBillLog and UserCounterLog. For each user,
      /// tariff and StartSession it takes a baseline counter row D1 and a final row D2 inside the
      /// date range and sums D2 minus D1. With IsForGroup false the result is one row per requested
      /// user GUID, padded with zero rows. With IsForGroup true it returns rows grouped by
      /// ParentGUID and Tariff for GetGroupsQuery and GetSelGroupsQuery to wrap.
      /// </summary>
      protected string GetClientsQuery(string strUList, bool IsForGroup)
      {
         string strQuery = null;
         string strInter1 = null;
         string strInter2 = null;
         string strInter3 = null;
         string strInter4 = null;
         // With f_extdb set, a _dc.WhereServerID condition is added to the start and stop
         // self-joins on UserBillLog.
         string strExtDB = _dc.f_extdb ? (" and " + _dc.WhereServerID("UserBillLog")) : "";
         if(!IsForGroup)
         {
            // Outer wrapper for the per-user mode sums the delta rows per GUID and DisplayName; it
            // ends just after an inner Select so the aggregate columns built below follow it.
            strInter1 = "Select \r\n" + 
                              "                              " + _dc.SQLGuidToString("GUID") + ", DisplayName as \"DisplayName\", Sum(RxBytes) as \"RxBytes\", Sum(TxBytes) as \"TxBytes\", Sum(CacheBytes) as \"CacheBytes\", Sum(RxMailBytes) as \"RxMailBytes\", \r\n" +
                              "                              Sum(TxMailBytes) as \"TxMailBytes\", Sum(BillTraffic) as \"BillTraffic\", Sum(MoneyTraffic) as \"MoneyTraffic\", Sum(MoneyTime) as \"MoneyTime\" \r\n" +
                              "                           from \r\n" +
                              "                             (\r\n" +
                              "                                Select \r\n" +
                              "                                   UAG.GUID, UAG.DisplayName, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, BillTraffic, MoneyTraffic, MoneyTime \r\n" +
                              "                                from \r\n" +
                              "                                   (\r\n" +
                              "                                      Select\r\n" +
                              "                                         ";
            // Closes the "UserBillLog.GUID in (" opened at the end of strInter2; since strInter2
            // is used twice, this text is appended twice as well.
            strInter3 =   QuoteGuidList(strUList) + ")";
            strInter4 =   " \r\n" +
                                    "                                 group by D1.GUID, D1.Tariff\r\n" +
                              "                             ) as D0 left join UsersAndGroups as UAG on UAG.GUID=D0.GUID";

            // The union adds a zero row for every requested GUID, so users with no log rows still
            // appear. The outer group by merges them with real totals: 500 RxBytes plus 0 stays
            // 500, and a user with no traffic shows 0.
            strInter4 += " union \r\n" +
                            "                            Select \r\n" +
                            "                               GUID, DisplayName, 0 as RxBytes, 0 as TxBytes, 0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic, \r\n" +
                            "                               0 as MoneyTraffic, 0 as MoneyTime \r\n" +
                            "                            from UsersAndGroups \r\n" +
                            "                            where GUID in (" + QuoteGuidList(strUList) + ")\r\n" +
                            "                         ) as ResTbl \r\n" +
                            "                         group by GUID, DisplayName";
         }
         else
         {
            // Group mode has no wrapper; the caller supplies the outer select and grouping.
            strInter1 = "Select";
            // IsNoGuidFilter drops the user restriction; strInter2 then opens no IN list, so
            // strInter3 must be empty to keep brackets balanced.
            if(IsNoGuidFilter)
               strInter3 = "";
            else
               strInter3 = "Select GUID from UsersAndGroups where " + GetGuidCond(strUList, "OwnerGroup") + 
                           " and IsGroup=0/* and IsAccGroup=0*/)";
            strInter4 =   " group by D1.ParentGUID, D1.Tariff";
         }

         strQuery = strInter1;
         // With _IsAdminRep the user GUID, or ParentGUID in group mode, is selected ahead of the
         // sums.
         if(_IsAdminRep)
            strQuery += string.Format(" D1.{0}, ", (!IsForGroup ? "GUID" : "ParentGUID"));
         // Shared FROM tail for the start and stop subqueries: counter rows of the chosen tariff
         // when tariffGUID is set, the range [_strDate1, _strDate2), rows with a StartSession, and
         // an optional open GUID IN list. The dates are parsed with DateTime.Parse, so unparsable
         // text throws here.
         strInter2 =
                           BuildIndex("IX_UserBillLog_Time_Guid_StartSession") + " \r\n" + 
                           "                                     inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef " + 
                           (tariffGUID == null ? "" : "and UserCounterLog.Tariff='" + tariffGUID.ToString().Replace("'", "''") + "'") +
                           " \r\n" + 
                           "                                     where " + _dc.WhereServerID("UserBillLog") + " and UserBillLog.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and UserBillLog.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' \r\n" + 
                           "                                     and (StartSession is not null)" + (IsNoGuidFilter ? "" : " and UserBillLog.GUID in (");

         // D1 is the baseline reading per GUID, StartSession and Tariff. StartTable finds the
         // earliest in-range time, UBL1 takes the lowest RowID at that time, and Start checks
         // earlier rows of the same session. If any has a counter row for the tariff, the highest
         // earlier UserBillLog RowID becomes the baseline; otherwise the first in-range row does.
         // Example: a counter at 1000 before the range and 1600 at its last in-range row gives
         // 600.
         strQuery +=
                           " SUM(D2.RxBytes - D1.RxBytes) as RxBytes, SUM(D2.TxBytes - D1.TxBytes) as TxBytes, SUM(D2.CacheBytes - D1.CacheBytes) as CacheBytes, \r\n" +
                           "                           SUM(D2.RxMailBytes - D1.RxMailBytes) as RxMailBytes, SUM(D2.TxMailBytes - D1.TxMailBytes) as TxMailBytes, SUM(D2.BillTraffic - D1.BillTraffic) as BillTraffic, \r\n" +
                           "                           /*SUM(D2.MoneyTraffic - D1.MoneyTraffic) as MoneyTraffic, SUM(D2.MoneyTime - D1.MoneyTime) as MoneyTime,*/ D1.Tariff" + 
                           GetIn1() +  "\r\n" +
                           "                        from\r\n" +
                           "                           (\r\n" +
                           "                              Select \r\n" +
                           "                                 Start.GUID, UserBillLog.StartSession, Start.MinRowID as MinRowID, UserCounterLog.RxBytes as RxBytes, \r\n" +
                           "                                 UserCounterLog.TxBytes as TxBytes, UserCounterLog.CacheBytes as CacheBytes, UserCounterLog.RxMailBytes as RxMailBytes, \r\n" +
                           "                                 UserCounterLog.TxMailBytes as TxMailBytes/*, UserCounterLog.BillTraffic as BillTraffic, UserCounterLog.MoneyTraffic as MoneyTraffic, \r\n" +
                           "                                 UserBillLog.MoneyTime as MoneyTime*/, Start.Tariff" + (IsForGroup ? ", Start.ParentGUID" : "") + GetIn2() + "\r\n" +
                           "                              from \r\n" +
                           "                                 (\r\n" +
                           "                                    Select \r\n" +
                           "                                       case when Max(UserCounterLog.RowID) is not null then Max(UserBillLog.RowID) else MinRowID end as MinRowID, UBL1.GUID, UBL1.Tariff" +
                           (IsForGroup ? ", \r\n" +
                           "                                       (Select OwnerGroup from UsersAndGroups where GUID=UBL1.GUID) as ParentGUID" : "") + 
                           "\r\n" +
                           "                                     from \r\n" +
                           "                                        (\r\n" +
                           "                                           Select Min(UserBillLog.RowID) as MinRowID, StartTable.GUID, StartTable.MinTime, StartTable.StartSession, StartTable.Tariff  \r\n" +
                           "                                           from UserBillLog \r\n" +
                           "\t\t\t\t\t\t\t\t                           inner join \r\n" +
                           "\t\t\t\t\t\t\t\t                           ( \r\n" +
                           "\t\t\t\t\t\t\t\t\t                            Select \r\n" +
                           "\t\t\t\t\t\t\t\t\t                               GUID, Min(UserBillLog.Time) as MinTime, StartSession, Tariff \r\n" +
                           "\t\t\t\t\t\t\t\t\t                            from UserBillLog " + strInter2;
         // Closes the GUID filter of the start subquery.
         strQuery += strInter3;
         // Start rows are matched on exact time, GUID and session, and several rows at the same
         // time collapse to Min(RowID).
         strQuery +=
                           " \r\n" +
                           "                                              group by GUID, StartSession, Tariff\r\n" +
                           "\t\t\t\t\t\t\t\t\t                         ) as StartTable on UserBillLog.Time=StartTable.MinTime and UserBillLog.GUID=StartTable.GUID and UserBillLog.StartSession=StartTable.StartSession" +
                                strExtDB +
                           " \r\n" +
                           "\t\t\t\t\t\t\t\t\t                         group by StartTable.GUID, StartTable.MinTime, StartTable.StartSession, StartTable.Tariff \r\n" +
                           "                                        ) as UBL1 \r\n" +
                           "                                        left join UserBillLog on UserBillLog.Time<UBL1.MinTime and UserBillLog.GUID=UBL1.GUID and UserBillLog.StartSession=UBL1.StartSession \r\n" +
                           "                                        left join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and UBL1.Tariff=UserCounterLog.Tariff \r\n" +
                           "                                        group by UBL1.GUID, UBL1.Tariff, UBL1.MinRowID \r\n" +
                           "                                 ) as Start \r\n" +
                           "                                 inner join UserBillLog on Start.MinRowID=UserBillLog.RowID \r\n" +
                           "                                 inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and Start.Tariff=UserCounterLog.Tariff" + 
                           GetIn3() + "\r\n" +
                           "                           ) as D1 inner join\r\n" +
                           "                           (\r\n" +
                           "                              Select \r\n" +
                           "                                 IntervalTable.GUID, UserBillLog.LogRef, UserBillLog.StartSession as StartSession, IntervalTable.MaxRowID as MaxRowID, \r\n" +
                           "                                 UserCounterLog.RxBytes as RxBytes, UserCounterLog.TxBytes as TxBytes, UserCounterLog.CacheBytes as CacheBytes, UserCounterLog.RxMailBytes as RxMailBytes, \r\n" +
                           "                                 UserCounterLog.TxMailBytes as TxMailBytes/*, UserCounterLog.BillTraffic as BillTraffic, UserCounterLog.MoneyTraffic as MoneyTraffic, \r\n" +
                           "                                 UserBillLog.MoneyTime as MoneyTime*/, IntervalTable.Tariff" + (IsForGroup ? ", IntervalTable.ParentGUID" : "") + GetIn2() + "\r\n" +
                           "                              from \r\n" +
                           "                                 (\r\n" +
                           "                                    Select Max(UserBillLog.RowID) as MaxRowID, StopTable.GUID, StopTable.Tariff, StopTable.StartSession" + 
                           (IsForGroup ? ", StopTable.ParentGUID " : "") + "\r\n" +
                           "                                    from UserBillLog \r\n" +
                           "                                    inner join \r\n" +
                           "                                    ( \r\n" +
                           "                                     Select \r\n" +
                           "                                        GUID, Max(UserBillLog.Time) as MaxTime, Tariff, StartSession" + 
                           (IsForGroup ? ", (Select OwnerGroup from UsersAndGroups where GUID=UserBillLog.GUID) as ParentGUID" : "") + "\r\n" +
                           "                                     from UserBillLog " + strInter2;
         // D2, the final reading, follows the same pattern with Max(Time) and Max(RowID) per GUID,
         // Tariff and StartSession; its GUID filter is closed again here.
         strQuery += strInter3;
         // D1 and D2 are joined on StartSession, GUID and Tariff, so both must exist for a session
         // to contribute.
         strQuery +=
                           " \r\n" +
                           "\t\t\t\t\t\t\t\t\t                   group by GUID, Tariff, StartSession \r\n" +
                           "\t\t\t\t\t\t\t\t\t                  ) as StopTable on UserBillLog.Time=StopTable.MaxTime and UserBillLog.GUID=StopTable.GUID" +
                                     strExtDB + " \r\n" +
                           "                                    inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef\r\n" +
                           "\t\t\t\t\t\t\t\t\t                  group by StopTable.GUID, StopTable.Tariff, StopTable.StartSession" + (IsForGroup ? ", StopTable.ParentGUID " : "") + " \r\n" +
                           "                                 ) as IntervalTable \r\n" +
                           "                                 inner join UserBillLog on IntervalTable.MaxRowID=UserBillLog.RowID \r\n" +
                           "                                 inner join UserCounterLog on UserBillLog.LogRef=UserCounterLog.LogRef and IntervalTable.Tariff=UserCounterLog.Tariff" + 
                           GetIn3() + "\r\n" +
                           "                           ) as D2 on D2.StartSession=D1.StartSession and D2.GUID=D1.GUID and D2.Tariff=D1.Tariff";
         
         // Appends the grouping and, in per-user mode, the zero-row union and the closing of the
         // wrapper.
         strQuery += strInter4;
         return strQuery;
      }

      /// <summary>
      /// Builds per-group totals by grouping the group-mode client query by ParentGUID. Users with
      /// no parent fall under one fixed GUID literal named by Resources.tiportal.Admin_OutOfGroup.
      /// MySQL reaches it through coalesce on NULL, other databases through a case on an empty
      /// value. Zero rows are added for that bucket when the marker is listed and for each listed
      /// group, so every requested group appears, and the outer grouping sums them with real
      /// totals.
      /// </summary>
      protected string GetGroupsQuery(string strGroupGuid)
      {
         string strQuery = null;

         string strUList = strGroupGuid;
         // Position of the marker, or -1; used both to add the out-of-group zero row and to remove
         // the marker.
         int i = strUList.LastIndexOf(cstrVoidGuid);

         // GetClientsQuery is called while strUList still holds the marker, so its condition
         // includes users without an owner group; the marker is removed only afterwards for the
         // zero rows.
         strQuery =  "\r\n" +
                     "                        Select \r\n" +
                     "                           " + _dc.SQLGuidToString("ParentGUID", false) + " as \"GUID\", DisplayName as \"DisplayName\", SUM(RxBytes) as \"RxBytes\", SUM(TxBytes) as \"TxBytes\", SUM(CacheBytes) as \"CacheBytes\", SUM(RxMailBytes) as \"RxMailBytes\", \r\n" +
                     "                           SUM(TxMailBytes) as \"TxMailBytes\", SUM(BillTraffic) as \"BillTraffic\", SUM(MoneyTraffic) as \"MoneyTraffic\", SUM(MoneyTime) as \"MoneyTime\" \r\n" +
                     "                        from \r\n" +
                     "                           (\r\n" +
                     "                              Select \r\n" +
                     "                                 " + (GetDBType() == APIDBType.MySQL ? "coalesce(ParentGUID, '{00000000-0000-0000-0000-000000000000}')" : "case ParentGUID when '' then '{00000000-0000-0000-0000-000000000000}' else ParentGUID end") +
                     " as ParentGUID, \r\n" +
                     "                                 coalesce((Select DisplayName from UsersAndGroups where GUID=ParentGUID), '" + Resources.tiportal.Admin_OutOfGroup + "') as DisplayName, SUM(RxBytes) as RxBytes, SUM(TxBytes) as TxBytes, \r\n" +
                     "                                 SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes, SUM(BillTraffic) as BillTraffic, SUM(MoneyTraffic) as MoneyTraffic, SUM(MoneyTime) as MoneyTime \r\n" +
                     "                              from \r\n" +
                     "                                 (" + GetClientsQuery(strUList, true) + "\r\n" +
                     "                                 ) as L1 \r\n" +
                     "                                 group by L1.ParentGUID";


         // The zero row keeps the out-of-group bucket in the report even when it has no traffic.
         if(i >= 0)
         {
            strQuery +=
                     " \r\n" +
                     "                              union \r\n" +
                     "                                 Select \r\n" +
                     "                                    '{00000000-0000-0000-0000-000000000000}' as ParentGUID, '" + Resources.tiportal.Admin_OutOfGroup + "' as \"DisplayName\", 0 as \"RxBytes\", 0 as \"TxBytes\", \r\n" +
                     "                     0 as \"CacheBytes\", 0 as \"RxMailBytes\", 0 as \"TxMailBytes\", 0 as \"BillTraffic\", 0 as \"MoneyTraffic\", 0 as \"MoneyTime\"";
            GetGuidListWithOutVoid(ref strUList, i);
         }
         // If nothing but the marker was listed, strUList may now be empty and this union is
         // skipped.
         if(!string.IsNullOrEmpty(strUList))
         {
             strQuery +=
                      " \r\n" +
                        "                        union \r\n" +
                        "                           Select \r\n" +
                        "                              GUID as ParentGUID, (Select DisplayName from UsersAndGroups as UAG where UAG.GUID=UsersAndGroups.GUID) as \"DisplayName\", 0 as \"RxBytes\", 0 as \"TxBytes\", \r\n" +
                        "                     0 as \"CacheBytes\", 0 as \"RxMailBytes\", 0 as \"TxMailBytes\", 0 as \"BillTraffic\", 0 as \"MoneyTraffic\", 0 as \"MoneyTime\" \r\n" +
                        "                           from UsersAndGroups \r\n" +
                        "                           where GUID in(" + QuoteGuidList(strUList) + ")";
         }

         // Closes RegTable and merges real and zero rows per group: a group with 700 bytes and its
         // zero row gives 700.
         strQuery +=
                     " \r\n" +
                     "                 ) as RegTable \r\n" +
                     "                 group by ParentGUID, DisplayName";

         return strQuery;
      }

      /// <summary>
      /// Returns one zero row for a summed item, with its GUID from the item's VirtCntGuid
      /// attribute and its name from the matching _licSelectedCounters entry, quotes doubled.
      /// FillSelItem writes the totals into this row after the query runs. A matching entry must
      /// exist, since li.Text is read without a check.
      /// </summary>
      protected string GetGroupsQuery2(ListItem liGr)
      {
         string strQuery = null;
         string strCntGuid = liGr.Attributes["VirtCntGuid"];
         ListItem li = _licSelectedCounters.FindByValue(strCntGuid);
         strQuery = "\r\n" +
                  "                  Select \r\n" +
                  "                     " + _dc.SQLGuidValueToString(strCntGuid) + " as \"GUID\", '" + li.Text.Replace("'", "''") + "' as \"DisplayName\", 0 as \"RxBytes\", 0 as \"TxBytes\", \r\n" +
                  "                     0 as \"CacheBytes\", 0 as \"RxMailBytes\", 0 as \"TxMailBytes\", 0 as \"BillTraffic\", 0 as \"MoneyTraffic\", 0 as \"MoneyTime\"";
         return strQuery;
      }

      /// <summary>
      /// Builds one row summing the group-mode client query for liSelGr.Value, labelled with the
      /// item's VirtCntGuid and the matching _licSelectedCounters text; coalesce turns an empty
      /// result into zeros instead of NULLs.
      /// </summary>
      protected string GetSelGroupsQuery(ListItem liSelGr)
      {
         string strQuery = null;
         string strCntGuid = liSelGr.Attributes["VirtCntGuid"];
         ListItem li = _licSelectedCounters.FindByValue(strCntGuid);
         strQuery = "Select \r\n" +
                  "                     " + _dc.SQLGuidValueToString(strCntGuid) + " as \"GUID\", '" + li.Text.Replace("'", "''") + "' as \"DisplayName\", coalesce(Sum(RxBytes), 0) as \"RxBytes\", coalesce(Sum(TxBytes), 0) as \"TxBytes\", \r\n" +
                  "                     coalesce(Sum(CacheBytes), 0) as \"CacheBytes\", coalesce(Sum(RxMailBytes), 0) as \"RxMailBytes\", coalesce(Sum(TxMailBytes), 0) as \"TxMailBytes\", \r\n" +
                  "                     coalesce(Sum(BillTraffic), 0) as \"BillTraffic\", coalesce(Sum(MoneyTraffic), 0) as \"MoneyTraffic\", coalesce(Sum(MoneyTime), 0) as \"MoneyTime\" \r\n" +
                  "                  from \r\n" +
                  "                    (";
         // For these two fixed counter GUIDs a Guest user gets the query without a GUID filter;
         // the comparison is exact and case-sensitive.
         if(strCntGuid == "{04148472-37F5-4B8C-AE21-DC56C255D862}" || strCntGuid == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}")
         {
            if(TIIdentity.Current.PermLevel == APIPermLevel.Guest)
               IsNoGuidFilter = true;
         }
         strQuery += GetClientsQuery(liSelGr.Value, true);
         strQuery += "\r\n" +
                       "                    ) as L3";
         // Reset after the build because GetClientsQuery reads this flag while building.
         IsNoGuidFilter = false;
         return strQuery;
      }

      /// <summary>
      /// Builds traffic per external counter from ExtCounterLog. For each counter GUID and
      /// LastReset period, D1 is the last row (by RowID) before the first in-range row, or that
      /// first row if none precedes it. D2 is the row at the latest in-range time. RxBytes and
      /// TxBytes are D2 minus D1 summed over all periods; other columns are 0. Example: period A
      /// going 1000 to 1600 and period B going 50 to 300 give 850.
      /// </summary>
      protected string GetCountersQuery(string strUList)
      {
         string strQuery = null;
         // With f_extdb set, _dc.WhereServerID conditions are added to the ECL1 and ECL2 joins.
         string strExtDB1 = _dc.f_extdb ? (" and " + _dc.WhereServerID("ECL1")) : "";
         string strExtDB2 = _dc.f_extdb ? (" and " + _dc.WhereServerID("ECL2")) : "";

      // LastReset is compared with an explicit NULL case, since NULL = NULL is not true in SQL;
      // rows without LastReset form one period. The left join onto ExtCounterDesc plus coalesce
      // keeps listed counters with no data at 0.
      strQuery ="\r\n" + 
                "                Select \r\n" +
                "                   " + _dc.SQLGuidToString("CNT", "GUID") + ", CNT.DisplayName as \"DisplayName\", coalesce(D0.RxBytes, 0) as \"RxBytes\", coalesce(D0.TxBytes, 0) as \"TxBytes\", \r\n" +
                "                   coalesce(D0.CacheBytes, 0) as \"CacheBytes\", coalesce(D0.RxMailBytes, 0) as \"RxMailBytes\", coalesce(D0.TxMailBytes, 0) as \"TxMailBytes\", \r\n" +
                "                   coalesce(D0.BillTraffic, 0) as \"BillTraffic\", coalesce(D0.MoneyTraffic, 0) as \"MoneyTraffic\", coalesce(D0.MoneyTime, 0) as \"MoneyTime\" \r\n" +
                "                from \r\n" +
                "                   (\r\n" +
                "                      Select * from (Select GUID, DisplayName from ExtCounterDesc) as CNT0) as CNT \r\n" +
                "                      left join (\r\n" +
                "                         Select \r\n" +
                "                            D1.GUID as GUID, SUM(D2.RxBytes - D1.RxBytes) as RxBytes, SUM(D2.TxBytes - D1.TxBytes) as TxBytes, 0 as CacheBytes, \r\n" +
                "                            0 as RxMailBytes, 0 as TxMailBytes, 0 as BillTraffic, 0 as MoneyTraffic, 0 as MoneyTime \r\n" +
                "                         from \r\n" +
                "                            (\r\n" +
                "                               Select \r\n" +
                "                                  ExtCounterLog.GUID as GUID, ExtCounterLog.LastReset as LastReset, ExtCounterLog.RxBytes as RxBytes, ExtCounterLog.TxBytes as TxBytes \r\n" +
                "                               from ExtCounterLog \r\n" +
                "                               inner join \r\n" +
                "                                   (\r\n" +
                "                                      Select \r\n" +
                "                                         Coalesce(Max(ExtCounterLog.RowID), Start.MinRowID) as MinRowID, Start.GUID, Start.LastReset \r\n" +
                "                                      from \r\n" +
                "                                         (\r\n" +
                "                                            Select \r\n" +
                "                                               Min(ECL1.RowID) as MinRowID, ECL1.GUID, ECL1.LastReset\r\n" +
                "                                            from ExtCounterLog as ECL1 " + BuildIndex("IX_ExtCounterLog_Time_Guid_LastReset") + " \r\n" +
                "                                            inner join \r\n" +
                "                                            ( \r\n" +
                "                                              Select \r\n" +
                "                                                 Min(Time) as MinTime, ExtCounterLog.GUID, ExtCounterLog.LastReset \r\n" +
                "                                              from ExtCounterLog \r\n" +
                "                                              where " + _dc.WhereServerID() + " and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' \r\n" +
                "                                              and ExtCounterLog.GUID in (" + QuoteGuidList(strUList) + ") \r\n" +
                "                                              group by ExtCounterLog.GUID, ExtCounterLog.LastReset\r\n" +
                "                                            ) as StartTable on ECL1.time=StartTable.MinTime and ECL1.GUID=StartTable.GUID and (ECL1.LastReset=StartTable.LastReset or (ECL1.LastReset is null and StartTable.LastReset is null))" + 
                                                               strExtDB1 + "\r\n" +
                "                                            group by ECL1.GUID, ECL1.LastReset \r\n" +
                "                                         ) as Start \r\n" +
                "                                         left join ExtCounterLog on ExtCounterLog.RowID<Start.MinRowID and ExtCounterLog.GUID=Start.GUID and (ExtCounterLog.LastReset=Start.LastReset or (ExtCounterLog.LastReset is null and Start.LastReset is null)) \r\n" +
                "                                         group by Start.GUID, Start.LastReset, Start.MinRowID\r\n" +
                "                                   ) as ECL1 on ECL1.MinRowID=ExtCounterLog.RowID \r\n" +
                "                                   group by ExtCounterLog.GUID, ExtCounterLog.LastReset, ExtCounterLog.RxBytes, ExtCounterLog.TxBytes\r\n" +
                "                            ) as D1 inner join\r\n" +
                "                            (\r\n" +
                "                               Select \r\n" +
                "                                  ExtCounterLog.GUID as GUID, ExtCounterLog.LastReset as LastReset, ExtCounterLog.RxBytes as RxBytes, ExtCounterLog.TxBytes as TxBytes \r\n" +
                "                               from ExtCounterLog \r\n" +
                "                               inner join \r\n" +
                "                                (\r\n" +
                "                                   Select Max(ECL2.RowID) as MaxRowID from ExtCounterLog as ECL2 " + BuildIndex("IX_ExtCounterLog_Time_Guid_LastReset") + " \r\n" +
                "                                   inner join \r\n" +
                "                                   ( \r\n" +
                "                                     Select Max(Time) as MaxTime, ExtCounterLog.GUID, ExtCounterLog.LastReset \r\n" +
                "                                     from ExtCounterLog \r\n" +
                "                                     where " + _dc.WhereServerID() + " and Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "' and Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "' \r\n" +
                "                                     and ExtCounterLog.GUID in (" + QuoteGuidList(strUList) + ") \r\n" +
                "                                     group by ExtCounterLog.GUID, ExtCounterLog.LastReset \r\n" +
                "                                   ) as StopTable on ECL2.time=StopTable.MaxTime and ECL2.GUID=StopTable.GUID and (ECL2.LastReset=StopTable.LastReset or (ECL2.LastReset is null and StopTable.LastReset is null))" + 
                                                   strExtDB2 + " \r\n" +
                "                                   group by ECL2.GUID, ECL2.LastReset\r\n" +
                "                                ) as ECL2 on ECL2.MaxRowID=ExtCounterLog.RowID \r\n" +
                "                               group by ExtCounterLog.GUID, ExtCounterLog.LastReset, ExtCounterLog.RxBytes, ExtCounterLog.TxBytes\r\n" +
                "                            ) as D2 on (D2.LastReset is null and D1.LastReset is null or D2.LastReset=D1.LastReset) and D2.GUID=D1.GUID \r\n" +
                "                            group by D1.GUID\r\n" +
                "                   ) as D0 on CNT.GUID=D0.GUID \r\n" +
                "                   where CNT.GUID in (" + QuoteGuidList(strUList) + ")";

         return strQuery;
      }

      /// <summary>
      /// Wraps GetCountersQuery for liCnt.Value into one summed row labelled with the item's
      /// VirtCntGuid and the matching _licSelectedCounters text. Column names inside the sums are
      /// wrapped with _dc.GetOpeningBracket and GetClosingBracket, and coalesce gives 0 when
      /// nothing is summed.
      /// </summary>
      protected string GetCountersQuery2(ListItem liCnt)
      {
         string strQuery = null;
         string strCntGuid = liCnt.Attributes["VirtCntGuid"];
         ListItem li = _licSelectedCounters.FindByValue(strCntGuid);
         strQuery = "Select \r\n" +
                  "                      " + _dc.SQLGuidValueToString(strCntGuid) + " as \"GUID\", '" + li.Text.Replace("'", "''") + "' as \"DisplayName\", coalesce(Sum(" + _dc.GetOpeningBracket() +"RxBytes"+ _dc.GetClosingBracket() +"), 0) as \"RxBytes\", coalesce(Sum(" + _dc.GetOpeningBracket() +"TxBytes"+ _dc.GetClosingBracket() +"), 0) as \"TxBytes\", \r\n" +
                  "                      coalesce(Sum(" + _dc.GetOpeningBracket() +"CacheBytes"+ _dc.GetClosingBracket() +"), 0) as \"CacheBytes\", coalesce(Sum(" + _dc.GetOpeningBracket() +"RxMailBytes"+ _dc.GetClosingBracket() +"), 0) as \"RxMailBytes\", coalesce(Sum(" + _dc.GetOpeningBracket() +"TxMailBytes"+ _dc.GetClosingBracket() +"), 0) as \"TxMailBytes\", \r\n" +
                  "                      coalesce(Sum(" + _dc.GetOpeningBracket() +"BillTraffic"+ _dc.GetClosingBracket() +"), 0) as \"BillTraffic\", coalesce(Sum(" + _dc.GetOpeningBracket() +"MoneyTraffic"+ _dc.GetClosingBracket() +"), 0) as \"MoneyTraffic\", coalesce(Sum(" + _dc.GetOpeningBracket() + "MoneyTime" + _dc.GetClosingBracket() + "), 0) as \"MoneyTime\" \r\n" +
                  "                   from \r\n" +
                  "                     (";
         strQuery += GetCountersQuery(liCnt.Value);
         strQuery += "\r\n" +
                     "                     ) as ResTbl";
         return strQuery;
      }

      /// <summary>
      /// Unions one subquery per _licTypesLst entry, chosen by its Text code, into _strQuery and
      /// then orders it. Codes 0, 1 and 2 give user, group and counter rows; 3 and 5 give summed
      /// group rows; 7, 8 and 9 give summed counter rows; 4 and 6 give zero rows that GetData fills
      /// later. Returns _strQuery as it is when _licTypesLst is null.
      /// </summary>
      protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
      {
         if(_licTypesLst == null)
            return _strQuery;

         string strQueryLoc = null;
         foreach(ListItem li in _licTypesLst)
         {
            // Entries with a null Value are skipped.
            if(li.Value != null)
            {
               if(li.Text == "0")
               {
                  strQueryLoc = GetClientsQuery(li.Value, false);
               }
               else if(li.Text == "1")
               {
                  strQueryLoc = GetGroupsQuery(li.Value);
               }
               else if(li.Text == "2")
               {
                  strQueryLoc = GetCountersQuery(li.Value);
               }
               else if(li.Text == "4" || li.Text == "6")
               {
                  strQueryLoc = GetGroupsQuery2(li);
                  // These flags tell GetData which zero row to fill: code 4 from the list of the
                  // code 4 entry, code 6 from the list of the code 6 entry.
                  if(li.Text == "4")
                     IsSelClientsBuild = true;
                  else
                     IsSelGroupsBuild = true;
               }
               else if(li.Text == "3" || li.Text == "5")
               {
                  strQueryLoc = GetSelGroupsQuery(li);
               }
               else if(li.Text == "7")
               {
                  strQueryLoc = GetCountersQuery2(li);
               }
               else if(li.Text == "8" || li.Text == "9")
               {
                  strQueryLoc = GetCountersQuery2(li);
               }

               // Every builder returns GUID, DisplayName and the same eight traffic columns in one
               // order, which union requires.
               if(strQueryLoc != null)
               {
                  if(_strQuery == null)
                     _strQuery = strQueryLoc;
                  else
                     _strQuery = _strQuery + 
                                 " \r\n" +
                                 "                                union \r\n" +
                                 "                               " + strQueryLoc;
               }
            }
         }
         // Default ordering (empty expression or _IsBaseSort) follows the order of
         // _licSelectedCounters: a CASE maps each selected GUID to its index. Example: selections
         // X then Y give X a Row of 0 and Y a Row of 1. The assignment also stores the decision in
         // IsNoSort.
         if(IsNoSort = (sortExpression == "" || _IsBaseSort))
         {
            string strWhen = "\r\n" +
                        "                      Select *, \r\n" +
                        "                         case " + _dc.FieldForCase("GUID") + " ";
            for(int i = 0; i < _licSelectedCounters.Count; i++)
               strWhen += 
               " \r\n" +
               "                              when '" + _licSelectedCounters[i].Value.Replace("'", "''") + "' then " + i;

            _strQuery = strWhen +
                          " \r\n" +
                          "                         end as \"Row\"\r\n" +
                          "                      from (" + _strQuery +
                          "\r\n" +
                          "                           ) as T1 \r\n" +
                          "                           order by " + _dc.GetOrderFields("Row");
         }
         else
         {
            // Non-default sort expressions are kept for GetData.
            strSortExpr = sortExpression;
            // When zero rows still have to be filled (codes 4 or 6), an SQL sort would place them
            // by their zero values, so ORDER BY is left out and IsAfterSort asks GetData to sort
            // after filling.
            if(!(IsAfterSort = (IsSelClientsBuild || IsSelGroupsBuild)))
               _strQuery +=
                        "\r\n" +
                        "                   order by " + _dc.GetOrderFields(sortExpression);
         }

         return _strQuery;
      }

      /// <summary>
      /// Runs the query through DoQuery and reads the returned XML into a DataSet. On a read
      /// failure the error goes into queryResult and errorStr (and to SetError unless IsTableMode),
      /// and a set with one empty table is returned. Otherwise the zero rows for codes 4 and 6 are
      /// filled and the table is sorted again if IsAfterSort. Every path returns at least one
      /// table.
      /// </summary>
      public override System.Data.DataSet GetData(string sortExpression)
      {
         DataSet data = new DataSet();
         TextReader tr = DoQuery(sortExpression, 0, 0);
         string strError;

         if(tr != null)
         {
            try
            {
               data.ReadXml(tr);
            }
            catch
            {
               strError = Resources.tiportal.Rep_DBIncorrectData;
               queryResult = TIBasicDataObject.QueryResult.Error;
               errorStr = strError;
               if(!IsTableMode)
                  SetError(strError);
               // Any partly read tables are dropped so callers get one empty table.
               data.Tables.Clear();
               data.Tables.Add(new DataTable());
               return data;
            }
            if(data.Tables.Count > 0)
            {
               // Each flag is cleared as it is used, so the fill happens once per query build.
               if(IsSelClientsBuild)
               {
                  IsSelClientsBuild = false;
                  FillSelItem(data.Tables[0], "4");
               }

               if(IsSelGroupsBuild)
               {
                  IsSelGroupsBuild = false;
                  FillSelItem(data.Tables[0], "6");
               }

               // Sorting comes after filling so the filled totals take part in the order.
               if(IsAfterSort)
               {
                  DataView dv = new DataView(data.Tables[0]);
                  // Double quotes are stripped from the sort expression before it is given to
                  // DataView.Sort, and the sorted copy replaces the original table.
                  dv.Sort = strSortExpr.Replace("\"", string.Empty);
                  DataTable dt = dv.ToTable();
                  data.Tables.Clear();
                  data.Tables.Add(dt);
               }
            }
         }
         if(data.Tables.Count == 0)
            data.Tables.Add(new DataTable());
         return data;
      }

      /// <summary>
      /// Sums the eight traffic columns over rows whose _GUID_GUID is in the list of the
      /// _licTypesLst entry with Text strType. It writes the sums into the first row whose
      /// _GUID_GUID equals that entry's VirtCntGuid attribute. Values that fail double.TryParse,
      /// such as DBNull, count as 0. Example: matched RxBytes of 100 and 250 set the target's
      /// RxBytes to 350. Nothing changes if the entry, the matched rows or the target row is
      /// missing.
      /// </summary>
      protected void FillSelItem(DataTable dt, string strType)
      {
         ListItem li = _licTypesLst.FindByText(strType);
         if(li != null)
         {
            string strItemUList = li.Value;
            int i = strItemUList.LastIndexOf(cstrVoidGuid);
            // The marker is swapped for the fixed GUID literal that GetGroupsQuery uses for the
            // out-of-group row, so that row is counted in the sum.
            if(i >= 0)
            {
               GetGuidListWithOutVoid(ref strItemUList, i);
               strItemUList += (strItemUList != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'";
            }
            // DataTable.Select uses ADO.NET expression syntax, where IN takes the single-quoted
            // literals built by QuoteGuidList.
            DataRow[] rows = dt.Select("_GUID_GUID in(" + QuoteGuidList(strItemUList) + ")");
            if(rows != null && rows.GetLength(0) > 0)
            {
               string[] strCols = new string[] {"RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "TxMailBytes", "BillTraffic", "MoneyTraffic", "MoneyTime"};
               double[] dVals = new double[strCols.Length];
               double d;
               foreach(DataRow dr in rows)
               {
                  for(int j = 0; j < strCols.Length; j++)
                  {
                     d = 0;
                     double.TryParse(dr[strCols[j]].ToString(), out d);
                     dVals[j] += d;
                  }
               }
               // The target is the zero row that GetGroupsQuery2 built for this entry, found by
               // the escaped VirtCntGuid value.
               rows = dt.Select("_GUID_GUID='" + (li.Attributes["VirtCntGuid"] ?? "").Replace("'", "''") + "'");
               if(rows != null && rows.GetLength(0) > 0)
               {
                  DataRow dr0 = rows[0];
                  for(int j = 0; j < strCols.Length; j++)
                  {
                     dr0[strCols[j]] = dVals[j];
                  }
               }
            }
         }
      }
   }
}

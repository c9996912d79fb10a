/*
 * Builds SQL text that reports traffic over the date range _strDate1 to _strDate2, runs it, and
 * returns the rows as a DataSet. GetData walks the ListItems in _licTypesLst. Each item's Text is
 * a type code and its Value is a quoted GUID list, and the code picks a query builder for each
 * item. The client, group, selected-group and counter queries all yield the same seven columns, so
 * they are joined with union into _strQuery, which GetSQL hands back when DoQuery runs. Rows for
 * the "4" and "6" items are not queried directly: FillSelItem totals them per time in the returned
 * table. IsNoGuidFilter is shared state that GetSelGroupsQuery turns on and off around a single
 * GetClientsQuery call.
 */
namespace TIDataObjects
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Configuration;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using TIPortal;
    using TrafInsp;
    using TrafStat;

    public class TrafSpeedData2 : BaseTrafData
    {
        /// <summary>
        /// Column names used for the empty fallback table and, by position, in FillSelItem (index 1
        /// is Time, indexes 2 to 5 are the summed byte columns).
        /// </summary>
        private static string[] strClmArr = new string[] { "Guid", "Time", "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes" };
        /// <summary>
        /// Marker for the void GUID entry in a quoted GUID list.
        /// </summary>
        private const string cstrVoidGuid = "''";

        /// <summary>
        /// Turns a quoted GUID list into a WHERE condition on strField. A void entry in the list
        /// also admits rows whose OwnerGroup passes the converter's null check, and a list holding
        /// only the void entry yields that check alone.
        /// </summary>
        protected string GetGuidCond(string strUList, string strField)
        {
            string defGr = null;
            string guidGr = null;
            bool isVoidUList = strUList == "''";
            int iGrInd = strUList.LastIndexOf("''");
            if (iGrInd >= 0)
            {
                defGr = _dc.CheckStrValNULL("OwnerGroup");
                if (!isVoidUList)
                {
                    guidGr = " or " + defGr;
                    GetGuidListWithOutVoid(ref strUList, iGrInd);
                    guidGr = "(" + strField + " in (" + strUList + ")" + guidGr + ")";
                }
                else
                {
                    guidGr = defGr;
                }
            }
            else
            {
                guidGr = strField + " in (" + strUList + ")";
            }
            return guidGr;
        }

        /// <summary>
        /// IsForGroup selects the mode. With 0, strUList is matched directly against
        /// UsersAndGroups.GUID. With 1, the members of one group are wrapped in an outer select
        /// that sums them per Time under the group GUID. With 2, the members are returned unwrapped
        /// so GetSelGroupsQuery can wrap them.
        /// </summary>
        protected string GetClientsQuery(string strUList, int IsForGroup, DataConverter _dc)
        {
            string strQuery = null;
            string strToSelFromGr;
            // For group modes, the GUID list is replaced by a subquery of non-group accounts whose
            // OwnerGroup is in the list, unless an administrator's all-groups or all-clients
            // selection has switched filtering off.
            if ((IsForGroup > 0) && !this.IsNoGuidFilter)
            {
                if (IsForGroup == 1)
                {
                    strQuery = strQuery + "Select \r\n          " + strUList + " as Guid, Time, SUM(RxBytes) as RxBytes, SUM(TxBytes) as TxBytes, SUM(CacheBytes) as CacheBytes, SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes \r\n          from (\r\n               ";
                    // A group GUID equal to this constant is turned into the void list, so member
                    // selection falls back to the OwnerGroup null check.
                    if (strUList == "'{00000000-0000-0000-0000-000000000000}'")
                    {
                        strUList = "''";
                    }
                }
                string strParam = null;
                string grGuidCond = null;
                bool isVoidUList = strUList == "''";
                if (strUList.LastIndexOf("''") >= 0)
                {
                    strParam = this._dc.CheckStrValNULL("OwnerGroup");
                    if (!isVoidUList)
                    {
                        grGuidCond = " or " + strParam;
                        // Takes the void entry to lead the list as two quotes, a comma and a
                        // space. For example, "'', 'A'" becomes "'A'".
                        strUList = strUList.Substring(4);
                        grGuidCond = "(OwnerGroup in (" + strUList + ")" + grGuidCond + ")";
                    }
                    else
                    {
                        grGuidCond = strParam;
                    }
                }
                else
                {
                    grGuidCond = "OwnerGroup in (" + strUList + ")";
                }
                strUList = "Select GUID from UsersAndGroups where " + this._dc.WhereServerID() + " and " + grGuidCond + " and IsGroup=0" + "/* and IsAccGroup=0*/";
            }
            // Supplies the closing parenthesis for the "GUID in (" opened below. It is left empty
            // when that clause is left out.
            if (IsForGroup == 0)
            {
                strToSelFromGr = strUList + ")";
            }
            else if (this.IsNoGuidFilter)
            {
                strToSelFromGr = "";
            }
            else
            {
                strToSelFromGr = strUList + ")";
            }

            // Sums per user and time over the half-open range: Time is at least _strDate1 and
            // strictly before _strDate2.
            strQuery += "\r\n              Select \r\n                 UsersAndGroups.GUID, UserTrafficLog.Time, Sum(RxBytes) as RxBytes, Sum(TxBytes) as TxBytes, Sum(CacheBytes) as CacheBytes, \r\n                 Sum(RxMailBytes) as RxMailBytes, Sum(TxMailBytes) as TxMailBytes \r\n              from UsersAndGroups left join UserTrafficLog on UsersAndGroups.GUID=UserTrafficLog.GUID\r\n              where " + _dc.WhereServerID("UsersAndGroups") + " and UserTrafficLog.Time>='" + _dc.ToSQLStr(DateTime.Parse(_strDate1)) + "'" + " and UserTrafficLog.Time<'" + _dc.ToSQLStr(DateTime.Parse(_strDate2)) + "'" + " \r\n              " + (IsNoGuidFilter ? "" : " and UsersAndGroups.GUID in (");
            strQuery += strToSelFromGr;

            strQuery += "\r\n              group by UsersAndGroups.GUID, UsersAndGroups.DisplayName, UserTrafficLog.Time";
            // Closes the outer per-Time sum opened for mode 1.
            if ((IsForGroup == 1) && !this.IsNoGuidFilter)
            {
                strQuery += "\r\n          ) as L1 \r\n          group by Time";
            }
            return strQuery;
        }

        /// <summary>
        /// Wraps the single group GUID in quotes and uses mode 1, so its members come back as one
        /// series labelled with that GUID.
        /// </summary>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            return GetClientsQuery("'" + strGroupGuid + "'", 1, _dc);
        }

        /// <summary>
        /// Sums the members of the selected groups per Time under the item's VirtCntGuid attribute.
        /// The all-groups or all-clients markers drop the GUID filter only when the current
        /// identity is an Administrator.
        /// </summary>
        protected string GetSelGroupsQuery(ListItem liSelGr, DataConverter _dc)
        {
            string newGuid = liSelGr.Attributes["VirtCntGuid"];
            string strQuery;
            strQuery = "\r\n                 Select \r\n                    '" + newGuid + "' as Guid, Time, SUM(RxBytes)as RxBytes, SUM(TxBytes) as TxBytes, SUM(CacheBytes) as CacheBytes, \r\n                    SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes \r\n                 from \r\n                    (";
            if ((newGuid == TrafParamUI.AllGroupGuid) || (newGuid == TrafParamUI.AllClientGuid))
            {
                if (TIIdentity.Current.PermLevel == APIPermLevel.Administrator)
                {
                    this.IsNoGuidFilter = true;
                }
            }
            strQuery += GetClientsQuery(liSelGr.Value, 2, _dc);
            strQuery += "\r\n                    ) as L2 \r\n                    group by Time";


            // Reset so that later items in the same GetData pass filter by GUID again.
            this.IsNoGuidFilter = false;
            return strQuery;
        }

        /// <summary>
        /// Derived table of ExtCounterLog totals per Guid and Time within the date range. The text
        /// ends with " as ", so each caller appends its own alias; GetCountersQuery uses it three
        /// times as D0 and D1.
        /// </summary>
        protected string GetCountersTableDatePart(string strUList)
        {
            return "\r\n                        (\t\r\n                            Select \r\n\t\t\t\t\t\t                   Guid, Time, Sum(RxBytes) as Rx, Sum(TxBytes) as Tx\r\n\t\t\t\t\t                  from ExtCounterLog  \r\n\t\t\t\t\t                  where " + this._dc.WhereServerID() + " and Time>='" + this._dc.ToSQLStr(DateTime.Parse(this._strDate1)) + "'" + " and Time<'" + this._dc.ToSQLStr(DateTime.Parse(this._strDate2)) + "'" + " \r\n                            and GUID in (" + strUList + ") \r\n                            group by Guid, Time\r\n                        ) as ";
        }

        /// <summary>
        /// Treats counter readings as running totals. For each reading, the inner query finds the
        /// latest earlier reading of the same GUID (TimeStop), and the join fetches that reading's
        /// Rx and Tx values. The differences are then divided by the gap in seconds to give
        /// kilobits per second, e.g. 1,024,000 bytes over 100 s gives 1,024,000*8/(100*1024) = 80.
        /// A first reading has no earlier one, so its TimeStop is null and the final WHERE drops
        /// it. The output Time is the earlier reading's time, and the cache and mail columns are
        /// zero.
        /// </summary>
        protected string GetCountersQuery(string strUList, DataConverter _dc)
        {
            string strQuery = null;
            string strCLmName = GetCountersTableDatePart(strUList);

            string strMaxFunc = _dc.GetMaxFunc();
            strQuery = strQuery + "Select \r\n      Guid, TimeStop as Time, " + strMaxFunc + "Rx*8/(DateInterval*1024), 0) as RxBytes, " + strMaxFunc + "Tx*8/(DateInterval*1024), 0) as TxBytes, \r\n      0 as CacheBytes, 0 as RxMailBytes, 0 as TxMailBytes\r\n" + "   from\r\n      (\r\n            Select \r\n               D0.GUID, D0.TimeStop, (D0.Rx-D1.Rx) as Rx, (D0.Tx-D1.Tx) as Tx, " + string.Format("DateDiff({0}ss{0},", _dc.GetDatePartSymb()) + " D0.TimeStop, D0.TimeStart) as DateInterval  \r\n            from\r\n                  ( \r\n                        Select D0.GUID, D0.Time as TimeStart, Max(D1.Time) as TimeStop, D0.Rx, D0.Tx -- Rx, Tx\r\n                        from" + strCLmName + "D0\r\n                        left join" + strCLmName + "D1 on D0.GUID=D1.GUID and D0.Time>D1.Time\r\n                     group by D0.GUID, D0.Time, D0.Rx, D0.Tx -- Rx, Tx\r\n                  ) as D0\r\n                  inner join" + strCLmName + "D1 on D0.GUID=D1.GUID and D0.TimeStop=D1.Time\r\n      ) as ResTable\r\n      where TimeStop is not null";
            return strQuery;
        }

        /// <summary>
        /// Sums the rates of the item's counters per Time under its VirtCntGuid attribute, giving
        /// one virtual counter series.
        /// </summary>
        protected string GetCountersQuery2(ListItem liCnt, DataConverter _dc)
        {
            string newGuid = liCnt.Attributes["VirtCntGuid"];
            string strQuery;
            strQuery = "\r\n                Select \r\n                   '" + newGuid + "' as Guid, Time, SUM(RxBytes)as RxBytes, SUM(TxBytes) as TxBytes, SUM(CacheBytes) as CacheBytes, \r\n                   SUM(RxMailBytes) as RxMailBytes, SUM(TxMailBytes) as TxMailBytes \r\n                from \r\n                  (" + this.GetCountersQuery(liCnt.Value, _dc) + "\r\n                  ) as L3 \r\n                  group by Time";
            return strQuery;
        }

        /// <summary>
        /// Returns the query GetData built. The sort and paging arguments are ignored.
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            return this._strQuery;
        }

        /// <summary>
        /// Builds one union of all item queries, runs it once, and reads the XML reply into the
        /// DataSet.
        /// </summary>
        public DataSet GetData(string sortExpression)
        {
            DataSet ds = new DataSet();

            TextReader sr = null;
            if (_licTypesLst != null)
            {
                string strQuery = null;
                foreach (ListItem _li in _licTypesLst)
                {
                    if (_li.Value != null)
                    {
                        // Codes: 0 = clients, 1 = a group, 2 = counters, 3 and 5 = selected
                        // groups, 4 and 6 = selected totals computed later by FillSelItem, and 7,
                        // 8 and 9 = virtual counters.
                        if (_li.Text == "0")
                        {
                            strQuery = this.GetClientsQuery(_li.Value, 0, base._dc);
                        }
                        else if (_li.Text == "1")
                        {
                            strQuery = this.GetGroupsQuery(_li.Value);
                        }
                        else if (_li.Text == "2")
                        {
                            strQuery = GetCountersQuery(_li.Value, this._dc);
                        }
                        else if ((_li.Text == "4") || (_li.Text == "6"))
                        {
                            // These items add no SQL. They only set a flag, and their rows are
                            // built after the query returns.
                            strQuery = null;
                            if (_li.Text == "4")
                            {
                                this.IsSelClientsBuild = true;
                            }
                            else
                            {
                                this.IsSelGroupsBuild = true;
                            }
                        }
                        else if ((_li.Text == "3") || (_li.Text == "5"))
                        {
                            strQuery = GetSelGroupsQuery(_li, _dc);
                        }
                        else if ((_li.Text == "7") || (_li.Text == "8") || (_li.Text == "9"))
                        {
                            strQuery = GetCountersQuery2(_li, _dc);
                        }

                        if (strQuery != null)
                        {
                            if (this._strQuery == null)
                            {
                                this._strQuery = strQuery;
                            }
                            else
                            {
                                // SQL union also drops duplicate rows across the branches.
                                this._strQuery = this._strQuery + "\r\n                                    union \r\n                                 " + strQuery;
                            }
                        }

                    }
                }
                if (this._strQuery != null)
                {
                    // Wrapping the union gives a single column order and sorts by Guid, then Time.
                    this._strQuery = "Select \r\n" + "   Guid, Time, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes" + "\r\nfrom\r\n\t(\r\n      " + this._strQuery + " \r\n" + "  ) as ResTbl\r\n" + "order by Guid, Time";
                    sr = DoQuery(null, 0, 0);
                }
                if (sr != null)
                {
                    ds.ReadXml(sr);
                    if (ds.Tables.Count > 0)
                    {
                        // Each flag is cleared once it is used, so the totals are added only once
                        // for each build.
                        if (this.IsSelClientsBuild)
                        {
                            this.IsSelClientsBuild = false;
                            this.FillSelItem(ds.Tables[0], "4");
                        }
                        if (this.IsSelGroupsBuild)
                        {
                            this.IsSelGroupsBuild = false;
                            this.FillSelItem(ds.Tables[0], "6");
                        }
                    }
                }
            }
            DataTable dt;
            int i;
            // If there is no result, a table with only the strClmArr columns, all typed as string,
            // is returned so callers still get a table.
            if (ds.Tables.Count == 0)
            {
                dt = new DataTable();
                for (i = 0; i < strClmArr.Length; i++)
                {
                    dt.Columns.Add(new DataColumn(strClmArr[i], typeof(string)));
                }
                ds.Tables.Add(dt);
            }
            return ds;
        }
        /// <summary>
        /// Adds one row per distinct Time to dt for the item whose Text is strType. Each row is
        /// labelled with the item's VirtCntGuid and holds the sum of RxBytes, TxBytes, CacheBytes
        /// and RxMailBytes over the item's GUIDs at that time.
        /// </summary>
        protected void FillSelItem(DataTable dt, string strType)
        {
            ListItem li = _licTypesLst.FindByText(strType);
            if (li != null)
            {
                string strGuidArr = li.Value;
                // A void entry in the list is swapped for the quoted GUID constant appended below,
                // so the DataTable filter can match it.
                int iInd = strGuidArr.LastIndexOf(cstrVoidGuid);
                if (iInd >= 0)
                {
                    this.GetGuidListWithOutVoid(ref strGuidArr, iInd);
                    strGuidArr = strGuidArr + (strGuidArr != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'";
                }

                DataRow[] drEnumData = dt.Select("GUID in(" + strGuidArr + ")");
                if ((drEnumData != null) && (drEnumData.GetLength(0) > 0))
                {
                    string[] needClmArr;
                    double[] collectArr;
                    ArrayList guidLstByTime;
                    double curVal;
                    needClmArr = new string[] { strClmArr[2], strClmArr[3], strClmArr[4], strClmArr[5] };
                    collectArr = new double[needClmArr.Length];
                    // Despite its name, this list holds the distinct Time values of the matching
                    // rows, in first-seen order.
                    guidLstByTime = new ArrayList();
                    foreach (DataRow curDR in drEnumData)
                    {
                        if (!guidLstByTime.Contains(curDR[strClmArr[1]]))
                        {
                            guidLstByTime.Add(curDR[strClmArr[1]]);
                        }
                    }
                    if (guidLstByTime.Count > 0)
                    {
                        // The matching rows are copied into a clone so that the per-time filter
                        // sees only the selected GUIDs and none of the rows this loop adds to dt.
                        DataTable dtTmp = dt.Clone();
                        int ind;
                        DataRow[] fArr;
                        int j;

                        ind = 0;
                        foreach (DataRow curDR in drEnumData)
                        {
                            DataRow newRow;
                            newRow = dtTmp.NewRow();
                            foreach (DataColumn dc in curDR.Table.Columns)
                            {
                                newRow[dc.ColumnName] = curDR[dc.ColumnName];
                            }
                            dtTmp.Rows.Add(newRow);
                        }

                        foreach (object curGuid in guidLstByTime)
                        {
                            DataRow dataRow;
                            // ind moves in step with the foreach, so guidLstByTime[ind] is the
                            // current Time value.
                            fArr = dtTmp.Select("Time='" + guidLstByTime[ind] + "'");
                            foreach (DataRow curFDR in fArr)
                            {
                                for (j = 0; j < needClmArr.Length; j++)
                                {
                                    curVal = 0;
                                    // A value that fails to parse counts as 0. For example,
                                    // RxBytes "10" and "5" at the same time give "15".
                                    double.TryParse((string)curFDR[needClmArr[j]], out curVal);
                                    collectArr[j] += curVal;
                                }
                            }
                            dataRow = dt.NewRow();
                            dataRow[strClmArr[0]] = li.Attributes["VirtCntGuid"];
                            dataRow[strClmArr[1]] = (string)curGuid;
                            for (int k = 0; k < needClmArr.Length; k++)
                            {
                                dataRow[needClmArr[k]] = collectArr[k].ToString();
                                // The accumulators are cleared after each time so the next row
                                // starts its sums from 0.
                                collectArr[k] = 0;
                            }
                            dt.Rows.Add(dataRow);
                            ind += 1;
                        }
                    }
                }
            }
        }
    }
}

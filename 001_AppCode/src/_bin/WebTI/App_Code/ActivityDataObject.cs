/*
 * Builds a single SQL query that turns UserBillLog marks (Active=1 or Active=0, with bit 16 of
 * ChangeFlag set) into activity intervals per GUID between _strDate1 and _strDate2, and returns
 * the reply as a DataSet. GetSQL first sets strGuidFilter. It then builds the query from the three
 * GetBaseData* helpers, which read that field. Each helper returns a parenthesized derived table
 * ending in " as ", so the caller appends the alias. GetData runs the query through DoQuery and
 * falls back to an empty, typed table.
 */
namespace TIDataObjects
{
    using System;
    using System.Data;
    using System.IO;

    public class ActivityDataObject : SimpleDataObject
    {
        /// <summary>
        /// Starts with a quote that closes the date literal each GetBaseData* method has just
        /// opened. It then keeps only rows whose ChangeFlag has bit 16 set.
        /// </summary>
        private const string cstrCond = "' and ChangeFlag&16 = 16 ";
        private static string[] strClmArr = new string[] { "GUID", "ObjectName", "StartTime", "StopTime" };
        /// <summary>
        /// Inserted verbatim between the parentheses of "GUID in (...)", so it must already be a
        /// comma-separated list of SQL literals. An empty string turns the GUID filter off in
        /// GetSQL.
        /// </summary>
        public string _strUList;
        protected bool IsNoGuidFilter;
        private string strGuidFilter;

        /// <summary>
        /// Gives the distinct start (IsActive) or stop marks inside the period, from _strDate1
        /// inclusive to _strDate2 exclusive.
        /// </summary>
        protected string GetBaseData(bool IsActive)
        {
            return ("\r\n                 (\r\n                        select GUID, Time, Active\r\n                        from UserBillLog \r\n                        where " + base._dc.WhereServerID() + " and Time >= '" + base._dc.ToSQLStr(DateTime.Parse(base._strDate1)) + "' and Time < '" + base._dc.ToSQLStr(DateTime.Parse(base._strDate2)) + cstrCond + this.strGuidFilter + " and Active=" + (IsActive ? "1" : "0") + "\r\n                        group by GUID, Time, Active\r\n                  ) as ");
        }

        /// <summary>
        /// Gives, per GUID, the latest start or stop mark strictly before _strDate1.
        /// </summary>
        protected string GetBaseData2(bool IsActive)
        {
            return ("\r\n                       (\r\n                              select GUID, Max(Time) as Time, Active\r\n                              from UserBillLog \r\n                              where " + base._dc.WhereServerID() + " and Time < '" + base._dc.ToSQLStr(DateTime.Parse(base._strDate1)) + cstrCond + this.strGuidFilter + " and Active=" + (IsActive ? "1" : "0") + "\r\n                              group by GUID, Active\r\n                        ) as ");
        }

        /// <summary>
        /// Gives, per GUID, the earliest start or stop mark strictly after _strDate1. A mark
        /// exactly at _strDate1 is not included.
        /// </summary>
        protected string GetBaseData3(bool IsActive)
        {
            return ("\r\n                       (\r\n                              select GUID, Min(Time) as Time, Active\r\n                              from UserBillLog \r\n                              where " + base._dc.WhereServerID() + " and Time > '" + base._dc.ToSQLStr(DateTime.Parse(base._strDate1)) + cstrCond + this.strGuidFilter + " and Active=" + (IsActive ? "1" : "0") + "\r\n                              group by GUID, Active\r\n                        ) as ");
        }

        public override DataSet GetData()
        {
            DataSet dataSet = new DataSet();
            TextReader textReader = base.DoQuery(null, 0, 0);
            if (textReader != null)
            {
                dataSet.ReadXml(textReader);
            }
            // With no table in the reply, an empty table with the strClmArr columns is returned,
            // so callers still get the expected column names.
            if (dataSet.Tables.Count == 0)
            {
                DataTable table = new DataTable();
                for (int i = 0; i < strClmArr.Length; i++)
                {
                    table.Columns.Add(new DataColumn(strClmArr[i], typeof(string)));
                }
                dataSet.Tables.Add(table);
            }
            return dataSet;
        }

        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            DateTime dtEnd = DateTime.Parse(base._strDate2);
            string strStart = base._dc.ToSQLStr(DateTime.Parse(base._strDate1));
            // Open intervals end at strStop. If _strDate2 lies in the future, strStop is the
            // current time instead, so a running interval is not reported past now.
            string strStop = dtEnd > DateTime.Now ? base._dc.ToSQLStr(DateTime.Now) : base._dc.ToSQLStr(dtEnd);
            // Nothing in this class clears the flag, so once set it stays set for later calls on
            // the same instance.
            if (this._strUList == "")
            {
                this.IsNoGuidFilter = true;
            }
            this.strGuidFilter = this.IsNoGuidFilter ? "" : (" and GUID in (" + this._strUList + ")");
            // The first union branch pairs each start mark in the period with the earliest later
            // stop mark, or with strStop if there is none. The second branch covers GUIDs already
            // active at the period start: D0 is the last stop before the start, D1 a start after
            // it, and D2 the first stop after the start. That interval runs from strStart to D2,
            // capped at strStop. The outer Min grouped by StopTime merges starts that share one
            // stop. For example, starts at 10:00 and 10:30 followed by a stop at 11:00 give a
            // single row, 10:00 to 11:00.
            this._strQuery = "\r\nSelect \r\n   " + base._dc.SQLGuidToString("ActInterval", "GUID") + ", Min(ActInterval.StartTime) as \"StartTime\", ActInterval.StopTime as \"StopTime\"/*, \r\n   (Select DisplayName from UsersAndGroups t1 where ActInterval.GUID=t1.GUID) as \"ObjectName\"*/\r\nfrom\r\n      (\r\n            Select _Start.Time as StartTime, _Start.GUID, " + base._dc.ToDateTime("Coalesce(Min(_Stop.Time), '" + strStop + "')", false) + " as StopTime\r\n            from\r\n                  " + this.GetBaseData(true) + "_Start\r\n                  left join\r\n                  " + this.GetBaseData(false) + "_Stop on _Start.GUID=_Stop.GUID and _Start.Time<_Stop.Time\r\n            group by _Start.Time, _Start.GUID, _Start.Active\r\n            union\r\n                  Select " + base._dc.ToDateTime(strStart) + " as StartTime, D0.GUID, " + base._dc.ToDateTime("Case when D2.Time>'" + strStop + "' then '" + strStop + "' else D2.Time end", false) + " as StopTime\r\n                  from\r\n                       " + this.GetBaseData2(false) + "D0\r\n                        inner join\r\n                            " + this.GetBaseData2(true) + "D1 on D0.GUID=D1.GUID and D1.Time>D0.Time \r\n                        inner join\r\n                       " + this.GetBaseData3(false) + "D2 on D0.GUID=D2.GUID \r\n                  group by D2.Time, D1.Time, D0.GUID, D0.Active\r\n      ) as ActInterval\r\ngroup by ActInterval.GUID, ActInterval.StopTime\r\norder by \"GUID\", \"StartTime\"";
            return this._strQuery;
        }
    }
}

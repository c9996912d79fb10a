/*
 * Builds a traffic-over-time report. GetData fetches a dataset through OnTimeData2 for the date
 * range in the parameters. DataSetToGenericList then turns it into one Record per selected
 * counter, with one Data entry per hour of a single day or per day of the range, and fills in any
 * period the database skipped. GetMax finds the largest value across the selected columns,
 * TiUtil.GetUnitAuto picks a display unit from it, and every value is scaled to that unit and
 * formatted with two decimals. _maxXCount, _maxY, _unit and _dataTable are set only inside
 * DataSetToGenericList, so GetXCount, GetMaxY and the caption unit reflect the last GetData call
 * that had data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using TIPortal;
using GalleTia.Portal.DAL.BasicLog;
using GalleTia.Portal.Common.Traffic;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.Parameters.Traffic;
using TIDataObjects;
using GalleTia.Portal.BLL.Traffic.OnTime;
using GalleTia.Common.Traffic;
using GalleTia.Portal.DAL.DataProviders.Traffic;
using System.Web.UI;

using GalleTia.Trafinsp.DBConverter;

namespace GalleTia.Portal.BLL.Traffic
{
    public class OnTimeBusiness2 : BaseBusinessObject
    {
        /// <summary>
        /// Written into every column before parsing, so unselected, missing or unparseable values
        /// show as zero.
        /// </summary>
        const string _nullValue = "0.00";
        /// <summary>
        /// Column k of _params.Columns is read from ColumnNames[k + 2]. ColumnNames[0] is the
        /// counter key and ColumnNames[1] is the period.
        /// </summary>
        const int _coffsetData = 2;
        /// <summary>
        /// Column 4 (Accrued) is held on a scale 1048576 times smaller than the others, so it is
        /// scaled up before comparing or dividing.
        /// </summary>
        const int _coffsetAccrued = 4;        

        GalleTia.Portal.Common.Parameters.Traffic.OnTimeParams _params;
        TrafInsp.APIDBType _dbType;
        DataTable _dataTable;
        string _unit;
        int _maxXCount;
        double _maxY;

        public OnTimeBusiness2(OnTimeParams p)
        {
            _params = p;
        }

        public int GetXCount()
        {
            return _maxXCount;
        }
        public double GetMaxY()
        {
            return _maxY;
        }

        /// <summary>
        /// The sort and paging arguments are not used. The result is null when the provider reports
        /// no data.
        /// </summary>
        public override IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows )
        {
            OnTimeData2 _provider = new OnTimeData2(_params.StartDate, _params.EndDate);
            OutputParams outputParams = _provider.GetData(_params);
            ListData lResult = null ;
            string pageCaption = Resources.tiportal.AdminMonitor_HeaderTraff + " " + (_params.grouping == GroupingType.Hour ? Resources.tiportal.Form_GroupIntHours : Resources.tiportal.Form_GroupIntDays);            

            Messages = outputParams.Messages;
            IsDataAvailable = outputParams.IsDataAvailable;
            // _dbType must be set before DataSetToGenericList, because the period keys built there
            // depend on it.
            _dbType = _provider.GetDBType();
            
            if(outputParams.IsDataAvailable)
            {
                lResult = DataSetToGenericList(outputParams.Dataset);
            }            

            this.FillReportCaption(_provider, pageCaption, _params.StartDate, _params.EndDate, _unit);
            return lResult;
        }

        ListData DataSetToGenericList(DataSet ds)
        {                       
            ListData result = new ListData();
            ArrayList arrayPeriods = new ArrayList();           
            ArrayList arrayTables = new ArrayList();
            DateTime startDate = _params.StartDate;
            DateTime endDate = _params.EndDate;            
            ListItemCollection items = _params.DeSerializeListItemCollection(_params.SelectedCounters);
            int index = 0;
            ulong maxFromDataBase;
            ulong unitByte = 1;

            string monthStr;
            int day;
            int days;
            int maxday;
            // Day keys are the month followed by a two-digit day, and the month is zero-padded
            // only for log database types. Example: month 3, day 5 gives "305", or "0305" for a
            // log type.
            if (_params.grouping == GroupingType.Day)
            {
                int startMonth = startDate.Month;
                monthStr = startMonth.ToString(TIBasicDataObject.IsLogDBType(_dbType) ? "d2" : "");
                day = startDate.Day;
                // The end date is exclusive. If the range crosses a month, days becomes the day
                // before the end date. Example: start on day 25 of a 30-day month, end on day 1 of
                // the next month: AddDays(-1) gives 30, so days 25 to 30 are listed, all under the
                // start month.
                days = endDate.Day - 1;
                if (startDate.Month != endDate.Month)
                {
                    days = endDate.AddDays(-1).Day;
                } 
                
                for (maxday = day; maxday <= days; maxday++)
                {
                    arrayPeriods.Add(monthStr + maxday.ToString("d2"));
                }
            }
            else
            {
                // Hour keys are the start day followed by a two-digit hour from 00 to 23, so
                // exactly 24 periods for one day.
                int startDay = startDate.Day;
                monthStr = startDay.ToString(TIBasicDataObject.IsLogDBType(_dbType) ? "d2" : "");
                for (int i = 0; i < 24; i++)
                {                   
                    arrayPeriods.Add(monthStr + i.ToString("d2"));
                }
            }            

            _maxXCount = arrayPeriods.Count;            
            _dataTable = ds.Tables[0];            
            
            foreach (ListItem li in items)
            {
                // Picks the rows for this counter by matching the first column against the item
                // value, which is placed inside quotes in the filter expression.
                DataRow[] rows = this._dataTable.Select(GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[0] + "='" + li.Value + "'");
                // Clone copies the schema only, so tableResult starts empty with the same columns.
                DataTable tableResult = this._dataTable.Clone();
                DataRow newRow;
                for (int i = 0; i < arrayPeriods.Count; i++)
                {
                    newRow = tableResult.NewRow();
                    bool emptyPeriod = false;
                    foreach (DataRow curRow in rows)
                    {
                        // The period column is cast to string, so it must hold strings that match
                        // the keys built above.
                        if ((string)curRow[GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[1]] == (string)arrayPeriods[i])
                        {
                            foreach (DataColumn column in curRow.Table.Columns)
                            {
                                newRow[column.ColumnName] = curRow[column.ColumnName];
                            }
                            // emptyPeriod becomes true when a row for this period was found, and
                            // the whole row has been copied.
                            emptyPeriod = true;
                            break;
                        }
                    }
                    if (!emptyPeriod)
                    {
                        // For a period with no data only the period is set. The other columns stay
                        // DBNull, and the value loop later turns them into "0.00".
                        newRow[GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[1]] = arrayPeriods[i];
                    }
                    tableResult.Rows.Add(newRow);
                }
                arrayTables.Add(tableResult);
            }

            // Runs after _dataTable is assigned, because GetMaxColumn scans that table.
            maxFromDataBase = GetMax();

            // GetUnitAuto returns the unit label and sets unitByte to its divisor. _maxY is the
            // largest value in that unit.
            _unit = TiUtil.GetUnitAuto(maxFromDataBase, out unitByte);
            _maxY = ((double)maxFromDataBase)/unitByte;

            // With no source rows, no records are added, even though a table was built for each
            // counter.
            if (_dataTable != null && _dataTable.Rows.Count > 0)
            {            
                foreach (DataTable dataTable in arrayTables)
                {
                    Record record = new Record();
                    DataRow[] tableRows = dataTable.Select();
                    // arrayTables was filled in the same order as items, so index pairs each table
                    // with its counter's text.
                    record.Name = items[index++].Text;                    
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {                                                                        
                        double value = 0;
                        string period = (string)tableRows[i][GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[1]];
                        // The last two characters are the day, or the hour. The month is the first
                        // two characters when the key is longer than 3, otherwise the first one.
                        // Example: "1205" gives month "12" and day "05"; "305" gives month "3".
                        string day1 = period.Substring(period.Length - 2);
                        string month = period.Substring(0, period.Length > 3 ? 2 : 1);

                        if (_params.grouping == GroupingType.Hour)
                        {
                            period = CommonUtil.ToHourString(day1);
                        }
                        else
                        {
                            // The date is built from the start year, so every day is placed in
                            // that year.
                            period = new DateTime(startDate.Year, int.Parse(month), int.Parse(day1)).ToShortDateString();
                        } 
                        
                        Data data = new Data();                        
                        data.Period = period;                                                

                        // Each column k is first set to "0.00". Only selected, non-null, parseable
                        // values replace it.
                        for (int k = 0; k < _params.Columns.Length; k++)
                        {
                            data.SetValue(_nullValue, k);
                            if (_params.Columns[k])
                            {
                                int temp = k + _coffsetData; 
                                if (tableRows[i][GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[temp]].GetType() != Type.GetType("System.DBNull"))
                                {
                                    // Values are stored as strings, so they are parsed here rather
                                    // than read as numbers.
                                    if (double.TryParse((string)tableRows[i][GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[temp]], out value))
                                    {
                                        // Ordinary columns are divided by unitByte. Accrued is
                                        // multiplied by 1048576 and then divided, and is kept as
                                        // is when unitByte is 1048576. Example: Accrued 2.5 with
                                        // unitByte 1024 gives 2.5*1048576/1024 = 2560.00.
                                        if (k != _coffsetAccrued && unitByte > 1)
                                        {
                                            value = value / unitByte;
                                        }
                                        else if (k == _coffsetAccrued && unitByte != 1048576)
                                        {
                                            value = (value * 1048576) / unitByte;
                                        }

                                        data.SetValue(value.ToString("f2"), k);                                        
                                    }                                    
                                }
                            }                            
                        }
                        record.ListData.Add(data);                        
                    }
                    result.Add(record);
                }
            }

            return result;
        }

        /// <summary>
        /// Scans every row of the whole table, across all counters, so every counter shares the
        /// same scale. ulong.TryParse leaves 0 for an unparseable value.
        /// </summary>
        ulong GetMaxColumn(string columnName)
        {
            ulong maxValue = 0;

            if (this._dataTable != null && _dataTable.Rows.Count > 0)
            {
                ulong curValue = 0;
                for (int i = 0; i < this._dataTable.Rows.Count; i++)
                {
                    string value = (string)_dataTable.Rows[i][columnName];                    
                    // ColumnNames[6] is Accrued (column 4 + 2). It is parsed as a double and
                    // multiplied by 1048576 to put it on the same scale as the byte columns.
                    if (columnName == GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[6])
                    {
                        double temp;
                        if (double.TryParse(value, out temp))
                        {
                            curValue = (ulong)(temp * 1048576);
                        }
                    }                    
                    else
                    {
                        ulong.TryParse(value, out curValue); 
                    }

                    if (maxValue < curValue)
                    {
                        maxValue = curValue;
                    }
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Takes the highest GetMaxColumn result among the selected columns. Zero becomes 1, so the
        /// unit choice and the _maxY division never work from 0.
        /// </summary>
        ulong GetMax()
        {
            ulong max = 0;
            for (int i = 0; i < _params.Columns.Length; i++)
            {
                if(_params.Columns[i])
                {
                    ulong curMax = GetMaxColumn(GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnNames[i + _coffsetData]);
                    if (curMax > max)
                    {
                        max = curMax;
                    }
                }
            }
            if (max == 0)
            {
                max = 1;
            }
            return max;
        }
    }
}

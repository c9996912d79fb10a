/*
 * Turns proxy log rows for the parameter date range into display records for a report grid.
 * GetData runs the Proxy data provider and copies its messages and availability flag onto the base
 * object. Only when data is available does it store the item count, convert the first table row by
 * row and fill the report caption. Conversion reads columns by fixed position, 0 to 24, and
 * formats them for display: local time, shortened links, blank zero counts and truncated long
 * text.
 */
using System;
using System.Collections.Generic;
using GalleTia.Portal.BLL;
using GalleTia.Portal.DAL;
using GalleTia.Portal.DAL.DataProviders;
using GalleTia.Portal.Common.Parameters;
using System.Data;
using TIPortal;

namespace GalleTia.Portal.BLL.Proxy
{
    public class BusinessObject : BaseBusinessObject
    {
        #region Private members

        /// <summary>
        /// Set once in the constructor; supplies the date range and the filters passed to the
        /// provider.
        /// </summary>
        private ProxyParams _params;
        
        #endregion
        
        #region Public methods

        public BusinessObject(ProxyParams p)
        {
            _params = p;
        }

        /// <summary>
        /// Returns null rather than an empty list when the provider reports no data. Messages and
        /// IsDataAvailable are set in both cases.
        /// </summary>
        public override System.Collections.IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            OutputParams outputParams;
            ListData list = null;
            string methodToolTip = Resources.tiportal.Rep_BtnProxyToolTip;
            DAL.DataProviders.Proxy provider = new DAL.DataProviders.Proxy(_params.StartDate, _params.EndDate);

            outputParams = provider.GetData(_params);
            Messages = outputParams.Messages;
            IsDataAvailable = outputParams.IsDataAvailable;

            if (outputParams.IsDataAvailable)
            {
                itemCounts = outputParams.ItemsCount;
                list = DataSetToGenericList(outputParams.Dataset);
                FillReportCaption(provider, methodToolTip, _params.StartDate, 
                     _params.EndDate, Resources.tiportal.Form_ByteText);
            }

            return list;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A null DataSet, or one with no tables, gives an empty list. Only the first table is
        /// read, and each row must have at least 25 columns in the fixed order used below.
        /// </summary>
        private ListData DataSetToGenericList(DataSet ds)
        {
            ListData list = new ListData();
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable tbl = ds.Tables[0];
                foreach (DataRow r in tbl.Rows)
                {
                    Data data = new Data();
                    // Column 0 is parsed as a date, converted to local time and shown in the
                    // current culture's short date and time formats.
                    DateTime dt = DateTime.Parse(r[0].ToString());
                    dt = dt.ToLocalTime();
                    data.Time = dt.ToShortDateString() + " " + dt.ToShortTimeString();
                    data.UserName = r[1].ToString();
                    data.Method = r[2].ToString();
                    data.RespStatus = r[3].ToString();
                    data.Rx = r[4].ToString();
                    data.Tx = r[5].ToString();
                    data.CacheRead = r[6].ToString();
                    data.Host = r[7].ToString();
                    data.HostPort = r[8].ToString();
                    data.RelURI = r[9].ToString();
                    string tempUrl = data.RelURI;
                    
                    // Paths over 40 characters keep their first 30 and last 8 characters. A
                    // 50-character path becomes 30 + 3 + 8 = 41 characters.
                    if (tempUrl.Length > 40)
                    {
                        tempUrl = tempUrl.Substring(0, 30) + "..." + tempUrl.Substring(tempUrl.Length - 8);
                    }
                    
                    // The link is built from the host, the shortened path and the port, then
                    // HTML-encoded before it reaches the grid.
                    data.URI = System.Web.HttpUtility.HtmlEncode(PageUI.GetLinkString(data.Host + tempUrl, data.HostPort));
                    // Column 10 holds the host address as an integer that is converted to an IP
                    // string. int.Parse throws if the value is not numeric.
                    data.HostIP = SQLite.GetIpStringFromInt(int.Parse(r[10].ToString()));
                    data.CacheStatus = r[11].ToString();
                    data.CacheRule = r[12].ToString();
                    data.ContType = r[13].ToString();
                    data.RespContType = r[14].ToString();
                    data.RespCharSet = r[15].ToString();
                    data.RespContentEncoding = r[16].ToString();
                    data.UserAgent = r[17].ToString();
                    data.Redirect = r[18].ToString();
                    data.Filter = r[19].ToString();
                    data.Reffered = r[20].ToString();
                    data.SpeedLimitRx = r[21].ToString();
                    data.SpeedLimitTx = r[22].ToString();
                    data.Route = r[23].ToString();
                    data.Forward = r[24].ToString();

                    // Zero byte counts are shown as empty cells instead of "0".
                    if (data.Rx == "0")
                        data.Rx = "";
                    if (data.Tx == "0")
                        data.Tx = "";
                    if (data.CacheRead == "0")
                        data.CacheRead = "";
                    
                    data.CacheRule = SetShrinkText(data.CacheRule, 15);
                    data.UserAgent = SetShrinkText(data.UserAgent, 15);
                    data.Route = SetShrinkText(data.Route, 15);

                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// Cuts text longer than length and appends "...": a 20-character agent string with length
        /// 15 becomes its first 15 characters plus "...". Null or shorter text is returned
        /// unchanged.
        /// </summary>
        private string SetShrinkText(string text, int length)
        {
            if (text != null && text.Length > length)
            {
                text = text.Substring(0, length) + "...";
            }
            return text;
        }

        #endregion
    }
}

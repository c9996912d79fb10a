using System;

namespace GalleTia.Portal.Common.Traffic
{
    /// <summary>
    /// Columns of the report on traffic by time (by hours of a day or by days)
    /// </summary>
    public static class TrafTimeCommon
    {
        /// <summary>
        /// Columns of the rows of the query: the counter (GUID), the interval, then the values
        /// the report shows (received, sent, cache, mail, accrued MB) and the money of the traffic
        /// </summary>
        public static readonly string[] ColumnNames = new string[] { "_GUID_GUID", "Interval", "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "BillTraffic", "MoneyTraffic" };

        /// <summary>
        /// Headers of the values of the report: received, sent, cache, mail, accrued
        /// </summary>
        public static string[] ColumnLabels
        {
            get
            {
                return new string[] { global::Resources.tiportal.Rep_RxTitle, global::Resources.tiportal.Rep_TxTitle, global::Resources.tiportal.Rep_CacheReadTitle,
                    global::Resources.tiportal.Rep_SMTPTitle, global::Resources.tiportal.UserDefault_PriceTimeTab3 };
            }
        }
    }
}

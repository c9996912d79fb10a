namespace TIPortal
{
    /// <summary>
    /// Default billing settings of the clients
    /// </summary>
    public class UserDefault
    {
        /// <summary>
        /// Indexes of the settings in the array of the BillCommon_* attributes, in their order
        /// </summary>
        public enum BillAttrs
        {
            TrafficType,
            OverPrice,
            TrafficCorr,
            SumOverTime,
            DailyAccess,
            PCC,
            SMTPMsgCost,
            Cash0,
            FreeOverTime,
            CurrencyName,
            Credit,
            Traff3Corr
        }
    }
}

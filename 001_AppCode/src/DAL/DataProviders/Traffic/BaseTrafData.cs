using System;
using System.Web.UI.WebControls;

using TrafInsp;

namespace GalleTia.Portal.DAL.DataProviders.Traffic
{
    /// <summary>
    /// Base of the traffic reports on the counters of the clients, groups and counters
    /// (UserBillLog, UserCounterLog, UserTrafficLog, UserStopSessLog, ExtCounterLog).
    /// </summary>
    public abstract class BaseTrafData : BaseDataProvider
    {
        /// <summary>
        /// Start of the report period
        /// </summary>
        protected DateTime dateStart;

        /// <summary>
        /// End of the report period
        /// </summary>
        protected DateTime dateEnd;

        /// <summary>
        /// The chosen tariff (null: all tariffs)
        /// </summary>
        protected string tariffGUID = null;

        /// <summary>
        /// Types of the chosen counters: Text is the type, Value the list of GUIDs
        /// </summary>
        protected ListItemCollection typesList;

        /// <summary>
        /// The chosen counters (Value is the GUID, Text the name)
        /// </summary>
        protected ListItemCollection selectedCounters;

        /// <summary>
        /// The report is built for an administrator with the right to the report
        /// </summary>
        protected bool adminRep;

        /// <summary>
        /// The rows are sorted by hand afterwards (in the order the counters were chosen)
        /// </summary>
        protected bool baseSort;

        /// <summary>
        /// No filter by the GUIDs of the server and its groups: the administrator with the right
        /// to the report builds it on a system counter
        /// </summary>
        protected bool noGuidFilter = false;

        /// <summary>
        /// Data are collected for the virtual counter "Selected clients"
        /// </summary>
        protected bool selectedClients = false;

        /// <summary>
        /// Data are collected for the virtual counter "Selected groups"
        /// </summary>
        protected bool selectedGroups = false;

        /// <summary>
        /// The query being built
        /// </summary>
        protected string query;

        protected BaseTrafData(DateTime startDate, DateTime endDate)
            : base(startDate, endDate, APIDBType.dbUserCounterLog)
        {
            dateStart = startDate;
            dateEnd = endDate;
        }

        /// <summary>
        /// Removes a GUID from a list of GUIDs.
        /// userList is a list of quoted GUIDs separated by ", "; index is the position of the
        /// GUID (the empty one, '') to remove. When it is first, the separator after it goes too.
        /// </summary>
        protected void GetGuidListWithOutVoid(ref string userList, int index)
        {
            if (index == 0)
                userList = userList.Substring((userList.Length > 2) ? 4 : 2);
            else
                userList = userList.Substring(0, index - 2) + userList.Substring(index + 2);
        }

        /// <summary>
        /// Money columns of the difference of the counters at the end and at the start of a session
        /// </summary>
        protected string GetScriptPatch1()
        {
            string patch = "\r\n" +
                           "/**/\r\n" +
                           "                           , SUM(D2.BillTraffic*D2.Price - D1.BillTraffic*D1.Price) as MoneyTraffic, SUM(D2.BillTime*D2.PriceTime - D1.BillTime*D1.PriceTime) as MoneyTime\r\n" +
                           "/**/\r\n";
            return patch;
        }

        /// <summary>
        /// Billed time, billed traffic and prices of a counter record, by the tariff of the session
        /// </summary>
        protected string GetScriptPatch2()
        {
            string owner = converter.GetObjectOwnerName();
            string patch = "\r\n" +
                           "/**/\r\n" +
                           "                                 , " + owner + "GetBillTime(UserBillLog.DayWork, UserBillLog.TimeWork, Coalesce(UserStopSessLog.TimeDaily, TariffDesc.TimeDaily), UserBillLog.BillTime) as BillTime, \r\n" +
                           "                                 " + owner + "GetBillTraffic(UserCounterLog.RxBytes, UserCounterLog.TxBytes, UserCounterLog.CacheBytes, UserCounterLog.RxMailBytes, UserCounterLog.TxMailBytes, Coalesce(UserStopSessLog.ProxyCacheCorr, TariffDesc.ProxyCacheCorr), Coalesce(UserStopSessLog.MailCorr, TariffDesc.MailCorr),  Coalesce(UserStopSessLog.TxCorr, TariffDesc.TxCorr), Coalesce(UserStopSessLog.BillType, TariffDesc.BillType), Coalesce(UserStopSessLog.TrafExclude, TariffDesc.TrafExclude)) as BillTraffic,\r\n" +
                           "                                 Coalesce(UserStopSessLog.Price, TariffDesc.Price) as Price, Coalesce(UserStopSessLog.PriceTime, TariffDesc.PriceTime) as PriceTime\r\n" +
                           "/**/\r\n";
            return patch;
        }

        /// <summary>
        /// Joins of the tariff of the session (stopped sessions keep their own copy of it)
        /// </summary>
        protected string GetScriptPatch3()
        {
            string patch = "\r\n" +
                           "/**/\r\n" +
                           String.Format("                                 left join UserStopSessLog on UserCounterLog.Tariff=UserStopSessLog.Tariff and UserStopSessLog.{0}user{1}=UserCounterLog.{0}user{1} and UserStopSessLog.StartSession=UserBillLog.StartSession\r\n", converter.GetOpeningBracket(), converter.GetClosingBracket()) +
                           "                                 left join TariffDesc on UserCounterLog.Tariff=TariffDesc.GUID\r\n" +
                           "/**/\r\n";
            return patch;
        }
    }
}

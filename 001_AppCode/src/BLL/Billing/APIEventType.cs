using System;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// Events of the billing journal: the bits of UserBillLog.ChangeFlag
    /// </summary>
    public class APIEventType
    {
        /// <summary>
        /// Logged off (TPBillingEvents.bcLogOff)
        /// </summary>
        public const int LOG_EVENT_LOGIN = 1;
        /// <summary>
        /// Logged on (TPBillingEvents.bcLogOn)
        /// </summary>
        public const int LOG_EVENT_LOGOUT = 2;
        /// <summary>
        /// The billing state changed, see UserLog.BillState (bcBillState)
        /// </summary>
        public const int LOG_EVENT_BILLSTATE = 4;
        /// <summary>
        /// The tariff changed (bcTarif)
        /// </summary>
        public const int LOG_EVENT_ADMINLOGIN = 8;
        /// <summary>
        /// The account was blocked or unblocked, see UserBillLog.BlockReason (bcActive)
        /// </summary>
        public const int LOG_EVENT_BLOCKREASON = 16;
        /// <summary>
        /// Money was added or taken, see UserLog.AddCash (bcAddCash)
        /// </summary>
        public const int LOG_EVENT_MONEYADD = 32;
        /// <summary>
        /// The cash limit was reached (bcCashLimit)
        /// </summary>
        public const int LOG_EVENT_INACTIVE_NET = 64;
        /// <summary>
        /// The cash limit was reached (bcCashLimit); the name GetEventType splits events by
        /// </summary>
        public const int LOG_EVENT_PROCESSUSLOSS = 64;
        /// <summary>
        /// A credit was set, see UserLog.Date1 and Date2 (bcCredit)
        /// </summary>
        public const int LOG_EVENT_CREDIT = 128;
        /// <summary>
        /// Event 256, which the server enum does not name
        /// </summary>
        public const int LOG_EVENT_NETFORCE = 256;
        /// <summary>
        /// The account was bound to a group (bcUserGroupBind)
        /// </summary>
        public const int LOG_EVENT_AUTH_DYN = 512;
        /// <summary>
        /// Another price (filter) applies (bcOtherPriceFlt)
        /// </summary>
        public const int LOG_EVENT_LIMITED_CREDIT = 1024;
    }
}

using System;
using System.Collections.Generic;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// One record of the billing journal
    /// </summary>
    public class Data
    {
        private string _active;
        private string _time;
        private string _guid;
        private string _displayName;
        private string _changeFlag;
        private string _billState;
        private string _blockReason;
        private string _date1;
        private string _date2;
        private string _currency;
        private string _addCash;
        private string _balance;
        private string _cash;
        private string _moneyTraffic;
        private string _moneyTime;
        private string _adminName;
        private string _adminNote;
        private List<ColorizedLabel> _listEvents;

        /// <summary>
        /// Activity of the account (UserBillLog.Active, 0 is inactive)
        /// </summary>
        public string Active
        {
            get { return _active; }
            set { _active = value; }
        }

        /// <summary>
        /// Time of the record, local
        /// </summary>
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// GUID of the client
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Name of the client
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Events of the record (APIEventType bits)
        /// </summary>
        public string ChangeFlag
        {
            get { return _changeFlag; }
            set { _changeFlag = value; }
        }

        /// <summary>
        /// Billing state (BillingState)
        /// </summary>
        public string BillState
        {
            get { return _billState; }
            set { _billState = value; }
        }

        /// <summary>
        /// Reason of the block (TIBlockReason)
        /// </summary>
        public string BlockReason
        {
            get { return _blockReason; }
            set { _blockReason = value; }
        }

        /// <summary>
        /// Start of the credit, local date
        /// </summary>
        public string Date1
        {
            get { return _date1; }
            set { _date1 = value; }
        }

        /// <summary>
        /// End of the credit, local date
        /// </summary>
        public string Date2
        {
            get { return _date2; }
            set { _date2 = value; }
        }

        /// <summary>
        /// Currency of the client's tariff
        /// </summary>
        public string Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        /// <summary>
        /// Money added or taken
        /// </summary>
        public string AddCash
        {
            get { return _addCash; }
            set { _addCash = value; }
        }

        /// <summary>
        /// Total balance
        /// </summary>
        public string Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }

        /// <summary>
        /// Balance of money
        /// </summary>
        public string Cash
        {
            get { return _cash; }
            set { _cash = value; }
        }

        /// <summary>
        /// Cost of the traffic
        /// </summary>
        public string MoneyTraffic
        {
            get { return _moneyTraffic; }
            set { _moneyTraffic = value; }
        }

        /// <summary>
        /// Cost of the time
        /// </summary>
        public string MoneyTime
        {
            get { return _moneyTime; }
            set { _moneyTime = value; }
        }

        /// <summary>
        /// Administrator who made the change
        /// </summary>
        public string AdminName
        {
            get { return _adminName; }
            set { _adminName = value; }
        }

        /// <summary>
        /// Note of the administrator (starting with '!': shown to the client)
        /// </summary>
        public string AdminNote
        {
            get { return _adminNote; }
            set { _adminNote = value; }
        }

        /// <summary>
        /// Events of the record as coloured texts, the main one first
        /// </summary>
        public List<ColorizedLabel> ListEvents
        {
            get { return _listEvents; }
            set { _listEvents = value; }
        }
    }
}

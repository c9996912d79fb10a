/*
 * Serializable holder of the SMTP trace filter: a message ID, a start and end date, and public
 * sort and additional parameter objects. SMTPFilter hands the whole object to its data provider
 * and uses StartDate and EndDate for the report caption. It also reads
 * AdditionalParams.ReportName, so AdditionalParams must be set before SMTPFilter.GetData runs.
 */
using System;
using System.Diagnostics;

namespace GalleTia.Portal.Common.Parameters
{
    /// <summary>
    /// Параметры фильтра для трассировки SMTP
    /// </summary>
    [Serializable]
    public class SMTPTraceFilterParams
    {
        public SortParams SortParams;
        public AdditionalParams AdditionalParams;

        private string _messID;
        private DateTime _startDate;
        private DateTime _endDate;

        public string MessID
        {
            [DebuggerStepThrough]
            get
            {
                return _messID;
            }
            [DebuggerStepThrough]
            set
            {
                _messID = value;
            }
        }

        public DateTime StartDate
        {
            [DebuggerStepThrough]
            get
            {
                return _startDate;
            }
            [DebuggerStepThrough]
            set
            {
                _startDate = value;
            }
        }

        public DateTime EndDate
        {
            [DebuggerStepThrough]
            get
            {
                return _endDate;
            }
            [DebuggerStepThrough]
            set
            {
                _endDate = value;
            }
        }

        /// <summary>
        /// Sets nothing, so the strings and objects start as null and both dates start as
        /// DateTime.MinValue.
        /// </summary>
        public SMTPTraceFilterParams()
        {
        }
    }
}

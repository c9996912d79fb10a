/*
 * Holds a report's start and end dates as a serializable value type, both set by the constructor.
 */
using System;

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    internal struct ReportParams
    {
        public DateTime StartDate;
        public DateTime EndDate;

        public ReportParams(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }
    }
}

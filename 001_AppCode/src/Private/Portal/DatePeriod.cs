/*
 * Start and end date pair; its constructor is private, so other code sets the public fields
 * directly.
 */
#region

using System;

#endregion

namespace GalleTia.Portal.Common
{
    public struct DatePeriod
    {
        #region Private Ctor

        private DatePeriod(DateTime startDate, DateTime endDate)
        {
            Start = startDate;
            End = endDate;
        }

        #endregion

        public DateTime Start;
        public DateTime End;
    }
}

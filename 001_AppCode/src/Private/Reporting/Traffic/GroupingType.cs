/*
 * Time grouping for traffic reports; ByDay, ByHour and DayTimePeriod are aliases, and
 * DayTimePeriod has the value of Hour.
 */
#region

#endregion

namespace GalleTia.Portal.Common.Traffic
{
    public enum GroupingType
    {
        Absent,
        Day,
        Hour,
        ByDay = Day, ByHour = Hour, DayTimePeriod = Hour
    }
}

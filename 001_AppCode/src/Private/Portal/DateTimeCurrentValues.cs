/*
 * String constants that name the current start and end date-time values.
 */
#region


#endregion

namespace GalleTia.Portal.Common
{
    public struct DateTimeCurrentValues
    {
        public const string DateTimeStartCurrent = "DateTimeStartCurrent";
        public const string DateTimeEndCurrent = "DateTimeEndCurrent";
    }
}

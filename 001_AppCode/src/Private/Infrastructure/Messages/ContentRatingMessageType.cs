/*
 * Content rating report filter: all messages, or only blocked ones.
 */
#region

#endregion

namespace GalleTia.Portal.Common
{
    public enum ContentRatingMessageType
    {
        All,
        Blocked
    }
}

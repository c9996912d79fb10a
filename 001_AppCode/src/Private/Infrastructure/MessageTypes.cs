/*
 * Message severity levels; Empty is the default value, zero.
 */
#region


#endregion

namespace GalleTia.Portal.Infrastructure
{
    public enum MessageType
    {
        Empty,
        Error,
        Warning,
        Information
    }
}

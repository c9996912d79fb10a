/*
 * SMTP message categories a filter can select, with All as the default value.
 */
#region

#endregion

namespace GalleTia.Portal.Common
{
    public enum SMTPMessageType
    {
        All,
        Filtered,
        Sended,
        BlockedVirus
    }
}

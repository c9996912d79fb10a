using System;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// Reason of the block of an account (UserBillLog.BlockReason)
    /// </summary>
    public enum TIBlockReason
    {
        Default = 0,
        Admin = 1,
        AntiSpam = 2,
        Negative = 3,
        Client = 4,
        MailError = 5,
        Expired = 6,
        ExpiredTariff = 7,
        FreeLimit = 8,
        Inactive = 9,
        NotFound = 10
    }
}

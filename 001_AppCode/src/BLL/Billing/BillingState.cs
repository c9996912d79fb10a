using System;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// Billing state of an account (UserLog.BillState)
    /// </summary>
    public enum BillingState
    {
        Default = 0,
        Inactice = 1,
        Active = 2
    }
}

using System;

namespace GalleTia.BLL
{
    /// <summary>
    /// Events of the billing journal as the pages show them: the bits of UserBillLog.ChangeFlag
    /// </summary>
    public enum BillEvent
    {
        Stop = 1,
        Start = 2,
        State = 4,
        BasePayTime = 8,
        Access = 16,
        Pay = 32,
        CreditLimit = 64,
        BasePayTraffic = 128,
        Group = 512,
        ExceededPayTraffic = 1024
    }

    /// <summary>
    /// Billing state of an account (UserLog.BillState)
    /// </summary>
    public enum BillState
    {
        Stop = 0,
        WaitForStart = 1,
        Start = 2
    }
}

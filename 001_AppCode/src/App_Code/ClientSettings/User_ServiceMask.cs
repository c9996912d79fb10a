using System;

namespace TIPortal
{
    /// <summary>
    /// Services a client may use: the bits of the ServiceMask attribute (0x10F = all)
    /// </summary>
    [Flags]
    public enum User_ServiceMask
    {
        smDirect = 0x0001,
        smProxyWWW = 0x0002,
        smSocks = 0x0004,
        smSocksIn = 0x0008,
        smWebServ = 0x0100
    }
}

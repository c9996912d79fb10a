/*
 * Serializable options for a net statistics report; FormName here resolves to the global-namespace
 * enum.
 */
#region

using System;

#endregion

[Serializable]
public struct NetStattisticsParams
{
    #region Параметры

    public FormName FormName;
    public int ddListTypeRep;
    public int ddlUnit;
    public int ddListSort;
    public UInt64 ulMaxSort;
    public UInt64 ulfactor;
    public bool IsUserRep;
    public bool IsPeriod;
    public bool cbExtInfo;
    public bool cbLocIP;
    public bool cbPackets;

    #endregion
}

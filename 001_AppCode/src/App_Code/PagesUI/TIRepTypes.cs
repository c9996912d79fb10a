namespace TIPortal
{
    /// <summary>
    /// Report kinds of the live connections: the indexes of ddListTypeRep
    /// (clients, control counters, info counters, policy violations)
    /// </summary>
    public enum TIRepTypes
    {
        retpUserNTf,
        retpExtAcctCnt,
        retpInfAcctCnt,
        retpPolVio
    }

    /// <summary>
    /// Units of the live connections: the index of "bytes" in ddlUnit (after "auto")
    /// </summary>
    public enum TIViewUnits
    {
        apiunByte = 1
    }
}

namespace TIMonitor
{
    /// <summary>
    /// Work state of a client set from the monitor
    /// </summary>
    public enum ClientState
    {
        Stoped,
        Paused,
        Started
    }

    /// <summary>
    /// Filter of a client set from the monitor
    /// </summary>
    public enum ClientFilterState
    {
        Present,
        ActiveX,
        Novell,
        Domain,
        Ip
    }
}

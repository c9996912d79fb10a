/*
 * Serializable holder for the value of the selected traffic counters list.
 */
#region

using System;

#endregion

[Serializable]
public struct TrafficStattisticsParams
{
    #region Parameters

    public string lbSelectedCounters;

    #endregion
}

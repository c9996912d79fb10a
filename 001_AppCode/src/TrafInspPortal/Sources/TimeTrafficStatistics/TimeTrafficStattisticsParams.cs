/*
 * Serializable options for time traffic reports: database type, time grouping choice and a day
 * flag.
 */
#region

using System;

#endregion

[Serializable]
public struct TimeTrafficStattisticsParams
{
    #region Парамеры

    public TrafInsp.APIDBType dbType;
    public int rblGrTime;
    public bool IsDay;

    #endregion
}

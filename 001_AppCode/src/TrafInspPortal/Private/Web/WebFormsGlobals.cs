/*
 * Names of the session entries that hold a report's data object and title, plus the parameter
 * structs of the net, traffic, time traffic and billing forms.
 */
#region


#endregion

public struct ReportingGlobals
{
    #region Session names

    public const string SessionObjectName = "dataObject";
    public const string SessionTitleName = "sessionTitle";
    public const string SessionNetStatParams = "sessionNetStatParams";
    public const string SessionTrafficParams = "sessionTrafficParams";
    public const string SessionTimeTrafficParams = "sessionTimeTrafficParams";
    public const string SessionBillingParams = "sessionBillingParams";

    #endregion
}

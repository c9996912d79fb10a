/*
 * Serializable pair of a user ID and a user-report flag for billing.
 */
using System;

namespace TIInpOutCtrl
{
[Serializable]
public struct BillingParams
{
    #region Parameters

    public string UserId;
    public bool IsUserRep;

    #endregion
}
}

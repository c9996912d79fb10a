using System;

[Serializable]
public struct BillingParams
{
    #region Parameters

    public string UserId;
    public bool IsUserRep;

    #endregion
}

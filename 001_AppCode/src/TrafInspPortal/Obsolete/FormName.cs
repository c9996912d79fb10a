/*
 * Form list in the global namespace whose ordinals match the portal FormName except position 13,
 * which is SMTP here; NetStattisticsParams uses this enum.
 */
#region

#endregion

public enum FormName
{
    UserProxyStatistics,
    UserBillingStatistics,
    UserNetStatistics,
    UserTrafficStatistics,
    AdminProxyStatistics,
    AdminBillingStatistics,
    AdminNetStatistics,
    AdminTrafficStatistics,
    AdminLetters,
    AdminPostLetters,
    AdminBlockLetters,
    AdminTraceLetters,
    AntiVirusStatistics,
    SMTP,
    ContentRating    
}

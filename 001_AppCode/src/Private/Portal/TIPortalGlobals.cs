/*
 * Identifies each report form in the portal namespace: user and admin statistics, the letter
 * views, antivirus statistics, new admin letters and content rating.
 */
#region

using System.Web;
using System.Web.Configuration;
using System.Web.UI.WebControls;

#endregion

namespace GalleTia.Portal.Common
{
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
        NewAdminLetters,
        ContentRating
    } ;
}

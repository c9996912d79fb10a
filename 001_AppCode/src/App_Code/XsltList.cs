/*
 * Maps a report form to the path of the XSLT stylesheet used for its Excel export. GetXsltName
 * rebuilds the whole static table under a lock on every call, then scans it for the form. Two
 * entries depend on session values: UserTrafficStatistics picks a day or hour stylesheet, and
 * AdminNetStatistics picks one of four. When those session values are absent, those forms map to
 * nothing and the lookup returns null.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TIAspNet;
using TrafInsp;

public class XsltList
{
    const string _path = "~/App_Data/Reporting/";
    private static Hashtable _xsltList;
    private static NetStattisticsParams _params;
    private static TimeTrafficStattisticsParams _ttparams;
    /// <summary>
    /// Guards the static fields, which all requests share, because CreateList overwrites them.
    /// </summary>
    private static readonly object _listLock = new object();

    public XsltList()
    {
	}

    private static void CreateList()
    {
        // A new table replaces the old one on each call, so session-dependent entries always
        // reflect the current request's session.
        _xsltList = new Hashtable();

        _xsltList.Add(FormName.UserProxyStatistics, _path + "UserProxyExcelExport.xslt");
        _xsltList.Add(FormName.UserBillingStatistics, _path + "UserBillingExcelExport.xslt");
        _xsltList.Add(FormName.UserNetStatistics, _path + "UserNetStatisticsExcelExport.xslt");

        _xsltList.Add(FormName.AdminProxyStatistics, _path + "AdminProxyExcelExport.xslt");
        _xsltList.Add(FormName.AdminBillingStatistics, _path + "AdminBillingExcelExport.xslt");
        _xsltList.Add(FormName.AdminLetters, _path + "AdminLettersExcelExport.xslt");
        _xsltList.Add(FormName.AdminPostLetters, _path + "AdminPostLettersExcelExport.xslt");
        _xsltList.Add(FormName.AdminBlockLetters, _path + "AdminBlockLettersExcelExport.xslt");
        _xsltList.Add(FormName.AdminTraceLetters, _path + "AdminTraceLettersExcelExport.xslt");

        _xsltList.Add(FormName.AntiVirusStatistics, _path + "AntiVirusStatisticsExcelExport.xslt");

        _xsltList.Add(FormName.AdminTrafficStatistics, _path + "AdminTrafficStatisticsExcelExport.xslt");
        _xsltList.Add(FormName.SMTP, _path + "SMTP.xslt");

        _xsltList.Add(FormName.ContentRating, _path + "ContentRating.xslt");

        if (Session.Current["sessionTimeTrafficParams"] != null)
        {
            _ttparams = (TimeTrafficStattisticsParams)Session.Current["sessionTimeTrafficParams"];
            // IsDay selects the day stylesheet; otherwise the hour stylesheet is used.
            if (_ttparams.IsDay)
                _xsltList.Add(FormName.UserTrafficStatistics, _path + "UserTrafficStatisticsDayExcelExport.xslt");
            else
                _xsltList.Add(FormName.UserTrafficStatistics, _path + "UserTrafficStatisticsHourExcelExport.xslt");
        }

        if (Session.Current["sessionNetStatParams"] != null)
        {
            _params = (NetStattisticsParams)Session.Current["sessionNetStatParams"];
            // Values 1 and 2 of ddListTypeRep both count as isToday, which rules out the two
            // extended stylesheets.
            bool isToday = _params.ddListTypeRep == 1 || _params.ddListTypeRep == 2;

            // The checks run in order and the first match wins. For example, with cbLocIP and
            // cbExtInfo both set and ddListTypeRep 1, isToday is true, so the first two checks
            // fail and LocIp is chosen.
            if (_params.cbLocIP && _params.cbExtInfo && !isToday)
            {
                _xsltList.Add(FormName.AdminNetStatistics, _path + "AdminNetStatisticsExcelExportLocIpExt.xslt");
                // Returning early is possible because this is the last entry the table gets.
                return;
            }
            if (_params.cbExtInfo && !isToday)
            {
                _xsltList.Add(FormName.AdminNetStatistics, _path + "AdminNetStatisticsExcelExportExt.xslt");
                return;
            }
            if (_params.cbLocIP)
            {
                _xsltList.Add(FormName.AdminNetStatistics, _path + "AdminNetStatisticsExcelExportLocIp.xslt");
                return;
            }
            _xsltList.Add(FormName.AdminNetStatistics, _path + "AdminNetStatisticsExcelExport.xslt");
        }
    }

    public static string GetXsltName(FormName formName)
    {
        lock (_listLock)
        {
            CreateList();
            foreach (DictionaryEntry pair in _xsltList)
            {
                // Keys are compared by their ToString text in a linear scan rather than by hashed
                // lookup.
                if (pair.Key.ToString() == formName.ToString())
                    return pair.Value.ToString();
            }
            // Null means the form has no stylesheet, either because it is not listed or because
            // its session value was missing.
            return null;
        }
    }

}

/*
 * Maps report form identifiers to the virtual paths of their print pages. GetPrintFormName
 * rebuilds the whole table on each call and then scans it for a key whose string form matches the
 * requested form. It returns null for a form that has no entry.
 */
using System.Web.UI.WebControls;
using System.Collections;
using System.Runtime.CompilerServices;
using GalleTia.Portal.Common.Parameters;

public class PrintFormsList
{
    private static Hashtable _printFormList;
	public PrintFormsList()
	{}

    private static void CreateList()
    {
        // A new table replaces the old one on every call. Hashtable.Add throws on a duplicate key,
        // so each FormName may appear only once here.
        _printFormList = new Hashtable();
        _printFormList.Add(FormName.UserProxyStatistics, "~/Print/UserProxyPrint.aspx");
        _printFormList.Add(FormName.UserBillingStatistics, "~/Print/UserBillingPrint.aspx");
        _printFormList.Add(FormName.UserNetStatistics, "~/Print/UserNetStatisticsPrint.aspx");
        _printFormList.Add(FormName.UserTrafficStatistics, "~/Print/UserTrafficPrint.aspx");
        _printFormList.Add(FormName.AdminProxyStatistics, "~/Print/AdminProxyPrint.aspx");
        _printFormList.Add(FormName.AdminBillingStatistics, "~/Print/AdminBillingStatisticsPrint.aspx");
        _printFormList.Add(FormName.AdminNetStatistics, "~/Print/AdminNetStatisticsPrint.aspx");
        _printFormList.Add(FormName.AdminLetters, "~/Print/AdminLettersPrint.aspx");
        _printFormList.Add(FormName.AdminPostLetters, "~/Print/AdminPostLettersPrint.aspx");
        _printFormList.Add(FormName.AdminBlockLetters, "~/Print/AdminBlockLettersPrint.aspx");
        _printFormList.Add(FormName.AdminTraceLetters, "~/Print/AdminTraceLettersPrint.aspx");
        _printFormList.Add(FormName.AntiVirusStatistics, "~/Print/AntiVirusStatisticsPrint.aspx");
        _printFormList.Add(FormName.AdminTrafficStatistics, "~/Print/AdminTrafficPrint.aspx");
        _printFormList.Add(FormName.SMTP, "~/Print/SMTP.aspx");
        _printFormList.Add(FormName.ContentRating, "~/Print/ContentRating.aspx");
    }
    /// <summary>
    /// On a static method, Synchronized locks on the type, so one call cannot replace
    /// _printFormList while another is iterating it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static string GetPrintFormName(FormName formName)
    {
        CreateList();
        foreach (DictionaryEntry item in _printFormList)
        {
            // Keys are compared by their ToString text, so an enum value matches on its name.
            if (item.Key.ToString() == formName.ToString())
            {
                return item.Value.ToString();
            }
        }
        return null;
    }
}

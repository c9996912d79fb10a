/*
 * GetLangPage returns the page string it gets, unchanged.
 */
using System.Web;
using System.Web.UI;

namespace TIPortal
{
  public class LangPage
  {
    public static string GetLangPage(string input)
    {
        return input;
    }

  }
}

/*
 * At the start of every request, sets the thread culture from the browser's first preferred
 * language, or keeps the current culture when none is sent, and in both cases forces the number
 * decimal separator to a period.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web;

namespace GlobalApp
{
    public class BaseHttpApp : System.Web.HttpApplication
    {
        public BaseHttpApp()
        {
            BeginRequest += new EventHandler(this.App_BeginRequest);
        }

        protected void App_BeginRequest(Object sender, EventArgs e)
        {
            CultureInfo currentCulture;
            if (Request.UserLanguages != null && Request.UserLanguages.Length > 0)
            {
                // A specific culture is created so that a neutral tag such as "de" yields a full
                // culture whose number format can be changed, for example to print 1.5 instead of
                // 1,5.
                currentCulture = CultureInfo.CreateSpecificCulture(Request.UserLanguages[0]);
                currentCulture.NumberFormat.NumberDecimalSeparator = @".";
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
            else
            {
                CultureInfo tmpCulture = Thread.CurrentThread.CurrentCulture;
                // A fresh instance is built from the name because the current culture may be
                // read-only, and its NumberFormat could not be changed then.
                currentCulture = new CultureInfo(tmpCulture.Name);
                currentCulture.NumberFormat.NumberDecimalSeparator = @".";
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }    
    }
}

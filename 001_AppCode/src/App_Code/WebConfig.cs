/*
 * Reads appSettings values from the application's web configuration and returns a caller-given
 * default when a key is absent.
 */
using System.Configuration;
using System.Web.Configuration;
using System.Web.Hosting;


namespace TIPortal
{
    public class Config
    {
        public Config()
        {
        }

        /// <summary>
        /// Opens the configuration on every call and returns null when the key is missing.
        /// </summary>
        private static string ReadValueData(string key)
        {
            string res = null;

            Configuration app = WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);

            if (app != null)
            {
                KeyValueConfigurationElement keyValueElem = app.AppSettings.Settings[key];
                if (keyValueElem != null)
                {
                    res = keyValueElem.Value;
                }
            }
            return res;
        }

        public static string ReadString(string key, string defaultValue)
        {
            string val = ReadValueData(key);
            if (val != null)
                return val;
            else
                return defaultValue;
        }

        /// <summary>
        /// A present value that is not an integer makes int.Parse throw FormatException; only an
        /// absent key gets the default.
        /// </summary>
        public static int ReadInt(string key, int defaultValue)
        {
            string val = ReadValueData(key);
            if (val != null)
                return int.Parse(val);
            else
                return defaultValue;
        }

    }
}

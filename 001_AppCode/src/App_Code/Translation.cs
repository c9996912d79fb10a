/*
 * Loads the localisation file ~/lang.xml and returns its per-page elements. Lang.lang keeps one
 * instance per session, creating it and storing it under "Lang" on first use, so the file is
 * parsed once per session. GetPage selects a node under the /Root/Lang element and throws if it is
 * absent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using TrafInsp;
using TIAspNet;
using TIAntiSpam;


namespace TIPortal
{
    public class Lang
    {

        private XmlDocument xmldoc;
        /// <summary>
        /// The /Root/Lang element; the constructor guarantees it is non-null.
        /// </summary>
        public XmlElement xml;

        public static Lang lang
        {
            get
            {
                HttpContext context = HttpContext.Current;
                // Requires an active session; the stored object is cast back to Lang.
                Lang l = (Lang)context.Session["Lang"];
                if (l == null)
                {
                    l = new Lang();
                    context.Session.Add("Lang", l);
                }
                return l;
            }
        }

        public Lang()
        {
            xmldoc = new System.Xml.XmlDocument();
            string path = HttpContext.Current.Server.MapPath(@"~/lang.xml");
            // Load throws if the file is missing or is not well-formed XML.
            xmldoc.Load(path);

            xml = (XmlElement)xmldoc.SelectSingleNode("/Root/Lang");
            if (xml == null)
                throw new Exception(String.Format("LANGXml - bad format in file {0}", path));
        }

        public XmlElement GetPage(String pageName)
        {
            // pageName is evaluated as XPath relative to the Lang element, so a plain name selects
            // a direct child.
            XmlElement pageNode = (XmlElement)xml.SelectSingleNode(pageName);
            if (pageNode == null)
                throw new Exception(String.Format("LANGXml - page {0} not found", pageName));
            return pageNode;
        }
    }
}

/*
 * Loads App_Data/menus.xml once, in the static constructor, into the shared XMLMenus document; if
 * the file is missing or malformed, every later use of the class throws a
 * TypeInitializationException.
 */
using System.Web.Hosting;
using System.Xml;

namespace TIPortal
{
    /// <summary>
    /// The portal's base menu (App_Data/menus.xml, namespace http://tempuri.org/menus.xsd)
    /// </summary>
    public static class PortalMenu
    {
        public const string cstrMenusNS = "http://tempuri.org/menus.xsd";

        public static readonly XmlDocument XMLMenus;
        public static readonly XmlNamespaceManager xnsManager;

        static PortalMenu()
        {
            XMLMenus = new XmlDocument();
            XMLMenus.Load(HostingEnvironment.MapPath("~/App_Data/menus.xml"));
            xnsManager = new XmlNamespaceManager(new NameTable());
            // XPath queries on XMLMenus must use the mn prefix for the menu elements.
            xnsManager.AddNamespace("mn", cstrMenusNS);
        }
    }
}

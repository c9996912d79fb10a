/*
 * Supplies portal-wide facts from the current identity and the TI service: permission checks,
 * feature flags read from the server configuration, tariff attributes fetched through the service
 * or by a database query, and the menu document. GetMenus is the central path. It reads the server
 * configuration, copies the base menu, sets the four static feature flags, validates and merges
 * menu items supplied by plugins, and then calls TruncateMenu, which prunes items based on those
 * flags and the caller's permission level. The Is*Enabled properties only return what GetMenus
 * last stored, so they stay false until it has run in the application domain, and every request
 * shares the same values.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using TrafInsp;
using System.Web.Hosting;
using System.Xml.Schema;
using System.Runtime.CompilerServices;

namespace TIPortal
{
    public class TI
    {
        /// <summary>
        /// Compared against the GUID attribute of plugin entries in IsAntiSpamOn and GetMenus; a
        /// match is what marks antispam as present.
        /// </summary>
        public static string cstrASguid                        = "{B66DC77F-282C-41C5-A49C-9626364155C9}";
        public static string cstrSafeBrowsinfGuid              = "{0892DCC2-988B-4611-8250-6120CFE200D4}";

        /// <summary>
        /// Written only by GetMenus and read through the properties below, including by
        /// TruncateMenu; being static, one call's result is seen by all requests.
        /// </summary>
        private static bool bSmtp;
        private static bool bAV;
        private static bool bAS;
        private static bool bGold;

        public static bool IsSMTPEnabled
        {
            get { return TI.bSmtp; }
        }

        public static bool IsASEnabled
        {
            get { return TI.bAS; }
        }

        public static bool IsAVEnabled
        {
            get { return TI.bAV; }
        }

        public static bool IsGoldEnabled
        {
            get { return TI.bGold; }
        }

        public static bool IsHideGoldRep
        {
            get 
            {
                // An unauthenticated session always gets false; otherwise the value comes from a
                // freshly built GlobalProfile on each access.
                bool retVal     = false;

                if(TIIdentity.Current.IsAuth)
                {
                    GlobalProfile   gp = new GlobalProfile(false);              // Client's default profile for GoldRep

                    retVal = gp.HideGoldRep;
                }

                return retVal; 
            }
        }

        /// <summary>
        /// The profile is built with the negated argument, so IsHideTrafRep(true) reads a profile
        /// built with false and IsHideTrafRep(false) one built with true. Unauthenticated sessions
        /// get false.
        /// </summary>
        public static bool IsHideTrafRep(bool IsAdmin)
        {
            bool retVal     = false;

            if(TIIdentity.Current.IsAuth)
            {
                GlobalProfile   gp = new GlobalProfile(!IsAdmin);

                retVal = gp.HideTrafRep;
            }

            return retVal;
        }

        public static bool IsAdmin()
        {
            // Any level other than User returns true, whereas IsAdmin2 requires exactly Admin.
            return (TIIdentity.Current.PermLevel == APIPermLevel.User) ? false : true;
        }

        public static bool IsAdmin2()
        {
            return (TIIdentity.Current.PermLevel == APIPermLevel.Admin) ? true : false;
        }

        public static bool IsCashierOrManager()
        {
            // TruncateMenu uses this to strip the admin feature pages for these two levels.
            return ((TIIdentity.Current.PermLevel == APIPermLevel.Cashier) || (TIIdentity.Current.PermLevel == APIPermLevel.Manager)) ? true : false;
        }

        public static bool IsUser()
        {
            return TIIdentity.Current.IsTIUser();
        }

        public static object GetCommonAttr(string strAttr)
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            return null;
        }

        public static object[] GetCommonAttr(string[] strAttrArr)
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            return null;
        }

        public static string[] GetTariffAttr(string strTariff, string[] strAttrArr)
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            // With a null tariff no service call is made and null XML goes to GetAttrValue.
            // Otherwise the tariff's description XML at user-visible level is read for the named
            // attributes of the TariffDesc element.
            string strResult = null;
            if (strTariff != null)
                strResult = (string)service.APIGetListXML(APIListType.TariffDesc, strTariff, null, ConfigAttrLevelType.UserVisible);

            return XmlUtil.GetAttrValue(strResult, "TariffDesc", strAttrArr);
        }

        /// <param name="strTariff">name of tariff</param>
        /// <param name="strAttrArr">names must be Atrributes of the DataBase</param>
        public static string[] GetDBTariffAttr(string strTariff, params string[] strAttrArr)
        {
            // Attribute names are joined into a select list on TariffDesc filtered by GUID, with
            // the tariff's quotes doubled. Attributes {"A","B"} and tariff X give: Select A, B
            // from TariffDesc where GUID='X'. With a null tariff xmlSR stays null and is passed on
            // as is.
            StringReader xmlSR = null;

            if (strTariff != null)
            {
                string strSQLQuery = "Select ";
                string strParamString = null;
                for (int j = 0; j < strAttrArr.Length; j++)
                {
                    strParamString += strAttrArr[j];
                    // A separator goes after every name except the last.
                    if (j < strAttrArr.Length - 1)
                        strParamString += ", ";
                }

                strSQLQuery += strParamString + " from TariffDesc where GUID='" + strTariff.Replace("'", "''") + "'";            

                TIDataObjects.SimpleDataset dataset = 
                    new TIDataObjects.SimpleDataset(APIDBType.Traffic, strSQLQuery);

                xmlSR = dataset.DoQuery(null, 0, 0);            
            }
                return XmlUtil.GetAttrValue(xmlSR, "Row", strAttrArr); 
        }

        /// <summary>
        /// Determines if SMTP service is on/off.
        /// </summary>
        /// <returns>on/off</returns>
        public static bool IsSmtpGateOn()
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            bool retVal = false;

            // The full server configuration is fetched on every call. Any nonzero integer in
            // ServerInfo's SMTPServEnabled means on, and a missing or empty value means off. A
            // non-integer value makes int.Parse throw FormatException.
            string strResult = (string)service.APIGetServerConfig(ConfigRequestType.ReadAll, null, null);
            string value = XmlUtil.GetAttrValue(strResult, "ServerInfo", "SMTPServEnabled");
            if (value != null && value != "")
            {
                retVal = int.Parse(value) == 0 ? false : true;
            }

            return retVal;
        }

        /// <summary>
        /// Determines if antivirus option is on/off.
        /// </summary>
        /// <returns>on/off</returns>
        public static bool IsAntivirusOn()
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            bool retVal = false;

            string strResult = (string)service.APIGetServerConfig(ConfigRequestType.ReadAll, null, null);
            // Same rule as IsSmtpGateOn, applied to AVEnabled.
            string value = XmlUtil.GetAttrValue(strResult, "ServerInfo", "AVEnabled");
            if (value != null && value != "")
            {
                retVal = int.Parse(value) == 0 ? false : true;
            }

            return retVal;
        }

        /// <summary>
        /// Determines if antispam option is on/off.
        /// </summary>
        /// <returns>on/off</returns>
        public static bool IsAntiSpamOn()
        {
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            bool retVal = false;

            string strResult;

            XmlDocument xdoc = new XmlDocument();

            // The plugin list is parsed and its root's PlugIn children are scanned for the
            // cstrASguid entry. That plugin counts as on only when its Loaded attribute is exactly
            // "-1"; if no entry matches, the result is false.
            strResult = (string)service.APIGetListXML(APIListType.PluginList, null, null, ConfigAttrLevelType.UserVisible);

            xdoc.LoadXml(strResult);

            XmlNodeList xNL = xdoc.DocumentElement.SelectNodes("PlugIn");

            foreach (XmlNode xNode in xNL)
            {
                if (xNode.Attributes["GUID"].Value == cstrASguid)
                {
                    if (xNode.Attributes["Loaded"].Value != "-1")
                    {
                        // A matching plugin whose Loaded value is not "-1" ends the search at once
                        // with false.
                        return false;
                    }

                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines if gold option is on/off.
        /// </summary>
        /// <returns>on/off</returns>
        public static bool IsGold()
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            bool retVal = false;

            string strResult = (string)service.APIGetServerConfig(ConfigRequestType.ReadAll, null, null);
            // Same rule as IsSmtpGateOn, applied to the GE attribute.
            string value = XmlUtil.GetAttrValue(strResult, "ServerInfo", "GE");
            if (value != null && value != "")
            {
                retVal = int.Parse(value) == 0 ? false : true;
            }

            return retVal;
        }

        /// <summary>
        /// Removes nodes from xdoc in place. Each lookup searches the whole document by id, but
        /// removal goes through a fixed parent: AdminReports, UserDefault or AdminTrafDef. Each
        /// target item must therefore be a direct child of that parent, or RemoveChild throws
        /// ArgumentException.
        /// </summary>
        public static void TruncateMenu(XmlDocument xdoc)
        {
            IPermissions Perm = TIIdentity.Current.Permissions();
            APIPermLevel PermLevel = Perm.PermLevel();

            // Groupping the menu items

            XmlNode xnAdmin = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminReports']", PortalMenu.xnsManager);

            // Remove non-available for current permission items 

            XmlNode xnItem;

            // Computed once and reused by every check below.
            bool isCashierOrManager = IsCashierOrManager();            

            // The SMTP, content-rating and antivirus admin items are removed when their flag is
            // off or when the caller is a cashier or manager.
            if (!IsSMTPEnabled || isCashierOrManager)
            {        
    			xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminSmtpLetters']", PortalMenu.xnsManager);

                if (xnItem != null)
                    xnAdmin.RemoveChild(xnItem);
            }

            if (!IsGoldEnabled || isCashierOrManager)
            {
                xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminContentRating']", PortalMenu.xnsManager);

                if (xnItem != null)
                    xnAdmin.RemoveChild(xnItem);
            }

            // The admin antispam item is removed only for cashiers and managers while antispam is
            // on. When antispam is off, the admin item stays and only the user-side item is
            // removed further down.
            if(IsASEnabled)
            {
                if (isCashierOrManager)
                {
                    xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminAntispam']", PortalMenu.xnsManager);

                    if (xnItem != null)
                        xnAdmin.RemoveChild(xnItem);
                }
            }

            if (!IsAVEnabled || isCashierOrManager)
            {
                xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminAntiVirus']", PortalMenu.xnsManager);

                if (xnItem != null)
                    xnAdmin.RemoveChild(xnItem);
            }

            // Remove the Goldrep activity menu for Activities
            // gold rep is not supproted and needs to hidden
            if (!IsGoldEnabled && IsHideGoldRep)
            {
                xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminActivity']", PortalMenu.xnsManager);

                if (xnItem != null)
                    xnAdmin.RemoveChild(xnItem);
            }

 
            // Remove any unavail menu  

            // 1. Remove "Antispam" from User side
            if (!IsASEnabled)
            {
                XmlNode xnUser = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='UserDefault']", PortalMenu.xnsManager);

                xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='UserAntispam']", PortalMenu.xnsManager);

                if (xnItem != null)
                    xnUser.RemoveChild(xnItem);
            }
            // 2. Remove "Traffic Reports" on Client Site ( Switch on/off tariff traffic reports by Parameter AdminTrafDef.IsShowUserData )
            if (IsHideTrafRep(true))
            {
                // When the profile built with false says to hide traffic reports, AdminTraffic and
                // AdminTrafTime are both removed from under AdminTrafDef.
                XmlNode xnAdminTrafDef = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminTrafDef']", PortalMenu.xnsManager);
                XmlNode xnMenuAdminTrafDef = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminTraffic']", PortalMenu.xnsManager);

                if (xnMenuAdminTrafDef != null)
                    xnAdminTrafDef.RemoveChild(xnMenuAdminTrafDef);

                xnMenuAdminTrafDef = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='AdminTrafTime']", PortalMenu.xnsManager);

                if (xnMenuAdminTrafDef != null)
                    xnAdminTrafDef.RemoveChild(xnMenuAdminTrafDef);
            }
            // 2.1. Remove parameter from user side
            if (IsHideTrafRep(false))
            {
                // When the profile built with true says to hide traffic reports, the user-side
                // UserTraffic item is removed.
                XmlNode xnUser = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='UserDefault']", PortalMenu.xnsManager);

                xnItem = xdoc.DocumentElement.SelectSingleNode("//mn:menu[@id='UserTraffic']", PortalMenu.xnsManager);

                if (xnItem != null)
                    xnUser.RemoveChild(xnItem);
            }
        }

        /// <summary>
        /// Turns both errors and warnings into exceptions, so any schema problem found during
        /// Validate propagates out of GetMenus.
        /// </summary>
        private static void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    throw new Exception("Schema validation error - " + e.Message);
                case XmlSeverityType.Warning:
                    throw new Exception("Schema validation warning - " + e.Message);
            }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so only one GetMenus runs at a time
        /// while it rewrites the shared flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static XmlDocument GetMenus()
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();
            string strResult;

            //
            // Determine Settings
            //

            strResult = (string)service.APIGetServerConfig(ConfigRequestType.ReadAll, null, null);

            // Reparsing the base menu's OuterXml gives an independent copy, so merging and pruning
            // never change PortalMenu.XMLMenus.
            XmlDocument xdocMenus = new XmlDocument();            
            xdocMenus.LoadXml(PortalMenu.XMLMenus.OuterXml);

            // The array order matches the assignments below: index 0 goes to bAV, 1 to bSmtp and 2
            // to bGold. A nonzero integer means on.
            string[] strArrValues = { "AVEnabled", "SMTPServEnabled", "GE" };
            bool[] boolArrValues = new bool[3];
            for (int i = 0; i < strArrValues.Length; i++)
            {
                boolArrValues[i] = false;

                string value = XmlUtil.GetAttrValue(strResult, "ServerInfo", strArrValues[i]);
                if (!string.IsNullOrEmpty(value))
                {
                    boolArrValues[i] = int.Parse(value) == 0 ? false : true;
                }
            }

            // The || short-circuits, so IsAntivirusOn makes its own server call only when index 0
            // is false.
            bAV = boolArrValues[0] || IsAntivirusOn();                                                              // Either plug-in or TrafInspAdm key
            bSmtp = boolArrValues[1];
            bGold = boolArrValues[2];
            // Cleared on every run and set in the loop below, so the flag reflects only the
            // plugins reported by this call.
            bAS = false;        // Should be determined while scanning PlugIn menu from TrafInspAdmMenu.xml

            //
            // Collect TrafInspAdmMenu.xml
            //

            strResult = TIIdentity.Current.GetPluginPortalMenu();
            // With no plugin menu, the base copy is pruned as it is and bAS stays false.
            if (!string.IsNullOrEmpty(strResult))
            {
                #region Merging Plug-in's menu items

                // Receives the plugin menu once the text has a default namespace spliced in after
                // its first eight characters. A string shorter than eight characters makes
                // Substring throw.
                XmlDocument xdocPlugInMenu = new XmlDocument();

                // adding xmlns tag for document elements of schema type
                strResult = strResult.Substring(0, 8) + " xmlns=\"http://tempuri.org/menus.xsd\"" + strResult.Substring(8);

                // The schema is registered from App_Data under the lower-cased physical root, and
                // validation runs while the reader loads the document.
                string phPath = HostingEnvironment.ApplicationPhysicalPath.ToLower();

                XmlReaderSettings xmlSettings = new XmlReaderSettings();
                xmlSettings.Schemas.Add("http://tempuri.org/plugins.xsd", phPath + @"App_Data\plugins.xsd");
                xmlSettings.ValidationType = ValidationType.Schema;

                XmlReader xmlReader = XmlReader.Create(new StringReader(strResult), xmlSettings);
                xdocPlugInMenu.Load(xmlReader);

                // note that also Default attributes (like stated in schema document) must be validated
                ValidationEventHandler validh = new ValidationEventHandler(ValidationEventHandler);
                // A second validation pass over the loaded document; with the handler above, any
                // error or warning throws.
                xdocPlugInMenu.Validate(validh);

                // Plugin entries are selected through the mn prefix registered in
                // PortalMenu.xnsManager.
                XmlNodeList xNL = xdocPlugInMenu.DocumentElement.SelectNodes("mn:PlugIn", PortalMenu.xnsManager);

                #region Main Plugin loop

                foreach (XmlNode xnPlugIn in xNL)
                {
                    // Scan for Antispam plugin
                    string strPluginAttr = xnPlugIn.Attributes["GUID"].Value;
                    if (strPluginAttr == cstrASguid)
                    {
                        bAS = true;
                    }

                    // Actully Merge the Plug-in's menu item           

                    bool isAfter = false;
                    bool isAppend = false;
                    
                    // Placement precedence is after, then before, then child. With none of these,
                    // strPluginAttr still holds the plugin's GUID, so the lookup searches for a
                    // menu whose id equals that GUID, and a match gets the item inserted before
                    // it.
                    XmlAttribute xAttribute = xnPlugIn.Attributes["after"];
                    if (xAttribute != null)
                    {
                        strPluginAttr = xAttribute.Value;
                        isAfter = true;
                    }
                    else
                    {
                        xAttribute = xnPlugIn.Attributes["before"];
                        if (xAttribute != null)
                        {
                            strPluginAttr = xAttribute.Value;
                        }
                        else
                        {
                            xAttribute = xnPlugIn.Attributes["child"];                            
                            if (xAttribute != null)
                            {
                                strPluginAttr = xAttribute.Value;
                                isAppend = true;
                            }
                        }
                    }

                    // Merge Plug-In Portal Interface
                    XmlNode xnMenu = xdocMenus.DocumentElement.SelectSingleNode("//mn:menu[@id='" + strPluginAttr + "']", PortalMenu.xnsManager);
                    // A plugin whose anchor id is not found in the menu is skipped without error.
                    if (xnMenu != null)
                    {
                        XmlNode xnMenusPlugIn = xnPlugIn.SelectSingleNode("mn:menus", PortalMenu.xnsManager);
                        XmlNode xnMenuPlugIn = null;
                        if (xnMenusPlugIn != null)
                        {
                            // Only the first child of the plugin's menus element is merged.
                            xnMenuPlugIn = xnMenusPlugIn.FirstChild;
                        }

                        if (xnMenuPlugIn != null)
                        {
                            // ImportNode with deep set to true copies the item into xdocMenus,
                            // which InsertBefore, InsertAfter and AppendChild require.
                            xnMenuPlugIn = xdocMenus.ImportNode(xnMenuPlugIn, true);

                            if (!isAppend)
                            {
                                XmlNode xnMenusTarget = xdocMenus.DocumentElement.SelectSingleNode("mn:menus", PortalMenu.xnsManager);
                                if (xnMenusTarget != null)
                                    xnMenusTarget = xnMenusTarget.FirstChild;

                                // Whenever the anchor has a parent it replaces the first-child
                                // fallback, so the new item becomes a sibling of the anchor.
                                if (xnMenu.ParentNode != null)
                                    xnMenusTarget = xnMenu.ParentNode;

                                // Ex. AdminTrafDef
                                if (xnMenusTarget != null && xnMenuPlugIn != null)
                                {
                                    if (isAfter)
                                    {
                                        xnMenusTarget.InsertAfter(xnMenuPlugIn, xnMenu);
                                    }
                                    else
                                    {
                                        xnMenusTarget.InsertBefore(xnMenuPlugIn, xnMenu);
                                    }
                                }
                            }
                            else // is Append
                            {
                                // Ex. AdminTraffic
                                xnMenu.AppendChild(xnMenuPlugIn);
                            }                            
                        }
                    }
                } // foreach

                #endregion

                #endregion
            }

            // Pruning runs after the flags are set and the plugins merged, so TruncateMenu sees
            // this run's flags and can also remove merged items whose ids it targets.
            TI.TruncateMenu(xdocMenus);

            return xdocMenus;
        }
        
    }
}

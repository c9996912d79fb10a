/*
 * Reads client attributes from the UserItem element of the service's client list, and resolves a
 * client's tariff the same way the account-group helpers do. GetTariffAttr reads the Tariff
 * attribute at UserVisible level, but GetDBTariffAttr reads it at UserOwner level. It also loads
 * the tariffs available to a client into list items and a drop-down.
 */
using System;
using System.Web.UI.WebControls;
using System.Xml;
using System.Resources;
using TrafInsp;

namespace TIPortal
{
	public class ClientUI
	{
 		public static string[] GetAttr(ConfigAttrLevelType confType, string strClientGuid, string[] strAttrArr)
        {
            // call TI Service
            ITrafInspAdmin		service = TIIdentity.Current.TIService();
	
			string strResult= (string)service.APIGetListXML(APIListType.ClientsAll,
				strClientGuid, null, confType);

			return XmlUtil.GetAttrValue(strResult, "UserItem", strAttrArr);
        }

		public static string[] GetTariffAttr(string strClientGuid, string[] strAttrArr)
		{
			string[] strValueArr= ClientUI.GetAttr(ConfigAttrLevelType.UserVisible, strClientGuid, new string[] {"Tariff"});
			return TI.GetTariffAttr(strValueArr[0], strAttrArr);
		}

		public static string[] GetDBTariffAttr(string strClientGuid, params string[] strAttrArr)
		{
			string[] strValueArr= ClientUI.GetAttr(ConfigAttrLevelType.UserOwner, strClientGuid, new string[] {"Tariff"});
			return TI.GetDBTariffAttr(strValueArr[0], strAttrArr);
		}

        /// <summary>
        /// Returns an empty collection when the service returns null or an empty string. Each
        /// TariffDesc element becomes an item with its DisplayName as text and its GUID as value,
        /// in document order.
        /// </summary>
        public static ListItemCollection GetTariffList(string clientGuid)
        {
            // call TI Service
            ITrafInspAdmin service = TIIdentity.Current.TIService();

            string list = (string)service.GetList(APIListType.TariffDesc, clientGuid, null, 
                ConfigAttrLevelType.AccGroupVisible);
            
            ListItemCollection items = new ListItemCollection();
            if (!String.IsNullOrEmpty(list))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(list);
                XmlNodeList nodes = xDoc.GetElementsByTagName("TariffDesc");
                foreach (XmlNode node in nodes)
                    items.Add(new ListItem(node.Attributes["DisplayName"].Value, node.Attributes["GUID"].Value));
            }
            return items;
        }

        public static void FillTariffList(DropDownList ddlTariff, string clientGuid)
        {
            ListItemCollection items = GetTariffList(clientGuid);
            // The fill helper runs only when there are tariffs, but the entry below is added
            // either way.
            if (items.Count > 0)
            {
                GroupUI.FillddList(ddlTariff, items);
            }

            // The Form_AllText entry is always inserted at index 0. Since ListItem(text) sets no
            // separate value, its Value reads back as the same text.
            ddlTariff.Items.Insert(0, new ListItem(Resources.tiportal.Form_AllText));
        }
	}
}

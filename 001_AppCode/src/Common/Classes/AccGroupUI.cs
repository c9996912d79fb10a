/*
 * Reads account-group attributes from the service and resolves a group's tariff. The group's
 * Tariff attribute is fetched first, and its value then goes to TI to read tariff attributes
 * through the service or by a database query.
 */
using System.Web.UI.WebControls;
using System.Resources;
using TrafInsp;

namespace TIPortal
{
	public class AccGroupUI
	{
 		public static string[] GetAttr(ConfigAttrLevelType confType, string strClientGuid, string[] strAttrArr)
        {
            // call TI Service
            ITrafInspAdmin		service = TIIdentity.Current.TIService();
	
			string strResult= (string)service.APIGetListXML(APIListType.AccGroupAll,
				strClientGuid, null, confType);

			return XmlUtil.GetAttrValue(strResult, "AccGroup", strAttrArr);
        }

		public static string[] GetTariffAttr(string strClientGuid, string[] strAttrArr)
		{
			// Index 0 holds the Tariff value; if it is null, TI.GetTariffAttr makes no service
			// call.
			string[] strValueArr= AccGroupUI.GetAttr(ConfigAttrLevelType.UserVisible, strClientGuid, new string[] {"Tariff"});
			return TI.GetTariffAttr(strValueArr[0], strAttrArr);
		}

		public static string[] GetDBTariffAttr(string strClientGuid, string[] strAttrArr)
		{
			string[] strValueArr= AccGroupUI.GetAttr(ConfigAttrLevelType.UserVisible, strClientGuid, new string[] {"Tariff"});
			return TI.GetDBTariffAttr(strValueArr[0], strAttrArr);
		}
	}
}

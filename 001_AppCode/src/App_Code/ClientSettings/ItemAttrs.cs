using System;
using System.Globalization;
using System.Xml;

namespace TIPortal
{
    /// <summary>
    /// Settings pages keep the settings of a list item (a client, a user group) or of the server in
    /// arrays, in the order of their names. A name with a prefix ("User_IPAddr", "Group_Note") is the
    /// item's attribute after the prefix ("IPAddr", "Note"); the server's settings keep their names.
    /// </summary>
    public static class ItemAttrs
    {
        /// <summary>
        /// The attributes of the first strNode element of the XML, converted by the letters of strTypes:
        /// s string, i int, f double, b bool, d DateTime; a missing attribute gives the type's empty value
        /// </summary>
        public static object[] Read(string strXml, string strNode, object[] arrNames, string strTypes, bool bItem)
        {
            string[] arrText = XmlUtil.GetAttrValue(strXml, strNode, Array.ConvertAll(arrNames, n => Name(n, bItem)));
            object[] arrRes = new object[arrNames.Length];
            for (int i = 0; i < arrNames.Length; i++)
            {
                string strVal = arrText[i] ?? "";
                switch (strTypes[i])
                {
                    case 'i':
                        arrRes[i] = strVal == "" ? 0 : (int)Double.Parse(strVal, CultureInfo.InvariantCulture);
                        break;
                    case 'f':
                        arrRes[i] = strVal == "" ? 0.0 : Double.Parse(strVal, CultureInfo.InvariantCulture);
                        break;
                    case 'b':
                        arrRes[i] = strVal != "" && strVal != "0";
                        break;
                    case 'd':
                        arrRes[i] = strVal == "" ? new DateTime() : DateTime.Parse(strVal, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                        break;
                    default:
                        arrRes[i] = strVal;
                        break;
                }
            }
            return arrRes;
        }

        /// <summary>
        /// &lt;strRoot&gt;&lt;strNode GUID="strGuid" name="value" .../&gt;&lt;/strRoot&gt;, or &lt;strRoot name="value" .../&gt;
        /// without strNode: booleans as -1/0, numbers with '.', times as yyyy-MM-ddTHH:mm:ss, null as ""
        /// </summary>
        public static string ToXml(string strRoot, string strNode, string strGuid, object[] arrNames, object[] arrValues, bool bItem)
        {
            XmlDocument xdoc = new XmlDocument();
            XmlElement el = (XmlElement)xdoc.AppendChild(xdoc.CreateElement(strRoot));
            if (strNode != null)
            {
                el = (XmlElement)el.AppendChild(xdoc.CreateElement(strNode));
                el.SetAttribute("GUID", strGuid);
            }
            for (int i = 0; i < arrNames.Length; i++)
            {
                object val = arrValues[i];
                if (val is bool)
                    val = (bool)val ? "-1" : "0";
                else if (val is DateTime)
                    val = ((DateTime)val).ToString("s", CultureInfo.InvariantCulture);
                el.SetAttribute(Name(arrNames[i], bItem), Convert.ToString(val, CultureInfo.InvariantCulture));
            }
            return xdoc.InnerXml;
        }

        private static string Name(object objName, bool bItem)
        {
            string strName = (string)objName;
            return bItem ? strName.Substring(strName.IndexOf('_') + 1) : strName;
        }
    }
}

/*
 * Reads attribute values from the first node whose name matches, scanning XML text with
 * XmlTextReader and with XmlResolver set to null. The array form returns one slot per requested
 * attribute, with null where the attribute is absent or no node matches. The single-attribute form
 * returns null in those cases and when given null input.
 */
using System;
using System.IO;
using TIPortal;
using TIDataObjects;
using TrafInsp;
using System.Xml;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.BLL.SMTP;

namespace TIPortal
{
    /// <summary>
    /// Utility class, used for getting attribute value from XML data
    /// </summary>
    public class XmlUtil
    {
        public static string[] GetAttrValue(string strXmlData, string strNodeName, string[] strAttrArr)
        {
            if (String.IsNullOrEmpty(strXmlData)) 
            {
                // Null or empty XML gives an all-null array of the requested length, and a null
                // attribute list throws.
                return new string[strAttrArr.Length];
            }
            return GetAttrValue(new StringReader(strXmlData), strNodeName, strAttrArr);
        }
        public static string[] GetAttrValue(StringReader srd, string strNodeName
            , string[] strAttrArr)
        {
            string[] resArr = new string[strAttrArr.Length];
            if (srd != null)
            {
                XmlTextReader reader = new XmlTextReader(srd);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    // The name is compared on every node the reader visits, so the first matching
                    // node wins and later ones are never read.
                    if (reader.Name == strNodeName)
                    {
                        for (int i = 0; i < resArr.Length; i++)
                        {
                            // Attributes missing on the matched node leave null in their slots.
                            resArr[i] = reader.GetAttribute(strAttrArr[i]);
                        }
                        return resArr;
                    }
                }
            }
            return resArr;
        }

        public static string GetAttrValue(string strXmlData, string strNodeName
            , string strAttrName)
        {
            // Only null is short-circuited here, so unlike the array form an empty string goes on
            // to the reader.
            if (strXmlData != null)
            {
                return GetAttrValue(new StringReader(strXmlData), strNodeName, strAttrName);
            }
            return null;
        }

        public static string GetAttrValue(StringReader srd, string strNodeName
            , string strAttrName)
        {
            if (srd != null)
            {
                XmlTextReader reader = new XmlTextReader(srd);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.Name == strNodeName)
                    {
                        return reader.GetAttribute(strAttrName);
                    }
                }
            }
            return null;
        }
    }
}

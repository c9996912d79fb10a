/*
 * Rewrites each Row of an XML proxy statistics result for display and returns the new XML. It
 * first moves Host to the end of each row, so the port and relative URI are already read when Host
 * is handled. The host IP integer is converted to a dotted string. Host is replaced by a link
 * built from host, shortened path and port.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using TrafInsp;
using TIPortal;
using Resources;
using TIAspNet;
using GalleTia.Portal.Common.CommonWeb.Session;

public class UserProxyStatisticsDataFormatter
{
    public UserProxyStatisticsDataFormatter()
    {
    }

    /// <summary>
    /// Static and independent of session state; any XML the reader cannot parse makes Load throw.
    /// </summary>
    public static string GetFormattedData(string xml)
    {
        TextReader reader = new StringReader(xml);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(reader);
        foreach (System.Xml.XmlNode node in xmlDocument.ChildNodes)
        {
            foreach (System.Xml.XmlNode xmlNode in node)
            {
                if (xmlNode.Name == "Row")
                {
                    foreach (System.Xml.XmlAttribute temp in xmlNode.Attributes)
                    {
                        if (temp.Name == "Host")
                        {
                            // Appending an attribute that already belongs to the element moves it
                            // to the end; the break is needed because the collection changes
                            // during the loop.
                            xmlNode.Attributes.Append(temp);
                            break;
                        }
                    }
                }
            }
        }
        string prt = string.Empty;
        string relUri = string.Empty;
        foreach (System.Xml.XmlNode node in xmlDocument.ChildNodes)
        {
            foreach (System.Xml.XmlNode xmlNode in node)
            {
                if (xmlNode.Name == "Row")
                {
                    // Reset for each row so a row without a port or path does not reuse the
                    // previous row's values.
                    prt = string.Empty;
                    relUri = string.Empty;
                    foreach (System.Xml.XmlAttribute attr in xmlNode.Attributes)
                    {
                        if (attr.Name == "HostIP")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                attr.Value = SQLite.GetIpStringFromInt(Int32.Parse(attr.Value));
                        }
                        if (attr.Name == "HostPort")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                prt = attr.Value;
                        }
                        if (attr.Name == "RelURI")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                relUri = attr.Value;
                        }
                        if (attr.Name == "Host")
                        {
                            // An empty host is left as it is and gets no link.
                            if (!string.IsNullOrEmpty(attr.Value))
                            {
                                string resAttr;
                                string host = attr.Value;
                                string shortRelUri = relUri;
                                // Paths longer than 40 characters keep their first 30 and last 8
                                // characters joined by "..", so a 50-character path becomes 40
                                // characters.
                                if (relUri.Length > 40)
                                {
                                    shortRelUri = relUri.Substring(0, 30) + ".." + relUri.Substring(relUri.Length - 8);
                                }
                                resAttr = host + shortRelUri;
                                resAttr = PageUI.GetLinkString(resAttr, prt);
                                attr.Value = resAttr;
                            }
                        }
                    }
                }
            }
        }
        return xmlDocument.InnerXml.ToString();
    }

}

/*
 * Rewrites a report XML string before display. Bare ampersands are escaped so the text parses, and
 * each Row's Host attribute is moved to the end of its attribute list. A second pass converts Host
 * from IDN form through the service, IsBlocked into a localized label or an empty string, and the
 * numeric Engine into its name. Only elements two levels deep, the children of the document's
 * top-level nodes, are visited, and the result is the document's InnerXml.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;


public class ContentRatingDataFormatter
{
    public ContentRatingDataFormatter()
    {
    }

    /// <summary>
    /// Formats data.
    /// </summary>
    /// <param name="xml"></param>
    /// <returns></returns>
    public static string GetFormattedData(string xml)
    {
        string formattedRawData = xml;
        // Escapes every & that does not begin a named entity among amp, lt, gt, quot and apos, or
        // a numeric character reference: "a&b" becomes "a&amp;b", while "&lt;" stays.
        formattedRawData = System.Text.RegularExpressions.Regex.Replace(formattedRawData, "&(?!(amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)", "&amp;");
        TextReader reader = new StringReader(formattedRawData);
        XmlDocument xdoc = new XmlDocument();
        // With no resolver, Load does not fetch external DTDs or entities.
        xdoc.XmlResolver = null;
        xdoc.Load(reader);
        foreach (XmlNode xnode in xdoc.ChildNodes)
        {
            foreach (XmlNode xsubnode in xnode)
            {
                if (xsubnode.Name == "Row")
                {
                    foreach (XmlAttribute attr in xsubnode.Attributes)
                    {
                        if (attr.Name == "Host")
                        {
                            // Appending an attribute that is already in the collection moves it to
                            // the last position. The break is needed because the collection has
                            // just changed under the enumerator.
                            xsubnode.Attributes.Append(attr);
                            break;
                        }
                    }
                }
            }
        }
        // The service is fetched once and reused for every Host conversion.
        TrafInsp.ITrafInspAdmin p1 = TrafInsp.TIIdentity.Current.TIService();
        foreach (XmlNode xnode in xdoc.ChildNodes)
            foreach (XmlNode xsubnode in xnode)
                if (xsubnode.Name == "Row")
                {
                    foreach (XmlAttribute attr in xsubnode.Attributes)
                    {
                        if (attr.Name == "Host" && !string.IsNullOrEmpty(attr.Value))
                        {
                            attr.Value = p1.IDNToUnicode(attr.Value);
                        }
						
                        if (attr.Name == "IsBlocked" && !string.IsNullOrEmpty(attr.Value))
                        {
                            // Only "1" becomes the blocked label; any other non-empty value is
                            // cleared.
                            if (attr.Value == "1")
                            {
                                attr.Value = Resources.tiportal.Rep_Blocked;
                            }
                            else
                            {
                                attr.Value = "";
                            }
                        }
                        if (attr.Name == "Engine" && !string.IsNullOrEmpty(attr.Value))
                        {
                            // Engine must be an integer string, or int.Parse throws.
                            attr.Value = TIPortal.AVUtil.AVEngineTypeAsString((TIPortal.AVUtil.TAVEngineType) int.Parse(attr.Value));
                        }
                    }
                }
        return xdoc.InnerXml.ToString();
    }

}

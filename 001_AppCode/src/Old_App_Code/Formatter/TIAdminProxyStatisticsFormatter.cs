/*
 * Rewrites proxy statistics XML for display, matching element and attribute names
 * case-insensitively. The first pass moves each row's host attribute to the end, so that when the
 * second pass reaches host, the same row's hostport and reluri have already been read into port
 * and relUri. The second pass converts time to a local short date and time, converts the integer
 * hostip to an address string, and replaces host with a link built from the host, a shortened
 * relative URI and the port. Only elements two levels deep are visited.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Xsl;

public class AdminProxyStatisticsDataFormatter
{
    public AdminProxyStatisticsDataFormatter()
    {
    }

    /// <summary>
    /// Formats data.
    /// </summary>
    /// <param name="xml"></param>
    /// <returns></returns>
    public static string GetFormattedData(string xml)
    {
        TextReader reader = new StringReader(xml);
        XmlDocument xdoc = new XmlDocument();
        xdoc.XmlResolver = null;
        xdoc.Load(reader);

        foreach (XmlNode xnode in xdoc.ChildNodes)
            foreach (XmlNode xsubnode in xnode)
            {
                if (xsubnode.Name.ToLower() == "row")
                {
                    foreach (XmlAttribute attr in xsubnode.Attributes)
                    {
                        if (attr.Name.ToLower() == "host")
                        {
                            // Append moves an existing attribute to the end of the collection; the
                            // break avoids enumerating the changed collection.
                            xsubnode.Attributes.Append(attr);
                            break;
                        }
                    }
                }
            }
        string port = string.Empty;
        string relUri = string.Empty;
        foreach (XmlNode xnode in xdoc.ChildNodes)
        {
            foreach (XmlNode xsubnode in xnode)
            {
                if (xsubnode.Name.ToLower() == "row")
                {
                    // Both values are reset for each row, so a row without hostport or reluri does
                    // not inherit the previous row's.
                    port = string.Empty;
                    relUri = string.Empty;
                    foreach (XmlAttribute attr in xsubnode.Attributes)
                    {
                        if (attr.Name.ToLower() == "time" && !string.IsNullOrEmpty(attr.Value))
                        {
                            DateTime date = DateTime.Parse(attr.Value);
                            date = date.ToLocalTime();
                            // The value is parsed, shifted to local time and shown as a short date
                            // and a short time joined by a space.
                            attr.Value = date.ToShortDateString() + " " + date.ToShortTimeString();
                        }
                        if (attr.Name.ToLower() == "hostip" && !string.IsNullOrEmpty(attr.Value))
                        {
                            // hostip is stored as a signed integer string; int.Parse throws on
                            // anything else.
                            attr.Value = TIPortal.SQLite.GetIpStringFromInt(int.Parse(attr.Value));
                        }
                        if (attr.Name.ToLower() == "hostport" && !string.IsNullOrEmpty(attr.Value))
                        {
                            port = attr.Value;
                        }
                        if (attr.Name.ToLower() == "reluri" && !string.IsNullOrEmpty(attr.Value))
                        {
                            relUri = attr.Value;
                        }
                        if (attr.Name.ToLower() == "host" && !string.IsNullOrEmpty(attr.Value))
                        {
                            string host = attr.Value;
                            string relUriShrinked = relUri;
                            // A relative URI longer than 40 characters becomes its first 30
                            // characters, "..", and its last 8, which is 40 in all. A 50-character
                            // path keeps characters 0 to 29 and 42 to 49.
                            if (relUri.Length > 40)
                            {
                                relUriShrinked = relUri.Substring(0, 30) + ".." + relUri.Substring(relUri.Length - 8);
                            }
                            string shrinkedUri = host + relUriShrinked;
                            // The link text is the host followed by the possibly shortened path;
                            // port is passed separately, and it stays empty when the row has no
                            // hostport.
                            shrinkedUri = TIPortal.PageUI.GetLinkString(shrinkedUri, port);
                            attr.Value = shrinkedUri;
                        }
                    }
                }
            }
        }
        return xdoc.InnerXml.ToString();
    }
}

/*
 * Rewrites the attributes of each Row element in an XML network statistics result into display
 * text and returns the new XML. Three first passes move the Rx, Tx and Host attributes to the end
 * of each row. The main pass reads attributes in order and keeps values from earlier attributes in
 * local variables. Those three attributes depend on values from other attributes, so they must
 * come last. Packet counts, the peer IP and the port and protocol fields are combined into single
 * strings. The period flag and the rate divisor come from the NetStattisticsParams stored in
 * session, which must be present before the call.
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

public class AdminNetStatisticsDataFormatter
{
    /// <summary>
    /// Obtained from the current identity when the formatter is created; used to turn protocol
    /// numbers into names.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    private NetStattisticsParams _params;
    private bool _isPeriod;

    public AdminNetStatisticsDataFormatter()
    {
    }

    public string GetFormattedData(string xml)
    {
        // Reads the session value under the key "sessionNetStatParams"; if it is missing or of
        // another type, the cast or the IsPeriod access throws.
        _params = (NetStattisticsParams)Session.Current["sessionNetStatParams"];
        _isPeriod = _params.IsPeriod;
        NetStattisticsParams p = (NetStattisticsParams)Session.Current["sessionNetStatParams"];
        TextReader reader = new StringReader(xml);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(reader);
        // Appending an attribute that already belongs to the element moves it to the end of the
        // collection. After the three passes each row ends with Rx, Tx, Host, so the main pass
        // sees the packet counts and the peer IP before these three. The break is needed because
        // the collection changes during the loop.
        foreach (System.Xml.XmlNode node in xmlDocument.ChildNodes)
        {
            foreach (System.Xml.XmlNode xmlNode in node)
            {
                if (xmlNode.Name == "Row")
                {
                    foreach (System.Xml.XmlAttribute temp in xmlNode.Attributes)
                    {
                        if (temp.Name == "Rx")
                        {
                            xmlNode.Attributes.Append(temp);
                            break;
                        }
                    }
                }
            }
        }
        foreach (System.Xml.XmlNode node in xmlDocument.ChildNodes)
        {
            foreach (System.Xml.XmlNode xmlNode in node)
            {
                if (xmlNode.Name == "Row")
                {
                    foreach (System.Xml.XmlAttribute temp in xmlNode.Attributes)
                    {
                        if (temp.Name == "Tx")
                        {
                            xmlNode.Attributes.Append(temp);
                            break;
                        }
                    }
                }
            }
        }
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
                            xmlNode.Attributes.Append(temp);
                            break;
                        }
                    }
                }
            }
        }
        // Only Port, peerport and the packet counts are reset for each row; the other variables
        // keep the previous row's value when a row lacks that attribute.
        int Port = 0;
        int IPProt = 0;
        int AppProt = 0;
        int peerport = 0;
        int RxPackets = 0;
        int TxPackets = 0;
        int CostRx = 0;
        int CostTx = 0;
        UInt32 SpeedRx = 0;
        UInt32 SpeedTx = 0;
        string time1 = string.Empty;
        string time2 = string.Empty;
        string peerip = string.Empty;
        string portProtoString = string.Empty;
        foreach (System.Xml.XmlNode node in xmlDocument.ChildNodes)
        {
            foreach (System.Xml.XmlNode xmlNode in node)
            {
                if (xmlNode.Name == "Row")
                {
                    Port = 0;
                    peerport = 0;
                    RxPackets = 0;
                    TxPackets = 0;
                    foreach (System.Xml.XmlAttribute attr in xmlNode.Attributes)
                    {
                        // The peer IP is stored as an integer; the converted string is also kept
                        // for the Host fallback.
                        if (attr.Name == "PeerIP")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                            {
                                peerip = SQLite.GetIpStringFromInt(Int32.Parse(attr.Value));
                                attr.Value = peerip;
                            }
                        }
                        if (attr.Name == "LocIP")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                attr.Value = SQLite.GetIpStringFromInt(Int32.Parse(attr.Value));
                        }
                        // LocPort, IPProto and AppProto must appear before PeerPort in the row,
                        // because PeerPort builds its text from them.
                        if (attr.Name == "LocPort")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                Port = Int32.Parse(attr.Value);
                        }

                        if (attr.Name == "IPProto")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                IPProt = Int32.Parse(attr.Value);
                        }
                        if (attr.Name == "AppProto")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                AppProt = Int32.Parse(attr.Value);
                        }
                        // Builds "<ip proto>[/<app proto>] <ports>". For example, local port 1025
                        // and peer port 80 give "... 1025 - 80"; a local port alone gives "... <
                        // 1025"; a peer port alone gives "... > 80".
                        if (attr.Name == "PeerPort")
                        {
                            portProtoString = string.Empty;
                            if (!string.IsNullOrEmpty(attr.Value))
                            {
                                peerport = Int32.Parse(attr.Value);
                            }
                            portProtoString = (string)Serv.IPProtoAsString(IPProt);
                            if (AppProt > 0)
                            {
                                portProtoString += "/" + (string)Serv.AppProtoAsString(AppProt);
                            }
                            if ((Port != 0) && (peerport != 0))
                            {
                                portProtoString += " " + Port.ToString() + " - " + peerport.ToString();
                            }
                            else if (Port != 0)
                            {
                                portProtoString += " < " + Port.ToString();
                            }
                            else if (peerport != 0)
                            {
                                portProtoString += " > " + peerport.ToString();
                            }
                            attr.Value = portProtoString;
                        }
                        if (attr.Name == "RxPackets")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                RxPackets = Int32.Parse(attr.Value);
                        }
                        if (attr.Name == "TxPackets")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                TxPackets = Int32.Parse(attr.Value);
                        }
                        // Divides the byte value by the session's ulfactor and formats it with the
                        // current format string; for example Rx 2048 with ulfactor 1024 and 10
                        // packets gives the formatted 2 followed by "/10".
                        if (attr.Name == "Rx")
                        {
                            double rate = 0;
                            if (!string.IsNullOrEmpty(attr.Value))
                            {
                                rate = Double.Parse(attr.Value);
                            }
                            // An empty attribute counts as 0, so the result is a formatted zero
                            // rather than empty text.
                            rate = rate / p.ulfactor;
                            attr.Value = rate.ToString(tiportal.CurFormatString);
                            if (RxPackets != 0)
                            {
                                attr.Value += "/" + RxPackets.ToString();
                            }
                        }
                        if (attr.Name == "Tx")
                        {
                            double rate = 0;
                            if (!string.IsNullOrEmpty(attr.Value))
                            {
                                rate = Double.Parse(attr.Value);
                            }
                            rate = rate / p.ulfactor;
                            attr.Value = rate.ToString(tiportal.CurFormatString);
                            if (TxPackets != 0)
                            {
                                attr.Value += "/" + TxPackets.ToString();
                            }
                        }
                        if (attr.Name == "CostRx")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                CostRx = Int32.Parse(attr.Value);
                        }
                        if (attr.Name == "CostTx")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                CostTx = Int32.Parse(attr.Value);
                        }
                        // An empty tariff shows the no-cost text only when both costs are 0, and
                        // an empty string otherwise; a set tariff is replaced by the first
                        // DisplayName value looked up for it. CostRx and CostTx must come before
                        // Tariff in the row.
                        if (attr.Name == "Tariff")
                        {
                            string tmp = "";
                            string name = "";
                            if (!string.IsNullOrEmpty(attr.Value))
                                tmp = attr.Value;
                            if (string.IsNullOrEmpty(tmp))
                            {
                                if ((CostRx == 0) && (CostTx == 0))
                                {
                                    name = tiportal.Form_NoCostText;
                                }
                            }
                            else
                            {
                                name = TI.GetDBTariffAttr(tmp, "DisplayName")[0];
                            }
                            attr.Value = name;
                        }
                        if (attr.Name == "Time1")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                time1 = attr.Value;
                        }
                        // Time1 must come before Time2; the two are then combined into one period
                        // string, using the session's period flag, and stored in Time2.
                        if (attr.Name == "Time2")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                time2 = attr.Value;
                            attr.Value = PageUI.GetLocNSPeriod(_isPeriod, time1, time2);
                        }
                        if (attr.Name == "SpeedLimitRx")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                SpeedRx = UInt32.Parse(attr.Value);
                        }
                        // SpeedLimitRx must come earlier in the row. For example 0 and 512 give
                        // "0/512"; when both limits are 0 the cell is empty.
                        if (attr.Name == "SpeedLimitTx")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                SpeedTx = UInt32.Parse(attr.Value);
                            if (SpeedRx > 0 || SpeedTx > 0)
                            {
                                attr.Value = SpeedRx.ToString() + "/" + SpeedTx.ToString();
                            }
                            else
                            {
                                attr.Value = string.Empty;
                            }
                        }
                        // A blank host or "???" is replaced by this row's converted peer IP. If
                        // the row had no PeerIP, the value left from an earlier row is used.
                        if (attr.Name == "Host")
                        {
                            string resAttr = string.Empty;
                            resAttr = attr.Value;
                            if ((attr.Value.Trim().Length == 0) || (attr.Value == "???"))
                            {
                                resAttr = peerip;
                            }
                            attr.Value = resAttr;
                        }
                    }
                }
            }
        }
        // Returns the whole modified document serialized as a string.
        return xmlDocument.InnerXml.ToString();
    }
}

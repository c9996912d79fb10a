/*
 * Reformats a statistics XML string for display and returns the rewritten XML. GetFormattedData
 * parses the input into an XmlDocument and makes two passes over the children of each top-level
 * node, acting only on elements named Row. The first pass moves each Row's Host attribute to the
 * end of its attribute list. The second pass rewrites raw attribute values in place into display
 * text, using the TI service for protocol names and the portal's resources and helpers for IP
 * text, tariffs, periods and number formats.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Resources;
using TrafInsp;
using TIPortal;

public class UserNetStatisticsDataFormatter
    {
        /// <summary>
        /// Service handle taken from the current identity when the formatter is constructed; the
        /// PeerPort branch uses it to turn protocol numbers into names.
        /// </summary>
        private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
         
        public UserNetStatisticsDataFormatter()
        { }

        /// <summary>
        /// Any non-numeric value in PeerIP, LocPort, IPProto, AppProto, PeerPort, CostRx or CostTx
        /// makes int.Parse throw, and the method then returns nothing; malformed XML throws from
        /// Load.
        /// </summary>
        public string GetFormattedData(string xml)
        {
            System.IO.TextReader tr = new System.IO.StringReader(xml);
            XmlDocument xd = new XmlDocument();

            xd.Load(tr);
            // XmlAttributeCollection.Append removes an attribute already in the collection and
            // adds it at the end, so each Row's Host attribute becomes its last one. The second
            // pass then reaches Host after PeerIP in the same row has filled _peerIP.
            foreach (XmlNode xn in xd.ChildNodes)
            {
                foreach (XmlNode xn_el in xn)
                {
                    if (xn_el.Name == "Row")
                    {
                        foreach (XmlAttribute attr in xn_el.Attributes)
                        {
                            if (attr.Name == "Host")
                            {
                                xn_el.Attributes.Append(attr);
                                // Leaving the loop at once matters, because Append has just
                                // changed the collection being enumerated.
                                break;
                            }
                        }
                    }
                }
            }


            int locPort = 0;
            int ipProto = 0;
            int appProto = 0;
            int peerPort = 0;
            int costRx = 0;
            int costTx = 0;
            String time1 = String.Empty;
            String time2 = String.Empty;
            String tariff = String.Empty;
            String _host = String.Empty;

            String _port = String.Empty;

            String _peerIP = String.Empty;

            foreach (XmlNode xn in xd.ChildNodes)
            {
                foreach (XmlNode xn_el in xn)
                {
                    if (xn_el.Name == "Row")
                    {
                        // Per-row state is cleared so that a row lacking an attribute does not
                        // inherit the previous row's numbers, times or peer IP.
                        locPort = ipProto = appProto = peerPort = costRx = costTx = 0;
                        time1 = time2 = _peerIP = String.Empty;
                        // Attributes are handled in document order, so a value read here only
                        // affects later attributes of the same row. For example, PeerPort sees
                        // LocPort, IPProto and AppProto only if they come before it, and otherwise
                        // sees 0.
                        foreach (XmlAttribute attr in xn_el.Attributes)
                        {
                            if (attr.Name == "PeerIP")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    // The numeric PeerIP is converted to IP text and kept in
                                    // _peerIP for a blank Host later in the row.
                                    _peerIP = TIPortal.SQLite.GetIpStringFromInt(int.Parse(attr.Value));
                                    attr.Value = _peerIP;
                                }
                                else
                                {
                                    attr.Value = String.Empty;
                                }
                            }
                            if (attr.Name == "LocPort")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    locPort = int.Parse(attr.Value);
                                    _port = attr.Value;
                                }
                            }
                            if (attr.Name == "IPProto")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    ipProto = int.Parse(attr.Value);
                                }
                            }
                            if (attr.Name == "AppProto")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    appProto = int.Parse(attr.Value);
                                }
                            }
                            if (attr.Name == "PeerPort")
                            {
                                String port = String.Empty;
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    peerPort = int.Parse(attr.Value);
                                    port = attr.Value;
                                }
                                // The label starts with the IP protocol name and may add "/" and
                                // the application protocol name. With locPort 1025 and peerPort
                                // 443 it ends in " 1025 - 443". With locPort 80 and peerPort 0 it
                                // ends in " < 80". With locPort 0 and peerPort 53 it ends in " >
                                // 53".
                                port = Serv.IPProtoAsString(ipProto);
                                if (appProto > 0)
                                {
                                    port += "/" + Serv.AppProtoAsString(appProto);
                                }
                                if (locPort != 0 && peerPort != 0)
                                {
                                    port += " " + locPort.ToString() + " - " + peerPort.ToString();
                                }
                                else
                                {
                                    if (locPort != 0)
                                    {
                                        port += " < " + locPort.ToString();
                                    }
                                    else if (peerPort != 0)
                                    {
                                        port += " > " + peerPort.ToString();
                                    }
                                }

                                attr.Value = port;
                            }
                            if (attr.Name == "Rx")
                            {
                                double Rx = 0;
                                if (!String.IsNullOrEmpty(attr.Value))
                                {
                                    Rx = double.Parse(attr.Value);
                                }
                                // The byte count is shown in kilobytes, so 2048 becomes 2 before
                                // formatting with the resource format string; an empty value shows
                                // as 0.
                                Rx /= 1024;  // in kB
                                attr.Value = Rx.ToString(Resources.tiportal.CurFormatString);
                            }
                            if (attr.Name == "Tx")
                            {
                                double Tx = 0;
                                if (!String.IsNullOrEmpty(attr.Value))
                                {
                                    Tx = double.Parse(attr.Value);
                                }
                                Tx /= 1024;  // in kB
                                attr.Value = Tx.ToString(Resources.tiportal.CurFormatString);
                            }
                            if (attr.Name == "CostRx")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    costRx = int.Parse(attr.Value);
                                }
                            }
                            if (attr.Name == "CostTx")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    costTx = int.Parse(attr.Value);
                                }
                            }
                            if (attr.Name == "Tariff")
                            {
                                String tariffVal = String.Empty;
                                String textTariff = String.Empty;
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    tariffVal = attr.Value;
                                }
                                if (!String.IsNullOrEmpty(tariffVal))
                                {
                                    // A non-empty tariff id is shown as the first value returned
                                    // for its DisplayName attribute.
                                    textTariff = TIPortal.TI.GetDBTariffAttr(tariffVal, "DisplayName")[0];
                                }
                                else
                                {
                                    // With no tariff id, the no-cost text appears only when CostRx
                                    // and CostTx read earlier in the row are both 0. Otherwise the
                                    // tariff cell is left empty.
                                    if (costRx == 0 && costTx == 0)
                                    {
                                        textTariff = Resources.tiportal.Form_NoCostText;
                                    }
                                }
                                attr.Value = textTariff;
                            }
                            if (attr.Name == "Time1")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    time1 = attr.Value;
                                }
                            }
                            if (attr.Name == "Time2")
                            {
                                if (!string.IsNullOrEmpty(attr.Value))
                                {
                                    time2 = attr.Value;
                                }
                                // Time2 is replaced by a period text built from Time1 and Time2,
                                // while the Time1 attribute keeps its raw value. If Time1 comes
                                // after Time2, time1 is still empty here.
                                attr.Value = TIPortal.PageUI.GetLocNSPeriod(false, time1, time2);
                            }
                            if (attr.Name == "Host")
                            {
                                String textHost = String.Empty;
                                textHost = attr.Value;
                                // A blank or "???" host name falls back to the row's peer IP text,
                                // which is empty if the row had no usable PeerIP.
                                if (attr.Value.Trim().Length == 0 || attr.Value == "???")
                                {
                                    textHost = _peerIP;
                                }

                                attr.Value = textHost;
                            }
                        }
                    }
                }
            }
            // The caller receives the markup of the whole modified document, including Rows whose
            // attributes were reordered and rewritten.
            return xd.InnerXml.ToString();
        }
    }

/*
 * Rewrites an XML string of antivirus statistics so it can be displayed. It looks at each Row
 * element one level below the top-level nodes and converts its attributes in place, skipping empty
 * ones. Time becomes a local short date and time; the numeric Engine, Service, VirType, VirSubType
 * and Action codes become text through AVUtil; VirName and Src are cut to at most 40 characters.
 * All other nodes and attributes pass through unchanged, and the document is returned as XML text.
 */
using System;
using System.IO;
using System.Xml;
using TIPortal;
using TrafInsp;

public class AntiVirusStatisticsDataFormatter
{
    /// <summary>
    /// Holds no state; all the work is done in the static GetFormattedData.
    /// </summary>
    public AntiVirusStatisticsDataFormatter()
    {

    }
    public static string GetFormattedData(string xml)
    {
        TextReader reader = new StringReader(xml);
        XmlDocument doc = new XmlDocument();
        // With no resolver, Load does not fetch external resources that the input refers to.
        doc.XmlResolver = null;
        doc.Load(reader);
        // Only Row elements that are direct children of a top-level node, such as Root/Row, are
        // changed; Row elements nested deeper are left alone.
        foreach (XmlNode parentNode in doc.ChildNodes)                
        {
            foreach (XmlNode xmlNode in parentNode)
            {                
                if (xmlNode.Name == "Row")
                {                    
                    // Only attribute values change, never the attribute collection, so values can
                    // be assigned while the collection is being looped over.
                    foreach (XmlAttribute attribute in xmlNode.Attributes)
                    {
                        if (attribute.Name == "Time" && !String.IsNullOrEmpty(attribute.Value))
                        {
                            string timeStr = attribute.Value;
                            // Parse uses the current culture. ToLocalTime treats a time with no
                            // kind as UTC and converts it to the server's local time.
                            DateTime timeDB = DateTime.Parse(timeStr);
                            timeDB = timeDB.ToLocalTime();
                            attribute.Value = timeDB.ToShortDateString() + " " + timeDB.ToShortTimeString();
                        }

                        if (attribute.Name == "Engine" && !String.IsNullOrEmpty(attribute.Value))
                        {                            
                            // int.Parse throws on a value that is not a number, which ends
                            // formatting for the whole document.
                            attribute.Value = AVUtil.AVEngineTypeAsString((AVUtil.TAVEngineType)int.Parse(attribute.Value));
                        }

                        if (attribute.Name == "Service" && !String.IsNullOrEmpty(attribute.Value))
                        {                            
                            attribute.Value = AVUtil.AVServiceTypeAsString((TAVServiceType)int.Parse(attribute.Value));
                        }

                        if (attribute.Name == "VirType" && !String.IsNullOrEmpty(attribute.Value))
                        {                            
                            attribute.Value = AVUtil.VirTypeAsString((AVUtil.TAVVirType)int.Parse(attribute.Value));
                        }

                        if (attribute.Name == "VirSubType" && !String.IsNullOrEmpty(attribute.Value))
                        {                            
                            attribute.Value = AVUtil.VirSubTypeAsString((AVUtil.TAVVirSubType)int.Parse(attribute.Value));
                        }

                        if (attribute.Name == "VirName" && !String.IsNullOrEmpty(attribute.Value))
                        {                            
                            string domain = attribute.Value;
                            // A name longer than 40 characters keeps its first 38 plus "..",
                            // exactly 40. Example: 50 characters become 38 + 2.
                            if (domain.Length > 40)
                            {
                                domain = domain.Substring(0, 38) + "..";
                            }                            
                            else if (domain.Length == 0)
                            {
                                domain = "-";
                            }
                            attribute.Value = domain;
                        }

                        if (attribute.Name == "Action" && !String.IsNullOrEmpty(attribute.Value))
                        {
                            attribute.Value = AVUtil.VirPerformActionAsString((AVUtil.TAVPerformAction)int.Parse(attribute.Value));
                        }

                        if (attribute.Name == "Src" && !String.IsNullOrEmpty(attribute.Value))
                        {
                            // Applies the same 40-character limit as VirName.
                            string domain = attribute.Value;
                            if (domain.Length > 40)
                            {
                                domain = domain.Substring(0, 38) + "..";
                            }
                            else if (domain.Length == 0)
                            {
                                domain = "-";
                            }
                            attribute.Value = domain;
                        }
                                                    
                    }                    
                }
            }
        }
        // XmlDocument escapes the changed attribute values again when it writes the text.
        return doc.InnerXml.ToString();
    }
}

/*
 * Rewrites a row-based XML report so its attribute values read well in an admin mail-trace view.
 * GetFormattedData loads the string, visits each Row element two levels below the document and
 * edits attributes in place: Time becomes local short date and time, ClientIP goes through
 * DataConverter.IPAddrToStr, long SMTPRecv, SMTPSend and Rule values are cut, and numeric Action
 * values become names through GetAction. The edited document is serialized back to a string and
 * returned.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class AdminTraceLettersDataFormatter
{
    public enum LettersState { lsReset, lsFiltered, lsSended }
    public enum AVLettersState { asNone, asVirusFind }

    public AdminTraceLettersDataFormatter() {
    }
    /// <summary>
    /// Maps an SMTP check action to a fixed English label; a value with no matching case yields an
    /// empty string.
    /// </summary>
    protected static string GetAction(TrafInsp.TSMTPCheckAction TISMTPCheckAction) { 
        TrafInsp.TSMTPCheckAction SMTPCA = TISMTPCheckAction; 
		string re = string.Empty; 
		
		switch (SMTPCA) {			
			case TrafInsp.TSMTPCheckAction.SMTPCA_NONE:				
				re = "None"; 
				break;			
			case TrafInsp.TSMTPCheckAction.SMTPCA_BLOCK:				
				re = "Block"; 
				break; 
			case TrafInsp.TSMTPCheckAction.SMTPCA_ACCEPT:				
				re = "Accept"; 
				break;			
			case TrafInsp.TSMTPCheckAction.SMTPCA_SKIPNEXT:				
				re = "SkipNext"; 
				break; 
			case TrafInsp.TSMTPCheckAction.SMTPCA_MAX:
				re = "MAX";
				break;
			default:
				break;
		}
		return re;    
	}

    public static string GetFormattedData(string xml)
    {
        TextReader tr = new StringReader(xml);

        XmlDocument doc = new XmlDocument();
        // A null resolver keeps the loader from fetching external DTDs or entities while parsing.
        doc.XmlResolver = null;
        doc.Load(tr);

        // Only elements that are direct children of a top-level node are checked, e.g. Root/Row;
        // Row elements nested deeper are left unchanged.
        foreach (XmlNode node1 in doc.ChildNodes)
        {
            foreach (XmlNode node2 in node1)
            {
                if (node2.Name == "Row")
                {
                    foreach (XmlAttribute att in node2.Attributes)
                    {
                        if (att.Name == "Time" && !String.IsNullOrEmpty(att.Value))
                        {
                            String datetime = att.Value;
                            // A Time value DateTime.Parse cannot read throws and ends the whole
                            // call; ToLocalTime treats a parsed value that carries no zone as UTC.
                            DateTime date = DateTime.Parse(datetime);
                            date = date.ToLocalTime();
                            att.Value = date.ToShortDateString()+" "+date.ToShortTimeString();
                        }
                        if (att.Name == "ClientIP" && !String.IsNullOrEmpty(att.Value))
                        {
                            // The text is parsed as a signed int and then cast to uint, so -1
                            // becomes 4294967295 before conversion.
                            att.Value = TIDataObjects.DataConverter.IPAddrToStr((uint)int.Parse(att.Value));
                        }

                        if (att.Name == "SMTPRecv" && !String.IsNullOrEmpty(att.Value) && att.Value.Length > 40)
                        {
                            // A value over 40 characters keeps its first 38 plus two dots, so a
                            // 41-character value becomes exactly 40 characters.
                            att.Value = att.Value.Substring(0, 38) + "..";
                        }

                        if (att.Name == "SMTPSend" && !String.IsNullOrEmpty(att.Value) && att.Value.Length > 40)
                        {
                            att.Value = att.Value.Substring(0, 38) + "..";
                        }

                        if (att.Name == "Rule" && !String.IsNullOrEmpty(att.Value) && att.Value.Length > 40)
                        {
                            att.Value = att.Value.Substring(0, 38) + "..";
                        }

                        if (att.Name == "Action" && !String.IsNullOrEmpty(att.Value))
                        {
                            // Any integer is cast to the enum; one with no case in GetAction ends
                            // up as an empty string.
                            att.Value = GetAction((TrafInsp.TSMTPCheckAction)int.Parse(att.Value));
                        }
                    }
                }
            }
        }


        return doc.InnerXml.ToString();
    }
}

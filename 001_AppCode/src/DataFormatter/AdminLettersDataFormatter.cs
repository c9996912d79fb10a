/*
 * Rewrites raw values in the Row elements of a letters report into readable text and returns the
 * changed XML string. ExcelBuilder.CreateExcel passes AdminLetters data through GetFormattedData
 * before the XSL transform. Time, ClientIP, StatusLetter and AVState attributes are each
 * converted, and all other attributes are left unchanged.
 */
using System;
using System.Xml;
using System.IO;
using Resources;
using TIDataObjects;

public class AdminLettersDataFormatter
{
    public AdminLettersDataFormatter()
    {
    }

    /// <summary>
    /// Numeric codes found in the AVState and StatusLetter attributes.
    /// </summary>
    public enum AVLettersState
    {
        asNone = 0,
        asVirusFind = 1
    }    
    public enum LettersState
    {
        lsReset = 0,
        lsFiltered = 1,
        lsSended = 2
    }
    
    /// <summary>
    /// A value with no matching case returns the initial empty string.
    /// </summary>
    private static string LetterStateToStr(LettersState letterState)
    {
        string result = "";
        switch (letterState)
        {
            case LettersState.lsReset:
                result = "Close connection";
                break;
            case LettersState.lsFiltered:
                result = "Filtered";
                break;
            case LettersState.lsSended:
                result = "Sended";
                break;
        }
        return result;
    }

    /// <summary>
    /// Code 0 maps to an empty string and 1 maps to "Virus"; any other value also yields an empty
    /// string.
    /// </summary>
    private static string AVStateToStr(AVLettersState avLetterState)
    {
        string result = "";
        switch (avLetterState)
        {
            case AVLettersState.asNone:
                result = string.Empty;
                break;
            case AVLettersState.asVirusFind:
                result = "Virus";
                break;
        }
        return result;
    }

    /// <summary>
    /// Заменятель данных, приходящих из XML.
    /// Данный метод заменяет часть данных на более приятные во внешнем виде (время, IP-адрес, состояние письма и антивирусной проверки)
    /// </summary>
    /// <param name="xml">XML со сформированными данными</param>
    /// <returns>XML с замененными данными</returns>
    public static string GetFormattedData(string xml)
    {
        TextReader txtReader = new StringReader(xml);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(txtReader);

        // Only Row elements that are direct children of a top-level node are visited; deeper
        // elements are not touched.
        foreach (XmlNode node in xmlDocument.ChildNodes)
        {
            foreach (XmlNode xnode in node)
            {
                if (xnode.Name == "Row")
                {
                    //проходим по атрибутам тэга row

                    foreach (XmlAttribute xmlattr in xnode.Attributes)
                    {
                        // A time without an offset is parsed as Unspecified, which ToLocalTime
                        // treats as UTC before shifting. Both the date and time parts use the
                        // current culture's short formats.
                        if (xmlattr.Name == "Time" && !String.IsNullOrEmpty(xmlattr.Value))
                        {                            
                            string val = (string) xmlattr.Value;
                            DateTime dt = DateTime.Parse(val);
                            dt = dt.ToLocalTime();
                            xmlattr.Value = dt.ToShortDateString() + " " + dt.ToShortTimeString();
                        }
                        if (xmlattr.Name == "ClientIP" && !String.IsNullOrEmpty(xmlattr.Value))
                        {
                            // The value is parsed as a signed Int32 and then reinterpreted as
                            // unsigned, so "-1" becomes 4294967295 before conversion. Non-numeric
                            // text throws.
                            xmlattr.Value = DataConverter.IPAddrToStr((uint)Int32.Parse(xmlattr.Value));
                        }
                        if (xmlattr.Name == "StatusLetter" && !String.IsNullOrEmpty(xmlattr.Value))
                        {
                            xmlattr.Value = LetterStateToStr((LettersState)Int32.Parse(xmlattr.Value));
                        }
                        if (xmlattr.Name == "AVState" && !String.IsNullOrEmpty(xmlattr.Value))
                        {
                            xmlattr.Value = AVStateToStr((AVLettersState)Int32.Parse(xmlattr.Value));
                        }
                    }
                }
            }
        }

        // The document is serialized back without the XmlResolver, which was set to null before
        // loading.
        return xmlDocument.InnerXml.ToString();
    }

}

/*
 * Turns the server's SMTP block log XML into display text. GetFormattedData first reloads the list
 * of block reasons from the server configuration. It then walks each Row element in the log and
 * rewrites its attributes in place: times, client IPs, subjects, check states and reason ids. The
 * edited document is returned as an XML string, so each call costs one configuration request to
 * the server.
 */
using System;
using System.Xml;
using System.IO;
using System.Web.UI.WebControls;
using TrafInsp;
using TIDataObjects;

public class AdminBlockLettersDataFormatter
{
	/// <summary>
	/// Holds one ListItem per SMTPServBlock entry, with Caption as text and Id as value. It stays
	/// null until FillSmtpStringReasonArray runs.
	/// </summary>
	private ListItemCollection listSMTPBlockReason;
    /// <summary>
    /// Bound when the formatter is constructed, so it uses the service of the identity current at
    /// that moment.
    /// </summary>
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    
	public AdminBlockLettersDataFormatter()
	{
	}

	protected void FillSmtpStringReasonArray()
	{
		string strSMTPData = ((string)Serv.APIGetServerConfig(TrafInsp.ConfigRequestType.CR_SMTPBLOCK_DATA, 0, 0));

		XmlTextReader reader = new XmlTextReader(new StringReader(strSMTPData));
		// With no resolver, external DTDs or entities referenced by the configuration XML are not
		// fetched.
		reader.XmlResolver = null;
		// A fresh collection on each call, so reasons from an earlier call never mix with the
		// current configuration.
		listSMTPBlockReason = new ListItemCollection();
		//фильтруем нужные элементы
		while (reader.Read())
		{
			if (reader.Name == "SMTPServBlock")
			{
				listSMTPBlockReason.Add(new ListItem(reader.GetAttribute("Caption"), reader.GetAttribute("Id")));
			}
		}
	}

	/// <summary>
	/// Maps a check state to a fixed label. Any value with no case, for example a number outside
	/// the enum, yields an empty string.
	/// </summary>
	protected string GetState(TSMTPCheckState TISMTPCheckState)
	{
		string strState = "";

		switch (TISMTPCheckState)
		{
			case TSMTPCheckState.smtp_connect:
				strState = "Connect";
				break;
			case TSMTPCheckState.smtp_helo:
				strState = "Helo";
				break;								
			case TSMTPCheckState.smtp_mailfrom:
				strState = "MailFrom";
				break;				
			case TSMTPCheckState.smtp_rcptto:
				strState = "RcptTo";
				break;								
			case TSMTPCheckState.smtp_headers:
				strState = "Headers";
				break;
			case TSMTPCheckState.smtp_datacomplete:
				strState = "DataComplete";
				break;
			case TSMTPCheckState.smtp_max:
				strState = "MAX";
				break;
		}
		return strState;
	}

	public string GetFormattedData(string xml)
	{
		FillSmtpStringReasonArray();

		TextReader trReader = new StringReader(xml);
		XmlDocument xmlData = new XmlDocument();
		xmlData.XmlResolver = null;
		
		xmlData.Load(trReader);

		foreach (XmlNode xmlRoot in xmlData.ChildNodes)
		{
			// Only the children of top-level nodes are visited, and only those named Row are
			// rewritten. Deeper nodes are left untouched.
			foreach (XmlNode xmlParameter in xmlRoot)
			{
				if (xmlParameter.Name != "Row")
				{
					continue;
				}
				foreach (XmlAttribute xmlAttr in xmlParameter.Attributes)
				{
					if (xmlAttr.Name == "Time" && !String.IsNullOrEmpty(xmlAttr.Value))
					{
						string dateTimeStr = xmlAttr.Value; //2006-03-20T11:56:38.183
						DateTime xmlDateTime = DateTime.Parse(dateTimeStr);
						xmlDateTime = xmlDateTime.ToLocalTime();
						// The parsed time is shifted to server-local time and reduced to short
						// date plus short time, so seconds and milliseconds are dropped.
						xmlAttr.Value = xmlDateTime.ToShortDateString() + " " + xmlDateTime.ToShortTimeString();
					}

					if (xmlAttr.Name == "ClientIP" && !String.IsNullOrEmpty(xmlAttr.Value))
					{
                        xmlAttr.Value = DataConverter.IPAddrToStr((uint)int.Parse(xmlAttr.Value));
					}

					if (xmlAttr.Name == "Subject" && !String.IsNullOrEmpty(xmlAttr.Value))
					{
						string tmpStr = xmlAttr.Value;
						// Subjects longer than 40 characters are cut to 38 characters plus "..",
						// which gives exactly 40.
						if (tmpStr.Length > 40)
						{
							tmpStr = tmpStr.Substring(0, 38) + "..";
						}
                        else if (tmpStr.Length == 0)
                        {
                            tmpStr = "-";
                        }
						xmlAttr.Value = tmpStr;
					}
					if (xmlAttr.Name == "State" && !String.IsNullOrEmpty(xmlAttr.Value))
					{
						xmlAttr.Value = GetState((TSMTPCheckState)int.Parse(xmlAttr.Value));
					}

					if (xmlAttr.Name == "Reason" && !String.IsNullOrEmpty(xmlAttr.Value))
					{
						// Ids that have no matching configured reason keep their raw value.
						ListItem item = listSMTPBlockReason.FindByValue(xmlAttr.Value);
						if (item != null)
						{
							xmlAttr.Value = item.Text;
						}
					}
				}
			}
		}
		return xmlData.InnerXml.ToString();
	}
}

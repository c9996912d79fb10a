/*
 * Rewrites the XML of a traffic statistics report for display, using the time-traffic parameters
 * stored in session. Each Row gets its Interval cut down, and turned into an hour string for
 * non-day reports. Byte counts are converted to megabytes and bill traffic is rounded. Running
 * sums of these values then overwrite the matching attributes of any Total element.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

public class UserTrafficStatisticsDataFormatter
{
	/// <summary>
	/// Both fields are refreshed from session at the start of each GetFormattedData call.
	/// </summary>
	TrafInsp.APIDBType dbType;
	TimeTrafficStattisticsParams _tp;
	public UserTrafficStatisticsDataFormatter()
	{
	}

	public string GetFormattedData(string xml)
	{
		// The session entry must already hold a TimeTrafficStattisticsParams. If it is missing,
		// reading dbType throws.
		_tp = (TimeTrafficStattisticsParams)(TIAspNet.Session.Current["sessionTimeTrafficParams"]);

		dbType = _tp.dbType;
		System.IO.TextReader reader = new System.IO.StringReader(xml);
		System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
		// With no resolver, the parser fetches no external resources while loading.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(reader);
		double dRx = 0;
		double dTx = 0;
		double dCache = 0;
		double dRxMail = 0;
		double dTxMail = 0;
		double dBillTraffic = 0;
		foreach (System.Xml.XmlNode node in xmlDoc.ChildNodes)
		{
			// Only children of the top-level nodes are visited. Row and Total must sit directly
			// under the root element.
			foreach (System.Xml.XmlNode childNode in node)
			{
				if (childNode.Name == "Row")
				{
					foreach (System.Xml.XmlAttribute childAttr in childNode.Attributes)
					{
						if (childAttr.Name == "Interval" && !string.IsNullOrEmpty(childAttr.Value))
						{
							string fullString = childAttr.Value;
							// Log database types always drop two leading characters. Other types
							// drop two when the value is longer than three characters, else one:
							// "0513" becomes "13" and "105" becomes "05".
							childAttr.Value = fullString.Substring(TIDataObjects.TIBasicDataObject.IsLogDBType(dbType) ? 2 : 
									(fullString.Length > 3 ? 2 : 1));
							// When IsDay is false the remaining digits are read as an hour, so
							// "13" becomes a short time string such as "1:00 PM".
							if (!_tp.IsDay)
								childAttr.Value = TIPortal.CommonUtil.ToHourString(childAttr.Value);
						}
						if (childAttr.Name == "RxBytes")
						{
							double _dRxBytes = 0;
							// An empty value counts as zero. Parsing uses the current culture.
							if (!string.IsNullOrEmpty(childAttr.Value)) _dRxBytes = double.Parse(childAttr.Value);
							// Dividing by 1048576 gives megabytes, so "2097152" is shown as
							// "2.00". The sum keeps full precision, not the two-decimal text.
							_dRxBytes /= 1048576.0;
							dRx += _dRxBytes;
							childAttr.Value = _dRxBytes.ToString("f2");
						}
						if (childAttr.Name == "TxBytes")
						{
							double _dTxBytes = 0;
							if (!string.IsNullOrEmpty(childAttr.Value)) _dTxBytes = double.Parse(childAttr.Value);
							_dTxBytes /= 1048576.0;
							dTx += _dTxBytes;
							childAttr.Value = _dTxBytes.ToString("f2");
						}
						if (childAttr.Name == "CacheBytes")
						{
							double _dCacheBytes = 0;
							if (!string.IsNullOrEmpty(childAttr.Value)) _dCacheBytes = double.Parse(childAttr.Value);
							_dCacheBytes /= 1048576.0;
							dCache += _dCacheBytes;
							childAttr.Value = _dCacheBytes.ToString("f2");
						}
						if (childAttr.Name == "RxMailBytes")
						{
							double _dRxMailBytes = 0;
							if (!string.IsNullOrEmpty(childAttr.Value)) _dRxMailBytes = double.Parse(childAttr.Value);
							_dRxMailBytes /= 1048576.0;
							dRxMail += _dRxMailBytes;
							childAttr.Value = _dRxMailBytes.ToString("f2");
						}
						if (childAttr.Name == "TxMailBytes")
						{
							double _dTxMailBytes = 0;
							if (!string.IsNullOrEmpty(childAttr.Value)) _dTxMailBytes = double.Parse(childAttr.Value);
							_dTxMailBytes /= 1048576.0;
							dTxMail += _dTxMailBytes;
							childAttr.Value = _dTxMailBytes.ToString("f2");
						}
						if (childAttr.Name == "BillTraffic")
						{
							double _dBillTraffic = 0;
							if (!string.IsNullOrEmpty(childAttr.Value)) _dBillTraffic = double.Parse(childAttr.Value);
							// Bill traffic is not scaled. It is rounded to three places for the
							// sum, then shown with two.
							_dBillTraffic = Math.Round(_dBillTraffic, 3, MidpointRounding.AwayFromZero);
							dBillTraffic += _dBillTraffic;
							childAttr.Value = _dBillTraffic.ToString("f2");
						}
					}
				}
				// A Total gets whatever has been summed so far, so Rows placed after it are not
				// counted in it.
				if (childNode.Name == "Total")
				{
					foreach (System.Xml.XmlAttribute childAttr in childNode.Attributes)
					{
						if (childAttr.Name == "RxTotal")
						{
							childAttr.Value = dRx.ToString("f2");
						}
						if (childAttr.Name == "TxTotal")
						{
							childAttr.Value = dTx.ToString("f2");
						}
						if (childAttr.Name == "CacheTotal")
						{
							childAttr.Value = dCache.ToString("f2");
						}
						if (childAttr.Name == "RxMailTotal")
						{
							childAttr.Value = dRxMail.ToString("f2");
						}
						if (childAttr.Name == "TxMailTotal")
						{
							childAttr.Value = dTxMail.ToString("f2");
						}
						if (childAttr.Name == "BillTrafficTotal")
						{
							childAttr.Value = dBillTraffic.ToString("f2");
						}
					}
				}
			}
		}

		// Returns the whole modified document, including every attribute that was not touched.
		return xmlDoc.InnerXml.ToString();
	}
}

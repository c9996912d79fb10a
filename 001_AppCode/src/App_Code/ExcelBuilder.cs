using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Xsl;
using System.Web.UI;
using TIDataObjects;
using GalleTia.WA.Classes;
using System.Data.SqlTypes;
using GalleTia.WA.Configuration;
using TIObjects.Users;
using Resources;
using TrafInsp;
using BasePages;
using GalleTia.Portal;

/// <summary>
/// Builds an XLS download. Headers and service info are inserted into the report XML, a per-form
/// formatter is applied, and the result is transformed with the form's XSLT.
/// </summary>
public class ExcelBuilder
{
    FormName _formName;

    BasePage _requstingPage;

    /// <summary>
    /// Writes straight to the response and ends it, so the page does nothing after this call. The
    /// file name is day_month_year.xls without zero padding.
    /// </summary>
    public static void CreateExcel(Page page, string xml, FormName formName, string title, string[] Headers)
    {
        // Set the current date as the default file name for the exported file
        string stFileName = DateTime.Now.Day.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Year.ToString() + ".xls";

        // Get the response ready
        page.Response.Clear();
        // Define the content as an Excel file
        page.Response.ContentType = "application/octet-stream";
        // Send the file name and type
        page.Response.AddHeader("Content-Disposition", "attachment; filename=" + stFileName);

        #region Form the XSL and the XML of the report, and complete the template
        // Create the XML document container for the XSL document
        XmlDocument xslDoc = new XmlDocument();
        // Get the XSL of the form from the server directory
        xslDoc.Load(page.MapPath(XsltList.GetXsltName(formName)));

        StringBuilder sb = new StringBuilder();
        string headivArr = HeadersToXml(Headers);
        int headersLength = headivArr.Length;
        sb.Append(xml);
        // Offset 6 assumes the XML opens with a six-character root tag such as <Rows> or <Root>.
        // The headers then become the first child, and any other root name would put the insert
        // inside the tag.
        sb.Insert(6, headivArr);
        // Service info goes right after the headers. With null or empty Headers, headersLength is
        // 0 and it lands at offset 6.
        sb.Insert(6 + headersLength, ServiceInfo(title));

        string data = sb.ToString();

        // Forms with a formatter get their raw values rewritten before the transform. Forms not
        // listed here pass through unchanged.
        if (formName == FormName.UserBillingStatistics)
        {
            UserBillingStatisticsDataFormatter formatter = new UserBillingStatisticsDataFormatter();
            data = formatter.GetFormattedData(data);                
        }
        if (formName == FormName.AdminBillingStatistics)
        {
            AdminBillingStatisticsDataFormatter formatter = new AdminBillingStatisticsDataFormatter();
            data = formatter.GetFormattedData(data);
        }
        if (formName == FormName.AdminProxyStatistics)
        {
            data = AdminProxyStatisticsDataFormatter.GetFormattedData(data);
        }

        if (formName == FormName.UserNetStatistics)
        {
            UserNetStatisticsDataFormatter formatter = new UserNetStatisticsDataFormatter();
            data = formatter.GetFormattedData(data);
        }
        if (formName == FormName.AdminNetStatistics)
        {
            AdminNetStatisticsDataFormatter formatter = new AdminNetStatisticsDataFormatter();
            data = formatter.GetFormattedData(data);
        }

        if (formName == FormName.AdminLetters)
        {
            data = AdminLettersDataFormatter.GetFormattedData(data);
        }
        if (formName == FormName.AdminPostLetters)
        {
            data = AdminPostLettersDataFormatter.GetFormattedData(data);
        }
        if (formName == FormName.AdminBlockLetters)
        {
            AdminBlockLettersDataFormatter formatter = new AdminBlockLettersDataFormatter();
            data = formatter.GetFormattedData(data);
        }
        if (formName == FormName.AdminTraceLetters)
        {
            data = AdminTraceLettersDataFormatter.GetFormattedData(data);
        }
        if (formName == FormName.AntiVirusStatistics)
        {
            data = AntiVirusStatisticsDataFormatter.GetFormattedData(data);
        }

        if (formName == FormName.AdminTrafficStatistics)
        {
            AdminTrafficStatisticsDataFormatter formatter = new AdminTrafficStatisticsDataFormatter();
            data = formatter.GetFormattedData(data);
        }
        if (formName == FormName.UserTrafficStatistics)
        {
            // Removes the root closing tag, appends an empty Total element and puts the closing
            // tag back, so the document ends with a totals element. Replace removes every
            // occurrence of that text, so it must appear only once.
            sb.Remove(0, sb.Length);
            sb.Append(data);
            string rootEnd = data.Substring(data.LastIndexOf("</"));    // the closing tag of the root (<Root> or the server's <Rows>)
            sb.Replace(rootEnd, string.Empty);
            sb.Insert(sb.Length, "<Total RxTotal=\"\" TxTotal=\"\" CacheTotal=\"\" RxMailTotal=\"\" TxMailTotal=\"\" BillTrafficTotal=\"\"  />" + rootEnd);
           
            UserTrafficStatisticsDataFormatter formatter = new UserTrafficStatisticsDataFormatter();
            data = formatter.GetFormattedData(sb.ToString());
        }
        if (formName == FormName.UserProxyStatistics)
        {
            data = UserProxyStatisticsDataFormatter.GetFormattedData(data);
        }
        if (formName == FormName.ContentRating)
        {
            data = ContentRatingDataFormatter.GetFormattedData(data);
        }


        StringReader sr = new StringReader(data);
        // Create the XML document container for the XML data
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, DTDs and external entities referenced by the data are not fetched.
        xmlDoc.XmlResolver = null;
        // Load the XML document using the StringReader containing the XML data
        xmlDoc.Load(sr);

        // Create the XslTransform and load the stylesheet from the XmlDocument
        XslCompiledTransform xslt = new XslCompiledTransform();
        // Load the XSL that will be used to format the XML
        xslt.Load(xslDoc);

        // Create a TextWriter to receive the transformed XML
        StringWriter swWriter = new StringWriter();

        using (XmlWriter xwriter = XmlWriter.Create(swWriter))
        {
            // Write the transformed data out to the TextWriter
            xslt.Transform(xmlDoc, null, swWriter);

            // Display the transformed XML data as text in the Response stream
            page.Response.Write(swWriter.ToString());
        }
        #endregion

        // Send the file to the user's browser
        page.Response.End();
    }

    #region --- May be to release ---------------------

    /// <summary>
    /// Produces &lt;Headers&gt;&lt;Header1&gt;..&lt;/HeaderN&gt;&lt;/Headers&gt;, numbered from 1,
    /// with the text XML-escaped. Null or empty input gives an empty string, so nothing is
    /// inserted.
    /// </summary>
    private static string HeadersToXml(string[] headers)
    {
        StringBuilder resultStr = new StringBuilder();
        if (headers != null && headers.Length > 0)
        {
            int count = 1;
            resultStr.Append("<Headers>");
            foreach (string header in headers)
            {
                string colNum = count.ToString();
                resultStr.Append(string.Format("<{0}{1}>", "Header", colNum));
                resultStr.Append(System.Security.SecurityElement.Escape(header));
                resultStr.Append(string.Format("</{0}{1}>", "Header", colNum));
                count++;
            }

            resultStr.Append("</Headers>");
        }
        return resultStr.ToString();
    }

    /// <summary>
    /// The title is XML-escaped. The creation date uses the server culture's short date and time
    /// after a localized label.
    /// </summary>
    private static string ServiceInfo(string title)
    {
        StringBuilder resStr = new StringBuilder();
        resStr.Append("<ServiceInformation>");
        resStr.Append("<ReportTitle>");
        resStr.Append(System.Security.SecurityElement.Escape(title));
        resStr.Append("</ReportTitle>");
        resStr.Append("<CreationDate>");
        resStr.Append(Resources.tiportal.DateCreationReport);
        resStr.Append(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
        resStr.Append("</CreationDate>");
        resStr.Append("</ServiceInformation>");
        return resStr.ToString();
    }

    #endregion
}

/*
 * Sends a report to the browser as an Excel download. The XML report data gets an injected caption
 * element, is transformed by the XSLT text the rules object supplies, and the result is written
 * straight into the HTTP response as an attachment. The constructor only stores its inputs; Create
 * does all the work and ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Xsl;
using System.Xml;
using System.IO;
using System.Security;
using GalleTia.Portal.Export.MSOffice.Xslt;
using GalleTia.Portal.Common;

namespace GalleTia.Portal.Export
{
    public class Excel
    {
        protected HttpResponse response;
        protected string xmlData;
        protected ReportCaption caption;

        public Excel(HttpResponse response, string xmlData, ReportCaption caption)
        {
            this.response = response;
            this.xmlData = xmlData;
            this.caption = caption;
        }

        public void Create(Export.MSOffice.Xslt.Excel.BaseRules Rules)
        {
		    // Day, month and year are not zero-padded, so the fifth of March gives 5_3_<year>.xls.
		    string strFileName = DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + ".xls";
            XmlDocument xs = new XmlDocument();
            XmlDocument xd = new XmlDocument();
            // With no resolver, neither document can fetch external entities or DTD references.
            xs.XmlResolver = null;
            xd.XmlResolver = null;
            XslCompiledTransform xt = new XslCompiledTransform();
            StringWriter sw = new StringWriter();

			response.Clear();
			response.ContentType = "application/octet-stream";
			response.AddHeader("Content-Disposition", "attachment; filename="+strFileName);
            // The insertion point is character 6, so the caption lands inside the root only if the
            // data begins with a six-character opening tag; Escape keeps & and < in caption text
            // valid XML.
            xmlData = xmlData.Insert(6, "<Caption><FirstPart>" + SecurityElement.Escape(caption.FirstPart) + "</FirstPart><SecondPart>" + SecurityElement.Escape(caption.SecondPart) + "</SecondPart></Caption>");
            xs.Load(new StringReader(Rules.Get()));
            xd.Load(new StringReader(xmlData));
            xt.Load(xs);
			using(XmlWriter xw = XmlWriter.Create(sw))
			{
                xt.Transform(xd, null, sw);
                response.Write(sw.ToString());
			}
			// Ends the request right after writing, so no page markup is appended to the
			// downloaded file.
			response.End();
		}
	}
}

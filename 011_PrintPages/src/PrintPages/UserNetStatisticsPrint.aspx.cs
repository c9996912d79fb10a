/*
 * Renders a print view of network statistics from session XML and report settings saved in the
 * session under "sessionNetStatParams". Page_Load loads the XML, builds the caption and copies the
 * settings into fields. ProcessRow reads those fields for each data row, so they must be set
 * before rows bind. ProcessRow resolves the peer address and host, composes a protocol and port
 * description, scales traffic by the unit factor, chooses a tariff attribute and writes the
 * period.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TIAspNet;
using TrafInsp;

public partial class Print_UserNetStatisticsPrint : System.Web.UI.Page
{
    /// <summary>
    /// Obtained from the current identity when the page object is created. It turns protocol
    /// numbers into names in ProcessRow.
    /// </summary>
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    bool IsUserRep;
    bool IsPeriod;
    int ddlUnit;    
    int ddListTypeRep;
	int ddListSort;
    NetStattisticsParams _params;
    /// <summary>
    /// The divisor applied to raw Rx and Tx values before they are printed.
    /// </summary>
    protected ulong ulfactor;


    /// <summary>
    /// Field names used to read the received and sent traffic from each bound row.
    /// </summary>
    const string cstrRx = "Rx";
    const string cstrTx = "Tx";
    const string cstrSumRT = "SumRT";
    const string cstrMaxRT = "MaxRT";
	
	ulong ulMaxSort;

    // Page Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();

        string strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();
        int intDelimPos = 0;
        // If the marker is missing, the position stays 0 and the whole title becomes the second
        // caption part.
        if (strCaption.Contains(Resources.tiportal.Rep_FormedText))
        {
            intDelimPos = strCaption.IndexOf(Resources.tiportal.Rep_FormedText);
        }
        string strCaptionFirstPart = strCaption.Substring(0, intDelimPos);
        string strCaptionSecondPart = strCaption.Substring(intDelimPos, strCaption.Length - intDelimPos);
        string strFirstPartRepLabel = "<div width='100%' class='gridCaption'><table ><tr><td>";
        string strSecondPartRepLabel = "</td></tr></table></div>"; 
        GridView1.Caption = strFirstPartRepLabel + "<div class='gridCaptionFirstPart'>" + strCaptionFirstPart +
            "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>" + strCaptionSecondPart + "</div>" + strSecondPartRepLabel;

        // The settings are copied into fields so that ProcessRow can use them later in the page
        // lifecycle, when the grid binds its rows.
        _params = (NetStattisticsParams)TIAspNet.Session.Current["sessionNetStatParams"];
        ddlUnit = _params.ddlUnit;
        IsUserRep = _params.IsUserRep;
        IsPeriod = _params.IsPeriod;
        ddListTypeRep = _params.ddListTypeRep;
        ulfactor = _params.ulfactor;
		ddListSort = _params.ddListSort;
		ulMaxSort = _params.ulMaxSort;
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] strHeaderArr = 
            {
                Resources.tiportal.UserDefault_UserIDLogonIPTitle,
                Resources.tiportal.Rep_Host,                                
                Resources.tiportal.Rep_Protocol,
                Resources.tiportal.Rep_RxTitle,
                Resources.tiportal.Rep_TxTitle,
                Resources.tiportal.Rep_AttrShortText,
                Resources.tiportal.Rep_Period
            };
            ProcessHeader(e, strHeaderArr);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
            ProcessRow(e);
    }

    protected void ProcessHeader(GridViewRowEventArgs e, string[] strHeaderArr)
    {
        // Passes 1 as the first argument to SetGWHeader, where the other print pages pass 0.
        TIPortal.PageUI.SetGWHeader(1, e, strHeaderArr);
    }

    protected void ProcessRow(GridViewRowEventArgs e)
    {
        string strPeerIp;
        // PeerIP is stored as integer text and converted to an IP string. That string fills cell 1
        // and also serves as the host fallback below.
        strPeerIp = TIPortal.SQLite.GetIpStringFromInt(Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "PeerIP")));
        e.Row.Cells[1].Text = strPeerIp;

        string strHost;
        strHost = (string)DataBinder.Eval(e.Row.DataItem, "Host");

        // A host that is blank after trimming, or is exactly "???", is replaced by the peer IP
        // string.
        if ((strHost.Trim().Length == 0) || (strHost == "???"))
            strHost = strPeerIp;

        string strL4Port;
        string strPeerPort;
        strL4Port = (string)DataBinder.Eval(e.Row.DataItem, "LocPort");
        strPeerPort = (string)DataBinder.Eval(e.Row.DataItem, "PeerPort");

        e.Row.Cells[2].Text = HttpUtility.HtmlEncode(strHost);        

        int ipp;
        int app;
        // Cell 3 arrives with the IP protocol number as its bound text. It is parsed and replaced
        // by the protocol name, and "/" plus the application protocol name is added when AppProto
        // is above 0.
        ipp = Int32.Parse(e.Row.Cells[3].Text);
        app = Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "AppProto"));
        e.Row.Cells[3].Text = Serv.IPProtoAsString(ipp);
        if (app > 0)
            e.Row.Cells[3].Text += "/" + Serv.AppProtoAsString(app);

        // When both ports are non-zero the text is "local - peer". When only the local port is set
        // it is " < local", and when only the peer port is set it is " > peer". With both at "0"
        // nothing is added. For example, LocPort "80" and PeerPort "0" append " < 80".
        if ((strL4Port != "0") && (strPeerPort != "0"))
        {
            e.Row.Cells[3].Text += " " + strL4Port +  " - " + strPeerPort;
        }
        else if (strL4Port != "0")
        {
            e.Row.Cells[3].Text += " < " + strL4Port;
        }
        else if (strPeerPort != "0")
        {
            e.Row.Cells[3].Text += " > " + strPeerPort;
        }

        double
           Rx, Tx;
        string
           strRx, strTx;

        Rx = 0;
        Tx = 0;

        strRx = (string)DataBinder.Eval(e.Row.DataItem, cstrRx);
        strTx = (string)DataBinder.Eval(e.Row.DataItem, cstrTx);

        Rx = Double.Parse(strRx);
        Tx = Double.Parse(strTx);

        double curRx, curTx;
        // Traffic is divided by ulfactor, so with a factor of 1024 an Rx of 3072 prints as 3. When
        // ddlUnit is 1 the default number format is used; any other value uses CurFormatString.
        curRx = Rx / ulfactor;
        e.Row.Cells[4].Text = curRx.ToString(ddlUnit == 1 ? null : Resources.tiportal.CurFormatString);
        curTx = Tx / ulfactor;
        e.Row.Cells[5].Text = curTx.ToString(ddlUnit == 1 ? null : Resources.tiportal.CurFormatString);

        string strAttribute = null;

        // A tariff attribute is looked up only for user reports or report type 0. Every other
        // report type gets an empty string.
        if (IsUserRep || (ddListTypeRep == 0))
        {
            string strTariffId;
            strTariffId = (string)DataBinder.Eval(e.Row.DataItem, "Tariff");
            // With no tariff, the no-cost text is used when CostRx and CostTx are both 0. Values
            // that fail to parse also count as 0, since TryParse leaves them at 0. Otherwise the
            // attribute stays null.
            if (String.IsNullOrEmpty(strTariffId))
            {
                int nCostRx = 0;
                int nCostTx = 0;
                Int32.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostRx"), out nCostRx);
                Int32.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostTx"), out nCostTx);
                if(nCostRx == 0 && nCostTx == 0)
                {
                    strAttribute = Resources.tiportal.Form_NoCostText;
                }
            }
            else
            {
                // Takes the first DisplayName value returned for the tariff id.
                strAttribute = TIPortal.TI.GetDBTariffAttr(strTariffId, "DisplayName")[0];
            }
        }
        else
        {
            strAttribute = "";
        }
        TIPortal.PageUI.SetShrinkText(e.Row.Cells[6], strAttribute, 15);
        // The period goes into cell 7 for user reports and cell 9 otherwise. It is built from
        // Time1, Time2 and IsPeriod.
        e.Row.Cells[(IsUserRep ? 7 : 9)].Text = TIPortal.PageUI.GetLocNSPeriod(IsPeriod, (string)DataBinder.Eval(e.Row.DataItem, "Time1"), (string)DataBinder.Eval(e.Row.DataItem, "Time2"));
    }
}

/*
 * Renders a printable network statistics grid from data prepared by an earlier screen. Page_Load
 * binds the session XML to XmlDataSource1, builds the caption from the session title and copies
 * report options from a NetStattisticsParams object stored in the session, making optional columns
 * visible. GridView1_RowDataBound sets header texts through ProcessHeader. For each data row it
 * calls ProcessRow to fill peer IP, host, protocol and ports, scaled Rx/Tx volumes, the tariff
 * attribute and the period. It then appends packet counts, local IP and speed limits when the
 * matching options are set. ProcessRow reads the fields copied in Page_Load, so Page_Load must run
 * before binding.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Data;
using TIPortal;
using com.ixvitra.UI;
using TIExceptions;
using TIDataObjects;
using TIUtils.CmdLineUtils;
using TIAspNet;
using SerializableControls;
using Resources;


///////////////////////////////////////////////////////////////////////////////

public partial class Print_AdminNetStatisticsPrint : System.Web.UI.Page
{
    /// <summary>
    /// Service handle used by ProcessRow to turn protocol ids into names.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    // константы для задания XPath
    private const String cstrRx = "Rx"; // скачано (Входящий)
    private const String cstrTx = "Tx"; // закачано (Исходящий)
    private const String cstrSumRT = "SumRT"; // сумма (Входящий + Исходящий)
    private const String cstrMaxRT = "MaxRT"; // максимум (что больше - Входящий или Исходящий)
    // параметры передаваемые из предыдущего экрана
    private bool IsUserRep, IsPeriod;
    /// <summary>
    /// Options copied from the session parameters: ddlUnit picks the number format, ddListTypeRep
    /// the report type, and ddListSort which traffic value feeds the width calculation.
    /// </summary>
    private int ddlUnit, ddListTypeRep, ddListSort;
    NetStattisticsParams _params;
    /// <summary>
    /// Divisor applied to Rx and Tx before they are displayed.
    /// </summary>
    ulong ulfactor;
    /// <summary>
    /// Largest sort value; ProcessRow scales a width against it and treats 0 as 1 to avoid dividing
    /// by zero.
    /// </summary>
    ulong ulMaxSort;

    protected void Page_Load(object sender, EventArgs e)
    {
        // устанавливаем данные - одна строка ХМЛ-документа
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
        string strTitle = TIAspNet.Session.Current["sessionTitle"].ToString();
        int i;
        if (strTitle.Contains(Resources.tiportal.Rep_FormedText))
        {
            i = strTitle.IndexOf(Resources.tiportal.Rep_FormedText);
        }
        else
        {
            i = 0;
        }
        string strFirstPart = strTitle.Substring(0, i);
        string strSecondPart = strTitle.Substring(i, strTitle.Length - i);
        string strCaptionHeaderDivBeginning = "<div width='100%' class='gridCaption'><table ><tr><td>";
        string strCaptionHeaderDivEnding = "</td></tr></table></div>";

        GridView1.Caption = strCaptionHeaderDivBeginning
            + "<div class='gridCaptionFirstPart'>"
            + strFirstPart
            + "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>"
            + strSecondPart
            + "</div>" + strCaptionHeaderDivEnding;

        // The earlier screen has to store a NetStattisticsParams under this key before this page
        // loads.
        _params = (NetStattisticsParams)TIAspNet.Session.Current["sessionNetStatParams"];

        // Columns are only switched on here, never hidden, so their default visibility comes from
        // the grid's own setup.
        if (_params.cbLocIP) GridView1.Columns[8].Visible = true;
        if (_params.cbExtInfo)
        {
            GridView1.Columns[10].Visible = true;
            GridView1.Columns[11].Visible = true;
            GridView1.Columns[12].Visible = true;
        }
        ddlUnit = _params.ddlUnit;
        IsUserRep = _params.IsUserRep;
        ddListTypeRep = _params.ddListTypeRep;
        ulfactor = _params.ulfactor;
        ddListSort = _params.ddListSort;
        ulMaxSort = _params.ulMaxSort;
        IsPeriod = _params.IsPeriod;


    }//Page_Load

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Twelve header texts in column order, applied by ProcessHeader through SetGWHeader
            // with 1 as its first argument.
            string[] strHeaderArr = {   Resources.tiportal.UserDefault_UserIDLogonIPTitle,
                                        Resources.tiportal.Rep_Host,
                                        Resources.tiportal.Rep_Protocol,
                                        Resources.tiportal.Rep_RxTitle, 
                                        Resources.tiportal.Rep_TxTitle, 
                                        Resources.tiportal.Rep_AttrShortText, 
                                        Resources.tiportal.Rep_ObjectText,
                                        Resources.tiportal.Rep_LocIP,
                                        Resources.tiportal.Rep_Period,
                                        Resources.tiportal.Rep_Routeface,
                                        Resources.tiportal.Rep_LocMAC,
                                        Resources.tiportal.Rep_SpeedLimit+", "+Resources.tiportal.kbit_sec};

            ProcessHeader(e, strHeaderArr);
            return;
        }


        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            ProcessRow(e);
            // ProcessRow runs first, so cells 4 and 5 already hold the scaled volumes when '/' and
            // the packet count are appended, for example '12.50/340'.
            if (_params.cbPackets)
            {
                e.Row.Cells[4].Text = e.Row.Cells[4].Text + "/" + DataBinder.Eval(e.Row.DataItem, "RxPackets");
                e.Row.Cells[5].Text = e.Row.Cells[5].Text + "/" + DataBinder.Eval(e.Row.DataItem, "TxPackets");
            }
            if (_params.cbLocIP)
            {
                // The local IP is stored as integer text and formatted by GetIpStringFromInt.
                e.Row.Cells[8].Text = TIPortal.SQLite.GetIpStringFromInt(int.Parse(DataBinder.Eval(e.Row.DataItem, "LocIP") + ""));
            }
            if (_params.cbExtInfo)
            {
                uint Rx = 0;
                uint Tx = 0;
                // TryParse leaves 0 for missing or bad values. The speed cell is written only when
                // either limit is nonzero; for example, Rx 512 and Tx 0 show '512/0'.
                uint.TryParse(DataBinder.Eval(e.Row.DataItem, "SpeedLimitRx") + "", out Rx);
                uint.TryParse(DataBinder.Eval(e.Row.DataItem, "SpeedLimitTx") + "", out Tx);
                if (Rx > 0 || Tx > 0)
                {
                    e.Row.Cells[12].Text = Rx.ToString() + "/" + Tx.ToString();
                }
            }
        }//DataRow
    }//GridView1_RowDataBound

    protected void ProcessHeader(GridViewRowEventArgs e, string[] strHeaderArr)
    {
        TIPortal.PageUI.SetGWHeader(1, e, strHeaderArr);
    }//ProcessHeader

    /// <summary>
    /// Fills most cells of one data row. Cell 3 must still hold its bound protocol id when this
    /// runs, because it is read before being overwritten.
    /// </summary>
    protected void ProcessRow(GridViewRowEventArgs e)
    {
        string strhost;

        string strIP = TIPortal.SQLite.GetIpStringFromInt(int.Parse(DataBinder.Eval(e.Row.DataItem, "PeerIP") + ""));
        e.Row.Cells[1].Text = strIP;

        strhost = DataBinder.Eval(e.Row.DataItem, "Host") + "";
        // An empty, blank or '???' host name falls back to the peer IP.
        if (strhost.Trim().Length == 0 || strhost == "???")
        {
            strhost = strIP;
        }

        string strLocPort, strPeerPort;

        strLocPort = DataBinder.Eval(e.Row.DataItem, "LocPort") + "";
        strPeerPort = DataBinder.Eval(e.Row.DataItem, "PeerPort") + "";

        e.Row.Cells[2].Text = HttpUtility.HtmlEncode(strhost);

        // Cell 3 arrives holding the numeric network protocol id. It is replaced by the protocol
        // name, and the application protocol name is appended after '/' when its id is positive.
        int DataLinkProtoId = int.Parse(e.Row.Cells[3].Text);
        int appProtoId = int.Parse(DataBinder.Eval(e.Row.DataItem, "AppProto") + "");
        e.Row.Cells[3].Text = (string)Serv.IPProtoAsString(DataLinkProtoId);
        if (appProtoId > 0)
        {
            e.Row.Cells[3].Text += "/" + (string)Serv.AppProtoAsString(appProtoId);
        }

        // Ports: when both are nonzero, ' loc - peer' is appended; only local gives ' < loc'; only
        // peer gives ' > peer'; both zero adds nothing. For example, ports 1025 and 80 append '
        // 1025 - 80'.
        if (strLocPort != "0" && strPeerPort != "0")
        {
            e.Row.Cells[3].Text += " " + strLocPort + " - " + strPeerPort;
        }
        else if (strLocPort != "0")
        {
            e.Row.Cells[3].Text += " < " + strLocPort;
        }
        else if (strPeerPort != "0")
        {
            e.Row.Cells[3].Text += " > " + strPeerPort;
        }

        double dRx = 0, dTx = 0;
        string strRx, strTx;
        strRx = DataBinder.Eval(e.Row.DataItem, cstrRx) + "";
        strTx = DataBinder.Eval(e.Row.DataItem, cstrTx) + "";
        dRx = double.Parse(strRx);
        dTx = double.Parse(strTx);
        // Width is the row's sort value as a share of ulMaxSort scaled to 50. With ddListSort 2,
        // Rx 300, Tx 100 and a max of 800, it is 50*400/800 = 25. Sort 3 uses the larger of Rx and
        // Tx.
        double dMaxSort = ulMaxSort;
        if (ulMaxSort == 0)
            dMaxSort = 1;
        double width;
        switch (ddListSort)
        {
            case 0:
                width = (50 * dRx) / dMaxSort;
                break;
            case 1:
                width = (50 * dTx) / dMaxSort;
                break;
            case 2:
                width = (50 * (dRx + dTx)) / dMaxSort;
                break;
            case 3:
                if (dRx > dTx)
                {
                    width = (50 * (dRx)) / dMaxSort;
                }
                else
                {
                    width = (50 * (dTx)) / dMaxSort;
                }
                break;
        }// switch


        // если -ddlUnit (телефонные единицы)
        dRx = (dRx / ulfactor);
        // Volumes are divided by ulfactor; ddlUnit 1 uses the default number format, other units
        // use the localized CurFormatString.
        e.Row.Cells[4].Text = dRx.ToString(ddlUnit == 1 ? null : Resources.tiportal.CurFormatString);
        dTx = (dTx / ulfactor);
        e.Row.Cells[5].Text = dTx.ToString(ddlUnit == 1 ? null : Resources.tiportal.CurFormatString);

        // получаю название закрытой учетной записи с надписью об оплате трафика и/или запуржа
        // или надпись - без оплаты (OP_???)
        string strAttr = null;
        Label l = new Label();
        int iCostRx = 0, iCostTx = 0;
        // Cost flags default to 0 when missing or unparsable.
        int.TryParse(DataBinder.Eval(e.Row.DataItem, "CostRx") + "", out iCostRx);
        int.TryParse(DataBinder.Eval(e.Row.DataItem, "CostTx") + "", out iCostTx);
        // For user reports or report type 0, the attribute is the tariff's DisplayName when a
        // Tariff GUID is present. Without one, it is the no-cost text if both costs are 0, and
        // otherwise stays null. Other reports show Rep_NetStatCtrlAttr only when both costs are 1,
        // and an empty string otherwise.
        if (IsUserRep || ddListTypeRep == 0)
        {
            string attrGUID = DataBinder.Eval(e.Row.DataItem, "Tariff") + "";
            if (string.IsNullOrEmpty(attrGUID))
            {
                if (iCostRx == 0 && iCostTx == 0)
                {
                    strAttr = Resources.tiportal.Form_NoCostText;
                }
            }
            else
            {
                strAttr = TI.GetDBTariffAttr(attrGUID, new string[] { "DisplayName" })[0];
            }
        }
        else
        {
            strAttr = iCostRx == 1 && iCostTx == 1 ? Resources.tiportal.Rep_NetStatCtrlAttr : "";
        }

        // Cell 6 receives the attribute through SetShrinkText, with 15 as its length argument.
        PageUI.SetShrinkText(e.Row.Cells[6], strAttr, 15);

        // The period goes to column 7 for user reports and to column 9 otherwise, built from
        // Time1, Time2 and the IsPeriod flag.
        e.Row.Cells[IsUserRep ? 7 : 9].Text =
           TIPortal.PageUI.GetLocNSPeriod(
                IsPeriod,
                DataBinder.Eval(e.Row.DataItem, "Time1") + "",
                DataBinder.Eval(e.Row.DataItem, "Time2") + ""
            );
    }//ProcessRow

}//Print_AdminNetStatisticsPrint

/*
 * Renders a printable grid of traffic totals per counter. Page_Load binds the session XML to
 * XmlDataSource1, rebuilds the list of selected counters from the TrafficStattisticsParams in the
 * session, and builds the caption from the session title. For each data row,
 * GridView1_RowDataBound converts numeric cells to two-decimal text, with volumes in megabytes,
 * and bolds rows of certain counter types. It then chooses a currency for the two cost columns,
 * either from the row's own tariff or, for group types, from the tariffs of its members. When
 * every cell is numeric, the cost cells either get that currency appended or are cleared when no
 * single currency is found.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Services.Protocols;
using TIPortal;
using com.ixvitra.UI;
using TIExceptions;
using TIDataObjects;
using TIUtils.CmdLineUtils;
using TIAspNet;
using SerializableControls;
using Resources;
using TrafConst;


///////////////////////////////////////////////////////////////////////////////

public partial class Print_AdminTrafficPrint : System.Web.UI.Page
{
    /// <summary>
    /// Selected counters rebuilt on each request; each item's value is matched against the row
    /// GUID, and its TypeList attribute decides how the row is treated.
    /// </summary>
    private ListBox lbSelectedCounters;
    private TrafficStattisticsParams _tp;

    protected void Page_Load(object sender, EventArgs e)
    {
        // устанавливаем данные - одна строка ХМЛ-документа
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
        // The earlier screen has to store a TrafficStattisticsParams under this key; its
        // serialized list is loaded into lbSelectedCounters.
        _tp = (TrafficStattisticsParams)TIAspNet.Session.Current["sessionTrafficParams"];
        lbSelectedCounters = new ListBox();
        SerialControls.ListBox_DeSerialize(lbSelectedCounters,
            _tp.lbSelectedCounters);

        // The title is split at the start of the localized Rep_FormedText: the text before it
        // fills the first caption block and the rest the second. When the text is absent, the
        // whole title goes to the second block.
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
        string strCaptionHeaderDivBeginning = "<div width='100%' class='gridCaption'><table><tr><td>";
        string strCaptionHeaderDivEnding = "</td></tr></table></div>";


        GridView1.Caption = strCaptionHeaderDivBeginning
            + "<div class='gridCaptionFirstPart'>"
            + strFirstPart
            + "</div></td><td style='padding-top:2px;'><div class='gridCaptionSecondPart'>"
            + strSecondPart
            + "</div>" + strCaptionHeaderDivEnding;


    }//Page_Load

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] strHeaderArr = { Resources.tiportal.Form_AccountTitle,
                                      Resources.tiportal.Rep_RxTitle,
                                      Resources.tiportal.Rep_TxTitle,
                                      Resources.tiportal.Rep_CacheReadTitle,
                                      "SMTP " + Resources.tiportal.Rep_RxTitle,
                                      "SMTP " + Resources.tiportal.Rep_TxTitle,
                                      Resources.tiportal.UserDefault_PriceTimeTab3,
                                      Resources.tiportal.Rep_TrafCost,
                                      Resources.tiportal.Rep_TimeCost};

            TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
            return;
        }


        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string _GUID = (string)DataBinder.Eval(e.Row.DataItem, "GUID");
            string _Currency = null;

            ListItem li = lbSelectedCounters.Items.FindByValue(_GUID);
            bool NaNCell = false;

            double tmpValue;
            bool needCurrency = true;
            // Cells from 1 onward are parsed in order, and the loop stops at the first non-numeric
            // cell, leaving it and later cells as bound. Cells 1 to 5 are divided by 1048576, so
            // 5242880 shows as 5.00; later cells only get two decimals. NaNCell ends true only
            // when every cell parsed.
            for (int i = 1; i < e.Row.Cells.Count; i++)
            {
                NaNCell = double.TryParse(e.Row.Cells[i].Text, out tmpValue);
                if (NaNCell == false)
                {
                    break;
                }
                if (i < 6)
                {
                    tmpValue /= (1024f * 1024f);
                }

                e.Row.Cells[i].Text = tmpValue.ToString("f2");
            }

            // The row counter's TypeList: type 1 or any type above 2 makes the row bold.
            string strTypeList = li.Attributes["TypeList"];

            int tl = int.Parse(strTypeList);
            if (tl == 1 || tl > 2)
            {
                e.Row.Font.Bold = true;
            }

            // Type 0 takes the currency from its own tariff, and only when all cells are numeric.
            // Types 1 and 3 to 6 gather member items and need one shared currency.
            if (tl == 0 && NaNCell != false)
            {
                _Currency = ClientUI.GetTariffAttr(_GUID, new string[] { "Currency" })[0];
            }
            else if (tl == 1 || (tl >= 3 && tl <= 6))
            {
                if (NaNCell == true)
                {
                    ListItemCollection li_g = null;
                    string _Currency_g = null;
                    string _Currency_g2 = null;

                    string guid = _GUID;

                    // For types other than 6, members come from GroupUI.GetUserList. Two specific
                    // GUIDs query it with an empty id, and one other GUID instead takes every
                    // selected counter of type 0.
                    if (tl != 6)
                    {

                        if (_GUID == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}"
                            || _GUID == "{04148472-37F5-4B8C-AE21-DC56C255D862}")
                        {
                            guid = "";
                        }

                        if (_GUID == "{CE0486A1-B216-4773-BA98-AC9CD3C31091}")
                        {
                            li_g = new ListItemCollection();
                            foreach (ListItem tmpli in lbSelectedCounters.Items)
                            {
                                if (tmpli.Attributes["TypeList"] == "0")
                                {
                                    li_g.Add(tmpli);
                                }
                            }
                        }
                        else
                        {
                            li_g = GroupUI.GetUserList(guid);
                        }
                    }
                    else
                    {
                        // Type 6 gathers the members of every selected type-1 counter, passing
                        // each member list through CopyItemsWithOutAll before adding it.
                        ListItemCollection lil = new ListItemCollection();
                        ListItemCollection lil_g = null;
                        li_g = new ListItemCollection();
                        foreach (ListItem tmpli in lbSelectedCounters.Items)
                        {
                            if (tmpli.Attributes["TypeList"] == "1")
                            {
                                lil.Add(tmpli);
                            }
                        }
                        foreach (ListItem tmpli in lil)
                        {
                            lil_g = CommonUtil.CopyItemsWithOutAll(lil_g, GroupUI.GetUserList(tmpli.Value));
                            foreach (ListItem tmpli2 in lil_g)
                            {
                                li_g.Add(tmpli2);
                            }
                        }
                    }

                    // Currencies of the gathered members are compared in order, and the first
                    // mismatch clears needCurrency. For example, with currencies A, A, B the loop
                    // stops at the third member and no currency is shown. With no members,
                    // _Currency stays null.
                    ListItemCollection li_g_unique = CommonUtil.CopyItemsWithOutAll(null, li_g);
                    for (int i = 0; i < li_g_unique.Count; i++)
                    {
                        _Currency_g = ClientUI.GetTariffAttr(
                            li_g_unique[i].Value, new string[] { "Currency" })[0];

                        if (i > 0 && _Currency_g != _Currency_g2)
                        {
                            needCurrency = false;
                            break;
                        }
                        _Currency_g2 = _Currency_g;
                    }
                    if (needCurrency)
                        _Currency = _Currency_g;
                }
            }

            // An all-numeric row with a known single currency gets it appended to both cost cells
            // and returns.
            if (NaNCell == true)
            {
                if (needCurrency && _Currency != null)
                {
                    e.Row.Cells[7].Text += " " + _Currency;
                    e.Row.Cells[8].Text += " " + _Currency;
                    return;
                }
            }
            // All-numeric rows that reach this point have no single currency, so both cost cells
            // are emptied; rows that stopped on a non-numeric cell keep their text.
            if (NaNCell == true)
            {
                e.Row.Cells[8].Text = e.Row.Cells[7].Text = null;
            }
        }//DataRow
    }//GridView1_RowDataBound

}//Print_AdminTrafficPrint

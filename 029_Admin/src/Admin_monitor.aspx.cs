/*
 * Drives a client-monitoring page: the first GET builds the parameter panel, and later requests
 * bind a GridView through an ObjectDataSource whose Data object is handed the user, group and
 * visible-column controls. Users split the column headers between two list boxes; the Apply
 * callback saves that layout as an XML string in session and in a cookie, and each full request
 * rebuilds both lists from the session copy. Page_Load runs Mon_Init first and stops if it finds
 * no groups, then emits a startup script that can poll through a timer callback. GetClientName
 * reads the checked grid row's name into strSelName before any handler runs, and gv_DataBound
 * re-checks that row after every rebind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using TrafInsp;
using TIPortal;
using TIMonitor;

public partial class Admin_monitor : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    #region  Свойства полей класса
    /// <summary>
    /// Obtained once per request, when the page object is constructed.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Both the empty stub in Mon_Init and the full script in Page_Load are registered under this
    /// key, so a response defines BeginPageLoad only once.
    /// </summary>
    private string strBegfName = "BeginPageLoad";
    /// <summary>
    /// Set by RaiseCallbackEvent and read by GetCallbackResult, which ASP.NET calls in that order
    /// during the same callback request.
    /// </summary>
    private string _eventArgument;
    /// <summary>
    /// Filled only by GetClientName and read by SetSelCheckBox and the client action handlers; it
    /// is null until GetClientName finds grid rows in the current request.
    /// </summary>
    private string strSelName;
    #endregion

    #region Session function
    public void WriteSessionXmlString(string strXml)
    {
        // Mon_Init also writes this key directly when it copies the cookie value on first load.
        Session["MonParam"] = strXml;
    }
    public string GetSessionXmlString()
    {
        string strXml = null;
        // Gives null when the key was never set, and FillListBoxes treats null as "keep current
        // items".
        strXml = (string)Session["MonParam"];
        return strXml;
    }
    #endregion

    #region Cookie function
    public void WriteCookieXmlString(string strXml)
    {
        // The cookie holds one subkey, "Param", and lives for one year from the current time.
        HttpCookie cookie = new HttpCookie("Mon");
        cookie.Expires = DateTime.Now.AddYears(1);
        // URL-encoding escapes characters such as '=', '&' and ';' in the XML so they don't break
        // the cookie's subkey format; GetCookieXmlString decodes it again.
        strXml = HttpUtility.UrlEncode(strXml);
        cookie["Param"] = strXml;
        Response.Cookies.Add(cookie);
    }

    public string GetCookieXmlString()
    {
        string strXml = null;
        HttpCookie cookie = Request.Cookies["Mon"];
        // With no "Mon" cookie the result stays null, so the defaults from FillLBDefault remain in
        // the lists.
        if (cookie != null)
        {
            strXml = cookie["Param"];
            strXml = HttpUtility.UrlDecode(strXml);
        }
        return strXml;
    }
    #endregion

    /// <summary>
    /// Expects lb elements under lbs: the first fills lbExistColumns and the second fills
    /// lbVisibleColumns. Each child node of an lb carries text and value attributes, and the lb's
    /// own selected attribute gives the index to select.
    /// </summary>
    public void FillListBoxes(string strXml)
    {
        if (strXml != null)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch any external resource that the XML refers
            // to.
            doc.XmlResolver = null;
            ListBox[] arLb = new ListBox[] { lbExistColumns, lbVisibleColumns };
            doc.LoadXml(strXml);
            XmlNodeList xmlLbList = doc.SelectNodes("//lbs/lb");
            for (int j = 0; j < xmlLbList.Count; j++)
            {
                XmlNodeList xmlItemList = xmlLbList[j].ChildNodes;
                // Clearing first means the restored items replace the lists rather than adding to
                // them.
                arLb[j].Items.Clear();
                for (int i = 0; i < xmlItemList.Count; i++)
                {
                    ListItem item = new ListItem();
                    item.Text = xmlItemList[i].Attributes["text"].Value;
                    item.Value = xmlItemList[i].Attributes["value"].Value;
                    arLb[j].Items.Add(item);
                }
                XmlNode node = xmlLbList[j];
                // A stored index of -1 leaves nothing selected; Mon_Init then resets non-empty
                // lists to index 0.
                arLb[j].SelectedIndex = int.Parse(node.Attributes["selected"].Value);
            }
        }
    }

    /// <summary>
    /// The timer script passes arg = null, which reaches the server as the string "null". Those
    /// markers, and "undefined", are not persisted, so a timer tick never overwrites the saved
    /// layout. Any other argument is the layout XML sent by Apply.
    /// </summary>
    public void RaiseCallbackEvent(string eventArgument)
    {
        _eventArgument = eventArgument;
        if ((eventArgument != "null") && (eventArgument != "undefined"))
        {
            WriteSessionXmlString(eventArgument);
            WriteCookieXmlString(eventArgument);
        }
        return;
    }

    public string GetCallbackResult()
    {
        // Only a timer tick ("null") gets fresh data, built from the current group, user and
        // visible columns. The Apply callback gets null back.
        if (_eventArgument == "null")
        {
            TIMonitor.Data repData = new Data();
            repData.SetDDL(ddlUser, ddlUserGroup, lbVisibleColumns);
            return repData.GetXml(true);
        }
        return null;
    }

    /// <summary>
    /// Takes the full header list and moves six columns into lbExistColumns, leaving the rest in
    /// lbVisibleColumns. It needs at least 24 header items.
    /// </summary>
    public void FillLBDefault()
    {
        ListItemCollection itemCol1 = new ListItemCollection();
        ListItemCollection itemCol2 = new ListItemCollection();
        TIMonitor.ColumnsList.GetHeader(itemCol2);
        ListItem[] arItem = new ListItem[itemCol2.Count];
        itemCol2.CopyTo(arItem, 0);
        itemCol1.AddRange(arItem);
        lbExistColumns.Items.Clear();
        // The hidden defaults are the header items at original positions 4, 5, 6, 20, 21 and 23.
        lbExistColumns.Items.Add(itemCol1[4]);
        lbExistColumns.Items.Add(itemCol1[5]);
        lbExistColumns.Items.Add(itemCol1[6]);
        lbExistColumns.Items.Add(itemCol1[20]);
        lbExistColumns.Items.Add(itemCol1[21]);
        lbExistColumns.Items.Add(itemCol1[23]);
        // Removing by index shifts later items. Three RemoveAt(4) calls drop originals 4, 5 and 6,
        // which puts original 20 at 17. Two RemoveAt(17) calls then drop originals 20 and 21,
        // which puts original 23 at 23-5=18.
        itemCol1.RemoveAt(4);
        itemCol1.RemoveAt(4);
        itemCol1.RemoveAt(4);
        itemCol1.RemoveAt(17);
        itemCol1.RemoveAt(17);
        itemCol1.RemoveAt(18);
        lbExistColumns.SelectedIndex = 0;
        lbVisibleColumns.Items.Clear();
        // Binding builds fresh ListItems in lbVisibleColumns from each remaining item's Value and
        // Text.
        lbVisibleColumns.DataSource = itemCol1;
        lbVisibleColumns.DataValueField = "Value";
        lbVisibleColumns.DataTextField = "Text";
        lbVisibleColumns.DataBind();
        lbVisibleColumns.SelectedIndex = 0;
        return;
    }


    #region *** Mon_Init ***
    /// <summary>
    /// Returns false only when no user groups exist; Page_Load then stops. Non-admins get a no-info
    /// message, but initialization still continues.
    /// </summary>
    private bool Mon_Init()
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminMonitor);
        if (!TI.IsAdmin()) PageUI.PutNoInfo(lblNoInfo);

        // Runs only on the first GET; on later requests the controls keep their items and
        // selection through view state.
        if (!IsPostBack && !IsCallback)
        {
            //инициализация панели параметров
            lblParam.Text = Resources.tiportal.Form_ParamTitle;

            Tabs.Tabs[0].HeaderText = Resources.tiportal.Form_ViewText;
            Tabs.Tabs[1].HeaderText = Resources.tiportal.Form_SettingsText;
            lblExistColumns.Text = Resources.tiportal.AdminMonitor_ExistColumnsText + ":";
            lblVisibleColumns.Text = Resources.tiportal.AdminMonitor_VisibleColumnsText + ":";
            btnDef.Text = Resources.tiportal.Admin_TarifDef;
            FillLBDefault();
            btnUp.Text = Resources.tiportal.Form_UpText;
            btnDown.Text = Resources.tiportal.Form_DownText;
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            lblUserTitle.Text = Resources.tiportal.Rep_ClientText + ":";
            GroupUI.FillGroupList(ddlUserGroup);
            if (ddlUserGroup.Items.Count == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);
                pnlParamHeader.Visible = false;
                pnlParam.Visible = false;
                tblTBar.Visible = false;
                // Because no full script will be registered, an empty BeginPageLoad is defined
                // under the same key, so references to it still find a function.
                Page.ClientScript.RegisterStartupScript(this.GetType(), strBegfName, "function BeginPageLoad(){}", true);
                return false;
            }
            // The user list starts with the users of the first group.
            GroupUI.FillUserList(ddlUser, ddlUserGroup.Items[0].Value);
            btnApply.Text = Resources.tiportal.Rep_SaveText;
            btnRefresh.ToolTip = Resources.tiportal.Form_btnRefreshText;

            lblAutoUpdate.Text = Resources.tiportal.Rep_AutoUpdateText + ":";
            // Values are milliseconds, because Page_Load passes the selected value straight to
            // setInterval; for example "30 sec" stores 30000. The value 0 means no polling.
            ddlAutoUpdate.Items.Add(new ListItem(Resources.tiportal.Form_NoText, "0"));
            ddlAutoUpdate.Items.Add(new ListItem((5).ToString() + " " + Resources.tiportal.Rep_SekText, "5000"));
            ddlAutoUpdate.Items.Add(new ListItem((10).ToString() + " " + Resources.tiportal.Rep_SekText, "10000"));
            ddlAutoUpdate.Items.Add(new ListItem((30).ToString() + " " + Resources.tiportal.Rep_SekText, "30000"));
            ddlAutoUpdate.Items.Add(new ListItem((1).ToString() + " " + Resources.tiportal.Rep_MinText, "60000"));
            ddlAutoUpdate.Items.Add(new ListItem((5).ToString() + " " + Resources.tiportal.Rep_MinText, "300000"));
            ddlAutoUpdate.SelectedIndex = 0;

            lblTableHeight.Text = Resources.tiportal.Form_TableHeightText + ":";
            // Values are pixels; 0 means no limit, which Page_Load turns into 100%.
            ddlTableHeight.Items.Add(new ListItem(Resources.tiportal.Form_NoLimitText, "0"));
            ddlTableHeight.Items.Add(new ListItem("100", "100"));
            ddlTableHeight.Items.Add(new ListItem("200", "200"));
            ddlTableHeight.Items.Add(new ListItem("300", "300"));
            ddlTableHeight.Items.Add(new ListItem("400", "400"));
            ddlTableHeight.Items.Add(new ListItem("500", "500"));
            ddlTableHeight.Items.Add(new ListItem("600", "600"));
            ddlTableHeight.SelectedIndex = 0;
            lblTableWidth.Text = Resources.tiportal.Form_TableWidthText + ":";
            ddlTableWidth.Items.Add(new ListItem(Resources.tiportal.Form_NoLimitText, "0"));
            ddlTableWidth.Items.Add(new ListItem("300", "300"));
            ddlTableWidth.Items.Add(new ListItem("600", "600"));
            ddlTableWidth.Items.Add(new ListItem("800", "800"));
            ddlTableWidth.Items.Add(new ListItem("1000", "1000"));
            ddlTableWidth.Items.Add(new ListItem("1200", "1200"));
            ddlTableWidth.Items.Add(new ListItem("1400", "1400"));
            ddlTableWidth.SelectedIndex = 0;
            // The "show table on open" flag comes from a separate "Mon1" cookie and stays
            // unchecked when that cookie is absent.
            string cookieCbTblShow = TiUtil.GetCookieXmlString("Mon1", "cbTblShow");
            if (cookieCbTblShow != null)
            {
                cbTblShow.Checked = bool.Parse(cookieCbTblShow);
            }
            lblTblShow.Text = Resources.tiportal.Form_TblShowOnOpen + ":";
            btnSendMsg.ToolTip = Resources.tiportal.MasterMenu_AdminSendMsg;
            btnClientEdit.ToolTip = Resources.tiportal.Rep_ClientEditText;
            btnClientStop.ToolTip = Resources.tiportal.Rep_StopWorkText;
            btnClientAddCash.ToolTip = Resources.tiportal.MasterMenu_AdminAddCash;
            btnClientPause.ToolTip = Resources.tiportal.Rep_BillStateInfo1;
            btnClientStart.ToolTip = Resources.tiportal.Rep_AllowWorkText;

            string strXml = GetCookieXmlString();
            // The cookie layout is copied into session because Page_Load restores the lists from
            // session on every full request; a missing cookie stores null.
            Session["MonParam"] = strXml;
            FillListBoxes(strXml);
            // Makes sure a non-empty list has a selection after restoring, even if the saved index
            // was -1 or nothing was restored.
            if ((lbExistColumns.Items.Count > 0) && (lbExistColumns.SelectedIndex == -1))
                lbExistColumns.SelectedIndex = 0;
            if ((lbVisibleColumns.Items.Count > 0) && (lbVisibleColumns.SelectedIndex == -1))
                lbVisibleColumns.SelectedIndex = 0;
        }
        return true;
    }
    #endregion

    #region  *** PERFORMANCE ***
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Mon_Init()) return;
        // An empty grid turns auto-update off, so no polling timer is set up when there is nothing
        // to refresh.
        if (gv.Rows.Count == 0) ddlAutoUpdate.SelectedIndex = 0;

        if (!IsCallback)
        {
            Type csType = this.GetType();
            ClientScriptManager cs = this.Page.ClientScript;

            // регистрируем стартовый сценарий : первоначальную инициализацию
            int UpdateInterval = int.Parse(ddlAutoUpdate.SelectedValue);
            // The onload script caches client elements in globals used by the client callback
            // code. It disables Apply unless hfClickDefBtn holds "true", which btnDef_Click sets,
            // and then resets the field. So Apply is enabled once after defaults are loaded.
            string scriptBegf = "\nwindow.onload=BeginPageLoad;\n" +
            "function BeginPageLoad()\n" +
            "{\n" +
            "	xmlLib = new SoftXMLLib();\n" +
            "	gv = document.getElementById('" + gv.ClientID + "');\n" +
            "	lb1 = document.getElementById('" + lbExistColumns.ClientID + "');\n" +
            "	lb2 = document.getElementById('" + lbVisibleColumns.ClientID + "');\n" +
            "	btnApply = document.getElementById('" + btnApply.ClientID + "');\n" +
            "	hfDefBtn = document.getElementById('" + hfClickDefBtn.ClientID + "');\n" +
            "	if(hfDefBtn.value == \"false\")\n" +
            "		btnApply.disabled = true;\n" +
            "	else\n" +
            "		hfDefBtn.value = \"false\";";
            // Index 0 is "no auto-update". Otherwise the timer issues a callback with a null
            // argument every UpdateInterval ms, for example every 60000 ms for "1 min".
            if (ddlAutoUpdate.SelectedIndex != 0)
            {
                scriptBegf += "\n	iIntervalId = window.setInterval(\"" +
                  cs.GetCallbackEventReference(this, "arg = null", "ClientCallBack", null) +
                  string.Format("\", {0});", UpdateInterval);
            }
            scriptBegf += "\n	OnWinMasterLoad();\n" +
            "}\n";
            cs.RegisterStartupScript(csType, strBegfName, scriptBegf, true);

            // обработка клика кнопки Применить
            btnApply.Attributes["OnClick"] = cs.GetCallbackEventReference(this, "arg", "ClientCallBack", null) + "; return false;";

            // Index 0 ("no limit") stretches the panel to 100%; any other choice is used as a
            // pixel size.
            if (ddlTableWidth.SelectedIndex == 0)
                pnlGv.Width = new Unit("100%");
            else
                pnlGv.Width = new Unit(ddlTableWidth.SelectedValue);
            if (ddlTableHeight.SelectedIndex == 0)
                pnlGv.Height = new Unit("100%");
            else
                pnlGv.Height = new Unit(ddlTableHeight.SelectedValue);

            // The layout saved by Apply exists only in session and cookie, not in view state, so
            // it is reapplied on each full request. A null session value leaves the lists
            // unchanged.
            FillListBoxes(GetSessionXmlString());
            // This must run before the event handlers, which execute after Page_Load. It captures
            // the row checked in the posted grid into strSelName before any rebind replaces the
            // rows.
            GetClientName();
            if (cbTblShow.Checked)
            {
                ShowRep();
            }
        }
        CommonUtil.GZipEncodePage();
    }
    #endregion

    #region  *** ОБРАБОТКА HTML СТРАНИЦЫ ***
    /// <summary>
    /// Обработка страницы (Render): отмена проверки событий ListBox-а false
    /// </summary>
    /// <param name="writer">внутренний объект HtmlTextWriter</param>
    protected override void Render(HtmlTextWriter writer)
    {
        // Client script can move any header item into either list box. Registering every header
        // value for both boxes lets a postback carry items those boxes did not originally render
        // without failing event validation.
        ListItemCollection itemCol2 = new ListItemCollection();
        TIMonitor.ColumnsList.GetHeader(itemCol2);
        for (int i = 0; i < (itemCol2.Count); i++)
        {
            ClientScript.RegisterForEventValidation(lbExistColumns.UniqueID, itemCol2[i].Value);
            ClientScript.RegisterForEventValidation(lbVisibleColumns.UniqueID, itemCol2[i].Value);
        }
        base.Render(writer);
    }
    #endregion

    #region  *** ОБРАБОТЧИКИ СОБЫТИЙ ***
    protected void Tabs_ActiveTabChanged(object sender, EventArgs e)
    {
        string strTabId = Tabs.ActiveTab.ID;
        switch (strTabId)
        {
            case "Panel1":
                break;
            case "Panel2":
                break;
        }
    }

    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        GroupUI.FillUserList(ddlUser, ddlUserGroup.SelectedValue);
        ShowRep();
    }
    protected void ddlUser_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowRep();
    }
    protected void ddlAutoUpdate_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Keeps the settings tab (index 1) active after the postback.
        Tabs.ActiveTabIndex = 1;
        ShowRep();
    }
    protected void ddlTableWidth_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowRep();
    }
    protected void ddlTableHeight_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowRep();
    }
    protected void btnDef_Click(object sender, EventArgs e)
    {
        FillLBDefault();
        // Makes the startup script leave Apply enabled once, so the default layout can be saved.
        hfClickDefBtn.Value = "true";
        ShowRep();
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        ShowRep();
    }

    private string GetClientName()
    {
        if ((gv != null) && (gv.Rows.Count > 0))
        {
            bool bChecked = false;
            int iSelIndex = 0;
            // If several rows are checked, the last one wins. If none is checked, iSelIndex stays
            // 0 and the first row is used.
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                CheckBox chkbox = (CheckBox)gv.Rows[i].Cells[0].FindControl("cbSelRow");
                if (chkbox.Checked)
                {
                    bChecked = true;
                    iSelIndex = i;
                }
            }
            if ((!bChecked) && (iSelIndex > (gv.Rows.Count - 1))) iSelIndex = 0;
            ListItem itemSel = lbVisibleColumns.Items.FindByValue("Name");
            // The grid's cell 0 holds the selection checkbox, so the data column sits one past the
            // "Name" item's list position. If "Name" is not visible, IndexOf gives -1 and cell 0
            // is read.
            int iColIndex = lbVisibleColumns.Items.IndexOf(itemSel);
            return strSelName = gv.Rows[iSelIndex].Cells[iColIndex + 1].Text;
        }
        return null;
    }

    private void SetSelCheckBox()
    {
        if ((gv != null) && (gv.Rows.Count > 0))
        {
            ListItem itemSel = lbVisibleColumns.Items.FindByValue("Name");
            int iColIndex = lbVisibleColumns.Items.IndexOf(itemSel);
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                // Selects the first row whose name cell matches the name captured before the
                // rebind.
                if (strSelName == gv.Rows[i].Cells[iColIndex + 1].Text)
                {
                    CheckBox chkbox = (CheckBox)gv.Rows[i].Cells[0].FindControl("cbSelRow");
                    chkbox.Checked = true;
                    return;
                }
            }
            {
                // Reached only when no row matches, for example when the captured name is null;
                // the first row is checked instead.
                CheckBox chkbox = (CheckBox)gv.Rows[0].Cells[0].FindControl("cbSelRow");
                chkbox.Checked = true;
            }
        }
    }
    /// <summary>
    /// The client action buttons are usable only while the grid panel is shown.
    /// </summary>
    private void ShowGv(bool bShow)
    {
        pnlGv.Visible = bShow;
        btnSendMsg.Enabled = bShow;
        btnClientEdit.Enabled = bShow;
        btnClientAddCash.Enabled = bShow;
        btnClientStop.Enabled = bShow;
        btnClientPause.Enabled = bShow;
        btnClientStart.Enabled = bShow;
    }
    private void ShowRep()
    {
        ShowGv(true);

        // обновляем GridView
        ods.DataBind();
        gv.DataBind();
        return;
    }
    private void SetInfo(string strInfo)
    {
        lblNoInfo.Text = strInfo;
        lblNoInfo.Visible = true;
    }
    private void SetClientState(string strName, int iState)
    {
        ShowRep();
    }
    private void SetClientFilter(string strName, int iState)
    {
        ShowRep();
    }
    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            ListItemCollection visItemCol = lbVisibleColumns.Items;
            // Starts at 1 because cell 0 is the checkbox column.
            int i = 1;      // move on columns.Cells.Count + 1
            // The caption is injected as an extra HTML row spanning every header cell.
            gv.Caption = "<tr><td colspan='" + e.Row.Cells.Count + "' " + "class='lbtitle'>" +
               Resources.tiportal.MasterMenu_AdminMonitor + "</td></tr>";
            e.Row.HorizontalAlign = HorizontalAlign.Center;
            // Headers are relabelled only when the cell count is one more than the number of
            // visible columns, that is, when each data cell lines up with a list item.
            if (e.Row.Cells.Count == (visItemCol.Count + 1))
            {
                foreach (ListItem visItem in visItemCol)
                {
                    TableCell cell = e.Row.Cells[i];
                    if (cell.Controls.Count > 0)
                    {
                        Type tp = cell.Controls[0].GetType();
                        // Sortable headers render a link button whose text must be replaced; plain
                        // headers get their text set directly.
                        if (tp.Name == "DataControlLinkButton")
                        {
                            LinkButton strHeaderLink = (LinkButton)cell.Controls[0];
                            strHeaderLink.Text = visItem.Text;
                        }
                    }
                    else
                    {
                        cell.Text = visItem.Text;
                    }
                    i++;
                }
            }
        }
    }
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        // The ObjectDataSource creates the Data instance, so it receives the current filter and
        // column controls here, before it supplies rows.
        Data repData = (Data)e.ObjectInstance;
        repData.SetDDL(ddlUser, ddlUserGroup, lbVisibleColumns);
    }
    protected void btnClientEdit_Click(object sender, EventArgs e)
    {
        // The selected client's name is handed to the target page through the "ClientName" session
        // key.
        Session["ClientName"] = GetClientName();
        Response.Redirect("addclient.aspx?action=client");
    }

    protected void btnSendMsg_Click(object sender, EventArgs e)
    {
        Session["ClientName"] = GetClientName();
        Response.Redirect("sendmsg.aspx?action=client");
    }

    protected string GetClientGuid()
    {
        // Grid cell text is HTML-encoded (for example "A &amp; B"), so it is decoded to "A & B"
        // before matching the user dropdown's display text. A missing match gives null.
        ListItem item = ddlUser.Items.FindByText(HttpUtility.HtmlDecode(GetClientName()));
        return item != null ? item.Value : null;
    }
    protected void btnClientAddCash_Click(object sender, EventArgs e)
    {
        string strGUID = GetClientGuid();
        // The redirect happens only when the selected row matches a user in the dropdown;
        // otherwise the page simply re-renders.
        if (strGUID != null)
        {
            Session["ClientGUID"] = strGUID;
            Response.Redirect("Add_cash.aspx");
        }
    }

    protected void btnClientStop_Click(object sender, EventArgs e)
    {
        // strSelName was filled by GetClientName during this request's Page_Load.
        SetClientState(strSelName, (int)ClientState.Stoped);
    }
    protected void btnClientPause_Click(object sender, EventArgs e)
    {
        SetClientState(strSelName, (int)ClientState.Paused);
    }
    protected void btnClientStart_Click(object sender, EventArgs e)
    {
        SetClientState(strSelName, (int)ClientState.Started);
    }
    protected void btnF0_Click(object sender, EventArgs e)
    {
        SetClientFilter(strSelName, (int)ClientFilterState.Present);
    }
    protected void btnF1_Click(object sender, EventArgs e)
    {
        SetClientFilter(strSelName, (int)ClientFilterState.ActiveX);
    }
    protected void btnF2_Click(object sender, EventArgs e)
    {
        SetClientFilter(strSelName, (int)ClientFilterState.Novell);
    }
    protected void btnF3_Click(object sender, EventArgs e)
    {
        SetClientFilter(strSelName, (int)ClientFilterState.Domain);
    }
    protected void btnF4_Click(object sender, EventArgs e)
    {
        SetClientFilter(strSelName, (int)ClientFilterState.Ip);
    }

    protected void gv_DataBound(object sender, EventArgs e)
    {
        // Runs after every bind, so each refresh or filter change re-checks the previously
        // selected client's row, or the first row.
        SetSelCheckBox();
    }
    #endregion
}

/*
 * Builds an admin traffic report for the selected clients, groups and counters, shown as a grid, a
 * horizontal bar histogram or a pie chart. The three result tabs choose the view, and the hidden
 * field gsView records it. OnLoad hands the form controls to the base class. A tab change or the
 * start button sets gsView and calls ShowRep. In table mode ShowRep only data-binds: the
 * ObjectDataSource handler supplies a fresh TrafData and gv_RowDataBound formats each row. In
 * chart modes ShowRep loads the rows into dtData and stores paging, unit, factor and scale in
 * fields, which the ZedGraph render callback OnRenderGisto reads later in the same request;
 * without that step dtData stays null and the chart only shows the empty-data title.
 */
using System;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using Resources;
using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.UI.Controls;
using TIDataObjects;
using TIPortal;
using SerializableControls;

using ZedGraph;
using ZedGraph.Web;

using TrafInsp;

public class Admin_traff : TrafUI, IRequiresSessionState
{
    /// <summary>
    /// Sort clause built by ShowRep from the checked data-type boxes and passed to GetData; ShowRep
    /// appends to it rather than assigning it.
    /// </summary>
    string strSort = "";
    /// <summary>
    /// These three values are stored both in gsView and as the ddlTypeRep item values, so the two
    /// can be compared directly.
    /// </summary>
    const string svTable = "svTable";
    const string svGisto = "svGisto";
    const string svCircle = "svCircle";
    /// <summary>
    /// Nine grid headers, given to the grid header row and to the reporting control. Their order
    /// must match the grid columns, because gv_RowDataBound puts the currency into cells 7 and 8,
    /// the two cost headers.
    /// </summary>
    string[] strHeaderArr = { Resources.tiportal.Form_AccountTitle, Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle, Resources.tiportal.Rep_CacheReadTitle, "SMTP " + Resources.tiportal.Rep_RxTitle, "SMTP " + Resources.tiportal.Rep_TxTitle, Resources.tiportal.UserDefault_PriceTimeTab3, Resources.tiportal.Rep_TrafCost, Resources.tiportal.Rep_TimeCost };
    /// <summary>
    /// Set to true only by a table build in ShowRep, then copied into the data object's _IsBaseSort
    /// by SetParameters.
    /// </summary>
    bool IsBaseSort = false;
    /// <summary>
    /// Caption suffix for chart views: empty, or the extended-base text when the data comes from an
    /// ExtendLogger database. It stays null until GetDBType runs with a data object.
    /// </summary>
    string strDBType = null;
    /// <summary>
    /// First table returned for a chart view. OnRenderGisto and both GetMaxColumn overrides read
    /// it, and it stays null in table mode or after a failed query.
    /// </summary>
    DataTable dtData = null;

    protected Label lblNoInfo;
    protected HiddenField hfLsts;
    protected ToolkitScriptManager ScriptManager1;
    protected ImageButton imgParam;
    protected Label lblParam;
    protected Panel pnlParamHeader;
    protected DateTimePeriod Period;
    protected Label lblTypeRep;
    protected DropDownList ddlTypeRep;
    protected CheckBox cbSort;
    protected CheckBox cbScale;
    protected Panel pnlCTr1;
    protected DropDownList ddlTariff;
    protected Panel Panel4;
    protected CheckBox cbRx;
    protected CheckBox cbTx;
    protected CheckBox cbCache;
    protected CheckBox cbRxMail;
    protected CheckBox cbAccrued;
    protected Panel pnlCTr;
    protected DropDownList ddlUserGroup;
    protected ListBox lbExistClients;
    protected Button btnRightCl;
    protected Button btnLeftCl;
    protected Button btnAllCl;
    protected Button btnFillCl;
    protected TabPanel Panel1;
    protected ListBox lbExistGroups;
    protected Button btnRightGr;
    protected Button btnLeftGr;
    protected Button btnAllGr;
    protected Button btnFillGr;
    protected TabPanel Panel2;
    protected DropDownList ddlExtGroup;
    protected ListBox lbExistCounters;
    protected Button btnRightCnt;
    protected Button btnLeftCnt;
    protected Button btnAllCnt;
    protected Button btnFillCnt;
    protected TabPanel Panel3;
    protected TabContainer Tabs;
    protected Label lblSelectedCounters;
    protected ListBox lbSelectedCounters;
    protected Button btnDef;
    protected Button btBuildReport;
    protected Button btnClear;
    protected Button btnUp;
    protected Button btnDown;
    protected Panel pnlParam;
    protected CollapsiblePanelExtender cpePanel;
    protected Panel pnlErrorArea;
    protected HiddenField gsView;
    protected HiddenField hfCurrPage;
    protected HiddenField hfPages;
    protected HiddenField hfBaseSort;
    protected ObjectDataSource ods;
    protected ReportingControl2 ReportingControl1;
    protected GridView gv;
    protected TabPanel TabPanel1;
    protected ZedGraphWeb ccCSG;
    protected Button btnStartG;
    protected Button btnPrevG;
    protected Label lblCap1G;
    protected DropDownList ddlCurrPageG;
    protected Label lblCap2G;
    protected Button btnNextG;
    protected Button btnEndG;
    protected HtmlGenericControl divNavBarG;
    protected TabPanel TabPanel2;
    protected ZedGraphWeb ccCSD;
    protected TabPanel TabPanel3;
    protected TabContainer Tabs1;
    protected Label lblTest;
    protected HtmlGenericControl divData;
    protected HtmlGenericControl divCntx;

    /// <summary>
    /// Both chart controls share one render handler, which picks histogram or pie drawing from
    /// gsView, not from the control passed in.
    /// </summary>
    private void InitializeComponent()
    {
        this.ccCSG.RenderGraph += this.OnRenderGisto;
        this.ccCSD.RenderGraph += this.OnRenderGisto;

    }

    protected override void OnInit(EventArgs e)
    {
        // Event subscriptions don't survive a postback, so the render handlers are attached again
        // on every request, before base initialization.
        InitializeComponent();
        base.OnInit(e);
    }

    protected override void OnLoad(EventArgs e)
    {
        WebControl[] arrCtrls = 
                    { 
                        ddlUserGroup, 
                        ddlExtGroup, 
                        btBuildReport,
                        btnStartG,
                        btnPrevG,
                        btnNextG,
                        btnEndG
                    };
        // Runs on every request, for admins and others alike, and passes the period bounds as
        // strings along with all selection and output controls.
        base.InitControls(Resources.tiportal.Form_TraffClient, lblNoInfo,
                    Tabs, ddlUserGroup, ddlExtGroup, ddlTariff, null,
                    Period.Start.ToString(),
                    Period.End.ToString(),
                    hfLsts, cbRx, cbTx, cbCache, cbRxMail, cbAccrued,
                    lbSelectedCounters, lbExistClients, lbExistGroups, lbExistCounters,
                    divCntx, divData, arrCtrls, gv);
        // Only for admins is the chart navigation bar bound, the tab scripts attached and
        // FillElements called; other users get only the base setup.
        if (TIPortal.TI.IsAdmin())
        {
            // The same client function runs when any of the three result tabs is clicked.
            string script = "function(){ SetLsts(); }";

            nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G,
                    btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);
            Tabs1.Tabs[0].OnClientClick = script;
            Tabs1.Tabs[1].OnClientClick = script;
            Tabs1.Tabs[2].OnClientClick = script;
            // Labels and the three view items are added only on the first load, so a postback
            // doesn't add the items a second time.
            if (!IsPostBack)
            {
                lblTypeRep.Text = Resources.tiportal.Form_ModeRepText + ":";
                ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnTableText, svTable));
                ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnGistoText, svGisto));
                ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnCircleText, svCircle));
                ddlTypeRep.SelectedIndex = 0;
                cbScale.Text = " " + Resources.tiportal.Rep_ScaleText;
                cbSort.Text = " " + Resources.tiportal.Form_SortDesc;

                btnDef.Text = Resources.tiportal.Rep_ResetText;

                // Tab order 0, 1, 2 is table, histogram, pie. The same indices are used by
                // ActiveTabIndex in btnStart_Click and by SelectedIndex in Tabs1_ActiveTabChanged.
                Tabs1.Tabs[0].HeaderText = Resources.tiportal.Form_btnTableText;
                Tabs1.Tabs[1].HeaderText = Resources.tiportal.Form_btnGistoText;
                Tabs1.Tabs[2].HeaderText = Resources.tiportal.Form_btnCircleText;

            }
            // Called on every admin request, postbacks included.
            FillElements(0);
        }
        base.OnLoad(e);
    }

    /// <summary>
    /// Adds the view type, the scale option and the sort option to the settings the base class
    /// keeps in the profile.
    /// </summary>
    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();


        ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
        ProfileComponent(cbScale, cbScale.Checked);
        ProfileComponent(cbSort, cbSort.Checked);
    }

    private void GetDBType()
    {
        if (dataObject != null)
        {
            // strDBType becomes ", " plus the extended-base text when dbType is ExtendLogger,
            // otherwise an empty string. The cast assumes dataObject is a TrafData.
            strDBType = (((dataObject as TrafData).dbType == APIDBType.ExtendLogger) ? (", " + Resources.tiportal.Rep_ExtBaseText) : "");
        }
    }

    /// <summary>
    /// Validates the page and the selection, then either starts a grid bind or prepares chart data
    /// and scale for the later render.
    /// </summary>
    protected override void ShowRep()
    {
        Page.Validate();
        if (Page.IsValid)
        {
            // With no counters selected, an error is reported and the data area stays in its
            // current state.
            if (lbSelectedCounters.Items.Count == 0)
            {
                output.Error(Resources.tiportal.Form_SelectCounters);
                return;
            }
            divData.Visible = true;

            // Table mode fetches nothing here. IsBaseSort is set before DataBind so that
            // SetParameters, called from ods_ObjectCreated, copies it into the data object.
            // hfBaseSort is set to "1" after DataBind, because the header row binding during
            // DataBind resets it to "0".
            if (gsView.Value == svTable)
            {
                IsBaseSort = true;
                gv.PageIndex = 0;
                SaveProfile();
                DataBind();
                GetDBType();
                ReportingControl1.GridCaption.Text = SetCaption();
                hfBaseSort.Value = "1";
                return;
            }


            // Checkbox index i must match columnNames[i], columnLabels[i] and dataColors[i] in the
            // base class; index 3 is the mail column and index 4 the accrued column.
            CheckBox[] arrCB = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            int iCountCB = 0;
            for (int i = 0; i < arrCB.Length; i++)
            {
                if (arrCB[i].Checked)
                {
                    // The pie always sorts descending on its single column; the histogram sorts
                    // only when cbSort is checked. For example, a histogram with Rx and Cache
                    // checked and sort on gives columnNames[0] + " DESC, " + columnNames[2] + "
                    // DESC".
                    if ((gsView.Value == svCircle) || cbSort.Checked)
                    {
                        if (iCountCB > 0)
                            strSort += ", ";

                        strSort += columnNames[i] + " DESC";
                    }

                    iCountCB++;
                }
            }

            // At least one data type must be checked for any chart.
            if (iCountCB == 0)
            {
                output.Error(Resources.tiportal.Form_SelectTypeData);
                divData.Visible = false;
                return;
            }

            // A pie shows one measure, so more than one checked type is rejected.
            if ((gsView.Value == svCircle) && (iCountCB > 1))
            {
                output.Error(Resources.tiportal.Form_SelectTypeData1);
                divData.Visible = false;
                return;
            }

            // A fresh TrafData is used. SetParameters sets IsTableMode to false on it, because
            // gsView is not the table value here.
            dataObject = new TIDataObjects.TrafData();
            SaveProfile();
            SetParameters(dataObject as TrafData);

            DataSet dsColor = dataObject.GetData(strSort);
            // On any result other than OK or OK_NoData the method returns, leaving dtData null, so
            // the render shows the empty-data title.
            if ((dataObject.queryResult != TIDataObjects.TIBasicDataObject.QueryResult.OK_NoData) &&
                 (dataObject.queryResult != TIDataObjects.TIBasicDataObject.QueryResult.OK))
                return;

            GetDBType();
            dtData = dsColor.Tables[0];
            // Default page size is 10 rows; maxCount is the total number of rows returned.
            objectPerPage = 10;
            maxCount = dtData.Rows.Count;

            // More bar series mean fewer rows per page, which keeps roughly 20 bars per page: 1–2
            // series give 10 rows, 3 give 7 (21 bars), 4 give 5 and 5 give 4.
            if (gsView.Value == svGisto)
            {
                if (iCountCB > 2)
                {
                    if (iCountCB == 3)
                        objectPerPage = 7;
                    else if (iCountCB == 4)
                        objectPerPage = 5;
                    else if (iCountCB == 5)
                        objectPerPage = 4;
                }

                nvBarG.SetPanel(maxCount, objectPerPage);
            }
            else if (gsView.Value == svCircle)
            {
                // The pie has no paging and shows at most the first 10 rows. With 4 rows it draws
                // 4 slices; with 25 rows it draws 10.
                if (maxCount < objectPerPage)
                    nvBarG.iCountPerPage = maxCount;
                else
                    nvBarG.iCountPerPage = objectPerPage;

                nvBarG.iEndElem = nvBarG.iCountPerPage;
            }

            // GetAuto picks the display unit and the divisor factor from the largest value in the
            // chosen range; OnRenderGisto later divides the values by factor.
            ulong max = GetMax();
            unit = TiUtil.GetUnitAuto(max, out factor);

            if (gsView.Value == svGisto)
            {
                // maxValue is the maximum in the chosen unit, and maxFloorValue is its rounded-up
                // bound. OnRenderGisto uses both to widen the X axis when there are several pages.
                maxValue = (double)max / factor;
                maxFloorValue = TiUtil.FloorMax(maxValue);
            }
        }
    }

    /// <summary>
    /// Base parameters are set first. The table flag and the base-sort flag are added only when the
    /// page is valid.
    /// </summary>
    protected void SetParameters(BaseTrafData od)
    {
        base.SetParameters(od);
        if (Page.IsValid)
        {
            bool IsTableMode = ((gsView.Value == svTable) ? true : false);
            od._IsBaseSort = IsBaseSort;
            (od as TrafData).IsTableMode = IsTableMode;
        }
    }

    /// <summary>
    /// Passes the grid's sort and paging state, the serialized counter selection, a caption, a new
    /// data object and the headers to the reporting control.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        ReportingControl1.SortExpression = gv.SortExpression;
        ReportingControl1.SortDirection = gv.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gv.PageIndex;
        ReportingControl1.GridViewPageCount = gv.PageCount;
        ReportingControl1.FormName = FormName.AdminTrafficStatistics;

        TrafficStattisticsParams trafParams = new TrafficStattisticsParams();
        trafParams.lbSelectedCounters = SerialControls.ListBox_Serialize(lbSelectedCounters);
        ReportingControl1.TraffParams = trafParams;
        ReportingControl1.RequestingPage = this;
        // The data object is created before SetCaption, because SetCaption reads its dbType and
        // its row count.
        dataObject = CreateDataObject();
        ReportingControl1.Caption = SetCaption();
        ReportingControl1.TrafficDataObject = (BaseTrafData)dataObject;
        ReportingControl1.Headers = strHeaderArr;
    }

    protected TrafData CreateDataObject()
    {
        TrafData od = new TrafData();
        SetParameters(od);

        return od;
    }

    /// <summary>
    /// Each data-source request gets a new TrafData, which is also kept in dataObject. After
    /// binding, SetCaption and GetDBType can then read its dbType and row count.
    /// </summary>
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        dataObject = CreateDataObject();
        e.ObjectInstance = dataObject;
    }

    /// <summary>
    /// In table mode the caption gets the Mb text and is passed through GetLogCaption with the
    /// ExtendLogger flag. In chart modes it gets the unit, the checked type names (pie only) and
    /// strDBType.
    /// </summary>
    private string SetCaption()
    {
        string strCaption = base.SetCaption();
        if (gsView.Value == svTable)
        {
            strCaption += ", " + Resources.tiportal.Form_MbText;

            strCaption = TIPortal.PageUI.GetLogCaption(strCaption,
                                                dataObject != null && (dataObject as TIDataObjects.TrafData).dbType == TrafInsp.APIDBType.ExtendLogger);

            // Print and export controls are shown only when the data object reports at least one
            // row.
            ReportingControl1.VisiblePrintAndExportCtrl = (dataObject != null) && (dataObject.rows > 0);
        }
        else
        {
            if (unit != null)
            {
                strCaption += ", " + unit;
            }

            // ShowRep rejects more than one checked type for the pie, so after its checks exactly
            // one name is added here.
            if (gsView.Value == svCircle)
            {
                CheckBox[] arrCB = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
                for (int i = 0; i < arrCB.Length; i++)
                {
                    if (arrCB[i].Checked)
                    {
                        strCaption += ", " + arrCB[i].Text;
                    }
                }
            }

            // When strDBType is null, the concatenation adds nothing.
            strCaption += strDBType;
        }
        return strCaption;
    }

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The header row sets the texts and resets hfBaseSort to "0". The "1" written by ShowRep
        // therefore lasts only until the grid's next bind.
        if (e.Row.RowType == DataControlRowType.Header)
        {
           PageUI.SetGWHeader(0, e, strHeaderArr);
            hfBaseSort.Value = "0";
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Each data row is matched to its selected list item by the GUID column. That item's
            // TypeList attribute decides bolding and currency.
            string GUID = (string)System.Web.UI.DataBinder.Eval( e.Row.DataItem, "_GUID_GUID");
            string strCurr = null;

            ListItem li = lbSelectedCounters.Items.FindByValue(GUID);
            double num;
            bool IsNum = false;
            bool IsTariffAllTheSame = true;
            // Cells are parsed from index 1 and the loop stops at the first non-number, which
            // leaves IsNum false and skips the currency logic. Cells 1–5 are divided by 1048576
            // and all cells get two decimals, so "3145728" in cell 2 becomes "3.00" and "12.5" in
            // cell 7 becomes "12.50".
            for (int i = 1; i < e.Row.Cells.Count; i++)
            {
                if (!(IsNum = (double.TryParse(e.Row.Cells[i].Text, out num))))
                    break;
                if (i < 6)
                    num /= 1048576;
                e.Row.Cells[i].Text = num.ToString("f2");
            }

            string type = li.Attributes["TypeList"];
            int typeList = int.Parse(type);

            // Rows with TypeList 1 or above 2 are bold; TypeList 0 and 2 rows are not.
            if ((typeList == 1) || (typeList > 2))
                e.Row.Font.Bold = true;

            // For TypeList 0 the currency comes directly from that item's tariff.
            if ((typeList == 0) && IsNum)
            {
                strCurr = ClientUI.GetTariffAttr(GUID, new string[] { "Currency" })[0];
            }
            else if ((typeList == 1) || ((typeList >= 3) && (typeList <= 6)))
            {
                // For TypeList 1 and 3–6 the member clients are collected. A currency is shown
                // only when all of them share one.
                if (IsNum)
                {
                    ListItemCollection lic = null;
                    ListItemCollection licDelete = null;
                    string currCurrency = null;
                    string prevCurrency = null;
                    string g = GUID;

                    // For types other than 6 the members come from GroupUI.GetUserList. Two fixed
                    // GUIDs are looked up with an empty group id, and a third takes the selected
                    // TypeList 0 items instead.
                    if (typeList != 6)
                    {
                        if ((GUID == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}") || (GUID == "{04148472-37F5-4B8C-AE21-DC56C255D862}"))
                            g = "";
                        if (GUID == "{CE0486A1-B216-4773-BA98-AC9CD3C31091}")
                        {
                            lic = new ListItemCollection();
                            foreach (ListItem l in lbSelectedCounters.Items)
                                if (l.Attributes["TypeList"] == "0")
                                    lic.Add(l);
                        }
                        else
                            lic = GroupUI.GetUserList(g); 

                    }
                    else
                    {
                        // For type 6 the list is the union of the members of every selected
                        // TypeList 1 item, each filtered through CopyItemsWithOutAll.
                        ListItemCollection licG = new ListItemCollection();
                        ListItemCollection licCopyWithOutAll = null;
                        lic = new ListItemCollection();
                        foreach (ListItem l in lbSelectedCounters.Items)
                        {
                            if (l.Attributes["TypeList"] == "1")
                                licG.Add(l);
                        }
                        foreach (ListItem li1 in licG)
                        {
                            licCopyWithOutAll = CommonUtil.CopyItemsWithOutAll(licCopyWithOutAll, GroupUI.GetUserList(li1.Value));
                            foreach (ListItem li2 in licCopyWithOutAll)
                               lic.Add(li2);
                        }
                    }
                    //lic - список всех всех клиентов
                    licDelete = CommonUtil.CopyItemsWithOutAll(licDelete, lic);
                    // Each client's currency is compared with the one before it, and the first
                    // mismatch stops the loop, so EUR, EUR, USD fails at i = 2. An empty list
                    // leaves currCurrency null, so strCurr stays null and the cost cells are
                    // cleared.
                    for (int i = 0; i < licDelete.Count; i++)
                    {
                        currCurrency = ClientUI.GetTariffAttr(licDelete[i].Value, new string[] { "Currency" })[0];

                        if ((i > 0) && (currCurrency != prevCurrency))
                        {
                            IsTariffAllTheSame = false;
                            break;
                        }

                        prevCurrency = currCurrency;
                    }

                    if (IsTariffAllTheSame)
                        strCurr = currCurrency;
                }
            }

            if (IsNum)
            {
                // Cells 7 and 8 are the two cost columns. They get the shared currency appended,
                // or both are cleared when no single currency applies.
                if (IsTariffAllTheSame && (strCurr != null))
                {
                    TableCell tc = e.Row.Cells[7];
                    tc.Text += " " + strCurr;

                    tc = e.Row.Cells[8];
                    tc.Text += " " + strCurr;
                }
                else
                {
                    TableCell tc = e.Row.Cells[8];
                    TableCell tc1 = e.Row.Cells[7];

                    string strT = null;
                    tc1.Text = null;
                    tc.Text = strT;
                }
            }
        }
    }
    #region Визуализация

    /// <summary>
    /// Draws the current page of dtData, either as horizontal bars per checked type or as one pie
    /// of the single checked type, using the factor, unit and maxima set by ShowRep.
    /// </summary>
    private void OnRenderGisto(ZedGraphWeb zgw, System.Drawing.Graphics g, MasterPane masterPane)
    {
        GraphPane pane = masterPane[0];
        pane.Title.Text = SetCaption();
        pane.Border.IsVisible = false;
         pane.IsFontsScaled = false;         // в масштабированных графиках не настраиваются шрифты

        if ((dtData != null) && (dtData.Rows.Count > 0))
        {
            // One label per displayed row; iCountPerPage comes from the navigation bar, which
            // ShowRep configured.
            string[] strArrayL = new string[nvBarG.iCountPerPage];
            double[] rxArr = null, txArr = null, cacheArr = null, rxMailArr = null, accruedArr = null, totalArr = null;
            PointPairList rxP = null, txP = null, cacheP = null, rxMailP = null, accruedP = null, totalP = null;
            // vArr and pplArr are indexed like arrCB, and only the entries for checked boxes are
            // filled in. The named locals only supply their initial null values.
            double[][] vArr = { rxArr, txArr, cacheArr, rxMailArr, accruedArr };
            PointPairList[] pplArr = { rxP, txP, cacheP, rxMailP, accruedP };

            CheckBox[] arrCB = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            for (int k = 0; k < arrCB.Length; k++)
            {
                if (arrCB[k].Checked)
                {
                    vArr[k] = new double[nvBarG.iCountPerPage];
                    pplArr[k] = new PointPairList();
                }
            }

            if (gsView.Value == svCircle)
                totalArr = new double[nvBarG.iCountPerPage];

            DataRow[] rows = dtData.Select();
            int iIndex,i, j;
            string strVol;

            // The loop walks the rows of the current page; iIndex is the position within the page,
            // starting at 0.
            for (j = nvBarG.iStartElem; j < nvBarG.iEndElem; j++)
            {
                iIndex = j - nvBarG.iStartElem;
                strVol = (string)rows[j]["DisplayName"];
                strArrayL[iIndex] = strVol;
                for (i = 0; i < arrCB.Length; i++)
                {
                    if ( arrCB[i].Checked  )
                    {
                        // A value that can't be parsed is plotted as 0.
                        if (!double.TryParse(rows[j][columnNames[i]].ToString(), out vArr[i][iIndex]))
                            vArr[i][iIndex] = 0.0;

                        // The mail series plots the larger of the received and sent mail bytes,
                        // the same rule GetMaxColumn uses, so the scale covers the plotted bar.
                        if (arrCB[i] == cbRxMail)
                        {
                            double txMail;
                            double.TryParse(rows[j]["TxMailBytes"].ToString(), out txMail);
                            
                            if (txMail > vArr[i][iIndex])
                                vArr[i][iIndex] = txMail;
                        }

                        // Byte columns are divided by factor when factor is above 1. Accrued
                        // values are scaled by 1048576 / factor and stay unchanged when factor is
                        // 1048576; with factor 1024, an accrued value of 2.0 becomes 2048.
                        if ((arrCB[i] != cbAccrued) && (factor > 1))
                            vArr[i][iIndex] /= factor;
                        else if ((arrCB[i] == cbAccrued) && (factor != 1048576))
                            vArr[i][iIndex] = vArr[i][iIndex] * 1048576 / factor;

                        // The value is the X coordinate and the row position is Y, because the
                        // bars run horizontally from the Y axis.
                        pplArr[i].Add(vArr[i][iIndex], iIndex);

                        if (gsView.Value == svCircle)
                        {
                            // In a pie the slice value is the single checked column, and its
                            // formatted value is put in front of the row name, such as "12.50 -
                            // name".
                            totalArr[iIndex] = vArr[i][iIndex];
                            string strFormat = "";
                            if (factor > 1)
                            {
                                strFormat = Resources.tiportal.CurFormatString;
                            }
                            strArrayL[iIndex] = totalArr[iIndex].ToString(strFormat) + " - " + strArrayL[iIndex];
                        }
                    }
                }
            }

            if (gsView.Value == svGisto)
            {
                for (i = 0; i < arrCB.Length; i++)
                {
                    if (arrCB[i].Checked)
                    {
                        BarItem barItem = pane.AddBar(columnLabels[i], pplArr[i], dataColors[i]);
                        barItem.Bar.Fill = new Fill(dataColors[i], Color.White, dataColors[i], 90);
                    }
                }

               // A text Y axis holding the row names, bars based on Y and a reversed scale give
               // horizontal bars with the first row at the top.
               pane.YAxis.Type = AxisType.Text;
                pane.YAxis.Scale.TextLabels = strArrayL;
                pane.YAxis.Scale.FontSpec.Size = 12f;
                pane.BarSettings.Base = BarBase.Y;
                pane.YAxis.Scale.IsReverse = true;
                uint iPages = uint.Parse(hfPages.Value);
                uint iCurrPage = uint.Parse(hfCurrPage.Value);

                // With several pages the X maximum is set from values computed in ShowRep instead
                // of scaling each page automatically. For example, maxValue 80, maxFloorValue 100
                // and a width ratio of 1.2 give 80 + 20 × 1.5 × 1.2 = 116.
                if (iPages > 1)
                {
                    RectangleF rectChart = pane.CalcChartRect(g);
                    RectangleF rectClient = pane.CalcClientRect(g, pane.CalcScaleFactor());
                    double  dd = maxFloorValue - maxValue;
                    double magFactor = (double)((double)rectClient.Width / (double)rectChart.Width);
                    dd = dd * 1.5 * magFactor;
                    pane.XAxis.Scale.Max = maxValue + dd;
                }
            }
            else if (gsView.Value == svCircle)
            {
                // The slice labels already carry the values, so the legend is hidden.
                pane.AddPieSlices(totalArr, strArrayL);
                pane.Legend.IsVisible = false;
            }
        }
        else
            pane.Title.Text = pane.Title.Text + ",  " + Resources.tiportal.Rep_EmptyData;

        pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270F);
        // AxisChange recalculates the axes after all series and scale settings have been applied.
        masterPane.AxisChange(g);

        // Bar value labels are added after AxisChange so they use the recalculated axes, with the
        // currency format when factor is above 1.
        if ((gsView.Value == svGisto) && (pane.BarSettings.Type != BarType.SortedOverlay))
        {
            string strFormat = "";
            if (factor > 1)
            {
                strFormat = Resources.tiportal.CurFormatString;
            }
            BarItem.CreateBarLabels(pane, false, strFormat);
        }
    }

    /// <summary>
    /// Finds the largest value of a column over rows iStart to iEnd − 1, converting values and
    /// treating negatives as 0. The mail column takes the larger of itself and TxMailBytes. Accrued
    /// values are multiplied by 1048576 so they compare with byte columns: 1.5 becomes 1572864.
    /// </summary>
    protected override ulong GetMaxColumn2(string strRow, int iStart, int iEnd)
    {
        ulong maxVal = 0;

        if ((dtData != null) && (dtData.Rows.Count > 0))
        {
            ulong max = 0;

            for (int i = iStart; i < iEnd; i++)
            {
                if (strRow == columnNames[3])
                {
                     long lR = Convert.ToInt64(dtData.Rows[i][strRow]);
                     ulong ur = ((lR < 0) ? (ulong)0 : Convert.ToUInt64(lR));

                     long lM = Convert.ToInt64(dtData.Rows[i]["TxMailBytes"]);
                     ulong um = ((lM < 0) ? (ulong)0 : Convert.ToUInt64(lM));

                     max = ur > um ? ur : um;
                }
                else if (strRow == columnNames[4])
                {
                    double lA = Convert.ToDouble(dtData.Rows[i][strRow]);
                    lA *= 1048576;
                    max = ((lA < 0) ? (ulong)0 : Convert.ToUInt64(lA));
                }
                else
                {
                    long l = Convert.ToInt64(dtData.Rows[i][strRow]);
                    max = ((l < 0) ? (ulong)0 : Convert.ToUInt64(l));
                }

                if (maxVal < max)
                {
                    maxVal = max;
                }
            }
        }

        return maxVal;
    }

    /// <summary>
    /// Applies the same rules as GetMaxColumn2, but unboxes directly. It needs the byte columns
    /// stored as ulong and the accrued column as double, otherwise the cast throws.
    /// </summary>
    protected override ulong GetMaxColumn(string strRow, int iStart, int iEnd)
    {
        ulong maxVal = 0;

        if ((dtData != null) && (dtData.Rows.Count > 0))
        {
            ulong max = 0;

           for (int i = iStart; i < iEnd; i++)
            {
                if (strRow == columnNames[3])
                {
                    ulong muT = (ulong)dtData.Rows[i]["TxMailBytes"];
                    ulong mbR = (ulong)dtData.Rows[i][strRow];
                    max = (mbR) > muT ? (mbR) : muT; 
                    
                }
                else if (strRow == columnNames[4])
                {
                    double cR = (double)dtData.Rows[i][strRow];
                    max = (ulong)(cR * 1048576);
                }
                else
                {
                    max = (ulong)(dtData.Rows[i][strRow]);
                }

                if (maxVal < max)
                {
                    maxVal = max;
                }
            }
        }

        return maxVal;
    }

    /// <summary>
    /// Picks the row range for the scale maximum. When the scale box is checked, the pie uses only
    /// row 0, which is its largest because the pie sorts descending, and other views use all rows.
    /// When unchecked, the current page range is used; for example, page 2 of 10-row pages covers
    /// rows 10 to 19.
    /// </summary>
    private ulong GetMax()
    {
        int iMin = 0;
        int iMax;
        if( gsView.Value == svCircle )
            iMax = iMin + 1;
        else
            iMax = maxCount;

        if (!cbScale.Checked)
        {
            iMin = nvBarG.iStartElem;
            iMax = nvBarG.iEndElem;
        }

        return GetMax2( iMin, iMax );

    }

    #endregion

    /// <summary>
    /// The tab matching the drop-down is activated, and the change handler is then called directly
    /// so that gsView, visibility and the report follow the selection.
    /// </summary>
    protected override void btnStart_Click(object sender, EventArgs e)
    {
        base.btnStart_Click(sender, e);

        if (ddlTypeRep.SelectedValue == svTable)
            Tabs1.ActiveTabIndex = 0;
        else if (ddlTypeRep.SelectedValue == svGisto)
            Tabs1.ActiveTabIndex = 1;
        else if (ddlTypeRep.SelectedValue == svCircle)
            Tabs1.ActiveTabIndex = 2;

        Tabs1_ActiveTabChanged(sender, e);
    }

    protected void Tabs1_ActiveTabChanged(object sender, EventArgs e)
    {
        // Each tab sets gsView, keeps the drop-down in step and shows only its own output control.
        // An unknown ID changes nothing, but ShowRep still runs.
        switch (Tabs1.ActiveTab.ID)
        {
            case "TabPanel1":
                gsView.Value = svTable;
                ddlTypeRep.SelectedIndex = 0;
                gv.Visible = true;
                ccCSG.Visible = false;
                ccCSD.Visible = false;
                divNavBarG.Visible = false;

                break;
            case "TabPanel2":
                gsView.Value = svGisto;
                ddlTypeRep.SelectedIndex = 1;
                gv.Visible = false;
                ccCSD.Visible = false;
                ccCSG.Visible = true;

                break;
            case "TabPanel3":
                gsView.Value = svCircle;
                ddlTypeRep.SelectedIndex = 2;
                gv.Visible = false;
                divNavBarG.Visible = false;
                ccCSG.Visible = false;
                ccCSD.Visible = true;

                break;
        }
        ShowRep();
    }

    protected override void btnDef_Click(object sender, EventArgs e)
    {
        // Defaults are the table view with scale and sort turned on; the base class then resets
        // its own controls.
        ddlTypeRep.SelectedIndex = 0;
        cbScale.Checked = true;
        cbSort.Checked = true;

        base.btnDef_Click(sender, e);

    }
}

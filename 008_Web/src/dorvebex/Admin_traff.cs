/*
 * Builds a traffic statistics report that can be shown as a paged grid, a horizontal bar chart or
 * a pie chart, one on each of the three tabs of Tabs1. On load the page hands its shared controls
 * to base-class helpers and fills the selection lists, but only when TI.IsAdmin() returns true.
 * The start button or a tab change sets gsView to the chosen mode and calls ShowRep. In table mode
 * ShowRep rebinds the grid, whose ObjectDataSource gets a TrafData0 set up by SetParameters, and
 * gv_RowDataBound converts and labels each row. In chart modes ShowRep loads rows into dtData,
 * sets the page size and picks a unit; OnRenderGisto later reads dtData, ulfactor and the paging
 * state in the same request to draw bars or slices.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


using System.Linq;
using System.Security.Principal;
using System.Drawing;
using ZedGraph;
using ZedGraph.Web;

using TrafInsp;

using TIDataObjects;
using TIPortal;
using BasePages;
/// <summary>
/// Статистика работы пользователей 
/// </summary>
public class Admin_traff : TrafUI, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Mode keys used as ddlTypeRep item values and stored in the gsView hidden field; ShowRep,
    /// SetCaption and OnRenderGisto branch on them.
    /// </summary>
    const string svTable = "svTable";
    const string svGisto = "svGisto";
    const string svCircle = "svCircle";
    /// <summary>
    /// Sort clause that ShowRep builds in chart modes from strClmArr entries, each followed by
    /// strDESC. With two columns checked it reads "&lt;first&gt; DESC, &lt;second&gt; DESC". It
    /// starts empty for each request.
    /// </summary>
    string strSort = "";
    const string strDESC = " DESC";

    protected System.Web.UI.WebControls.Label lblNoInfo;
    protected HiddenField hfLsts;
    protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
    protected ImageButton imgParam;
    protected System.Web.UI.WebControls.Label lblParam;
    protected System.Web.UI.WebControls.Panel pnlParamHeader;
    protected System.Web.UI.WebControls.Label lblTypeRep;
    protected DropDownList ddlTypeRep;
    protected CheckBox cbRx;
    protected CheckBox cbTx;
    protected CheckBox cbCache;
    protected CheckBox cbRxMail;
    protected CheckBox cbAccrued;
    protected System.Web.UI.WebControls.Panel pnlCTr;
    protected CheckBox cbSort;
    protected CheckBox cbScale;
    protected System.Web.UI.WebControls.Panel pnlCTr1;
    protected DropDownList ddlUserGroup;
    protected ListBox lbExistClients;
    protected Button btnRightCl;
    protected Button btnLeftCl;
    protected Button btnAllCl;
    protected Button btnFillCl;
    protected AjaxControlToolkit.TabPanel Panel1;
    protected ListBox lbExistGroups;
    protected Button btnRightGr;
    protected Button btnLeftGr;
    protected Button btnAllGr;
    protected Button btnFillGr;
    protected AjaxControlToolkit.TabPanel Panel2;
    protected DropDownList ddlExtGroup;
    protected ListBox lbExistCounters;
    protected Button btnRightCnt;
    protected Button btnLeftCnt;
    protected Button btnAllCnt;
    protected Button btnFillCnt;
    protected AjaxControlToolkit.TabPanel Panel3;
    protected AjaxControlToolkit.TabContainer Tabs;
    protected System.Web.UI.WebControls.Label lblSelectedCounters;
    protected ListBox lbSelectedCounters;
    protected Button btnDef;
    protected Button btnClear;
    protected Button btnUp;
    protected Button btnDown;
    protected System.Web.UI.WebControls.Panel pnlParam;
    protected AjaxControlToolkit.CollapsiblePanelExtender cpePanel;
    protected DatePeriod Period;
    protected HiddenField gsView;
    protected HiddenField hfCurrPage;
    protected HiddenField hfPages;
    protected HiddenField hfBaseSort;
    protected ObjectDataSource ods;
    protected ReportingControl ReportingControl1;
    protected GridView gv;
    protected AjaxControlToolkit.TabPanel TabPanel1;
    protected ZedGraphWeb ccCSG;
    protected Button btnStartG;
    protected Button btnPrevG;
    protected System.Web.UI.WebControls.Label lblCap1G;
    protected DropDownList ddlCurrPageG;
    protected System.Web.UI.WebControls.Label lblCap2G;
    protected Button btnNextG;
    protected Button btnEndG;
    protected HtmlGenericControl divNavBarG;
    protected AjaxControlToolkit.TabPanel TabPanel2;
    protected ZedGraphWeb ccCSD;
    protected AjaxControlToolkit.TabPanel TabPanel3;
    protected AjaxControlToolkit.TabContainer Tabs1;
    protected HtmlGenericControl divData;
    protected HtmlGenericControl divCntx;

    /// <summary>
    /// Set in ShowRep's table branch, or in SetParameters when hfBaseSort is "1" in table mode, and
    /// then copied to the data object's _IsBaseSort.
    /// </summary>
    private bool IsBaseSort;
    private string strDBType;
    /// <summary>
    /// Rows loaded by ShowRep's chart branch. OnRenderGisto and GetMaxColumn read them, and both
    /// treat null as no data.
    /// </summary>
    private DataTable dtData;
    private TrafData0 od;

    #region Properties

    /// <summary>
    /// Casts the context profile to the generated DefaultProfile type, so the cast fails if the
    /// profile is of another type.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    #endregion

    /// <summary>
    /// подписка на отрисовку графиков
    /// </summary>
    private void InitializeComponent()
    {
        ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(this.OnRenderGisto); 
        ccCSD.RenderGraph += new ZedGraphWebControlEventHandler(this.OnRenderGisto); 
    }

    /// <summary>
    /// Subscribes both chart controls before base initialization, so their render events reach
    /// OnRenderGisto on every request.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    protected override void OnLoad(EventArgs e)
    {
        // Controls passed to InitControls as one array, next to the named controls; how the base
        // class handles them is up to it.
        WebControl[] webControls = {ddlUserGroup, ddlExtGroup,
                                    Period.BtnShow,
                                    Period.BtnDateNow, Period.BtnDateYest, Period.BtnThisMonth,Period.BtnLastMonth,
                                    btnStartG,btnPrevG,btnNextG,btnEndG
                                   };

        InitControls(Resources.tiportal.MasterMenu_AdminTraffic, lblNoInfo, Tabs, ddlUserGroup, ddlExtGroup,
                      Period.tbDateStart, Period.tbDateEnd, 
                      hfLsts, cbRx, cbTx, cbCache, cbRxMail, cbAccrued,lbSelectedCounters, 
                      lbExistClients, lbExistGroups, lbExistCounters, divCntx, divData, webControls, gv);

        // Nav bar setup, tab scripts and list filling happen only when the admin check returns
        // true; otherwise only base loading runs.
        if (TI.IsAdmin())
        {
            nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);

            //set client side script for Lists
            String onclickTab = "function(){ SetLsts(); }";
            // Each result tab runs the client function SetLsts when clicked, before the
            // server-side tab change.
            Tabs1.Tabs[0].OnClientClick = onclickTab;
            Tabs1.Tabs[1].OnClientClick = onclickTab;
            Tabs1.Tabs[2].OnClientClick = onclickTab;

            // Items and captions are added only on the first request; on postback view state
            // restores them, and adding them again would duplicate the three mode items.
            if (!IsPostBack)
            {
                lblTypeRep.Text = Resources.tiportal.Form_ModeRepText + ":";
                ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnTableText, svTable));
                ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnGistoText, svGisto));
                ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnCircleText, svCircle));
                // Index 0 is the svTable item, which matches the first tab.
                ddlTypeRep.SelectedIndex = 0;
                cbScale.Text = " " + Resources.tiportal.Rep_ScaleText;
                cbSort.Text = " " + Resources.tiportal.Form_SortDesc;
                btnDef.Text = Resources.tiportal.Rep_ResetText;

                Tabs1.Tabs[0].HeaderText = Resources.tiportal.Form_btnTableText;
                Tabs1.Tabs[1].HeaderText = Resources.tiportal.Form_btnGistoText;
                Tabs1.Tabs[2].HeaderText = Resources.tiportal.Form_btnCircleText;
            }

            // Runs on every admin request, including postbacks, and always passes the table mode.
            FillElements(TrafParamUI.TypeRep.svTable);
        }

        base.OnLoad(e);
    }

    /// <summary>
    /// Adds the report mode, the scale option and the sort option to the profile, alongside
    /// whatever the base class stores.
    /// </summary>
    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
        ProfileComponent(cbScale, cbScale.Checked);
        ProfileComponent(cbSort, cbSort.Checked);
    }

    /// <summary>
    /// Sets strDBType to the extended-base text when the data object reports DBTypeExtended, and to
    /// empty otherwise. When od is null, strDBType is left unchanged. SetCaption puts this value in
    /// place of its "{0}" placeholder.
    /// </summary>
    private void GetDBType()
    {
        if (od != null)
            strDBType = (od.GetDBType() == APIDBType.DBTypeExtended)
                        ? Resources.tiportal.Rep_ExtBaseText 
                        : "";
    }

    protected override void ShowRep()
    {
        // Nothing is shown unless every validator passes; an invalid page leaves divData as it
        // was.
        Page.Validate();
        if (Page.IsValid)
        {
            divData.Visible = true;
            if (gsView.Value == svTable)
            {
                // Table path. It returns to the first page and saves the profile. DataBind makes
                // the ObjectDataSource call ods_ObjectCreated. hfBaseSort is set to "1" so that
                // SetParameters on a later request keeps the base order until the header row
                // clears the flag.
                IsBaseSort = true;
                gv.PageIndex = 0;
                SaveProfile();
                DataBind();
                GetDBType();
                gv.Caption = SetCaption();
                hfBaseSort.Value = "1";
            }
            else
            {
                // Order matches strClmArr, strClmLblArr and clrClmArr by index: index 0 is Rx, up
                // to index 4 for the accrued column.
                CheckBox[] checkBoxes = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
                int j = 0;
                for (int i = 0; i < checkBoxes.Length; i++)
                {
                    if (checkBoxes[i].Checked)
                    {
                        // Sort terms are added only for the pie chart or when descending sort is
                        // checked, but j counts every checked box either way.
                        if (gsView.Value == svCircle || cbSort.Checked)
                        {
                            if (j > 0)
                                strSort += ", ";
                            strSort += strClmArr[i] + strDESC;
                        }
                        j++;
                    }
                }
                // No data column checked: show a prompt and hide the results instead of querying.
                if (j == 0)
                {
                    PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectTypeData);
                    divData.Visible = false;
                }
                else if ((gsView.Value == svCircle) && (j > 1))
                {
                    PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectTypeData1);
                    divData.Visible = false;
                }
                else
                {
                    // The profile is saved before SetParameters so the data object reads the
                    // current selections. GetData gets the sort clause built above.
                    od = new TrafData0();
                    SaveProfile();
                    SetParameters(od);
                    DataSet ds = od.GetData(strSort);

                    GetDBType();
                    dtData = ds.Tables[0];

                    // Bars per page shrink as series are added: 1 or 2 series keep 10, 3 give 7, 4
                    // give 5, 5 give 4. For example, 23 rows with 3 series are passed to SetPanel
                    // as (23, 7).
                    iObjPerPage = 10;
                    iMaxCount = dtData.Rows.Count;
                    if (gsView.Value == svGisto)
                    {
                        if (j > 2)
                            if (j == 3)
                                iObjPerPage = 7;
                            else if (j == 4)
                                iObjPerPage = 5;
                            else if (j == 5)
                                iObjPerPage = 4;
                        nvBarG.SetPanel(iMaxCount, iObjPerPage);
                    }
                    else if (gsView.Value == svCircle)
                    {
                        // The pie takes at most 10 rows from the start: with 4 rows, iCountPerPage
                        // and iEndElem both become 4.
                        if (iMaxCount < iObjPerPage)
                            nvBarG.iCountPerPage = iMaxCount;
                        else
                            nvBarG.iCountPerPage = iObjPerPage;
                        nvBarG.iEndElem = nvBarG.iCountPerPage;
                    }
                    // GetUnitAuto returns the unit text for the caption and sets ulfactor, which
                    // divides every plotted value.
                    ulong ulMax = GetMax();
                    strUnit = TiUtil.GetUnitAuto(ulMax, ref ulfactor);   

                    if (gsView.Value == svGisto)
                    {
                        // The maximum in display units and its floored form; OnRenderGisto uses
                        // both to widen the X axis when there are several pages.
                        dMaxX = (double)ulMax / ulfactor;
                        dMaxXFloor = TiUtil.FloorMax(dMaxX);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used for both the chart data object and the one given to the ObjectDataSource. The base-sort
    /// flag is forced on only in table mode while hfBaseSort is "1"; otherwise it keeps its current
    /// value.
    /// </summary>
    protected void SetParameters(BaseTrafData od)
    {
        base.SetParameters(od);
        if (Page.IsValid)
        {
            if ((hfBaseSort.Value == "1") && (gsView.Value == svTable))
                IsBaseSort = true;
            od._IsBaseSort = IsBaseSort;
        }
    }
        
    /// <summary>
    /// Hands the reporting control the grid's current sort, page, caption and form, plus the
    /// serialized selected-counters list, so it can rebuild the same report outside this request.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        ReportingControl1.SortExpression = gv.SortExpression;
        ReportingControl1.SortDirection = gv.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gv.PageIndex;
        ReportingControl1.GridViewPageCount = gv.PageCount;
        ReportingControl1.Caption = gv.Caption;
        ReportingControl1.FormName = FormName.Admin_traff;
        TrafficStattisticsParams TraffParams = new TrafficStattisticsParams();
        TraffParams.lbSelectedCounters = SerializableControls.SerialControls.ListBox_Serialize(lbSelectedCounters);
        ReportingControl1.TraffParams = TraffParams;
        ReportingControl1.RequestingPage = this;
    }

    /// <summary>
    /// Builds the data object with the page's current parameters instead of a default-constructed
    /// one.
    /// </summary>
    protected TrafData0 CreateDataObject()
    {
        TrafData0 od = new TrafData0();
        SetParameters(od);
        return od;
    }

    /// <summary>
    /// Replaces the instance the ObjectDataSource would create, so its select call runs with the
    /// page's filters.
    /// </summary>
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        TrafData0 od = CreateDataObject();
        e.ObjectInstance = od;
    }

    /// <summary>
    /// In table mode the caption gets the megabyte text and is wrapped in a table row spanning all
    /// grid columns. In chart modes it gets the unit and, for the pie, the checked column names.
    /// Both end with "{0}", which string.Format fills with strDBType.
    /// </summary>
    private string SetCaption()
    {
        string strCap1,strCap = base.SetCaption(),strF = "{0}";
        if (gsView.Value == svTable)
        {
            strCap = strCap + ", " + Resources.tiportal.Form_MbText + strF;
            strCap = "<tr><td colspan='" + gv.Columns.Count + "' class='lbtitle'>" + strCap + "</td></tr>";
        }
        else 
        {
            if (strUnit != null)
                strCap = strCap + ", " + strUnit;
            if (gsView.Value == svCircle)
            {
                CheckBox[] checkBoxes = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
                for (int i = 0; i < checkBoxes.Length; i++)
                    if (checkBoxes[i].Checked)
                        strCap = strCap + ", " + checkBoxes[i].Text;
            }
            strCap = strCap + strF;
        }
        strCap1 = string.Format(strCap, strDBType);
        return strCap1;
    }

    /// <summary>
    /// Formats each grid row. Numeric cells become two-decimal values, and the two cost columns get
    /// a currency when one can be found for the row's item.
    /// </summary>
    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        int iR;
        double dval;
        bool blOk;
        bool blSame;

        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] strText = { Resources.tiportal.Form_AccountTitle, Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle
                               , Resources.tiportal.Rep_CacheReadTitle, "SMTP " + Resources.tiportal.Rep_RxTitle, "SMTP " + Resources.tiportal.Rep_TxTitle
                               , Resources.tiportal.UserDefault_PriceTimeTab3,Resources.tiportal.Rep_TrafCost,Resources.tiportal.Rep_TimeCost
                               };
            // Replaces header texts from cell 0 onward. Clearing hfBaseSort here means the base
            // order is used only for the request that rebuilt the table.
            PageUI.SetGWHeader(0, e, strText);
            hfBaseSort.Value = "0";
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Each row's GUID is looked up in the selected-counters list to find its item type in
            // the TypeList attribute.
            string guid =(string) DataBinder.Eval(e.Row.DataItem, "GUID");
            string strCurrency = null;
            ListItem elem = lbSelectedCounters.Items.FindByValue(guid);
            blOk = false;
            blSame = true;

            // Cells 1 to 5 hold byte counts and are divided by 1048576: 5242880 becomes "5.00".
            // Later cells are only reformatted. The loop stops at the first non-numeric cell and
            // leaves blOk false.
            for (iR = 1; iR < e.Row.Cells.Count; iR++)
            {
                blOk = double.TryParse(e.Row.Cells[iR].Text, out dval);
                if (!blOk)
                    break;
                //объём трафика в мегабайтах
                if (iR < 6)
                    dval = dval / (1024 * 1024);
                e.Row.Cells[iR].Text = dval.ToString("f2");
            }
            // Type 1 and any type above 2 are shown in bold.
            string sTypeList = elem.Attributes["TypeList"];
            int iType = int.Parse(sTypeList);
            if ((iType == 1) || (iType > 2))
                e.Row.Font.Bold = true;
            // Type 0 is a single client, whose own tariff currency is used directly.
            if ((iType == 0) && (blOk))
                strCurrency = ClientUI.GetTariffAttr(guid, "Currency")[0];
            else if ((iType == 1) || ((iType >= 3) && (iType <= 6)))
            {
                if (blOk)
                {
                    ListItemCollection lItems = null, lItemsTlb = null;
                    string nextCurrency = null, prevCurrency = null,strfId;

                    strfId = guid;
                    if ((iType != 6))
                    {
                        //все клиенты и группы, в том числе не выбранные
                        if ((guid == strAllClGuid) || (guid == strAllGrGuid))
                            strfId = "";
                        // The selected-clients entry uses only the list items whose TypeList is
                        // "0".
                        if (guid == strAllSelClGuid) // это выбранные в списке клиенты
                        {
                            lItems = new ListItemCollection();
                            foreach (ListItem l in lbSelectedCounters.Items)
                                if (l.Attributes["TypeList"] == "0")
                                    lItems.Add(l);
                        }
                        else
                            lItems = GroupUI.GetUserList(strfId);
                    }
                    else //клиенты в выбранных группах
                    {
                        // Type 6 gathers the users of every selected group (TypeList "1") into one
                        // collection.
                        ListItemCollection itT = new ListItemCollection(),itT1 = null;
                        lItems = new ListItemCollection();
                        foreach (ListItem l in lbSelectedCounters.Items)
                        {
                            if (l.Attributes["TypeList"] == "1")
                                itT.Add(l);
                        }
                        foreach (ListItem l in itT)
                        {
                            itT1 = CommonUtil.CopyItemsWithOutAll(itT1, GroupUI.GetUserList(l.Value));
                            foreach(ListItem l1 in itT1)
                                lItems.Add(l1);
                        }
                    }
                    lItemsTlb = CommonUtil.CopyItemsWithOutAll(lItemsTlb, lItems); 
                    // Compares each member's tariff currency with the previous one and stops at
                    // the first change: for A, A, B it stops at i = 2 with blSame false. An empty
                    // list leaves nextCurrency null, so no currency is added.
                    for (int i = 0; i < lItemsTlb.Count; i++)
                    {
                        nextCurrency = ClientUI.GetTariffAttr(lItemsTlb[i].Value, "Currency")[0];
                        if ((i > 0) && (nextCurrency != prevCurrency))
                        {
                            blSame = false;
                            break;
                        }
                        prevCurrency = nextCurrency;
                    }
                    if (blSame)
                        strCurrency = nextCurrency;
                }
            }
            // When the row is numeric but no single currency was found, both cost cells (7 and 8)
            // are blanked rather than shown without a unit.
            if (((blOk) && (strCurrency != null)))
            {
                e.Row.Cells[7].Text = e.Row.Cells[7].Text + " " + strCurrency;
                e.Row.Cells[8].Text = e.Row.Cells[8].Text + " " + strCurrency;
            }
            else
                if (blOk)
                {
                    e.Row.Cells[8].Text = e.Row.Cells[7].Text = null;
                }
        }
    }

    /// <summary>
    /// Render handler shared by the bar and pie controls. It draws only the rows of the current
    /// page, nvBarG.iStartElem up to iEndElem, from dtData.
    /// </summary>
    private void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
    {
        // Get a reference to the GraphPane instance in the ZedGraphControl
        GraphPane myPane = masterPane[0];
        myPane.Title.Text = SetCaption();
        myPane.Border.IsVisible = false;
        myPane.IsFontsScaled = false;

        if (dtData != null && dtData.Rows.Count > 0)
        {
            // Arrays are sized for one page. Series arrays exist only for checked columns, so the
            // unchecked entries in arrDData and arrDPointList stay null.
            string[] strLabels = new string[nvBarG.iCountPerPage];
            double[] rx = null, tx = null, dtx = null, uff = null, mr = null, pieData = null;
            PointPairList rxList = null, txList = null, dtxList = null, uffList = null, mrList = null;
            double[][] arrDData = new double[5][] { rx, tx, dtx, uff, mr };
            PointPairList[] arrDPointList = new PointPairList[5] { rxList, txList, dtxList, uffList, mrList };
            CheckBox[] checkBoxes = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            for (int i1 = 0; i1 < checkBoxes.Length; i1++)
                if (checkBoxes[i1].Checked)
                {
                    arrDData[i1] = new double[nvBarG.iCountPerPage];
                    arrDPointList[i1] = new PointPairList();
                }
            if (gsView.Value == svCircle)
                pieData = new double[nvBarG.iCountPerPage];
            DataRow[] dr = dtData.Select();
            // i2 is the row index in dtData and i1 is the position on the page, which is used both
            // as the label index and as the bar's Y coordinate.
            for (int i2 = nvBarG.iStartElem; i2 < nvBarG.iEndElem; i2++)
            {
                int i1 = i2 - nvBarG.iStartElem;
                string strName = (string)dr[i2]["DisplayName"];
                strLabels[i1] = strName;
                for (int i = 0; i < checkBoxes.Length; i++)
                    if (checkBoxes[i].Checked)
                    {
                        // A value that cannot be parsed is plotted as 0.
                        if (!double.TryParse(dr[i2][strClmArr[i]].ToString(), out arrDData[i][i1]))
                            arrDData[i][i1] = 0;
                        // The mail series shows whichever is larger of the mail column and
                        // TxMailBytes, matching GetMaxColumn so the axis maximum fits.
                        if (checkBoxes[i] == cbRxMail)
                        {
                            double dmax;
                            double.TryParse(dr[i2]["TxMailBytes"].ToString(), out dmax);
                            if (dmax > arrDData[i][i1])
                                arrDData[i][i1] = dmax;
                        }
                        // Byte columns are divided by ulfactor. The accrued column is multiplied
                        // by 1048576 / ulfactor unless ulfactor is already 1048576: with ulfactor
                        // 1024 a value of 3 becomes 3072. This matches GetMaxColumn, which scales
                        // that column by 1048576.
                        if ((checkBoxes[i] != cbAccrued) && (ulfactor> 1))
                            arrDData[i][i1] = arrDData[i][i1] / ulfactor;
                        else
                            if ((checkBoxes[i] == cbAccrued) && (ulfactor != 1024*1024))
                                arrDData[i][i1] = arrDData[i][i1] * (1024 * 1024) / ulfactor;
                        // The value is X and the row position is Y, because the bars are drawn
                        // horizontally from the Y axis.
                        arrDPointList[i].Add(arrDData[i][i1], i1);
                        // A pie has one checked series, so each row's value becomes its slice and
                        // is added to the front of its label.
                        if (gsView.Value == svCircle)
                        {
                            pieData[i1] = arrDData[i][i1]; 
                            string strF = "";
                            if (ulfactor > 1)
                                strF = Resources.tiportal.CurFormatString;
                            strLabels[i1] = pieData[i1].ToString(strF) + " - " + strLabels[i1];
                        }
                    }
            }
            if (gsView.Value == svGisto)
            {
                for (int i = 0; i < checkBoxes.Length; i++)
                    if (checkBoxes[i].Checked)
                    {
                        // Add a bar to the graph
                        BarItem myCurve = myPane.AddBar(strClmLblArr[i], arrDPointList[i], clrClmArr[i]);
                        // Make the bars pretty
                        myCurve.Bar.Fill = new Fill(clrClmArr[i], Color.White, clrClmArr[i], 90F);
                    }
                // Y is a text axis of row names, reversed so the first row is at the top.
                myPane.YAxis.Type = AxisType.Text;
                // Set the YAxis labels
                myPane.YAxis.Scale.TextLabels = strLabels;
                myPane.YAxis.Scale.FontSpec.Size = 12; 
                myPane.BarSettings.Base = BarBase.Y;
                myPane.YAxis.Scale.IsReverse = true;
                // Hidden fields set by the nav bar. With more than one page the X maximum is
                // widened so the bar scale matches across pages.
                uint iPCount = uint.Parse(hfPages.Value);
                uint iCurrPage = uint.Parse(hfCurrPage.Value);
                if (iPCount > 1)
                {
                    RectangleF rectChart = myPane.CalcChartRect(g);
                    RectangleF rectClient = myPane.CalcClientRect(g, myPane.CalcScaleFactor());
                    // dd = (dMaxXFloor − dMaxX) × 1.5 × (client width / chart width). For a gap of
                    // 2 and a ratio of 1.25, Max becomes dMaxX + 3.75.
                    double dd = dMaxXFloor - dMaxX;
                    double ddd = rectClient.Width / rectChart.Width;
                    dd = dd * 1.5 * ddd; //1.5 - для соотношения размеров "легенды" и размера одной позиции
                    myPane.XAxis.Scale.Max = dMaxX + dd;
                }
            }
            else if (gsView.Value == svCircle)
            {
                // The legend is hidden because each slice label already carries its value and
                // name.
                myPane.AddPieSlices(pieData, strLabels);
                myPane.Legend.IsVisible = false;
            }
        }
        else
        {
            // With no rows only the title changes, and the axes are left empty.
            myPane.Title.Text = myPane.Title.Text + ",  " + Resources.tiportal.Rep_EmptyData;
        }
        myPane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270.0f);

        // AxisChange recalculates the scales; bar labels are created after it so they are placed
        // against the final axes.
        masterPane.AxisChange(g);

        if ((gsView.Value == svGisto) && (myPane.BarSettings.Type != BarType.Overlay))
        {
            string strF = "";
            if (ulfactor > 1)
                strF = Resources.tiportal.CurFormatString;
            BarItem.CreateBarLabels(myPane, false,strF);
        }
    }

    /// <summary>
    /// Returns the largest value of one column over rows iStart to iEnd−1. Column 3 takes the
    /// larger of itself and TxMailBytes. Column 4 holds a double and is multiplied by 1048576
    /// before the cast. An empty or null table gives 0.
    /// </summary>
    protected override ulong GetMaxColumn(string strRow, int iStart, int iEnd)
    {
        ulong ulmax = 0;

        if (dtData != null)
            if (dtData.Rows.Count > 0)
            {
                ulong ul = 0;
                for (int i = iStart; i < iEnd; i++)
                {
                    if (strRow == strClmArr[3])
                    {
                        ulong ulm = (ulong)dtData.Rows[i]["TxMailBytes"];
                        ulong ulm1 = (ulong)dtData.Rows[i][strRow];
                        ul = (ulm1 > ulm) ? ulm1 : ulm;
                    }
                    else  if (strRow == strClmArr[4])
                    {
                        double dm = (double)dtData.Rows[i][strRow];
                        dm *= 1024 * 1024;
                        ul = (ulong) dm;                        
                    }                    
                    else
                        ul = (ulong)dtData.Rows[i][strRow];
                    if (ulmax < ul)
                        ulmax = ul;
                }
            }
        return ulmax;
    }

    /// <summary>
    /// With cbScale checked, a bar chart scales to the maximum over all rows so every page shares
    /// the axis, and a pie looks only at row 0. When it is unchecked, only the current page's rows
    /// are used.
    /// </summary>
    private ulong GetMax()
    {
        int iStart,iEnd;
        iStart = 0;

        if (gsView.Value == svCircle)
            iEnd = iStart + 1;
        else
            iEnd = iMaxCount;
        if (!cbScale.Checked)
        {
            iStart = nvBarG.iStartElem; 
            iEnd = nvBarG.iEndElem; 
        }
        return base.GetMax(iStart,iEnd);
    }

    /// <summary>
    /// Moves Tabs1 to the tab matching the chosen mode, then calls the tab-change handler directly
    /// so the report is shown in this request.
    /// </summary>
    protected override void btnStart_Click(object sender, EventArgs e)
    {
        base.btnStart_Click(sender,e);
        if (ddlTypeRep.SelectedValue == svTable)
            Tabs1.ActiveTabIndex = 0;
        else if (ddlTypeRep.SelectedValue == svGisto)
            Tabs1.ActiveTabIndex = 1;
        else if (ddlTypeRep.SelectedValue == svCircle)
            Tabs1.ActiveTabIndex = 2;
        Tabs1_ActiveTabChanged(sender,e);
    }

    /// <summary>
    /// Syncs gsView and ddlTypeRep with the active tab and shows only that tab's control. The nav
    /// bar is hidden for the table and pie tabs and left as it is for the bar tab. ShowRep then
    /// rebuilds the report.
    /// </summary>
    protected void Tabs1_ActiveTabChanged(object sender, EventArgs e)
    {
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

    /// <summary>
    /// Reset turns scaling across all pages and descending sort back on before the base class
    /// resets the rest.
    /// </summary>
    protected override void btnDef_Click(object sender, EventArgs e)
    {
        cbScale.Checked = true;
        cbSort.Checked = true;
        base.btnDef_Click(sender, e);
    }
}

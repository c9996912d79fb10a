/*
 * Shows current network statistics as a grid of connections with traffic bars, per user, per
 * account or for policy violations. OnLoad fills the report type and unit lists on the first
 * request. DoProfileComponent restores the selections and FillDdList2 loads the second list for
 * the chosen type. ShowRep maps the selections to a list type and object id in SetParameters,
 * fetches XML from the service, and stores the maximum Rx/Tx values in hidden fields. It then
 * binds the grid. During binding, the header row computes the unit factor and bar scale that every
 * later data row uses, so the header must be bound before any data row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

/// <summary>
/// Представление для текущей статистики.
///  
/// </summary>
public partial class Admin_CurrStat : BasePages.BasePage
{
    /// <summary>
    /// Код представления с таблицей.
    /// </summary>
    private const string svTable = "svTable";

    /// <summary>
    /// Код представления с диаграммой.
    /// </summary>
    private const string svGisto = "svGisto";

    /// <summary>
    /// Код представления с эллипсом.
    /// </summary>
    private const string svCircle = "svCircle";

    /// <summary>
    /// Имя столбца, по которому происходит сортировка отчетности
    /// по умолчанию.
    /// </summary>
    private const string cstrSort = "RxBytes";

    /// <summary>
    /// Тип сортировки данных отчетности по умолчанию.
    /// </summary>
    private const TrafInsp.APISortType cSortType = TrafInsp.APISortType.apistSortNAsc;

    /// <summary>
    /// Service interface from the current identity, used for the statistics query and for protocol
    /// names.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    /// <summary>
    /// выбранный идентификатор интересующего нас объекта (пользователя или счета).
    /// </summary>
    private string ObjID;

    /// <summary>
    /// Выбранный тип отчетности.
    /// </summary>
    private TrafInsp.APIListType altType;

    /// <summary>
    /// Единицы измерения потока (кбайт, мбайт).
    /// </summary>
    private string strUnit;

    /// <summary>
    /// Коэффициент единицы измерения потока. 
    /// 1,1024, 1024*1024 и т.д.
    /// </summary>
    private ulong ulfactor = 1;

    /// <summary>
    /// Максимальное значение информационного потока (TRX), сообщаемое отчетностью.
    /// </summary>
    private ulong ulMax;

    /// <summary>
    /// Признак сортировки по убыванию (сортировка столбца по умолчанию ("свернутой" отчетности) -
    /// измеренные данные (КБытов))
    /// </summary>
    private bool IsSortDesc = true;

    /// <summary>
    /// Максимальное значение информационного потока на прием, сообщаемое отчетностью.
    /// </summary>
    private ulong ulMaxSort;

    /// <summary>
    /// Перегрузка метода загрузки страницы.
    /// В заголовке ставится имя страницы.
    /// Если у пользователя привилегии администратора, то устанавливается свойства 
    /// визуальных компонентов, основываясь на справочнике ресурсов.
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminCurrStat);

        if (TIPortal.TI.IsAdmin())
        {
            if (!IsPostBack)
            {
                lblParam.Text = Resources.tiportal.Form_ParamTitle;
                lblTypeRepTitle.Text = Resources.tiportal.Form_RepTypeTitle + ":";

                // The order of these four items must match the TIRepTypes values, because
                // SelectedIndex is compared with those enum values throughout the page.
                ddListTypeRep.Items.Add(Resources.tiportal.Rep_ClientText);
                ddListTypeRep.Items.Add(Resources.tiportal.Form_CtrlAccount);
                ddListTypeRep.Items.Add(Resources.tiportal.Form_InfAccount);
                ddListTypeRep.Items.Add(Resources.tiportal.Form_PolViolation);
                btnRefresh.Visible = true;
                btnRefresh.Text = Resources.tiportal.Form_btnRefreshText;

                lblLocIP.Text = Resources.tiportal.Rep_ShowLocIP + ":";
                lblPackets.Text = Resources.tiportal.Rep_ShowPackets + ":";
                lblExtInfo.Text = Resources.tiportal.Rep_ExtInfo + ":";
                lblUnit.Text = Resources.tiportal.Form_UnitText + ":";
                // The empty-valued first entry means automatic unit choice. In
                // gvRepNetStat_RowDataBound any index above 0 takes the unit from this list.
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Rep_AutoText, ""));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_ByteText, "Byte"));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_KbText, "Kb"));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_MbText, "Mb"));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_GbText, "Gb"));
                ddlUnit.SelectedIndex = 0;

                // если оператор, то ограничиваем просмотр отчетности по пользователям.
                if (TrafInsp.TIIdentity.Current.PermLevel != TrafInsp.APIPermLevel.apiplAdmin)
                    ddListTypeRep.Enabled = false;

                // On postbacks base.OnLoad is not called from here. It is also skipped for
                // non-admins.
                base.OnLoad(e);
            }
        }
        else
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }


    /// <summary>
    /// Инициализирует представление значениями парамтеров 
    /// по умолчанию.
    /// 
    /// </summary>
    protected override void InitParams()
    {
        // Read before the index is reset. The second list is refilled only if the type was
        // something other than the user report, since its items depend on the type.
        bool blDdList2Enable = (ddListTypeRep.SelectedIndex != (int)TIPortal.TIRepTypes.retpUserNTf);
        ddListTypeRep.SelectedIndex = (int)TIPortal.TIRepTypes.retpUserNTf;
        ddlUnit.SelectedIndex = 0;
        if (blDdList2Enable)
            FillDdList2();

        // Index 0 makes SetParameters send a null object id, so the report covers all objects of
        // the type.
        ddList2.SelectedIndex = 0;
        cbLocIP.Checked = false;
        cbPackets.Checked = false;
        cbExtInfo.Checked = false;
    }


    /// <summary>
    /// Обработчик события для кнопки сброса параметров отчетности.
    /// Осуществляет сброс параметров отчетности и скрытие результата просмотра.
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void btnReset_Click(object sender, EventArgs e)
    {
        InitParams();
        base.btnReset_Click(sender, e);
        gvRepNetStat.Visible = false;
    }

    /// <summary>
    /// Устанавливает свойства компонентов визуальной формы из профиля пользователя.
    /// Если осуществляется первый доступ к сраницы, то устанавливается свойства 
    /// спсика пользователей.
    /// </summary>
    protected override void DoProfileComponent()
    {
        // Type first, then the list filled for that type, then its selection, so the index stored
        // for ddList2 refers to the list matching the type.
        ProfileComponent(ddListTypeRep, ddListTypeRep.SelectedIndex);

        if (!IsPostBack)
            FillDdList2();

        ProfileComponent(ddList2, ddList2.SelectedIndex);
        ProfileComponent(cbPackets, cbPackets.Checked);
        ProfileComponent(cbLocIP, cbLocIP.Checked);
        ProfileComponent(ddlUnit, ddlUnit.SelectedIndex);
        ProfileComponent(cbExtInfo, cbExtInfo.Checked);
    }

    private void SetParameters()
    {
        // An index outside the four cases leaves altType at its previous value.
        switch (ddListTypeRep.SelectedIndex)
        {
            case (int)TIPortal.TIRepTypes.retpUserNTf:
                altType = TrafInsp.APIListType.apilstNetStatUserNTf;
                break;

            case (int)TIPortal.TIRepTypes.retpExtAcctCnt:
                altType = TrafInsp.APIListType.apilstNetStatCtrlCnt;
                break;

            case (int)TIPortal.TIRepTypes.retpInfAcctCnt:
                altType = TrafInsp.APIListType.apilstNetStatCharCnt;
                break;

            case (int)TIPortal.TIRepTypes.retpPolVio:
                altType = TrafInsp.APIListType.apilstNetStatPolVio;
                break;
        }
        if (ddList2.SelectedIndex == 0)
            ObjID = null;
        else
            ObjID = ddList2.SelectedValue;
    }

    /// <summary>
    /// Формирует отображение статистики на основе выборки из источника данных.
    /// </summary>
    /// <param name="stView"></param>
    private void ShowRep(HiddenField stView)
    {
        gsView = stView;
        SaveProfile();
        // Only the table view queries the service. Any other view value just hides the grid.
        if (stView.Value == svTable)
        {
            SetParameters();
            // Sorted by the RxBytes column, descending.
            string TrafXmlData = Serv.GetNetStat(altType, ObjID, cstrSort, TrafInsp.APISortType.apistSortNAsc, IsSortDesc);
            // The maxima must be in the hidden fields before gvRepNetStat.DataBind, because the
            // header row reads them there.
            BindMaxValues(TrafXmlData);

            dsRepNetStat.Data = TrafXmlData;
            dsRepNetStat.DataBind();

            // Column 8 holds the local IP and columns 10–12 the extended info; they follow their
            // check boxes.
            gvRepNetStat.Columns[8].Visible = cbLocIP.Checked;
            gvRepNetStat.Columns[10].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[11].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[12].Visible = cbExtInfo.Checked;

            gvRepNetStat.PageSize = MainProfile.RowsPerPage;
            gvRepNetStat.DataBind();
            // strUnit is set while the header row is bound inside the DataBind above, so the
            // caption shows the unit chosen for this binding. The caption is then wrapped in a
            // table row spanning all columns.
            gvRepNetStat.Caption = Resources.tiportal.MasterMenu_UserCurrStat + ", " + strUnit;
            gvRepNetStat.Caption = "<tr><td colspan='" + gvRepNetStat.Columns.Count + "' class='lbtitle'>"
                + gvRepNetStat.Caption + "</td></tr>";
            gvRepNetStat.Visible = true;
        }
        else
            gvRepNetStat.Visible = false;
    }

    private void BindMaxValues(string TrafXmlData)
    {
        XmlDocument xmlDocElement = new XmlDocument();		//Переменная типа XmlDocument
        // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
        // returned data.
        xmlDocElement.XmlResolver = null;
        xmlDocElement.LoadXml(TrafXmlData);					//Загружаем строку в переменную типа XmlDocument
        XmlNode xmlRoot = xmlDocElement.DocumentElement;

        if (xmlRoot != null)
        {
            // Both MaxRxBytes and MaxTxBytes must be on the root element. If either is missing,
            // GetNamedItem returns null and reading Value throws.
            hfMaxRx.Value = xmlRoot.Attributes.GetNamedItem("MaxRxBytes").Value; //информационный поток только на прием данных
            hfMaxTx.Value = xmlRoot.Attributes.GetNamedItem("MaxTxBytes").Value; //информационный поток только на передачу данных
        }
    }

    /// <summary>
    /// Метод задает параметры выборки из источника данных для "нумерации" страниц отчетности.
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvRepNetStat_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Re-running ShowRep fetches the statistics again from the service and rebinds the grid.
        ShowRep(gsView);
    }


    protected void gvRepNetStat_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            e.Row.Cells[1].Text = Resources.tiportal.UserDefault_UserIDLogonIPTitle;
            e.Row.Cells[2].Text = Resources.tiportal.Rep_Host;
            e.Row.Cells[3].Text = Resources.tiportal.Rep_Protocol;
            e.Row.Cells[4].Text = Resources.tiportal.Rep_RxTitle;
            e.Row.Cells[5].Text = Resources.tiportal.Rep_TxTitle;
            e.Row.Cells[6].Text = Resources.tiportal.Rep_AttrShortText;
            e.Row.Cells[7].Text = Resources.tiportal.Rep_ObjectText;
            e.Row.Cells[8].Text = Resources.tiportal.Rep_LocIP;
            e.Row.Cells[9].Text = Resources.tiportal.Rep_Period;
            e.Row.Cells[10].Text = Resources.tiportal.Rep_Routeface;
            e.Row.Cells[11].Text = Resources.tiportal.Rep_LocMAC;
            e.Row.Cells[12].Text =
                Resources.tiportal.Rep_SpeedLimit + ", " + Resources.tiportal.kbit_sec;

            ulong ulTrrSpead = ulong.Parse(hfMaxRx.Value);
            ulong ulTxSpead = ulong.Parse(hfMaxTx.Value);

            // ulMax is the larger of the two maxima and drives the automatic unit choice. With Rx
            // max 3000 and Tx max 900000 the unit is chosen from 900000.
            ulMax = (ulTrrSpead < ulTxSpead) ? ulTxSpead : ulTrrSpead;

            // A fixed unit takes its factor from the unit list. Automatic mode picks unit and
            // factor from ulMax, so every row shares one factor.
            strUnit = (ddlUnit.SelectedIndex > 0) ? TIPortal.PageUI.GetUnit(ddlUnit, ref ulfactor) :
								TIPortal.TiUtil.GetUnitAuto(ulMax, out ulfactor);

            ulMaxSort = ulTrrSpead;
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string s = (string)DataBinder.Eval(e.Row.DataItem, "Rx");
            double dbRx = double.Parse(s);

            s = (string)DataBinder.Eval(e.Row.DataItem, "Tx");
            double _dbTx = double.Parse(s);

            double dbScale = 0;
            double dbMax = ulMaxSort;
            Image imRx = new Image();
            imRx.ImageUrl = "~/Images/rx.gif";
            // The bar is 50 pixels wide at the Rx maximum. With max 2000 and Rx 500 the scale is
            // 12.5, giving a 12-pixel rx image and a 38-pixel white filler. A row at the maximum
            // gets 50 and no filler. With max 0 and Rx 0 the scale is NaN, both tests below fail,
            // and no bar is drawn.
            dbScale = dbRx / dbMax * 50;
            if (dbScale >= 1)
            {
                imRx.Height = 7;
                imRx.Width = (dbScale <= 50) ? (int)dbScale : 50;
                imRx.BorderColor = System.Drawing.Color.Black;
                imRx.BorderWidth = 1;
                e.Row.Cells[0].Controls.Add(imRx);
            }
            if (dbScale < 50)
            {
                Image imWhite = new Image();
                imWhite.ImageUrl = "~/Images/white.gif";
                imWhite.Height = 7;
                imWhite.Width = 50 - (int)dbScale;
                imWhite.BorderColor = System.Drawing.Color.Black;
                imWhite.Style.Add("border-top", "1px solid black");
                imWhite.Style.Add("border-right", "1px solid black");
                imWhite.Style.Add("border-bottom", "1px solid black");
                // Below 1 pixel no rx image is drawn, so the filler supplies the left border
                // itself.
                if (dbScale < 1)
                    imWhite.Style.Add("border-left", "1px solid black");
                e.Row.Cells[0].Controls.Add(imWhite);
            }

            string strPeerHost = (string)DataBinder.Eval(e.Row.DataItem, "HTTPHost");
            // Falls back from HTTPHost to Host and then to PeerIP when a value is empty or "???".
            if (strPeerHost == "" || strPeerHost == "???")
                strPeerHost = (string)DataBinder.Eval(e.Row.DataItem, "Host");

            if (strPeerHost == "" || strPeerHost == "???")
                strPeerHost = (string)DataBinder.Eval(e.Row.DataItem, "PeerIP");

            string strPeerPort = (string)DataBinder.Eval(e.Row.DataItem, "PeerPort");

            // создаем ссылку на HTTP-хост.
            string NavigateUrl = strPeerHost;

            if (strPeerHost.Trim().Length > 0)
            {
                if (!strPeerHost.StartsWith("http://"))
                    NavigateUrl = "http://" + strPeerHost;
                if (strPeerPort != "")
                    NavigateUrl += ":" + strPeerPort;
            }

            HyperLink hl = new HyperLink();
            hl.Text = HttpUtility.HtmlEncode(strPeerHost);
            hl.NavigateUrl = NavigateUrl;
            hl.Target = "_blank";
            e.Row.Cells[2].Controls.Add(hl);

            // создаем ссылки на обрабатываемый протокол 
            int IPProto = int.Parse(e.Row.Cells[3].Text);
            e.Row.Cells[3].Text = Serv.IPProtoAsString(IPProto);

            int AppProto = 0;
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "AppProto"), out AppProto);
            if (AppProto > 0)
                e.Row.Cells[3].Text += "/" + Serv.AppProtoAsString(AppProto);

            // нарисуем номера портов
            string strLocPort = (string)DataBinder.Eval(e.Row.DataItem, "LocPort");
            // Both ports give " 51000 - 80". Only a local port gives " < 51000" and only a peer
            // port gives " > 80".
            if (strLocPort != "" && strPeerPort != "")
                e.Row.Cells[3].Text += " " + strLocPort + " - " + strPeerPort;
            else
                if (strLocPort != "")
                    e.Row.Cells[3].Text += " < " + strLocPort;
                else
                    if (strPeerPort != "")
                        e.Row.Cells[3].Text += " > " + strPeerPort;

            // Values are divided by the shared factor. Byte units use the default number format;
            // the other units use CurFormatString.
            dbRx /= ulfactor;
            string sdata = dbRx.ToString(
                (ddlUnit.SelectedIndex == (int)TIPortal.TIViewUnits.apiunByte) ?
                null : Resources.tiportal.CurFormatString);

            e.Row.Cells[4].Text = sdata;
            if (cbPackets.Checked)
                e.Row.Cells[4].Text += "/" + (string)DataBinder.Eval(e.Row.DataItem, "RxPackets");

            _dbTx /= ulfactor;
            e.Row.Cells[5].Text = _dbTx.ToString(
                (ddlUnit.SelectedIndex == (int)TIPortal.TIViewUnits.apiunByte) ?
                null : Resources.tiportal.CurFormatString);

            if (cbPackets.Checked)
                e.Row.Cells[5].Text += "/" + (string)DataBinder.Eval(e.Row.DataItem, "TxPackets");

            string s1 = null;

            int CostRx = 0;
            int CostTx = 0;

            // Costs default to 0 when missing or not numeric.
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostRx"), out CostRx);
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostTx"), out CostTx);

            // GetHashCode of this enum gives its int value here, so the test matches the int casts
            // used elsewhere.
            if (ddListTypeRep.SelectedIndex == TIPortal.TIRepTypes.retpUserNTf.GetHashCode())
            {
                string strTariff = (string)DataBinder.Eval(e.Row.DataItem, "Tariff");

                // For the user report, a named tariff shows its DisplayName. Without a tariff, the
                // no-cost text appears only when both costs are 0; otherwise s1 stays null.
                if (string.IsNullOrEmpty(strTariff))
                {
                    if (CostRx == 0 && CostTx == 0)
                    {
                        s1 = Resources.tiportal.Form_NoCostText;
                    }
                }
                else
                {
                    s1 = TIPortal.TI.GetDBTariffAttr(strTariff, new string[] { "DisplayName" })[0];
                }
            }
            else
            {
                // Other report types mark a row only when both costs equal 1.
                s1 = (CostRx == 1 && CostTx == 1) ? Resources.tiportal.Rep_NetStatCtrlAttr : "";
            }

            TIPortal.PageUI.SetShrinkText(e.Row.Cells[6], s1, 15);

            string sStrTime = (string)DataBinder.Eval(e.Row.DataItem, "LastWrite");
            string sEndTime = (string)DataBinder.Eval(e.Row.DataItem, "LastActive");
            DateTime dtStatStartTime = DateTime.Parse(sStrTime);
            DateTime dtStatEndTime = DateTime.Parse(sEndTime);
            // Only the time of day of LastWrite and LastActive is shown, such as "10:15:00 -
            // 10:20:30". The dates are dropped.
            e.Row.Cells[9].Text = dtStatStartTime.TimeOfDay.ToString() + " - " + dtStatEndTime.TimeOfDay.ToString();

            // Ограничение скорости. Общий прием/передача.
            if (cbExtInfo.Checked)
            {
                uint uiRxSpeed = 0, uiTxSped = 0;
                uint.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitRx"), out uiRxSpeed);
                uint.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitTx"), out uiTxSped);
                // The limits appear as "rx/tx" only when at least one is positive. Unparseable
                // values count as 0.
                if (uiRxSpeed > 0 || uiTxSped > 0)
                    e.Row.Cells[12].Text = uiRxSpeed.ToString() + "/" + uiTxSped.ToString();
            }
        }
    }

    /// <summary>
    /// Установка списка пользователей в качестве источника данных.
    /// 
    /// </summary>
    protected void SetUsers()
    {
        const string UnknownUsers = "{AB295F3D-0264-4339-A5AE-2C3FA5690B24}";

        lblList2Title.Text = Resources.tiportal.Rep_ClientText + ":";

        TIPortal.GroupUI.FillddList(ddList2,
            TIPortal.GroupUI.GetUserList("", false));

        // Adds an entry for unknown users at the end, whose fixed identifier is passed as ObjID
        // like a user id.
        ddList2.Items.Add(new ListItem(Resources.tiportal.Rep_UnknownUserGUID, UnknownUsers));
    }

    /// <summary>
    /// Установка данных для счетов, выбранных в списке пользователей.
    /// 
    /// </summary>
    /// <param name="ExtCountType">тип внешнего счета</param>
    protected void SetExtCount(TrafInsp.APIListType ExtCountType)
    {
        lblList2Title.Text = Resources.tiportal.Form_AccountTitle + ":";

        // Copies the accounts of the given list type into ddList2.
        TIPortal.CommonUtil.CopyItems(ddList2.Items, TIPortal.GroupUI.GetExtCountList(ExtCountType));
    }

    /// <summary>
    /// Заполняет второй список (пользователи или счета) в зависимости от типа отчетности.
    /// 
    /// </summary>
    protected void FillDdList2()
    {
        // The user and policy-violation reports list users, and the two account reports list
        // accounts of their own type.
        if ((ddListTypeRep.SelectedIndex == (int)TIPortal.TIRepTypes.retpUserNTf)
            || (ddListTypeRep.SelectedIndex == (int)TIPortal.TIRepTypes.retpPolVio))
        {
            SetUsers();
        }
        else
        {
            if (ddListTypeRep.SelectedIndex == (int)TIPortal.TIRepTypes.retpExtAcctCnt)
                SetExtCount(TrafInsp.APIListType.apilstNetStatCtrlCnt);
            else
                if (ddListTypeRep.SelectedIndex == (int)TIPortal.TIRepTypes.retpInfAcctCnt)
                    SetExtCount(TrafInsp.APIListType.apilstNetStatCharCnt);
        }
    }


    /// <summary>
    /// Происходит при смене типа отчетности.
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ddlTypeRep_Index_Changed(object sender, EventArgs e)
    {
        // Cleared first so items of the previous type do not stay in the list.
        ddList2.Items.Clear();
        FillDdList2();
        gvRepNetStat.Visible = false;
        // Shows the report for the new type at once; ShowRep makes the grid visible again for the
        // table view.
        ShowRep(gsView);
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        ShowRep(gsView);
    }
}

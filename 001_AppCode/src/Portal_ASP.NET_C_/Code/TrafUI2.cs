/*
 * Base page for traffic report pages. A derived page first passes its controls to InitControls,
 * then calls FillElements with its report type, which builds the shared TrafParamUI helper that
 * most later methods use. On load, a user who is not an admin gets only a no-data message. An
 * admin's first load runs the base page load, and each postback rebuilds the list boxes from a
 * hidden field. Derived pages override ShowRep, GetMaxColumn, GetMaxColumn2 and btnStart_Click;
 * the navigation handlers move the NavBarG pager and then call ShowRep to redraw.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxControlToolkit;
using System.Drawing;

using TrafInsp;
using BasePages;
using TIDataObjects;
using ZedGraph;
using eWorld.UI;

namespace TIPortal
{
    public class TrafUI2 : BasePage
    {
        //Контролы   
        private Label lblNoInfo;
        /// <summary>
        /// Context block, hidden in OnLoad for users who are not admins.
        /// </summary>
        private HtmlGenericControl divCntx;
        /// <summary>
        /// Data block, hidden whenever a group selection changes or the parameters are reset, so
        /// stale results are not shown.
        /// </summary>
        private HtmlGenericControl divData;
        private TabContainer Tabs;
        private DropDownList ddlUserGroup;
        private DropDownList ddlExtGroup;
        /// <summary>
        /// Period bounds kept as strings and passed unchanged to SetParameters and
        /// PageUI.GetPeriod.
        /// </summary>
        private string dateStart;
        private string dateEnd;
        private CheckBox cbRx;
        private CheckBox cbTx;
        private CheckBox cbCache;
        private CheckBox cbRxMail;
        private CheckBox cbAccrued;

        /// <summary>
        /// Holds the selected lists sent back by the client; the value "0" means use the default
        /// lists (see FillListBoxes).
        /// </summary>
        private HiddenField hfLsts;
        private ListBox lbSelectedCounters;
        private ListBox lbExistClients;
        private ListBox lbExistGroups;
        private ListBox lbExistCounters;
        /// <summary>
        /// Список доступных контрольных объектов
        /// </summary>
        protected ListItemCollection licExtInfo;
        /// <summary>
        /// Список доступных информационных объектов
        /// </summary>
        protected ListItemCollection licExtCtrl;
        private GridView gvRep;
        //
        // Интерфейс с траффик-движком
        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        //
        // текущий отчет - только для пользователей с полными правами
        protected TrafParamUI paramUI;
        //
        protected string strMPTitle;

        /// <summary>
        /// Only stores references and sets the page title. It must run before FillElements, which
        /// reads ctrlArr, Tabs, the drop-downs and the check boxes stored here.
        /// </summary>
        protected void InitControls(string strMPTitle, Label lblNoInfo, TabContainer Tabs,
            DropDownList ddlUserGroup, DropDownList ddlExtGroup, string dateStart, string dateEnd,
            HiddenField hfLsts, CheckBox cbRx, CheckBox cbTx, CheckBox cbCache, CheckBox cbRxMail, CheckBox cbAccrued,
            ListBox lbSelectedCounters, ListBox lbExistClients, ListBox lbExistGroups, ListBox lbExistCounters,
            HtmlGenericControl divCntx, HtmlGenericControl divData, WebControl[] ctrlArr, GridView gvRep)
        {
            this.strMPTitle = strMPTitle;

            this.lblNoInfo = lblNoInfo;
            this.Tabs = Tabs;
            this.ddlUserGroup = ddlUserGroup;
            this.ddlExtGroup = ddlExtGroup;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
            this.hfLsts = hfLsts;
            this.lbSelectedCounters = lbSelectedCounters;
            this.lbExistClients = lbExistClients;
            this.lbExistGroups = lbExistGroups;
            this.lbExistCounters = lbExistCounters;
            this.cbRx = cbRx;
            this.cbTx = cbTx;
            this.cbCache = cbCache;
            this.cbRxMail = cbRxMail;
            this.cbAccrued = cbAccrued;
            this.divData = divData;
            this.divCntx = divCntx;
            this.ctrlArr = ctrlArr;
            this.gvRep = gvRep;
            Master.Page.Title = PageUI.GetCaption(strMPTitle);
        }

        // общая для всех страниц работа с параметрами отчета
        protected void FillElements(TrafParamUI.TypeRep typeRep)
        {
            // жмем ентер - перезакачиваем списки из ХТТР
            const string strPropAttr = "OnClick";
            // The handler is attached to every control in ctrlArr on every request, postbacks
            // included; null entries in the array are skipped.
            const string strJSVal = "SetLsts();";
            // подготовим выбираемые списки
            licExtInfo = CommonUtil.CopyItemsWithOutAll(licExtInfo, GroupUI.GetExtCountList(TrafInsp.APIListType.ltExtInfo));
            licExtCtrl = CommonUtil.CopyItemsWithOutAll(licExtCtrl, GroupUI.GetExtCountList(TrafInsp.APIListType.ltExtCtrl));
            // по типу отчета - порезать параметры таблиц
            paramUI = new TrafParamUI(typeRep, lbSelectedCounters, lbExistClients, lbExistGroups,
                lbExistCounters, ddlUserGroup, ddlExtGroup, licExtInfo, licExtCtrl);
            // прицепляем обработчики
            foreach (WebControl ctrl in ctrlArr)
                if (ctrl != null)
                    ctrl.Attributes.Add(strPropAttr, strJSVal);
            // тольк первый раз заполняем структуры
            if (IsPostBack) return;

            // Captions and drop-down items below are set only on the first load.
            ApplyLabelProp(this, "lblParam", Resources.tiportal.Form_ParamTitle);
            ApplyLabelProp(this, "lblSelectedCounters", Resources.tiportal.Form_RepCounters + ":");

            // Tab indices are fixed: 0 for clients, 1 for groups, 2 for counters.
            // ddlUserGroup_SelectedIndexChanged and ddlExtGroup_SelectedIndexChanged switch to
            // tabs 0 and 2 by these numbers.
            Tabs.Tabs[0].HeaderText = Resources.tiportal.Form_ClientsText;
            Tabs.Tabs[1].HeaderText = Resources.tiportal.Form_GroupsText;
            Tabs.Tabs[2].HeaderText = Resources.tiportal.Form_CountersText;

            ApplyButtonProp(this, "btnUp", null, Resources.tiportal.Form_UpText);
            ApplyButtonProp(this, "btnDown", null, Resources.tiportal.Form_DownText);
            //
            GroupUI.FillGroupList(ddlUserGroup);
            // An empty group list only shows a message; setup continues.
            if (ddlUserGroup.Items.Count == 0)
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);
            // ext ddl
            ddlExtGroup.Items.Add(new ListItem(Resources.tiportal.Form_ExtCtrlsCntrs, "1"));
            // Item "1" is always present. When info counters exist, "0" (all) goes in front and
            // "2" at the end, giving the order 0, 1, 2; otherwise "1" is the only item.
            if (licExtInfo.Count > 0)
            {
                ddlExtGroup.Items.Insert(0, new ListItem(Resources.tiportal.Form_AllText, "0"));
                ddlExtGroup.Items.Add(new ListItem(Resources.tiportal.Form_ExtInfoCntrs, "2"));
            }
            //выбор отображаемых столбцов в отчете
            ((Panel)FindControl(this, "pnlCTr")).GroupingText = Resources.tiportal.Form_AddToRep + ":";
            // Check box labels use the same index as strClmArr; cbAccrued is optional, and pages
            // without it pass null.
            cbRx.Text = " " + strClmLblArr[0];
            cbTx.Text = " " + strClmLblArr[1];
            cbCache.Text = " " + strClmLblArr[2];
            cbRxMail.Text = " " + strClmLblArr[3];
            if (cbAccrued != null)
                cbAccrued.Text = " " + strClmLblArr[4];

            ApplyButtonProp(this, "btnDef", null, Resources.tiportal.Rep_ResetText);
            //
            if (TIIdentity.Current.PermLevel != APIPermLevel.plFull)
                Tabs.Tabs[2].Enabled = false;
        }
        //
        // типовая работа при загрузке страницы
        // IsPostBack == false
        // 1. вычисляется начало и конец периода
        // 1a. запускается конфигурация конкретной страницы
        // IsPostBack == true
        // 1. страница перекомпонуется - если есть что компоноваться
        protected override void OnLoad(EventArgs e)
        {
            // вывод сообщения об отсуствии данных
            if (!(TI.IsAdmin()))
            {
                // Non-admins skip base.OnLoad entirely, so no profile restore or report happens
                // for them.
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;
            }
            else if (!IsPostBack) // сами данные
                base.OnLoad(e);
            else
                FillListBoxes();
        }
        /// <summary>
        /// Заполнение отчетных параметров из хидден филд
        /// </summary>
        public void FillListBoxes()
        {
            // Any value other than "0" is handed to paramUI to rebuild the selected and available
            // lists.
            if (hfLsts.Value != "0")
                paramUI.FillListBoxes(hfLsts.Value);
            else
                paramUI.FillLBDefault();
        }
        //
        // п.1a
        protected override void DoProfileComponent()
        {
            // SaveComponent switches profileState to Write before calling ProfileComponent; here
            // the current profileState is used.
            ProfileComponent(lbSelectedCounters);
            // заглавные списки
            ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
            ProfileComponent(ddlExtGroup, ddlExtGroup.SelectedIndex);
            // The user, group and counter lists are filled after the two drop-downs are profiled,
            // so they reflect the restored group selections. The list box selections below are
            // profiled only after their items exist.
            if (!IsPostBack)
            {
                paramUI.FillUsersList();
                paramUI.FillGroupsList();
                paramUI.FillExtCntsList();
            }
            //
            ProfileComponent(Tabs, Tabs.ActiveTabIndex);
            // Each list box is profiled by its selected index.
            ProfileComponent(lbExistClients, lbExistClients.SelectedIndex);
            ProfileComponent(lbExistGroups, lbExistGroups.SelectedIndex);
            ProfileComponent(lbExistCounters, lbExistCounters.SelectedIndex);

            ProfileComponent(cbRx, cbRx.Checked);
            ProfileComponent(cbTx, cbTx.Checked);
            ProfileComponent(cbCache, cbCache.Checked);
            ProfileComponent(cbRxMail, cbRxMail.Checked);
            if(cbAccrued != null)
                ProfileComponent(cbAccrued, cbAccrued.Checked);
        }
        //
        // варианты страниц 
        protected virtual void SetParameters(BaseTrafData od)
        {
            // If validation fails, od is left untouched.
            Page.Validate();
            if (Page.IsValid)
            {
                // для полных прав
                od._IsAdminRep = true;
                // Serv is obtained from the current identity when the page object is created.
                od._Serv = Serv;
                // параметры как на лису
                od.SetParameters(lblNoInfo, gvRep, dateStart, dateEnd);
                // получим список взаимоисключающих категорий счетчиков
                od._licTypesLst = paramUI.GetTypesList(lbSelectedCounters.Items);
                //перенос всех счетчиков
                od._licSelectedCounters = CommonUtil.CopyItems(od._licSelectedCounters, lbSelectedCounters.Items);
            }
        }
        //
        protected override void DoShowRep()
        {
            //формирует запрос и выдает результаты запроса, дата, период если смена
            btnStart_Click(null, null);
        }
        //
        // сами данные - потомки должны сделать свои запросы и заполнения
        protected virtual void ShowRep()
        {

        }
        /// <summary>
        /// Сохраняет изменения элемента в профиле пользователя
        /// и перекомпоновывает страницу
        /// </summary>
        /// <param name="ddList"></param>
        private void SaveComponent(DropDownList ddList)
        {
            // не показываем данные, чтобы начать все заново
            divData.Visible = false;
            // перезаписываем в профиль
            profileState = PageProfileState.Write;
            // The selection is written while profileState is Write, then the whole profile is
            // saved.
            ProfileComponent(ddList, ddList.SelectedIndex);
            PageProfile.Save();
        }
        protected void ddlUserGroup_SelectedIndexChanged(Object sender, EventArgs e)
        {
            SaveComponent(ddlUserGroup);
            // The user list is refilled for the new group and the clients tab is shown.
            paramUI.FillUsersList();
            // акивируем вкладку
            Tabs.ActiveTabIndex = 0;
        }
        /// <summary>
        /// выбор контролов
        /// </summary>
        protected void ddlExtGroup_SelectedIndexChanged(Object sender, EventArgs e)
        {
            SaveComponent(ddlExtGroup);
            // The external counter list is refilled and the counters tab is shown.
            paramUI.FillExtCntsList();
            // акивируем вкладку
            Tabs.ActiveTabIndex = 2;
        }
        //
        protected virtual string SetCaption()
        {
            // The caption combines the traffic report title resource with the period bounds.
            string strCaption = PageUI.GetPeriod(Resources.tiportal.Rep_TrafRepTitle, dateStart, dateEnd);
            return strCaption;
        }

        /// <summary>
        /// strClmArr, strClmLblArr and clrClmArr are parallel arrays. Index 0 is Rx, 1 is Tx, 2 is
        /// cache, 3 is SMTP mail and 4 is billed traffic, matching the check box order in GetMax
        /// and GetMax2.
        /// </summary>
        protected string[] strClmArr = new string[] { "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "BillTraffic" };
        protected string[] strClmLblArr = new string[] { Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle, Resources.tiportal.Rep_CacheReadTitle,
                Resources.tiportal.Rep_SMTPTitle, Resources.tiportal.UserDefault_PriceTimeTab3 };
        protected Color[] clrClmArr = new Color[] { Color.Red, Color.Blue, Color.Green, Color.Magenta, Color.Brown };

        /// <summary>
        /// Default returns 0, so without an override GetMax2 returns 1.
        /// </summary>
        protected virtual ulong GetMaxColumn2(string strRow, int iStart, int iEnd)
        {
            return 0;
        }
        protected ulong GetMax2(int iStart, int iEnd)
        {
            // Same selection logic as GetMax, but it asks GetMaxColumn2 for each column's maximum.
            ulong ulMax = 0;
            CheckBox[] cbArr = new CheckBox[]{cbRx, cbTx, cbCache, cbRxMail, cbAccrued};
            // Speed reports never include the fifth column, whatever the state of cbAccrued.
            if (paramUI.typeRep == TrafParamUI.TypeRep.tr_speed)
                cbArr[4] = null;
            for (int i = 0; i < cbArr.Length; i++)
            {
                if (cbArr[i] != null && cbArr[i].Checked)
                {
                    // ulMaxRx is a shared field, so after the loop it holds the last checked
                    // column's value, not necessarily the maximum.
                    ulMaxRx = GetMaxColumn2(strClmArr[i], iStart, iEnd);
                    if (ulMaxRx > ulMax)
                        ulMax = ulMaxRx;
                }
            }
            // A zero result is never returned. If no box is checked or all values are 0, the
            // result is 1. Example: Rx checked with a maximum of 500 and Tx checked with 800 gives
            // 800.
            if (ulMax == 0)
                ulMax = 1;
            return ulMax;
        }
        //
        protected virtual ulong GetMaxColumn(string strRow, int iStart, int iEnd)
        {
            // Default returns 0; derived pages supply the real column scan over positions iStart
            // to iEnd.
            return 0;
        }
        /// <summary>
        /// библиотечная функция - получает максимальное из типа траффика в выдаче
        /// </summary>
        /// <param name="iStart">начальная позиция</param>
        /// <param name="iEnd">конечная позиция</param>
        /// <returns>максимум</returns>
        protected ulong GetMax(int iStart, int iEnd)
        {
            // Only checked columns count. For example, with only cbTx checked, the result is
            // GetMaxColumn("TxBytes", ...) or 1 if that is 0.
            ulong ulMax = 0;
            CheckBox[] cbArr = new CheckBox[]{cbRx, cbTx, cbCache, cbRxMail, cbAccrued};
            // The fifth slot is cleared so speed reports ignore billed traffic.
            if (paramUI.typeRep == TrafParamUI.TypeRep.tr_speed)
                cbArr[4] = null;
            for (int i = 0; i < cbArr.Length; i++)
            {
                if (cbArr[i] != null && cbArr[i].Checked)
                {
                    ulMaxRx = GetMaxColumn(strClmArr[i], iStart, iEnd);
                    if (ulMaxRx > ulMax)
                        ulMax = ulMaxRx;
                }
            }
            if (ulMax == 0)
                ulMax = 1;
            return ulMax;
        }
        //
        protected ulong ulfactor = 1;
        // навигационная панель
        protected NavBarG nvBarG = new NavBarG();        
        //
        protected int iObjPerPage;
        protected int iMaxCount;
        protected string strUnit;
        protected double dMaxX; //макс значение оси х
        protected double dMaxXFloor;
        /// <summary>
        /// Scratch value written by GetMax and GetMax2 on each checked column.
        /// </summary>
        protected ulong ulMaxRx = 0;
        //
        //Гауг-контролы
        private WebControl[] ctrlArr;
        /// <summary>
        /// The page navigation handlers move the pager first, then redraw with ShowRep.
        /// </summary>
        protected void ddlCurrPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            nvBarG.ddlCurrPage_SelectedIndexChanged(sender, e);
            ShowRep();
        }
        //
        protected virtual void btnStart_Click(object sender, EventArgs e)
        {
            // Speed reports keep the pager as it is; every other report type reinitialises it on
            // each start.
            if (paramUI.typeRep != TrafParamUI.TypeRep.tr_speed)
                nvBarG.InitNavBarG();
        }
        protected void btnPrev_Click(object sender, EventArgs e)
        {
            nvBarG.btnPrev_Click(sender, e);
            ShowRep();
        }
        protected void btnNext_Click(object sender, EventArgs e)
        {
            nvBarG.btnNext_Click(sender, e);
            ShowRep();
        }
        protected void btnEnd_Click(object sender, EventArgs e)
        {
            nvBarG.btnEnd_Click(sender, e);
            ShowRep();
        }
        protected virtual void btnDef_Click(object sender, EventArgs e)
        {
            // Both drop-downs return to their first items, which for ddlExtGroup is "0" when info
            // counters exist.
            ddlUserGroup.SelectedIndex = 0;
            ddlExtGroup.SelectedIndex = 0;
            paramUI.FillLBDefault();
            Tabs.ActiveTabIndex = 0;
            cbRx.Checked = true;
            cbTx.Checked = true;
            cbCache.Checked = true;
            cbRxMail.Checked = true;
            // For speed reports cbAccrued is left as it is.
            if (paramUI.typeRep != TrafParamUI.TypeRep.tr_speed)
                cbAccrued.Checked = false;
            // The reset state is persisted, then the results area is hidden until the next start.
            SaveProfile();
            // зачистка отображения
            divData.Visible = false;
        }
    }
}

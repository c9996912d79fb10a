using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace TIDataObjects
{
    /// <summary>
    /// Shared state and SQL fragments for the traffic reports. The caller sets the public fields
    /// before the query is built, and the flags below steer how the query text is assembled.
    /// </summary>
    public abstract class BaseTrafData : SimpleDataObject
    {
        public bool _IsAdminRep;            // Вызов данных для отчета выполняется в режиме администратора с правами на отчет
        public bool _IsBaseSort;            // Для ручной сортировки результата запроса. true - выполняется сортировка по GUID(в порядке,
                                            // обратном тому, в котором выбраны виртуальные счетчики на закладке отчета
        public ListItemCollection _licTypesLst;
        public ListItemCollection _licSelectedCounters;
        /// <summary>
        /// Интерфейс для вызова функций из библиотеки Tiadmin.
        /// </summary>
        public TrafInsp.ITrafInspAdmin _Serv;

        // Выбранный конкретный тариф (или null - выбраны все тарифы)
        public string tariffGUID = null;

        /// <summary>
        /// Read while the client or group query text is built: when true, no GUID condition is
        /// added. GetSelGroupsQuery sets it for a single item and resets it right after.
        /// </summary>
        protected bool IsNoGuidFilter = false;      // Не выполняется фильтр по GUID сервера и его групп,т.к.
                                                    // администратор выполняет отчет по системному счетчику из-под учетной записи с правами на отчет

        protected bool IsSelClientsBuild = false;    // true - выполняется сбор данных по вирт. счетчику "Выбранные клиенты"
        protected bool IsSelGroupsBuild = false;     // .. выбранные группы

        /// <summary>
        /// Удаляет GUID из строки GUID-ов
        /// strUList- список GUID'ов (через запятую и в скобках)
        /// ind - индекс GUID (0)
        /// После выполнения функции strList не содержит GUID с индексом ind
        /// </summary>
        protected void GetGuidListWithOutVoid(ref string strUList, int ind)
        {
            // ind is the position of the "''" entry. Entries must be separated by exactly ", "
            // (comma and one space). At the front, the four characters "'', " are cut. Elsewhere,
            // the two separator characters before the entry and its two quotes are cut. Example:
            // "'{A}', ''" with ind 7 becomes "'{A}'"; a lone "''" becomes an empty string.
            if (ind == 0)
                strUList = strUList.Substring((strUList.Length > 2) ? 4 : 2);   // Удаляем оба GUID("''" и ","), если в списке 2 GUID-а
                                                                                // и только первый (''), иначе только первый GUID("''")
            else
                strUList = strUList.Substring(0, ind - 2) + strUList.Substring(ind + 2);
        }

        protected string BuildIndex(string strIndex)
        {
            // The index hint is emitted only for the log database type. Every other database gets
            // an empty string, so callers can splice the result in unconditionally.
            if (!String.IsNullOrEmpty(strIndex) && IsLogDBType(GetDBType()))
                return "indexed by " + strIndex;
            return "";
        }

        protected string GetIn1()
        {
            // Money is the difference between two snapshots, D2 minus D1, of billed amount times
            // price, for traffic and for time separately. Each fragment starts with a comma or a
            // join so it can be appended to an existing select list or from clause.
            string strIn1 = "\r\n" +
                                "/**/\r\n" + 
                           "                           , SUM(D2.BillTraffic*D2.Price - D1.BillTraffic*D1.Price) as MoneyTraffic, SUM(D2.BillTime*D2.PriceTime - D1.BillTime*D1.PriceTime) as MoneyTime\r\n" +
                           "/**/\r\n";
            return strIn1;
        }

        protected string GetIn2()
        {
            // Values stored with the ended session override the tariff defaults through Coalesce.
            // The tariff description is used only where the session value is null.
            string strIn2 = "\r\n" +
                                "/**/\r\n" + 
                           "                                 , " + _dc.GetFunObject() + "GetBillTime(UserBillLog.DayWork, UserBillLog.TimeWork, Coalesce(UserStopSessLog.TimeDaily, TariffDesc.TimeDaily), UserBillLog.BillTime) as BillTime, \r\n" +
                           "                                 " + _dc.GetFunObject() + "GetBillTraffic(UserCounterLog.RxBytes, UserCounterLog.TxBytes, UserCounterLog.CacheBytes, UserCounterLog.RxMailBytes, UserCounterLog.TxMailBytes, Coalesce(UserStopSessLog.ProxyCacheCorr, TariffDesc.ProxyCacheCorr), Coalesce(UserStopSessLog.MailCorr, TariffDesc.MailCorr),  Coalesce(UserStopSessLog.TxCorr, TariffDesc.TxCorr), Coalesce(UserStopSessLog.BillType, TariffDesc.BillType), Coalesce(UserStopSessLog.TrafExclude, TariffDesc.TrafExclude)) as BillTraffic,\r\n" +
                           "                                 Coalesce(UserStopSessLog.Price, TariffDesc.Price) as Price, Coalesce(UserStopSessLog.PriceTime, TariffDesc.PriceTime) as PriceTime\r\n" +
                           "/**/\r\n";
            return strIn2;
        }

        protected string GetIn3()
        {
            // The user column is wrapped in the provider's own bracket characters so it is parsed
            // as an identifier on every database type.
            string strIn3 = "\r\n" +
                                "/**/\r\n" +
                           String.Format("                                 left join UserStopSessLog on UserCounterLog.Tariff=UserStopSessLog.Tariff and UserStopSessLog.{0}user{1}=UserCounterLog.{0}user{1} and UserStopSessLog.StartSession=UserBillLog.StartSession\r\n", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) +
                           "                                 left join TariffDesc on UserCounterLog.Tariff=TariffDesc.GUID\r\n" +
                            "/**/\r\n";
            return strIn3;
        }
    }

    public class TrafData2 : BaseTrafData
    {
        /// <summary>
        /// Entry for the empty value inside a quoted GUID list. It is taken out of the IN list and
        /// handled by a separate condition.
        /// </summary>
        private const string cstrVoidGuid = "''";
        private string strSortExpr;         // здесь сохраняется значение sortExpression (в GetSQL(), затем
                                            // используется в GetData
        private bool IsAfterSort = false;   // флаг: вызывать ли после выполнения запроса встроенную сортировку DataView 
        private bool IsNoSort = true;       // флаг говорит о том, вызывается ли ф-я GetSQL(sortExpression) с sortExpression = "" 
                                            // (или IsBaseSort = true) - в этом случае в поле "Row" помещаются номера
                                            // виртуальных счетчиков по порядку, в котором они выбраны на закладке отчета
        public bool IsTableMode = false;    // Показывает, вызывается ли GetData при нажатии кнопки "Применить" на закладке,
                                            // или же при показе самого отчета

 
        // Для отчета по объему трафика (проконтролированного и реального) выполняется запрос,
        // в котором суммируется весь трафик за определенный период ( при заданных параметрах).

        /// <summary>
        /// Для частичного списка GUID (для трафика по группе- удаленных GUID-ов)
        /// выполняется дополнительное условие, чтобы клиенты, удаленные из
        /// запрашиваемой группы, не показывались в списке результата.
        /// </summary>
        /// <returns>strPreUList- вернуть измененную строку GUID-ов</returns>
        /// <summary>
        /// Проверяет, что строка содержит только GUID-ы в кавычках (или "''") через запятую
        /// </summary>
        private static string CheckGuidList(string strUList)
        {
            // Every comma-separated item, after trimming, must be quoted. "''" is accepted as is;
            // anything longer must parse as a Guid between the quotes. An empty list splits into
            // one empty item and is rejected. The string is returned unchanged, spacing included,
            // and GetGuidListWithOutVoid depends on that.
            foreach (string strItem in strUList.Split(','))
            {
                string s = strItem.Trim();
                Guid g;
                if (s.Length < 2 || s[0] != '\'' || s[s.Length - 1] != '\'' ||
                    (s.Length > 2 && !Guid.TryParse(s.Substring(1, s.Length - 2), out g)))
                    throw new ArgumentException("Invalid GUID list", "strUList");
            }
            return strUList;
        }

        protected string GetGuidCond(string strUList)
        {
            strUList = CheckGuidList(strUList);
            string subCond = null;
            string strCond = "UsersAndGroups.OwnerGroup";
            // Only an exact "''" counts as the sole entry; any other list containing it keeps its
            // real GUIDs in the IN clause.
            bool IsOnlyVoidGuid = (strUList == cstrVoidGuid);
            int ind = strUList.LastIndexOf(cstrVoidGuid);
            // Result shapes are "OwnerGroup in (list) or (nullcheck and IsGroup=0)", just
            // "(nullcheck and IsGroup=0)", or "OwnerGroup in (list)". All are balanced; the caller
            // closes its own " and (".
            if (ind >= 0)
            {
                subCond = _dc.CheckStrValNULL(strCond);
                if (!IsOnlyVoidGuid)
                {
                    // Убираем "''" из строки GUID-ов, если была "''" не единственная в списке
                    GetGuidListWithOutVoid(ref strUList, ind);
                    strCond = strCond + " in (" + strUList + ") or (" + subCond;
                }
                else    // Не убираем "''", если была единственная в списке
                    strCond = "(" + subCond;
                // isGroup должен	быть выключен, т.к. при выборке все клиенты,
                // удаленные из группы, перебрасываются в группу id=0

                strCond = strCond + " and UsersAndGroups.IsGroup=0 /*and UsersAndGroups.IsAccGroup=0*/)";
            }
            else
                strCond = strCond + " in (" + strUList + ")";
            return strCond;
        }

        /// <summary>
        /// Builds one union part, either for clients (grouped by the client's GUID) or for groups
        /// (grouped by OwnerGroup, then joined back to the group's own row). Its column list and
        /// order must match every other part of the union built in GetSQL.
        /// </summary>
        protected string GetClientsQuery(string strUList, bool IsForGroup)
        {
            string strGuidMembers, strLeftJoin, strWhere, strGroupField;
            if (!IsForGroup)
            {
                strGuidMembers = "GID as \"GUID\", DisplayName as \"DisplayName\"";
                strLeftJoin = "";
                // The trailing ")" closes the " and (" that the WHERE clause opens when
                // IsNoGuidFilter is false.
                strWhere = "UsersAndGroups.GUID in (" + CheckGuidList(strUList) + "))";
                strGroupField = "GUID";
            }
            else
            {
                // Some rows find no UsersAndGroups row in the outer left join. These get the
                // zero-GUID literal as key and the Admin_OutOfGroup text as name; outside MSSQL an
                // empty GUID is mapped the same way. FillSelItem matches on that same literal.
                strGuidMembers = (GetDBType() == TrafInsp.APIDBType.adtMSSQL ?
                            _dc.SQLGuidToString("coalesce(UsersAndGroups.GUID, '{00000000-0000-0000-0000-000000000000}')", false) : "case UsersAndGroups.GUID when '' then '{00000000-0000-0000-0000-000000000000}' else Coalesce(UsersAndGroups.GUID, '{00000000-0000-0000-0000-000000000000}') end") +
                    " as \"GUID\", \r\n" +
                    "                    coalesce(UsersAndGroups.DisplayName, '" + Resources.tiportal.Admin_OutOfGroup + "') as \"DisplayName\"";

                strLeftJoin = "left join UsersAndGroups on ResTable.GID=UsersAndGroups.GUID";
                // Without the GUID filter, the WHERE clause keeps only the server condition. No
                // parenthesis is opened there, so none is closed here.
                if (IsNoGuidFilter)
                    strWhere = "";
                else
                {
                    strWhere = GetGuidCond(strUList) + ")";
                }
                strGroupField = "OwnerGroup";
            }

            // The query has three levels. The inner select joins each traffic row to its session
            // and tariff settings. The middle one groups by GUID and those settings, so
            // GetBillTime and GetBillTraffic run once per tariff combination. The outer one adds
            // these up per client or group. The period is half-open: Time >= start and < end. The
            // tariff filter sits in the join rather than in WHERE, so clients without matching
            // traffic still appear with zero sums. DayWork and TimeWork count only when the
            // session's tariff equals the traffic row's tariff.
            string strQuery =
            @"Select 
					" + strGuidMembers + @", coalesce(Sum(RxBytes), 0) as ""RxBytes"", coalesce(Sum(TxBytes), 0) as ""TxBytes"", coalesce(Sum(CacheBytes), 0) as ""CacheBytes"", 
					coalesce(Sum(RxMailBytes), 0) as ""RxMailBytes"", coalesce(Sum(TxMailBytes), 0) as ""TxMailBytes"", 
					coalesce(Sum(BillTraffic), 0) as ""BillTraffic"", coalesce(Sum(BillTraffic*Price), 0) as ""MoneyTraffic"", coalesce(Sum(BillTime*PriceTime), 0) as ""MoneyTime"" 
				from (                   
					Select 
						GUID as ""GID"", DisplayName as ""DisplayName"", coalesce(Sum(RxBytes), 0) as ""RxBytes"", coalesce(Sum(TxBytes), 0) as ""TxBytes"", coalesce(Sum(CacheBytes), 0) as ""CacheBytes"", 
						coalesce(Sum(RxMailBytes), 0) as ""RxMailBytes"", coalesce(Sum(TxMailBytes), 0) as ""TxMailBytes"", 
						" + _dc.GetFunObject() + @"GetBillTime(coalesce(Sum(DayWork), 0), coalesce(Sum(TimeWork), 0), coalesce(TimeDaily, 0), 0) as BillTime, 
						" + _dc.GetFunObject() + @"GetBillTraffic(Sum(RxBytes), Sum(TxBytes), Sum(CacheBytes), Sum(RxMailBytes), Sum(TxMailBytes), coalesce(ProxyCacheCorr, 0), coalesce(MailCorr, 0), coalesce(TxCorr, 0), coalesce(BillType, 0), coalesce(TrafExclude, 0)) as BillTraffic,
						Price, PriceTime
					from
						(           
							Select 
								UsersAndGroups." + strGroupField + @" as GUID, UsersAndGroups.DisplayName, RxBytes, TxBytes, CacheBytes, RxMailBytes, TxMailBytes, 
								Coalesce(UserStopSessLog.Price, TariffDesc.Price) as Price, Coalesce(UserStopSessLog.PriceTime, TariffDesc.PriceTime) as PriceTime,                                 
								Case when UserStopSessLog.tariff=UserTrafficLog.Tariff then UserTrafficLog.DayWork else 0 end as DayWork, 
								Case when UserStopSessLog.tariff=UserTrafficLog.Tariff then UserTrafficLog.TimeWork else 0 end as TimeWork, 
								Coalesce(UserStopSessLog.TimeDaily, TariffDesc.TimeDaily) as TimeDaily,                                
								Coalesce(UserStopSessLog.ProxyCacheCorr, TariffDesc.ProxyCacheCorr) as ProxyCacheCorr, 
								Coalesce(UserStopSessLog.MailCorr, TariffDesc.MailCorr) as MailCorr,  
								Coalesce(UserStopSessLog.TxCorr, TariffDesc.TxCorr) as TxCorr, 
								Coalesce(UserStopSessLog.BillType, TariffDesc.BillType) as BillType, 
								Coalesce(UserStopSessLog.TrafExclude, TariffDesc.TrafExclude) as TrafExclude
							from 
								UsersAndGroups 
                                left join UserTrafficLog on UsersAndGroups.GUID=UserTrafficLog.GUID and UserTrafficLog.Time>='" + _dc.ToSQLStr(System.DateTime.Parse(_strDate1)) + "' and UserTrafficLog.Time<'" + _dc.ToSQLStr(System.DateTime.Parse(_strDate2)) + "'" +
                                (tariffGUID == null ? "" : " and UserTrafficLog.Tariff='" + tariffGUID.Replace("'", "''") + "'") + @" 
                                left join UserStopSessLog on UserTrafficLog.Tariff=UserStopSessLog.Tariff and UserStopSessLog." + String.Format("{0}user{1}", _dc.GetOpeningBracket(), _dc.GetClosingBracket()) + @"=UserTrafficLog.GUID and UserStopSessLog.StartSession=UserTrafficLog.StartSession
                                left join TariffDesc on UserTrafficLog.Tariff=TariffDesc.GUID 
                                where " + 
                                    _dc.WhereServerID("UsersAndGroups") + (IsNoGuidFilter ? "" : " and (") +
								strWhere + @"
						) as ResTableDetal                    
					group by GUID, DisplayName,TimeDaily, ProxyCacheCorr, MailCorr, TxCorr, BillType,TrafExclude, Price, PriceTime";
            // Groups are keyed by the joined UsersAndGroups row, clients by the GID column of the
            // middle level.
            strQuery +=
                @"
                    ) as ResTable
                    " + strLeftJoin + @"
              group by " +
            (IsForGroup ? "UsersAndGroups.GUID, UsersAndGroups.DisplayName" : "GID, DisplayName");
            return strQuery;
        }

        /// <summary>
        /// Трафик по группам. В запрос передаются автоматически полученные GUID
        /// всех групп
        /// strGroupGuid - GUID групп
        /// </summary>
        protected string GetGroupsQuery(string strGroupGuid)
        {
            return GetClientsQuery(strGroupGuid, true);
        }

        /// <summary>
        /// Формирует шаблон для виртуального счетчика. Для числовых полей подставляются 0 и в качестве значения GUID
        /// используется VirtCntGuid (берется из структуры счетчика)
        /// </summary>
        protected string GetGroupsQuery2(ListItem liGr)
        {
            // Placeholder row with zero totals under the virtual counter GUID; FillSelItem writes
            // the real sums into it after the query. VirtCntGuid must be among the selected
            // counters, otherwise FindByValue returns null and li.Text throws.
            string strVirtCntGuid = liGr.Attributes["VirtCntGuid"];
            ListItem li = _licSelectedCounters.FindByValue(strVirtCntGuid);

            string strQuery2 =
                @"
                  Select 
                     " + _dc.SQLGuidValueToString(strVirtCntGuid) +
                          @" as ""GUID"", '" + li.Text.Replace("'", "''") + @"' as ""DisplayName"", 0 as ""RxBytes"", 0 as ""TxBytes"", 0 as ""CacheBytes"", 0 as ""RxMailBytes"", 0 as ""TxMailBytes"", 
                     0 as ""BillTraffic"", 0 as ""MoneyTraffic"", 0 as ""MoneyTime""";
            return strQuery2;
        }

        /// <summary>
        /// Сумирует значения для всех выбранных вирт. счетчиков (возможно при выборке пересекающихся значений transport)
        /// </summary>
        protected string GetSelGroupsQuery(ListItem liSelGr)
        {
            string strVirtCntGuid = liSelGr.Attributes["VirtCntGuid"];
            ListItem li = _licSelectedCounters.FindByValue(strVirtCntGuid);
            // Collapses the group query for this item into a single row named after the virtual
            // counter, summing every column.
            string strQuery =
                @"Select 
                     " + _dc.SQLGuidValueToString(strVirtCntGuid) +
                          @" as ""GUID"", '" + li.Text.Replace("'", "''") + String.Format(@"' as ""DisplayName"", coalesce(Sum({0}RxBytes{1}), 0) as ""RxBytes"", coalesce(Sum({0}TxBytes{1}), 0) as ""TxBytes"", 
                     coalesce(Sum({0}CacheBytes{1}), 0) as ""CacheBytes"", coalesce(Sum({0}RxMailBytes{1}), 0) as ""RxMailBytes"", coalesce(Sum({0}TxMailBytes{1}), 0) as ""TxMailBytes"", 
                     coalesce(Sum({0}BillTraffic{1}), 0) as ""BillTraffic"", coalesce(Sum({0}MoneyTraffic{1}), 0) as ""MoneyTraffic"", coalesce(Sum({0}MoneyTime{1}), 0) as ""MoneyTime"" 
                  from 
                    (", _dc.GetOpeningBracket(), _dc.GetClosingBracket());
            // The flag must be set before GetClientsQuery runs, because it is read while that text
            // is built.
            if (strVirtCntGuid == "{04148472-37F5-4B8C-AE21-DC56C255D862}" || strVirtCntGuid == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}")
            {                                                               // Для вирт. счетчиков для группы "выбранные группы" и "выбранные клиенты"
                if (TrafInsp.TIIdentity.Current.PermLevel == TrafInsp.APIPermLevel.plView) // не выполняем фильтр по GUID'у текущего сервера (только для пользователя с лимитированным правом на отчет)
                    IsNoGuidFilter = true;
            }
                strQuery = strQuery + GetClientsQuery(liSelGr.Value, true);
                strQuery = strQuery + @"
                    ) as L3";
                // Reset so the next item in the list is filtered again.
                IsNoGuidFilter = false;
            return strQuery;
        }

        /// <summary>
        /// Шаблон для запросов о счетчиках
        /// strUList - список GUID-ов
        /// </summary>
        protected string GetCountersQuery(string strUList)
        {
            string strQuery = null;
            // ServerID is projected from ExtCounterDesc only for an external database.
            string strServerIdField = _dc.f_extdb ? ", ServerID" : "";
            // Counters carry only received and sent bytes. The other columns are zero literals so
            // the column count and order match the other union parts. The half-open date range
            // sits in the join, so a counter with no traffic in the period still returns one row
            // of zeros.
            strQuery =
            @"
                Select 
                   " + _dc.SQLGuidToString("CNT", "GUID") + @", CNT.DisplayName as ""DisplayName"", coalesce(SUM(CounterTrafficLog.RxBytes), 0) as ""RxBytes"", coalesce(SUM(CounterTrafficLog.TxBytes), 0) as ""TxBytes"", 
                   0 as ""CacheBytes"", 0 as ""RxMailBytes"", 0 as ""TxMailBytes"", 0 as ""BillTraffic"", 0 as ""MoneyTraffic"", 0 as ""MoneyTime""  
                from (Select GUID, DisplayName" + strServerIdField + @" from ExtCounterDesc ) as CNT 
                left join CounterTrafficLog on CounterTrafficLog.Time>='" + _dc.ToSQLStr(System.DateTime.Parse(_strDate1)) + "' and CounterTrafficLog.Time<'" + _dc.ToSQLStr(System.DateTime.Parse(_strDate2)) + "' and " + _dc.WhereServerID("CounterTrafficLog") + 
                    @" and CNT.GUID=CounterTrafficLog.GUID 
                where " + _dc.WhereServerID("CNT") + @" and CNT.GUID in (" + CheckGuidList(strUList) + @")
                group by CNT.GUID, CNT.DisplayName";
            return strQuery;
        }

        protected string GetCountersQuery2(ListItem liCnt)
        {
            // Same wrapping as GetSelGroupsQuery: the counters listed in Value are summed into one
            // row named after the virtual counter.
            string strVirtCntGuid = liCnt.Attributes["VirtCntGuid"];
            ListItem li = _licSelectedCounters.FindByValue(strVirtCntGuid);
            string strGuidsByR0 = liCnt.Value;
            string strBasicQuery =
                @"Select 
                      " + _dc.SQLGuidValueToString(strVirtCntGuid) +
                          @" as ""GUID"", '" + li.Text.Replace("'", "''") + String.Format(@"' as ""DisplayName"", coalesce(Sum({0}RxBytes{1}), 0) as ""RxBytes"", coalesce(Sum({0}TxBytes{1}), 0) as ""TxBytes"", 
                      coalesce(Sum({0}CacheBytes{1}), 0) as ""CacheBytes"", coalesce(Sum({0}RxMailBytes{1}), 0) as ""RxMailBytes"", coalesce(Sum({0}TxMailBytes{1}), 0) as ""TxMailBytes"", 
                      coalesce(Sum({0}BillTraffic{1}), 0) as ""BillTraffic"", coalesce(Sum({0}MoneyTraffic{1}), 0) as ""MoneyTraffic"", coalesce(Sum({0}MoneyTime{1}), 0) as ""MoneyTime"" 
                   from 
                     (", _dc.GetOpeningBracket(), _dc.GetClosingBracket());

            string strQuery = null;
            strQuery = strBasicQuery + GetCountersQuery(strGuidsByR0);
            strQuery = strQuery + 
                    @"
                     ) as ResTbl";
            return strQuery;
        }

        /// <summary>
        /// Формирует запрос, объединяющий (union) запросы по всем выбранным счетчикам
        /// </summary>
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
        {
            // With no type list, the stored query is returned as it is. Each item's Text is a type
            // code and its Value the quoted GUID list for that part.
            if (_licTypesLst != null)
            {
                string strQuery2 = null;
                foreach (ListItem li in _licTypesLst)
                {
                    if (li.Value != null)
                    {
                        // Codes 4 and 6 emit only a placeholder row and raise the flag that makes
                        // GetData fill it. Codes 3 and 5 sum a group query, and codes 7, 8 and 9
                        // sum counters.
                        if (li.Text == "0")
                            strQuery2 = GetClientsQuery(li.Value, false);
                        else if (li.Text == "1")
                            strQuery2 = GetGroupsQuery(li.Value);
                        else if (li.Text == "2")
                            strQuery2 = GetCountersQuery(li.Value);
                        else if (li.Text == "4" || li.Text == "6")
                        {
                            strQuery2 = GetGroupsQuery2(li);
                            if (li.Text == "4")
                                IsSelClientsBuild = true;
                            else 
                                IsSelGroupsBuild = true;
                        }
                        else if (li.Text == "3" || li.Text == "5")
                            strQuery2 = GetSelGroupsQuery(li);
                        else if (li.Text == "7")
                        {
                            strQuery2 = GetCountersQuery2(li);
                        }
                        else if (li.Text == "8" || li.Text == "9")
                            strQuery2 = GetCountersQuery2(li);
                        // Parts are joined with union, which also drops rows that are identical in
                        // every column.
                        if (strQuery2 != null)
                        {
                            if (_strQuery == null)
                                _strQuery = strQuery2;
                            else
                                _strQuery = _strQuery +
                                @" 
                                union 
                               " + strQuery2;
                        }
                    }
                }
                string strQuery;
                // The assignment records in IsNoSort which branch ran. Rows are numbered by the
                // position of their GUID among the selected counters: for selected A, B, C, rows
                // of A get 0, B 1 and C 2. A GUID not in that list matches no WHEN and gets a null
                // Row.
                if (IsNoSort = ((sortExpression == "") || _IsBaseSort)) // сортировка по порядку выбора счетчиков на закладке отчета
                {
                    strQuery =
                    @"
                      Select *, 
                         case " + _dc.FieldForCase("GUID") + " ";
                    for (int i = 0; i < _licSelectedCounters.Count; i++)
                        strQuery = strQuery + @" 
                              when '" + _licSelectedCounters[i].Value.Replace("'", "''") + @"' then " + i;
                    strQuery = strQuery +
                    @" 
                         end as ""Row""
                      from (" + _strQuery + @"
                           ) as T1 
                           order by " + _dc.GetOrderFields("Row");
                    _strQuery = strQuery;
                }
                else
                {
                    strSortExpr = sortExpression;
                    // When a placeholder row has to be filled, ORDER BY is left out. The stored
                    // expression is then applied by a DataView in GetData, after the totals are
                    // written. IsAfterSort is assigned only here, so the selection-order branch
                    // leaves it unchanged.
                    if (!(IsAfterSort = (IsSelClientsBuild || IsSelGroupsBuild))) // для "выбранных клиентов" и "выбранных групп" сортировка выполняется
                                                                                // после заполнения их данных (в GetData)
                        _strQuery = _strQuery + @"
                   order by " + _dc.GetOrderFields(sortExpression);
                }

            }
            return _strQuery;
        }

        /// <summary>
        /// Для "выбранных клиентов" и "выбранных групп" sortExpr не встраивается в запрос,
        /// а сортировка выполняется после заполнения данных классом DataView
        /// </summary>
        public override DataSet GetData(string sortExpression)
        {
            // The result always holds at least one table, possibly empty, so a bound grid never
            // gets a DataSet without tables.
            DataSet ds = new DataSet();
            TextReader objTextReader = DoQuery(sortExpression, 0, 0);
            if (objTextReader != null)
            {
                try
                {
                    // Any exception while reading the reply as XML sets the error state. The
                    // message is shown on the page only outside table mode.
                    ds.ReadXml(objTextReader);
                }
                catch
                {
                    string strResError = Resources.tiportal.Rep_DBIncorrectData;
                    queryResult = QueryResult.Error;    //Судя по всему нам прислали ошибку вместо xml          
                    errorStr = strResError;
                    if (!IsTableMode)
                        SetError(strResError);
                    ds.Tables.Clear();                  // Для того, чтобы грид не выдал Dataset not initiallized
                    ds.Tables.Add(new DataTable());
                    return ds;
                }

                if (ds.Tables.Count > 0)
                {
                    // Flags are cleared before filling so a second call on the same object does
                    // not add the sums again. Filling must come before the DataView sort, because
                    // ToTable copies the rows and later edits to the original table would be lost.
                    if (IsSelClientsBuild)
                    {
                        IsSelClientsBuild = false;
                        FillSelItem(ds.Tables[0], "4");
                    }
                    if (IsSelGroupsBuild)
                    {
                        IsSelGroupsBuild = false;
                        FillSelItem(ds.Tables[0], "6");
                    }
                    if (IsAfterSort)
                    {
                        DataView dv = new DataView(ds.Tables[0]);
                        // For example, "RxBytes" DESC with the double quotes becomes RxBytes DESC.
                        dv.Sort = strSortExpr.Replace("\"", String.Empty);  // убираем кавычки, с которыми DataView не работает
                        DataTable dt2 = dv.ToTable();
                        ds.Tables.Clear();
                        ds.Tables.Add(dt2);
                    }
                }
            }
            if (ds.Tables.Count == 0)
                ds.Tables.Add(new DataTable());

            return ds;
        }

        /// <summary>
        /// Заполняет данные для "выбранных групп"(strType="6") и "выбранных клиентов" (strType="4")
        /// </summary>
        protected void FillSelItem(DataTable dt, string strType)
        {
            // FindByText takes the first item with this code; its Value is the GUID list the
            // virtual counter stands for. Without such an item, nothing is changed.
            ListItem li = _licTypesLst.FindByText(strType);
            if (li != null)
            {
                string strIn = li.Value;
                int ind = strIn.LastIndexOf(cstrVoidGuid);
                // "''" is swapped for the zero-GUID literal that the group query uses as key for
                // rows without a group. Example: "'{A}', ''" becomes "'{A}',
                // '{00000000-0000-0000-0000-000000000000}'"; a lone "''" leaves only the literal.
                if (ind >= 0)
                {
                    GetGuidListWithOutVoid(ref strIn, ind);
                    strIn = strIn + (strIn != "" ? ", " : "") + "'{00000000-0000-0000-0000-000000000000}'"; // Вместо "''" в условие добавляется нулевой GUID
                }
                // Rows are matched on the _GUID_GUID column of the returned table.
                DataRow[] dra = dt.Select("_GUID_GUID in(" + strIn + ")");
                if (dra != null && dra.GetLength(0) > 0) // выборка хотя бы одного значения
                {
                    string[] strFieldsForSum = { "RxBytes", "TxBytes", "CacheBytes", "RxMailBytes", "TxMailBytes", "BillTraffic", "MoneyTraffic", "MoneyTime" };
                    double[] summa = new double[strFieldsForSum.Length];
                    foreach (DataRow dr in dra)
                    {
                        for (int i = 0; i < strFieldsForSum.Length; i++)
                        {
                            // A null or non-numeric cell counts as 0. The sums are kept as double
                            // and written back in the same field order.
                            double d = 0d;
                            double.TryParse(dr[strFieldsForSum[i]].ToString(), out d);
                            summa[i] += d;
                        }
                    }
                    // Строка виртуального счетчика
                    dra = dt.Select("_GUID_GUID='" + li.Attributes["VirtCntGuid"] + "'");
                    if (dra != null && dra.GetLength(0) > 0) // выборка хотя бы одного значения
                    {
                        DataRow dr = dra[0];
                        for (int j = 0; j < strFieldsForSum.Length; j++)
                            dr[strFieldsForSum[j]] = summa[j];
                    }
                }
            }
        }
    }
}

// Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
// The API surface: the server interface, its enums and constants, and the antispam plug-in interfaces.
// Member names come from every version of the portal; names with one role share a value, and the
// members of one generation that code compares or switches over are distinct.
using System;

namespace TrafInsp
{
    /// <summary>
    /// The server interface the portal reaches through TIIdentity.TIService()
    /// </summary>
    public interface ITrafInspAdmin
    {
        object APIGetListXML(APIListType listType, object id, object attr, ConfigAttrLevelType level);
        object GetList(APIListType listType, string id, object attr, ConfigAttrLevelType level);
        object APIGetServerConfig(ConfigRequestType requestType, object param1, object param2);
        void APISetServerConfig(ConfigRequestType requestType, object param1, object config);
        void APIInsertListXML(APIListType listType, object parent, string xml);
        void APIUpdateListXML(APIListType listType, string xml);
        string DBQuery(APIDBType dbType, string sql, int flags);
        string GetNetStat(APIListType listType, string objId, string sortField, APISortType sortType, bool desc);
        string GetNetStat2(APIListType listType, string objId, string sortField, APISortType sortType, bool desc,
            int maxRows, int startRow, out int total);
        object GetPluginIntf(int pluginId);
        string IPProtoAsString(int proto);
        string AppProtoAsString(int proto);
        string IDNToUnicode(string name);
        string UnicodeToIDN(string name);
        string GetMACByIP(string ip);
        void GetMessPopup(string user, out string text, out object sendSource, out object timesSkip);
        void MessPopup(string user, string text, int flags);
        string ItemNameByGUID(APIListType listType, string guid);
        object get_AdvAttrData(APIListType listType, string guid, string attrGuids);
        void SetAdvAttr(string objGuid, bool flag1, bool flag2, string xml);
        string GetAdvAttr(string objGuid, bool flag1, bool flag2);
        void UserAddCash(APIListType listType, object guid, object amount, object note);
        string DNSResolve(string host);
        string WhoIs(string ip, int source);
        void GetDBInfo(out bool localDbUsed, out object endTime, out object endTimeLocal);
        void GetExtDBInfo(out int serverId, out string displayName);
        APIDBExtType GetExtDBType();
        void GetUserState(string userGuid, out object[] userState, out object[] userAttr);
    }

    /// <summary>
    /// Lists of the server. 0 users, 1 tariffs, 2 account groups, 3 user groups, 4 an administrator's
    /// groups, 5 plug-ins, 6 control counters, 7 info counters, 8 content groups, 9 policy violations.
    /// The NetStat kinds use the same values: users 0, counters 6 and 7, violations 9.
    /// </summary>
    public enum APIListType
    {
        Users = 0, UserList = 0, ClientsAll = 0, lstUser = 0, lsUsers = 0, USERS = 0, TI_ABON = 0,
        LIST_USER = 0, CELTUsers = 0, ClientList = 0, altUserList = 0, APILIST_TYPE_CLASSIF = 0,
        apilstNetStatUserNTf = 0,
        Tariffs = 1, TariffDesc = 1, TarifDesc = 1, lstTariff = 1, lstTariffDesc = 1, lsTariffDesc = 1, lsTarif = 1,
        APILIST_ACCGROUPS = 2, AccGroupList = 2, AccGroupAll = 2, lstAccGroup = 2, ACC_GROUPS = 2,
        TI_ACCOUNT_GROUP = 2,
        APIListTypeUserGroupList = 3, ltUserGroup = 3, ListClient = 3,
        ListGroups = 4,
        PluginList = 5,
        ExtCountCtrlList = 6, apilstNetStatCtrlCnt = 6, altZoneRoutesUsersExt = 6, CountListCtrl = 6,
        ltExtCtrl = 6, ListCounters = 6, ALL_SW = 6, panPtpTypes = 6,
        ExtCountInfList = 7, apilstNetStatCharCnt = 7, altMapRegUsersExt = 7, CountListInf = 7,
        ltExtInfo = 7, ListExtCounters = 7, ListExtCountV2 = 7, ALL_IFACES = 7, panCountries = 7,
        ContentGroups = 8,
        PolViolationList = 9, apilstNetStatPolVio = 9, altSensors = 9
    }

    /// <summary>
    /// Databases of the server. The stand-in keeps them all in one SQLite file; the value only tells
    /// the portal which log it reads. 0 config, 1 local traffic log (SQLite dialect), 2..9 the other
    /// local logs, 15 SMTPSendLog, 20 an external log database, 21 and 22 other dialects.
    /// </summary>
    public enum APIDBType
    {
        GDBBase = 0, qtSelect = 0, qtSelectEx = 0, Traffic = 0, dbTraffStat = 0,
        dbUserCounterLog = 1, DT_SQLITE = 1, apiMySQL = 1, dbtSQLServer = 1, FirebirdType = 1, MsSQLDB = 1,
        dbAVLog = 2,
        NetStatEx = 3,
        Proxy = 4, CDBT_PROXYLOG_MSMQul = 4,
        SMTP = 5, TI_DB_INCOMING_SMTP = 5,
        APIDBTypeSMTPTraceLog = 6,
        SMTPUsers = 7, SmtpMessageLog = 7,
        ContentRating = 8,
        SQLiteExt = 20, DB_EXTERNAL = 20, ADODB = 20, apiMSSQL = 20, dbtExtended = 20, DBTypeExtended = 20,
        ExtendLogger = 20, EXTERNAL1 = 20, MSSQLType = 20, Ver3_2 = 20, MySQL = 20, apiExtTest = 20,
        ADB_Races = 20, MSSQL = 20, atdLog = 20,
        adtMSSQL = 21,
        Access = 22
    }

    /// <summary>
    /// Log databases named as constants (UserBillLog/UserLog and SMTPTraceLog)
    /// </summary>
    public static class LogDBType
    {
        public const APIDBType UsersConfig = (APIDBType)9;
        public const APIDBType SMTPTrace = APIDBType.APIDBTypeSMTPTraceLog;
    }

    /// <summary>
    /// Dialect of the external log database; the stand-in has none
    /// </summary>
    public enum APIDBExtType
    {
        dbeNONE = 0, EXT_NONE = 0,
        dbeMSSQL = 1, MSSQL = 1, DB_MSSQL = 1,
        dbeMySQL = 2, MYSQL = 2,
        dbePGSQL = 3, PgSQL = 3
    }

    /// <summary>
    /// Rights of a login. 0 (the default) is no rights.
    /// </summary>
    public enum APIPermLevel
    {
        None = 0, Denied = 0, Forbidden = 0, ApiPermLevelAuth = 0, apiRoleTI = 0, plSuper = 0,
        User = 1, atUser = 1, plUser = 1, PermLevelUser = 1, pl_olr_user = 1,
        Admin = 2, ADMIN = 2, APIPermLevel_Admin = 2, Administrator = 2, AdminFull = 2, plFull = 2,
        PermFullAccess = 2, SuperAdmin = 2, Root = 2, TI_PL_ADMINISTRATOR = 2, apiplAdmin = 2, plAdmin = 2,
        panAdmin = 2, apLevel2 = 2, APP_ERR_OK = 2, OuterAdmin = 2, TrinityAccessServer = 2, GroupAll = 2,
        Filial = 2, PL_Manager = 2, Guest = 2, plView = 2, plBOAdmin = 2,
        Cashier = 3, plCashier = 3,
        Manager = 4, plBoSupervisor = 4, TI_PL_SUPERVISOR = 4,
        PermView = 5, plRead = 5
    }

    /// <summary>
    /// Attribute level of a list request; the stand-in always answers every attribute
    /// </summary>
    public enum ConfigAttrLevelType
    {
        All = 0, Disabled = 1, Public = 2, AttrsNode = 3, CALExternal = 4, UserVisible = 5, UserOwner = 6,
        AccGroupVisible = 7, Client = 8, Group = 9, Shallow = 10, TAttrTypeFull = 11, TAttrTypeNone = 12,
        TAttrTypeAdvVal = 13, caSelf = 14, caAll = 15, calCfgList = 16, llInternal = 17, llOperation = 18,
        llPublic = 19, atMonitor = 20, atRoot = 21
    }

    /// <summary>
    /// Parts of the server configuration: 0 the whole configuration, 1 the extended one, 2 the SMTP
    /// block kinds, 3 the event journal
    /// </summary>
    public enum ConfigRequestType
    {
        ReadAll = 0,
        AllConfigsEx = 1,
        CR_SMTPBLOCK_DATA = 2, Blocks = 2, APIGetReasons = 2, APIGetServerConfig_SettingsKind = 2,
        ConfigRequestTypeEvents = 3
    }

    public enum APISortType
    {
        SORT_STRING = 0, SORT_NUMERIC = 1, apistSortNAsc = 1, SORT_IP = 2, SORT_DATETIME = 3
    }

    /// <summary>
    /// SMTP trace action (SMTPTraceLog.Action): none, block, accept, skip to next, max
    /// </summary>
    public enum TSMTPCheckAction
    {
        SMTPCA_NONE = 0, SMTPCA_BLOCK = 1, SMTPCA_ACCEPT = 2, SMTPCA_SKIPNEXT = 3, SMTPCA_MAX = 4,
        CheckNone = 0, CheckBlock = 1, CheckAccept = 2, CheckSkipNext = 3, CheckMAX = 4,
        None = 0, Block = 1, Accept = 2, SkipNext = 3, MAX = 4,
        amsmNone = 0, amsmBlock = 1, amsmOk = 2, amsmNextTransfer = 3, amsmMax = 4,
        caNone = 0, caBlock = 1, caAccept = 2, caSkipNext = 3, caMAX = 4,
        saNone = 0, saBlock = 1, saAccept = 2, saSkipNext = 3, saMax = 4
    }

    /// <summary>
    /// SMTP session stage of a filtered message (SMTPFltLog.State)
    /// </summary>
    public enum TSMTPCheckState
    {
        smtp_connect = 0, smtp_helo = 1, smtp_mailfrom = 2, smtp_rcptto = 3, smtp_headers = 4,
        smtp_datacomplete = 5, smtp_max = 6,
        smtpCheckConnect = 0, smtpCheckHelo = 1, smtpCheckMailFrom = 2, smtpCheckRcptTo = 3,
        smtpCheckHeaders = 4, smtpCheckDataComplete = 5, smtpCheckNone = 6,
        psConnect = 0, psHelo = 1, psMailFrom = 2, psRcptTo = 3, psHeaders = 4, psDataComplete = 5, psMAX = 6,
        ssConnect = 0, ssHelo = 1, ssMailFrom = 2, ssRcptTo = 3, ssHeaders = 4, ssDataComplete = 5, ssMax = 6
    }

    /// <summary>
    /// Service that found a virus (AVLog.Service)
    /// </summary>
    public enum TAVServiceType
    {
        stHTTP = 0, stSMTP = 1
    }

    /// <summary>
    /// Block reason of an account (BlockReason columns)
    /// </summary>
    public enum TIReasonCode
    {
        _REASON_CLEAR = 0, _REASON_INTERNAL = 1, _REASON_LASTBALANCE = 2, _REASON_EXPIREDATE = 3,
        _REASON_DUPLICATE = 4, _REASON_SIZELIMIT = 5, _REASON_NODISPENSER = 6, _REASON_ADMINLOCK = 7,
        _REASON_LIMITIPS = 8, _REASON_ACCPARAM = 9, _REASON_BLOCKEDHOST = 10
    }

    /// <summary>
    /// Flags of a billing event (UserBillLog.ChangeFlag)
    /// </summary>
    [Flags]
    public enum TPBillingEvents
    {
        bcLogOff = 1, bcLogOn = 2, bcBillState = 4, bcTarif = 8, bcActive = 16, bcAddCash = 32,
        bcCashLimit = 64, bcCredit = 128, bcUserGroupBind = 512, bcOtherPriceFlt = 1024
    }

    /// <summary>
    /// Billing state of an account (BillState)
    /// </summary>
    public enum TPBillingState
    {
        bsDisabled = 0, bsPaused = 1, bsEnabled = 2
    }

    /// <summary>
    /// Activity of an account (UserBillLog.Active)
    /// </summary>
    public enum TPActivityType
    {
        atOff = 0
    }

    /// <summary>
    /// Grouping of NetStatLog rows (NetStatLog.List): by local IP or MAC (users), and the control (6)
    /// and info (7) counters of ExtCounterDesc.List
    /// </summary>
    public enum NetStatGroupBy
    {
        LocIP = 0, LocMAC = 1, AS = 6, Country = 7
    }

    /// <summary>
    /// Server event journal
    /// </summary>
    public class TrafInspEvt
    {
        /// <summary>
        /// Category of an event (Events.Type)
        /// </summary>
        public enum msgCat
        {
            InfoMsg = 1, Warning = 2, ErrorMsg = 3, ActionAuto = 4, ActionBill = 5
        }
    }

    /// <summary>
    /// Identifiers of the server's plug-in interfaces (GetPluginIntf)
    /// </summary>
    public static class TIServConstants
    {
        public const int tiapilAntiSpam = 7;
    }
}

namespace Interop.TIAntiSpam
{
    /// <summary>
    /// The antispam plug-in. Rule context bits: 1 body, 2 subject, 4 sender, 8 receiver.
    /// Tags: 1 good, -1 bad (spam), 0 undefined.
    /// </summary>
    public interface ITIAntiSpamController
    {
        string ListRules(string ruleId, string arg);
        string AddRule(string ruleId, int context, string regex, int tag, string note);
        bool ChangeRule(string ruleId, int context, string regex, int tag, int move, string note);
        bool RemoveRule(string ruleId);
        bool TagMessage(string messageId, int tag);
        bool CheckUserLicense(string userGuid);
        string ListMessages(DateTime startUtc, DateTime endUtc, string userGuid, string paramsXml);
    }
}

namespace tiantispam
{
    /// <summary>
    /// The same antispam plug-in under the name older portals use
    /// </summary>
    public interface ITIAntiSpamController : Interop.TIAntiSpam.ITIAntiSpamController
    {
    }
}

namespace TIAntiSpam
{
    /// <summary>
    /// Keeps the namespace that some portal files import
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

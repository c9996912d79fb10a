-- Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
-- Schema of the stand-in's one SQLite file, applied when the file is new.
-- Times are UTC text 'yyyy-MM-dd HH:mm:ss'; GUIDs are braced text; IPs in logs are signed int32
-- (big-endian: 192.168.0.1 = -1062731775); every table carries ServerID.
-- Declared types are INTEGER, FLOAT and TEXT only (Mono.Data.Sqlite reads REAL as single precision).

-- ===== Server configuration =====

-- Server settings: ServerInfo/ServerConfig attributes (GE is always answered as 0)
CREATE TABLE Settings (Name TEXT PRIMARY KEY COLLATE NOCASE, Value TEXT, ServerID INTEGER DEFAULT 0);
INSERT INTO Settings (Name, Value) VALUES ('ServerName', 'Traffic Inspector');
INSERT INTO Settings (Name, Value) VALUES ('SMTPServEnabled', '0');
INSERT INTO Settings (Name, Value) VALUES ('SMTPServerPort', '0');
INSERT INTO Settings (Name, Value) VALUES ('AVEnabled', '0');
INSERT INTO Settings (Name, Value) VALUES ('ServerID', '0');

-- Administrator logins: PermLevel is an APIPermLevel name ('Admin', 'Cashier', 'Manager', 'PermView', ...)
CREATE TABLE Admins (Login TEXT PRIMARY KEY COLLATE NOCASE, PermLevel TEXT DEFAULT 'Admin',
    AdminGroup TEXT DEFAULT '' COLLATE NOCASE, ServerID INTEGER DEFAULT 0);
-- User groups an administrator group manages (ListGroups)
CREATE TABLE AdminGroups (AdminGroup TEXT COLLATE NOCASE, GroupGUID TEXT COLLATE NOCASE, ServerID INTEGER DEFAULT 0,
    PRIMARY KEY (AdminGroup, GroupGUID));
-- Changes to the administrators' accounts, written by the server as Admins changes. ChangeFlag bits: 1 added,
-- 2 deleted, 4 group, 8 login, 16 enabled/disabled (Disabled -1 or 0), 32 level
CREATE TABLE AdminLog (RowID INTEGER PRIMARY KEY, Time TEXT, Login TEXT DEFAULT '', PermLevel TEXT DEFAULT '',
    AdminGroup TEXT DEFAULT '', ChangeFlag INTEGER DEFAULT 0, Disabled INTEGER DEFAULT 0, ServerID INTEGER DEFAULT 0);
CREATE TRIGGER Admins_Log_Insert AFTER INSERT ON Admins
BEGIN
    INSERT INTO AdminLog (Time, Login, PermLevel, AdminGroup, ChangeFlag)
        VALUES (strftime('%Y-%m-%d %H:%M:%S', 'now'), NEW.Login, NEW.PermLevel, NEW.AdminGroup, 1);
END;
CREATE TRIGGER Admins_Log_Delete AFTER DELETE ON Admins
BEGIN
    INSERT INTO AdminLog (Time, Login, PermLevel, AdminGroup, ChangeFlag)
        VALUES (strftime('%Y-%m-%d %H:%M:%S', 'now'), OLD.Login, OLD.PermLevel, OLD.AdminGroup, 2);
END;
CREATE TRIGGER Admins_Log_Update AFTER UPDATE ON Admins
    WHEN NEW.Login IS NOT OLD.Login OR NEW.AdminGroup IS NOT OLD.AdminGroup OR NEW.PermLevel IS NOT OLD.PermLevel
BEGIN
    INSERT INTO AdminLog (Time, Login, PermLevel, AdminGroup, ChangeFlag)
        VALUES (strftime('%Y-%m-%d %H:%M:%S', 'now'), NEW.Login, NEW.PermLevel, NEW.AdminGroup,
            (CASE WHEN NEW.AdminGroup IS NOT OLD.AdminGroup THEN 4 ELSE 0 END)
            | (CASE WHEN NEW.Login IS NOT OLD.Login THEN 8 ELSE 0 END)
            | (CASE WHEN NEW.PermLevel IS NOT OLD.PermLevel THEN 32 ELSE 0 END));
END;

-- Users (clients). OwnerGroup is the user group ('' none); UserIPAddr/UserIPAddr2 are dotted text.
CREATE TABLE Users (
    GUID TEXT PRIMARY KEY COLLATE NOCASE, DisplayName TEXT DEFAULT '', LogonName TEXT DEFAULT '' COLLATE NOCASE,
    Password TEXT DEFAULT '', Note TEXT DEFAULT '', AdminNote TEXT DEFAULT '', OwnerGroup TEXT DEFAULT '' COLLATE NOCASE,
    Tariff TEXT DEFAULT '' COLLATE NOCASE, Currency TEXT DEFAULT '',
    Cash FLOAT DEFAULT 0, Balance FLOAT DEFAULT 0, MoneyTraffic FLOAT DEFAULT 0, MoneyTime FLOAT DEFAULT 0,
    BillTime FLOAT DEFAULT 0, BillMode INTEGER DEFAULT 0, BillState INTEGER DEFAULT 2, BlockReason INTEGER DEFAULT 0,
    ServiceMask INTEGER DEFAULT -1, InBandwidth INTEGER DEFAULT 0, OutBandwidth INTEGER DEFAULT 0,
    CreateDate TEXT, Date2 TEXT, UserIPAddr TEXT DEFAULT '', UserIPAddr2 TEXT DEFAULT '', UserMAC TEXT DEFAULT '',
    UserEMail TEXT DEFAULT '', StartSession TEXT, StartActiveSession TEXT, ServerID INTEGER DEFAULT 0);

-- User groups (tariff groups)
CREATE TABLE UserGroups (GUID TEXT PRIMARY KEY COLLATE NOCASE, DisplayName TEXT DEFAULT '', Note TEXT DEFAULT '',
    Tariff TEXT DEFAULT '' COLLATE NOCASE, ServerID INTEGER DEFAULT 0);

-- Account groups (shared accounts) and their members (users or user groups)
CREATE TABLE AccGroups (
    GUID TEXT PRIMARY KEY COLLATE NOCASE, DisplayName TEXT DEFAULT '', Note TEXT DEFAULT '',
    Tariff TEXT DEFAULT '' COLLATE NOCASE, Currency TEXT DEFAULT '', UseAddTariff INTEGER DEFAULT 0,
    UnlimMode INTEGER DEFAULT 0, BlockUserIfNoWork INTEGER DEFAULT 0, BillMode INTEGER DEFAULT 0,
    BlockReason INTEGER DEFAULT 0, BillState INTEGER DEFAULT 2, StartSession TEXT, StartActiveSess TEXT,
    Cash FLOAT DEFAULT 0, MoneyTraffic FLOAT DEFAULT 0, BillTime FLOAT DEFAULT 0, MoneyTime FLOAT DEFAULT 0,
    Balance FLOAT DEFAULT 0, ServiceMask INTEGER DEFAULT -1, ServerID INTEGER DEFAULT 0);
CREATE TABLE AccGroupMembers (AccGroup TEXT COLLATE NOCASE, Member TEXT COLLATE NOCASE, ServerID INTEGER DEFAULT 0,
    PRIMARY KEY (AccGroup, Member));

-- Tariffs (TxCorr is answered as TxTraffCorr in lists; booleans are 0 / non-zero)
CREATE TABLE TariffDesc (
    GUID TEXT PRIMARY KEY COLLATE NOCASE, DisplayName TEXT DEFAULT '', BillType INTEGER DEFAULT 0,
    Price FLOAT DEFAULT 0, PriceTime FLOAT DEFAULT 0, TimeDaily INTEGER DEFAULT 0, TrafExclude FLOAT DEFAULT 0,
    ProxyCacheCorr INTEGER DEFAULT 0, MailCorr INTEGER DEFAULT 0, TxCorr INTEGER DEFAULT 0,
    DefaultCash FLOAT DEFAULT 0, Credit FLOAT DEFAULT 0, DayLimit FLOAT DEFAULT 0, WeekLimit FLOAT DEFAULT 0,
    MonthLimit FLOAT DEFAULT 0, LimitIsTraff INTEGER DEFAULT 0, Currency TEXT DEFAULT '', ServerID INTEGER DEFAULT 0);

-- Tariffs an account (user or account group) has used, with the counters per tariff (StatTariff)
CREATE TABLE TariffData (
    [User] TEXT COLLATE NOCASE, Tariff TEXT COLLATE NOCASE,
    RxBytes INTEGER DEFAULT 0, TxBytes INTEGER DEFAULT 0, RxPackets INTEGER DEFAULT 0, TxPackets INTEGER DEFAULT 0,
    RxProxyBytes INTEGER DEFAULT 0, RxCacheBytes INTEGER DEFAULT 0, RxMailBytes INTEGER DEFAULT 0,
    TxMailBytes INTEGER DEFAULT 0, MailMessages INTEGER DEFAULT 0, BillTraffic0 FLOAT DEFAULT 0,
    BillTraffic FLOAT DEFAULT 0, MoneyTraffic FLOAT DEFAULT 0, DayTraffic FLOAT DEFAULT 0,
    WeekTraffic FLOAT DEFAULT 0, MonthTraffic FLOAT DEFAULT 0, BlockReason INTEGER DEFAULT 0,
    ServerID INTEGER DEFAULT 0, PRIMARY KEY ([User], Tariff));

-- Users, user groups and account groups as the portal's SQL reads them
CREATE VIEW UsersAndGroups AS
    SELECT GUID, DisplayName, 0 AS IsGroup, 0 AS IsAccGroup, coalesce(OwnerGroup, '') AS OwnerGroup,
        LogonName AS UserName, ServerID FROM Users
    UNION ALL
    SELECT GUID, DisplayName, 1, 0, '', NULL, ServerID FROM UserGroups
    UNION ALL
    SELECT GUID, DisplayName, 0, 1, '', NULL, ServerID FROM AccGroups;
CREATE TRIGGER UsersAndGroups_Insert INSTEAD OF INSERT ON UsersAndGroups
BEGIN
    INSERT INTO Users (GUID, DisplayName, OwnerGroup, LogonName)
        SELECT NEW.GUID, NEW.DisplayName, coalesce(NEW.OwnerGroup, ''), coalesce(NEW.UserName, '')
        WHERE coalesce(NEW.IsGroup, 0) = 0 AND coalesce(NEW.IsAccGroup, 0) = 0;
    INSERT INTO UserGroups (GUID, DisplayName) SELECT NEW.GUID, NEW.DisplayName
        WHERE coalesce(NEW.IsGroup, 0) <> 0 AND coalesce(NEW.IsAccGroup, 0) = 0;
    INSERT INTO AccGroups (GUID, DisplayName) SELECT NEW.GUID, NEW.DisplayName WHERE coalesce(NEW.IsAccGroup, 0) <> 0;
END;

-- Plug-ins: Loaded non-zero = loaded; PortalMenu is an XML fragment of PlugIn elements (portal menus)
CREATE TABLE Plugins (GUID TEXT PRIMARY KEY COLLATE NOCASE, DisplayName TEXT DEFAULT '', Loaded INTEGER DEFAULT -1,
    PortalMenu TEXT, ServerID INTEGER DEFAULT 0);

-- Content groups of the proxy (CGroupItem: Tag = ProxyLog.ContType)
CREATE TABLE ContentGroups (Tag INTEGER PRIMARY KEY, DisplayName TEXT DEFAULT '', ServerID INTEGER DEFAULT 0);

-- Advanced attributes: definitions (Kind 'User' or 'Group') and values per object
CREATE TABLE AdvAttrDefs (GUID TEXT PRIMARY KEY COLLATE NOCASE, Kind TEXT DEFAULT 'User' COLLATE NOCASE,
    DisplayName TEXT DEFAULT '', VisInList INTEGER DEFAULT -1, Note TEXT DEFAULT '', ChangeLogging INTEGER DEFAULT 0,
    VisInMonitor INTEGER DEFAULT 0, ServerID INTEGER DEFAULT 0);
CREATE TABLE AdvAttrValues (ObjGUID TEXT COLLATE NOCASE, AttrGUID TEXT COLLATE NOCASE, Value TEXT,
    ServerID INTEGER DEFAULT 0, PRIMARY KEY (ObjGUID, AttrGUID));

-- Pop-up messages waiting for a user
CREATE TABLE PopupMessages (UserGUID TEXT PRIMARY KEY COLLATE NOCASE, Text TEXT, SendSource TEXT DEFAULT '',
    TimesSkip INTEGER DEFAULT 0, Time TEXT, ServerID INTEGER DEFAULT 0);

-- Kinds of SMTP blocks (SMTPFltLog.Reason = Id)
CREATE TABLE SMTPBlocks (Id INTEGER PRIMARY KEY, Caption TEXT DEFAULT '', ServerID INTEGER DEFAULT 0);

-- Server event journal (Type = TrafInspEvt.msgCat)
CREATE TABLE Events (RowID INTEGER PRIMARY KEY, Time TEXT, Type INTEGER DEFAULT 1, Description TEXT DEFAULT '',
    ServerID INTEGER DEFAULT 0);

-- WHOIS answers by IP (Text lines 'key: value' separated by CR LF) and application protocol names
CREATE TABLE Whois (IP TEXT PRIMARY KEY, Text TEXT, ServerID INTEGER DEFAULT 0);
CREATE TABLE AppProtocols (Id INTEGER PRIMARY KEY, Name TEXT, ServerID INTEGER DEFAULT 0);

-- Antispam plug-in: rules in Position order and tagged messages (Tag 1 good, -1 bad, 0 undefined)
CREATE TABLE AntiSpamRules (ID TEXT PRIMARY KEY COLLATE NOCASE, Position INTEGER DEFAULT 0, Context INTEGER DEFAULT 15,
    Expression TEXT DEFAULT '', Tag INTEGER DEFAULT -1, Note TEXT DEFAULT '', ServerID INTEGER DEFAULT 0);
CREATE TABLE AntiSpamMessages (ID TEXT PRIMARY KEY COLLATE NOCASE, MessId TEXT DEFAULT '', UserGUID TEXT DEFAULT '' COLLATE NOCASE,
    Time TEXT, MailFrom TEXT DEFAULT '', RcptTo TEXT DEFAULT '', Subject TEXT DEFAULT '', Tag INTEGER DEFAULT 0,
    ServerID INTEGER DEFAULT 0);

-- Counters (List: 6 control, 7 info)
CREATE TABLE ExtCounterDesc (GUID TEXT PRIMARY KEY COLLATE NOCASE, DisplayName TEXT DEFAULT '', List INTEGER DEFAULT 6,
    ServerID INTEGER DEFAULT 0);

-- Content rating categories
CREATE TABLE ContentCategory (ContentCategoryId INTEGER PRIMARY KEY, DisplayName TEXT DEFAULT '', ServerID INTEGER DEFAULT 0);

-- ===== Logs =====

CREATE TABLE UserBillLog (RowID INTEGER PRIMARY KEY, GUID TEXT, Time TEXT, StartSession TEXT, LogRef TEXT,
    ChangeFlag INTEGER DEFAULT 0, BlockReason INTEGER DEFAULT 0, Active INTEGER DEFAULT 0, Balance FLOAT DEFAULT 0,
    Cash FLOAT DEFAULT 0, MoneyTraffic FLOAT DEFAULT 0, MoneyTime FLOAT DEFAULT 0, DayWork INTEGER DEFAULT 0,
    TimeWork INTEGER DEFAULT 0, BillTime FLOAT DEFAULT 0, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_USerBillLog_Time_ChangeFlag_BlockReason_Guid ON UserBillLog (Time, ChangeFlag, BlockReason, GUID);
CREATE INDEX IX_UserBillLog_Time_Guid_StartSession ON UserBillLog (Time, GUID, StartSession);

CREATE TABLE UserLog (LogRef TEXT, BillState INTEGER, Date1 TEXT, Date2 TEXT, AddCash FLOAT, AdminName TEXT,
    AdminNote TEXT, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_UserLog_LogRef ON UserLog (LogRef);

CREATE TABLE UserCounterLog (RowID INTEGER PRIMARY KEY, LogRef TEXT, [User] TEXT, Time TEXT, Tariff TEXT,
    RxBytes INTEGER DEFAULT 0, TxBytes INTEGER DEFAULT 0, CacheBytes INTEGER DEFAULT 0, RxMailBytes INTEGER DEFAULT 0,
    TxMailBytes INTEGER DEFAULT 0, BillTraffic0 FLOAT DEFAULT 0, BillTraffic FLOAT DEFAULT 0,
    MoneyTraffic FLOAT DEFAULT 0, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_UserCounterLog_LogRef ON UserCounterLog (LogRef);

CREATE TABLE UserTrafficLog (GUID TEXT, Time TEXT, Tariff TEXT, StartSession TEXT,
    DayWork INTEGER DEFAULT 0, TimeWork INTEGER DEFAULT 0, RxBytes INTEGER DEFAULT 0, TxBytes INTEGER DEFAULT 0,
    CacheBytes INTEGER DEFAULT 0, RxMailBytes INTEGER DEFAULT 0, TxMailBytes INTEGER DEFAULT 0, ServerID INTEGER DEFAULT 0);

CREATE TABLE UserStopSessLog ([User] TEXT, Tariff TEXT, StartSession TEXT,
    TimeDaily INTEGER, ProxyCacheCorr INTEGER, MailCorr INTEGER, TxCorr INTEGER, BillType INTEGER,
    TrafExclude FLOAT, Price FLOAT, PriceTime FLOAT, ServerID INTEGER DEFAULT 0);

CREATE TABLE ExtCounterLog (RowID INTEGER PRIMARY KEY, GUID TEXT, Time TEXT, LastReset TEXT,
    RxBytes INTEGER DEFAULT 0, TxBytes INTEGER DEFAULT 0, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_ExtCounterLog_Time_Guid_LastReset ON ExtCounterLog (Time, GUID, LastReset);

CREATE TABLE CounterTrafficLog (GUID TEXT, Time TEXT, RxBytes INTEGER DEFAULT 0,
    TxBytes INTEGER DEFAULT 0, ServerID INTEGER DEFAULT 0);

-- Connections; List = NetStatGroupBy (0 by IP, 1 by MAC: users; 6 control, 7 info counters; 9 violations).
-- HTTPHost and LastActive are what the live-connections page shows besides the report columns.
CREATE TABLE NetStatLog (Time TEXT, GUID TEXT, List INTEGER DEFAULT 0,
    LocIP INTEGER, LocPort INTEGER, PeerIP INTEGER, PeerPort INTEGER, Host TEXT DEFAULT '', IPProto INTEGER DEFAULT 6,
    AppProto INTEGER DEFAULT 0, RxBytes INTEGER DEFAULT 0, TxBytes INTEGER DEFAULT 0, RxPackets INTEGER DEFAULT 0,
    TxPackets INTEGER DEFAULT 0, CostRx FLOAT DEFAULT 0, CostTx FLOAT DEFAULT 0, Tariff TEXT DEFAULT '',
    ObjectName TEXT, LocMAC TEXT DEFAULT '', Route TEXT DEFAULT '', SpeedLimitRx INTEGER DEFAULT 0,
    SpeedLimitTx INTEGER DEFAULT 0, HTTPHost TEXT DEFAULT '', LastActive TEXT, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_NetstatLog_ForReport ON NetStatLog (Time, List, GUID);

CREATE TABLE ProxyLog (Time TEXT, UserGUID TEXT, UserName TEXT, Method TEXT,
    RespStatus INTEGER, Rx INTEGER DEFAULT 0, Tx INTEGER DEFAULT 0, CacheRead INTEGER DEFAULT 0, Host TEXT,
    HostPort INTEGER, RelURI TEXT, HostIP INTEGER, CacheStatus INTEGER, CacheRule TEXT, ContType INTEGER,
    ContType1 INTEGER, ContType2 INTEGER, RespContType TEXT, RespCharSet TEXT, RespContentEncoding TEXT,
    UserAgent TEXT, Redirect TEXT, Filter TEXT, Reffered TEXT, SpeedLimitRx INTEGER, SpeedLimitTx INTEGER,
    Route TEXT, Forward TEXT, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_ProxylLog_Time_ContType1_Host_RelURI_UserGuid ON ProxyLog (Time, ContType1, Host, RelURI, UserGUID);

CREATE TABLE AVLog (RowId INTEGER PRIMARY KEY, Time TEXT, UserGUID TEXT, Engine INTEGER, Service INTEGER,
    VirType INTEGER, VirSubType INTEGER, VirName TEXT, Action INTEGER, Src TEXT, SrcId TEXT, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_AVLog_SrcId ON AVLog (SrcId);

CREATE TABLE SMTPTraceLog (Time TEXT, MessId TEXT, ClientIP INTEGER, SMTPRecv TEXT,
    SMTPSend TEXT, Rx INTEGER DEFAULT 0, Tx INTEGER DEFAULT 0, [rule] TEXT, Action INTEGER DEFAULT 0, Weigh FLOAT,
    Tag INTEGER, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_SMTPTraceLog_Time ON SMTPTraceLog (Time);

CREATE TABLE SMTPFltLog (RowId INTEGER PRIMARY KEY, Time TEXT, MessId TEXT, ClientIP INTEGER, MessSize INTEGER,
    MailFrom TEXT, RcptTo TEXT, Subject TEXT, State INTEGER DEFAULT 0, [rule] TEXT, Reason INTEGER, ReasonInfo TEXT,
    ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_SMTPFilterLog_Time_MailFrom_RcptTo_Subject ON SMTPFltLog (Time, MailFrom, RcptTo, Subject);
CREATE INDEX IX_SMTPFilterLog_MessID ON SMTPFltLog (MessId);

CREATE TABLE SMTPSendLog (RowId INTEGER PRIMARY KEY, Time TEXT, MessId TEXT, MailFrom TEXT, RcptTo TEXT,
    Subject TEXT, Size INTEGER, ServerID INTEGER DEFAULT 0);
CREATE INDEX IX_SMTPSendLog_Time_MailFrom_RcptTo_Subject ON SMTPSendLog (Time, MailFrom, RcptTo, Subject);

CREATE TABLE RatingLog (GUID TEXT, Engine INTEGER, Time TEXT, UserGUID TEXT,
    Request TEXT, Host TEXT, ContentName TEXT, IsBlocked INTEGER DEFAULT 0, FilterName TEXT, ServerID INTEGER DEFAULT 0);
CREATE TABLE RatingItem (LogRef TEXT, ContentID INTEGER, ServerID INTEGER DEFAULT 0);

-- ===== Client settings (the add/edit client, user group and default billing pages) =====
-- Their own settings of users and user groups, under the names their pages write (list attribute = column,
-- TxTraffCorr = TxCorr). The *Def columns non-zero: the default (or tariff) value applies. AccessTime: 7 days x 24
-- hours of 'Y' (access) or 'N', the first day of the week first.
ALTER TABLE Users ADD COLUMN Date1 TEXT;
ALTER TABLE Users ADD COLUMN BillDefault INTEGER DEFAULT -1;
ALTER TABLE Users ADD COLUMN BillType INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN Price FLOAT DEFAULT 0;
ALTER TABLE Users ADD COLUMN TrafExclude FLOAT DEFAULT 0;
ALTER TABLE Users ADD COLUMN PriceTime FLOAT DEFAULT 0;
ALTER TABLE Users ADD COLUMN TimeDaily INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN StaticARP INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN IsDialIn INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN NetStatDef INTEGER DEFAULT -1;
ALTER TABLE Users ADD COLUMN NetStatInt INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN NetStatTop INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN VLANDef INTEGER DEFAULT -1;
ALTER TABLE Users ADD COLUMN VLAN INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN VLANAlterIP TEXT DEFAULT '';
ALTER TABLE Users ADD COLUMN VLANAlterMAC TEXT DEFAULT '';
ALTER TABLE Users ADD COLUMN AgentXSLPage TEXT DEFAULT '';
ALTER TABLE Users ADD COLUMN LogStateInt INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN LogProxy INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN CheckAgentTimeStamp INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN ProxyAutoConfigDef INTEGER DEFAULT -1;
ALTER TABLE Users ADD COLUMN ProxyAutoConfig INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN TxCorr INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN ProxyCacheCost INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN MailCost INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN Cash0 FLOAT DEFAULT 0;
ALTER TABLE Users ADD COLUMN Credit FLOAT DEFAULT 0;
ALTER TABLE Users ADD COLUMN LockStop INTEGER DEFAULT 0;
ALTER TABLE Users ADD COLUMN AccessTime TEXT DEFAULT 'YYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYY';
ALTER TABLE Users ADD COLUMN ServiceMaskDef INTEGER DEFAULT -1;
ALTER TABLE Users ADD COLUMN BandwidthDef INTEGER DEFAULT -1;
ALTER TABLE UserGroups ADD COLUMN BillDefault INTEGER DEFAULT -1;
ALTER TABLE UserGroups ADD COLUMN BillType INTEGER DEFAULT 0;
ALTER TABLE UserGroups ADD COLUMN Price FLOAT DEFAULT 0;
ALTER TABLE UserGroups ADD COLUMN TrafExclude FLOAT DEFAULT 0;
ALTER TABLE UserGroups ADD COLUMN PriceTime FLOAT DEFAULT 0;
ALTER TABLE UserGroups ADD COLUMN TimeDaily INTEGER DEFAULT 0;
ALTER TABLE UserGroups ADD COLUMN Currency TEXT DEFAULT '';
-- The default billing settings of the clients (the server configuration, APIGetServerConfig/APISetServerConfig)
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_BillType', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_Price', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_TrafExclude', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_PriceTime', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_TimeDaily', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_ProxyCacheCost', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_MailCost', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_Cash0', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_AccessTime', 'YYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYY');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_Currency', '');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_Credit', '0');
INSERT INTO Settings (Name, Value) VALUES ('BillCommon_TxTraffCorr', '0');

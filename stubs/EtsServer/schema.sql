-- 替身 ETS 应用服务器的数据库结构 (stand-in for the ETS application server's database), SQLite.
-- 列类型: TEXT -> string, INT/INTEGER -> int, BOOL -> bool (0/1), DATETIME -> DateTime ('yyyy-MM-dd HH:mm:ss').

-- 帐号 (密码为 MD5 十六进制; BasePassword 为明文密码的 base64 UTF-8; Password 为 'LDAP' 的帐号走域登录)
CREATE TABLE Sys_Account(UserId TEXT PRIMARY KEY COLLATE NOCASE, UserName TEXT NOT NULL DEFAULT '',
    Password TEXT NOT NULL DEFAULT '', BasePassword TEXT NOT NULL DEFAULT '', EmployeeId TEXT NOT NULL DEFAULT '',
    EmployeeName TEXT NOT NULL DEFAULT '', CorpId TEXT NOT NULL DEFAULT '', JobId TEXT NOT NULL DEFAULT '',
    AreaId TEXT NOT NULL DEFAULT '', Language TEXT NOT NULL DEFAULT 'zh', IsDisabled BOOL NOT NULL DEFAULT 0,
    IsShowOnlineUsers BOOL NOT NULL DEFAULT 1, IsEnabledHistory BOOL NOT NULL DEFAULT 0,
    HomePageKey TEXT NOT NULL DEFAULT '', HomePageDll TEXT NOT NULL DEFAULT '', HomePageClass TEXT NOT NULL DEFAULT '');

-- 组织机构
CREATE TABLE HR_Organization(OrgId TEXT PRIMARY KEY, ParentId TEXT NOT NULL DEFAULT '', OrgName TEXT NOT NULL DEFAULT '',
    FullName TEXT NOT NULL DEFAULT '', OrganizationType TEXT NOT NULL DEFAULT '', CreateTime DATETIME);

-- 岗位 (每个帐号若干个) 与其业务区域
CREATE TABLE Sys_Job(JobId TEXT PRIMARY KEY, UserId TEXT NOT NULL COLLATE NOCASE, OrgId TEXT NOT NULL DEFAULT '',
    DisplayName TEXT NOT NULL DEFAULT '', SortNo INT NOT NULL DEFAULT 0);
CREATE TABLE Sys_Area(AreaId TEXT NOT NULL, JobId TEXT NOT NULL, AreaText TEXT NOT NULL DEFAULT '',
    SortNo INT NOT NULL DEFAULT 0, PRIMARY KEY(JobId, AreaId));

-- 功能/菜单设置 (ParentName 为空 = 根), 岗位权限
CREATE TABLE Sys_Setting(FuncName TEXT PRIMARY KEY, ParentName TEXT NOT NULL DEFAULT '', ShowText TEXT NOT NULL DEFAULT '',
    DllName TEXT NOT NULL DEFAULT '', ClassName TEXT NOT NULL DEFAULT '', IsMenu BOOL NOT NULL DEFAULT 1,
    MenuGroup TEXT NOT NULL DEFAULT '', HotKey TEXT NOT NULL DEFAULT 'None', ImageKey TEXT NOT NULL DEFAULT '',
    IsAutoRun BOOL NOT NULL DEFAULT 0, IsPopup BOOL NOT NULL DEFAULT 0, HelpUrl TEXT NOT NULL DEFAULT '',
    Parameter TEXT NOT NULL DEFAULT '', SortNo INT NOT NULL DEFAULT 0);
CREATE TABLE Sys_Right(JobId TEXT NOT NULL, FuncName TEXT NOT NULL, PRIMARY KEY(JobId, FuncName));

-- 用户习惯, 首页快捷链接, 服务器选项 (GetOption; 'SSOAddress' 非空 = 启用单点登录; 'AdminPassword' 双击标志输入的管理员密码), 单点登录令牌
CREATE TABLE Sys_Habit(UserId TEXT NOT NULL COLLATE NOCASE, Key TEXT NOT NULL, Value TEXT NOT NULL DEFAULT '',
    PRIMARY KEY(UserId, Key));
CREATE TABLE Sys_HomeLink(ImageKey TEXT NOT NULL DEFAULT '', AddressName TEXT NOT NULL DEFAULT '',
    AddressUrl TEXT NOT NULL DEFAULT '', SortNo INT NOT NULL DEFAULT 0);
CREATE TABLE Sys_Option(Name TEXT PRIMARY KEY, Value TEXT NOT NULL DEFAULT '');
CREATE TABLE Sys_Token(Token TEXT PRIMARY KEY, UserId TEXT NOT NULL);

-- 发布的客户端文件 (CheckFileVersion / DownloadFile)
CREATE TABLE Sys_ClientFile(FileName TEXT PRIMARY KEY COLLATE NOCASE, Version TEXT NOT NULL, Content BLOB);

-- 全局参数 (KeyValue 为 'True'/'False')
CREATE TABLE GlobalParameter(KeyStr TEXT PRIMARY KEY, KeyValue TEXT NOT NULL DEFAULT 'False',
    Param1 TEXT NOT NULL DEFAULT '', Param2 TEXT NOT NULL DEFAULT '');

-- 操作日志
CREATE TABLE OperateLog(Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT NOT NULL DEFAULT '',
    SubSystemKey TEXT NOT NULL DEFAULT '', FormName TEXT NOT NULL DEFAULT '', LogType TEXT NOT NULL DEFAULT '',
    Explain TEXT NOT NULL DEFAULT '', LogTime DATETIME NOT NULL);

-- 唤醒提示: 客户端每 5 分钟读一次 _Awake, 只送还没到时的 (到时的由客户端显示并删去)
CREATE TABLE Sys_Awake(Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT NOT NULL DEFAULT '', Subject TEXT NOT NULL DEFAULT '',
    AwakeTime DATETIME NOT NULL);
CREATE VIEW _Awake AS SELECT * FROM Sys_Awake WHERE AwakeTime >= datetime('now', 'localtime');

-- 推送消息: 每行只投递一次 (Delivered 置 1)
CREATE TABLE Message(Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT NOT NULL COLLATE NOCASE,
    MasterType TEXT NOT NULL DEFAULT 'Common', SubMsgType TEXT NOT NULL DEFAULT 'DisplayMsg',
    Subject TEXT NOT NULL DEFAULT '', Content TEXT NOT NULL DEFAULT '', Sender TEXT NOT NULL DEFAULT '',
    DetailType TEXT NOT NULL DEFAULT '', PrimaryVal TEXT NOT NULL DEFAULT '', FormId TEXT NOT NULL DEFAULT '',
    Delivered BOOL NOT NULL DEFAULT 0);

-- 消息中心 (GetCurentMessageInfo): MasterType = 消息类型名, EmployeeId = 接收人, EmployeeName = 申请人
CREATE TABLE MessageCenter(ID TEXT PRIMARY KEY, BizMainKey TEXT NOT NULL DEFAULT '', MasterType TEXT NOT NULL DEFAULT '',
    EmployeeId TEXT NOT NULL DEFAULT '', AreaId TEXT NOT NULL DEFAULT '', ChildType TEXT NOT NULL DEFAULT '',
    ProjectName TEXT NOT NULL DEFAULT '', Content TEXT NOT NULL DEFAULT '', RepYears TEXT NOT NULL DEFAULT '',
    Subject TEXT NOT NULL DEFAULT '', MsgTime DATETIME, EmployeeName TEXT NOT NULL DEFAULT '', EndTime DATETIME,
    Abstract TEXT NOT NULL DEFAULT '');

-- SQL Server 方言: syscolumns (id = object_id(表名)); object_id() 由服务器注册在连接上
CREATE VIEW syscolumns AS SELECT m.rowid AS id, p.name AS name, p.cid + 1 AS colid
    FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table', 'view');

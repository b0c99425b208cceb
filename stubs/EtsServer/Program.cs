/*
 * 替身 (stand-in): ETS 应用服务器 (the ETS application server). .NET 10 控制台程序, 只监听 127.0.0.1,
 * 数据在 SQLite 中 (--db, 文件不存在时由旁边的 schema.sql + seed.sql 建立), 端口 --port (默认 8881).
 * 运行: dotnet stubs/EtsServer/bin/Debug/net10.0/EtsServer.dll --port 8881 --db /tmp/ets.db
 *
 * 域登录的目录服务 (LDAP) 也是替身: 客户端送来的明文密码, 其 MD5 与帐号的相符即通过.
 *
 * # ETS wire format (client transport src/MiveRel/Core/EtsChannel.cs <-> stubs/EtsServer)
 *
 * ## Request
 * - `POST http://<address>/<CallName>`  (address = SaveState "Address", e.g. `127.0.0.1:8881`; protocol "http" or empty)
 * - header `X-Ets-Session: <id>` once Login has answered (absent before).
 * - body `application/x-www-form-urlencoded`, UTF-8: zero or more `a=<value>` fields, in argument order.
 *   A null argument is sent as an empty value.
 *
 * ## Response
 * - Always HTTP 200, body `text/xml; charset=utf-8`: a DataSet named `Result`, written with `XmlWriteMode.WriteSchema`
 *   (client reads with `DataSet.ReadXml(reader, XmlReadMode.ReadSchema)`). Column types: string, int, bool, DateTime only.
 * - The answer is the list of the DataSet's tables, in order (this is `IDataTransfer`'s queue):
 *   - a table named `_Value<n>` (n = 0,1,2..., its position among values) with one string column `Value` and one row is a
 *     scalar value (DBNull = null);
 *   - any other table is a DataTable value.
 * - `GetLocalCache<T>(call, args)` / `Invoke(call, args)` both send `call` with `args`. T = DataSet: the whole DataSet;
 *   DataTable: the first table (null if none); string: the first value; bool: first value parsed ("True"/"False"/"1"/"0");
 *   other T: Convert.ChangeType of the first value.
 * - Error: the DataSet holds table `_Error` (columns Kind, Key, Message; one row) and optional table `_ErrorParameters`
 *   (column Value, one row per parameter, in order). Kind `Key` -> client throws `ErrorKeyException(Key, parameters)`;
 *   Kind `Server` -> `ServerException(Message)`. An unknown call answers Kind Server "未知调用 <name>".
 * - Connection refused surfaces on the client as the `SocketException` (10061) itself (unwrap WebException.InnerException).
 *
 * ## Calls (name: arguments -> answer). Booleans travel as "1"/"0" in arguments, as "True"/"False" in values.
 * - `_Ping` () -> `_Value0` "ok". (SubSystem.Connect)
 * - `Login` (userId, password, isAutoLogin, uiKey, isHistoryView, needCheck) -> tables
 *   `Session`(SessionId), `User` one row (UserId, UserName, EmployeeId, EmployeeName, CorpId, CorpName, JobId, AreaId,
 *   Language, IsShowOnlineUsers bool, IsEnabledHistory bool, IsPassCheck bool, HomePageKey, HomePageDll, HomePageClass),
 *   `Job`(JobId, DisplayName, OrgFullName), `Area`(AreaId, AreaText).
 *   password = MD5 hex of the typed password (compare case-insensitively), or, for domain logon (LDAPLogin), the typed
 *   password itself, which passes when its MD5 matches;
 *   needCheck "0" (SaveState.NeedCheck false: the sentinel no-check logon) skips the password check.
 *   Errors (Kind Key): `UserNotExist` (param: userId), `PasswordError`, `UserDisabled`.
 *   IsPassCheck is always False (the licence is refused).
 *   A login that passes drops the session its `X-Ets-Session` names: a login over a session replaces it.
 * - `Logout` (userId or empty = the session's user) -> nothing.
 * - `GetUserPwd` (userId) -> `_Value0` stored MD5 password, "" when unknown.
 * - `_GetMainUserInfo` (language, corpId, jobId, employeeId, uiKey) -> tables
 *   `Setting`(FuncName, ParentName, ShowText, DllName, ClassName, IsMenu bool, MenuGroup, HotKey, ImageKey, IsAutoRun bool,
 *   IsPopup bool, HelpUrl, Parameter, SortNo int, HasRight bool) ordered by SortNo; `Habit`(Key, Value); `Link`(ImageKey,
 *   AddressName, AddressUrl).
 * - `SaveHabit` (key1, value1, key2, value2, ...) -> nothing; stored for the session's user.
 * - `ChangePosition` (jobId, autoSave) -> table `Area`(AreaId, AreaText) of that position; the session's job changes.
 * - `ClearFormCache` () -> nothing.
 * - `CheckFileVersion` (fileName...) -> values in pairs: fileName, server version ("" when the server has none).
 * - `DownloadFile` (fileName) -> `_Value0` base64 content of the published client file.
 * - `CheckUserExsit` (employeeId, md5Password, flag) -> `_Value0` "True"/"False".
 * - `_GetMachineCode` () -> `_Value0` the machine code of the server host.
 * - `_SoftLicenceCheck_Quavevo` (...) -> always refused: no arg -> table `Title`(Title) one row, the refusal reason, and no
 *   table `Right` (the licence items); "GetProject" -> Kind Server error; a base64 licence file ->
 *   table with column `___Error` and ExtendedProperties["Msg"] = reason.
 * - `GetOption` (name) -> table `Option`(Name, Value).
 * - `ServerTime` () -> `_Value0` "yyyy-MM-dd HH:mm:ss".
 * - `WriteLog` (subSystemKey, formName, logType, explain) -> nothing (row in OperateLog).
 * - `GetDataTable` (sql) -> table `Table`; `GetScalar` (sql) -> `_Value0`; `ExecuteSql` (sql) -> `_Value0` rows affected.
 * - `ExecuteProcedure` (procName, name1, value1, name2, value2, ...) -> `_Value0` the return value
 *   (`sp_Sys_Logon` with $Name ChangePassword: 0 no account, 2 wrong old password, 1 changed).
 * - `SSOAddress` () -> `_Value0` address ("" = SSO off). `SSOUser` (token) -> `_Value0` user id ("" when unknown).
 * - `GetMessages` () -> table `Message`(MasterType, SubMsgType, Subject, Content, Sender, DetailType, PrimaryVal, FormId)
 *   for the session's user, each delivered once; when the number of sessions changed since the session's last poll, one
 *   more row (SystemNotice, DisplayCount, Content = that number): the online-user count.
 * - `GetOnlineUsers` () -> table `User`(UserId, UserName, LoginTime).
 * - `GetCurentMessageInfo` (type, employeeId, areaId, childType, today) -> table (ID, BizMainKey, ProjectName, Content,
 *   RepYears, Subject, MsgTime, EmployeeName, EndTime, Abstract, ChildType).
 */

using System.Data;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.Data.Sqlite;

namespace EtsServer
{
    /// <summary>
    /// 调用出错: Kind 为 Key (客户端抛 ErrorKeyException) 或 Server (客户端抛 ServerException)
    /// </summary>
    class EtsError : Exception
    {
        public readonly string Kind, Key;
        public readonly string[] Parameters;

        public EtsError(string kind, string key, string message, params string[] parameters) : base(message)
        {
            Kind = kind;
            Key = key;
            Parameters = parameters;
        }

        public static EtsError Server(string message) => new EtsError("Server", "", message);
    }

    /// <summary>
    /// 登录会话 (只在内存中)
    /// </summary>
    class Session
    {
        public string Id, UserId, UserName, JobId, AreaId;
        public DateTime LoginTime;
        public int OnlineCount;
    }

    /// <summary>
    /// ETS 应用服务器替身: 每个调用都从 SQLite 数据计算应答; 请求逐个处理 (单线程)
    /// </summary>
    static class Program
    {
        static SqliteConnection Db;
        static readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        static int Main(string[] args)
        {
            int port = 8881;
            string db = Path.Combine(AppContext.BaseDirectory, "ets.db");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--db" && i + 1 < args.Length) db = args[++i];
                else
                {
                    Console.Error.WriteLine("用法: EtsServer [--port 8881] [--db ets.db]");
                    return 2;
                }
            }
            bool create = !File.Exists(db);
            Db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = db }.ToString());
            // The object_id function registered below answers only for tables and views and
            // matches a bare name. SQL Server's OBJECT_ID also finds procedures, functions and
            // other schema objects and accepts schema-qualified names.
            Db.Open();
            // SQL Server 的 object_id('表名'): 表或视图在 sqlite_master 中的 rowid, 不存在为 NULL
            Db.CreateFunction("object_id", (string name) => Scalar(
                "select rowid from sqlite_master where type in ('table','view') and name = $0 collate nocase", name) as long?);
            if (create)
            {
                Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"))
                    + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql")));
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("ETS 替身服务器 http://127.0.0.1:" + port + "/  数据库 " + Path.GetFullPath(db));
            while (true)
            {
                Handle(listener.GetContext());
            }
        }

        /// <summary>
        /// 处理一个请求: POST /调用名, 表单字段 a 依次为参数; 应答 DataSet "Result"
        /// </summary>
        static void Handle(HttpListenerContext ctx)
        {
            var ds = new DataSet("Result");
            string call = ctx.Request.Url.AbsolutePath.Trim('/');
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string[] a = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Where(p => p == "a" || p.StartsWith("a="))
                    .Select(p => HttpUtility.UrlDecode(p.Length > 2 ? p.Substring(2) : "", Encoding.UTF8)).ToArray();
                Sessions.TryGetValue(ctx.Request.Headers["X-Ets-Session"] ?? "", out Session s);
                Dispatch(call, a, s, ds);
            }
            catch (Exception ex)
            {
                var e = ex as EtsError ?? EtsError.Server(ex.Message);
                Console.WriteLine("  " + call + " 出错: " + e.Kind + " " + e.Key + " " + e.Message);
                ds = new DataSet("Result");
                var t = ds.Tables.Add("_Error");
                t.Columns.Add("Kind");
                t.Columns.Add("Key");
                t.Columns.Add("Message");
                t.Rows.Add(e.Kind, e.Key, e.Message);
                if (e.Parameters != null && e.Parameters.Length > 0)
                {
                    var p = ds.Tables.Add("_ErrorParameters");
                    p.Columns.Add("Value");
                    foreach (string v in e.Parameters) p.Rows.Add(v);
                }
            }
            var ms = new MemoryStream();
            ds.WriteXml(ms, XmlWriteMode.WriteSchema);
            try
            {
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.ContentLength64 = ms.Length;
                ms.Position = 0;
                ms.CopyTo(ctx.Response.OutputStream);
                ctx.Response.Close();
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is HttpListenerException || ex is IOException)
            {
                // 连接已断开 (或请求无长度已被 HttpListener 以 411 应答): 丢弃应答
                Console.WriteLine("  " + call + " 应答未送出: " + ex.Message);
            }
        }

        static void Dispatch(string call, string[] a, Session s, DataSet ds)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + call + " (" + a.Length + ")" + (s == null ? "" : " " + s.UserId));
            string A(int i) => i < a.Length ? a[i] : "";
            Session S() => s ?? throw EtsError.Server("未登录或会话已失效,请重新登录");
            switch (call)
            {
                case "_Ping":
                    Value(ds, "ok");
                    break;
                case "Login":
                    Login(ds, s, A(0), A(1), A(5) != "0");
                    break;
                case "Logout":
                    foreach (var x in Sessions.Values.Where(x => A(0) == "" ? x == s : x.UserId.Equals(A(0), StringComparison.OrdinalIgnoreCase)).ToList())
                        Sessions.Remove(x.Id);
                    break;
                case "GetUserPwd":
                    Value(ds, Str(Scalar("select Password from Sys_Account where UserId = $0", A(0))) ?? "");
                    break;
                case "_GetMainUserInfo":
                    // 参数: language, corpId, jobId, employeeId, uiKey; 权限按岗位, 习惯按会话用户
                    ds.Tables.Add(Query("Setting", "select s.FuncName, s.ParentName, s.ShowText, s.DllName, s.ClassName, s.IsMenu, s.MenuGroup,"
                        + " s.HotKey, s.ImageKey, s.IsAutoRun, s.IsPopup, s.HelpUrl, s.Parameter, s.SortNo,"
                        + " exists(select 1 from Sys_Right r where r.JobId = $0 and r.FuncName = s.FuncName) as HasRight"
                        + " from Sys_Setting s order by s.SortNo", "HasRight", A(2)));
                    ds.Tables.Add(Query("Habit", "select Key, Value from Sys_Habit where UserId = $0", null, S().UserId));
                    ds.Tables.Add(Query("Link", "select ImageKey, AddressName, AddressUrl from Sys_HomeLink order by SortNo", null));
                    break;
                case "SaveHabit":
                    for (int i = 0; i + 1 < a.Length; i += 2)
                        Exec("insert or replace into Sys_Habit(UserId, Key, Value) values($0, $1, $2)", S().UserId, a[i], a[i + 1]);
                    break;
                case "ChangePosition":
                    ChangePosition(ds, S(), A(0), A(1) == "1");
                    break;
                case "ClearFormCache":
                    // 替身服务器不缓存表单定义, 每次都从数据库读取: 没有要清除的缓存
                    break;
                case "CheckFileVersion":
                    foreach (string name in a)
                    {
                        // 按文件名查 (FrmFileInfo 在 Linux 上送来完整路径: 它按 '\' 取文件名), 原样答回
                        Value(ds, name);
                        Value(ds, Str(Scalar("select Version from Sys_ClientFile where FileName = $0",
                            Path.GetFileName(name.Replace('\\', '/')))) ?? "");
                    }
                    break;
                case "DownloadFile":
                    Value(ds, Str(Scalar("select Content from Sys_ClientFile where FileName = $0", A(0)))
                        ?? throw EtsError.Server("服务器没有发布文件 " + A(0)));
                    break;
                case "CheckUserExsit":
                    // 参数: employeeId, md5 密码, flag (含义不明, 不用): 该员工的帐号密码是否相符
                    Value(ds, Convert.ToInt64(Scalar("select count(*) from Sys_Account where EmployeeId = $0 and lower(Password) = lower($1)",
                        A(0), A(1))) > 0 ? "True" : "False");
                    break;
                case "_GetMachineCode":
                    Value(ds, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))));
                    break;
                case "_SoftLicenceCheck_Quavevo":
                    Licence(ds, a);
                    break;
                case "GetOption":
                    ds.Tables.Add(Query("Option", "select Name, Value from Sys_Option where Name = $0", null, A(0)));
                    break;
                case "ServerTime":
                    Value(ds, DateTime.Now.ToString(TimeFormat, Inv));
                    break;
                case "WriteLog":
                    Exec("insert into OperateLog(UserId, SubSystemKey, FormName, LogType, Explain, LogTime) values($0, $1, $2, $3, $4, $5)",
                        s?.UserId ?? "", A(0), A(1), A(2), A(3), DateTime.Now.ToString(TimeFormat, Inv));
                    break;
                case "GetDataTable":
                    ds.Tables.Add(Query("Table", A(0), null));
                    break;
                case "GetScalar":
                    Value(ds, Str(Scalar(A(0))));
                    break;
                case "ExecuteSql":
                    Value(ds, Exec(A(0)).ToString(Inv));
                    break;
                case "ExecuteProcedure":
                    Value(ds, Procedure(a));
                    break;
                case "SSOAddress":
                    Value(ds, Str(Scalar("select Value from Sys_Option where Name = 'SSOAddress'")) ?? "");
                    break;
                case "SSOUser":
                    Value(ds, Str(Scalar("select UserId from Sys_Token where Token = $0", A(0))) ?? "");
                    break;
                case "GetMessages":
                    GetMessages(ds, S());
                    break;
                case "GetOnlineUsers":
                    var users = ds.Tables.Add("User");
                    users.Columns.Add("UserId");
                    users.Columns.Add("UserName");
                    users.Columns.Add("LoginTime", typeof(DateTime)).DateTimeMode = DataSetDateTime.Unspecified;
                    foreach (var x in Sessions.Values.OrderBy(x => x.LoginTime)) users.Rows.Add(x.UserId, x.UserName, x.LoginTime);
                    break;
                case "GetCurentMessageInfo":
                    // 参数: type (消息类型名), employeeId, areaId ("" = 全部), childType ("" = 全部), today ("1" = 只要今天)
                    ds.Tables.Add(Query("Message", "select ID, BizMainKey, ProjectName, Content, RepYears, Subject, MsgTime, EmployeeName,"
                        + " EndTime, Abstract, ChildType from MessageCenter where MasterType = $0 and EmployeeId = $1"
                        + " and ($2 = '' or AreaId = $2) and ($3 = '' or ChildType = $3)"
                        + " and ($4 not in ('1', 'True') or date(MsgTime) = date('now', 'localtime')) order by MsgTime desc",
                        null, A(0), A(1), A(2), A(3), A(4)));
                    break;
                default:
                    throw EtsError.Server("未知调用 " + call);
            }
        }

        /// <summary>
        /// 登录: 核对帐号与 MD5 密码或域登录的明文密码 (needCheck 为假时不核对), 建立会话; 通过时取代请求所带的会话 last
        /// </summary>
        static void Login(DataSet ds, Session last, string userId, string password, bool needCheck)
        {
            DataTable acc = Query("Account", "select UserId, UserName, Password, IsDisabled, JobId, AreaId from Sys_Account where UserId = $0", null, userId);
            if (acc.Rows.Count == 0) throw new EtsError("Key", "UserNotExist", "帐号不存在", userId);
            DataRow r = acc.Rows[0];
            if (needCheck && !string.Equals((string)r["Password"], password, StringComparison.OrdinalIgnoreCase)
                && !string.Equals((string)r["Password"], Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(password))), StringComparison.OrdinalIgnoreCase))
                throw new EtsError("Key", "PasswordError", "密码错误");
            if ((bool)r["IsDisabled"]) throw new EtsError("Key", "UserDisabled", "帐号已停用");
            if (last != null) Sessions.Remove(last.Id);
            var s = new Session
            {
                Id = Guid.NewGuid().ToString("N"),
                UserId = (string)r["UserId"],
                UserName = (string)r["UserName"],
                LoginTime = DateTime.Parse(DateTime.Now.ToString(TimeFormat, Inv), Inv)
            };
            // 上次保存的岗位 (没有则第一个), 其区域中上次保存的 (没有则第一个)
            s.JobId = Str(Scalar("select JobId from Sys_Job where UserId = $0 order by JobId = $1 desc, SortNo limit 1", s.UserId, r["JobId"])) ?? "";
            s.AreaId = Str(Scalar("select AreaId from Sys_Area where JobId = $0 order by AreaId = $1 desc, SortNo limit 1", s.JobId, r["AreaId"])) ?? "";
            Sessions[s.Id] = s;

            var session = ds.Tables.Add("Session");
            session.Columns.Add("SessionId");
            session.Rows.Add(s.Id);
            ds.Tables.Add(Query("User", "select a.UserId, a.UserName, a.EmployeeId, a.EmployeeName, a.CorpId, ifnull(o.OrgName, '') as CorpName,"
                + " $1 as JobId, $2 as AreaId, a.Language, a.IsShowOnlineUsers, a.IsEnabledHistory, 0 as IsPassCheck,"
                + " a.HomePageKey, a.HomePageDll, a.HomePageClass from Sys_Account a left join HR_Organization o on o.OrgId = a.CorpId"
                + " where a.UserId = $0", "IsPassCheck", s.UserId, s.JobId, s.AreaId));
            ds.Tables.Add(Query("Job", "select j.JobId, j.DisplayName, ifnull(o.FullName, '') as OrgFullName from Sys_Job j"
                + " left join HR_Organization o on o.OrgId = j.OrgId where j.UserId = $0 order by j.SortNo", null, s.UserId));
            ds.Tables.Add(Query("Area", "select AreaId, AreaText from Sys_Area where JobId = $0 order by SortNo", null, s.JobId));
        }

        /// <summary>
        /// 切换岗位: 会话岗位改为 jobId, 区域取其第一个; autoSave 时记入帐号
        /// </summary>
        static void ChangePosition(DataSet ds, Session s, string jobId, bool autoSave)
        {
            if (Convert.ToInt64(Scalar("select count(*) from Sys_Job where JobId = $0 and UserId = $1", jobId, s.UserId)) == 0)
                throw EtsError.Server("岗位不存在 " + jobId);
            s.JobId = jobId;
            s.AreaId = Str(Scalar("select AreaId from Sys_Area where JobId = $0 order by SortNo limit 1", jobId)) ?? "";
            if (autoSave) Exec("update Sys_Account set JobId = $1, AreaId = $2 where UserId = $0", s.UserId, s.JobId, s.AreaId);
            ds.Tables.Add(Query("Area", "select AreaId, AreaText from Sys_Area where JobId = $0 order by SortNo", null, jobId));
        }

        /// <summary>
        /// 会话用户的新消息, 每条只投递一次
        /// </summary>
        static void GetMessages(DataSet ds, Session s)
        {
            DataTable t = Query("Message", "select Id, MasterType, SubMsgType, Subject, Content, Sender, DetailType, PrimaryVal, FormId"
                + " from Message where UserId = $0 and Delivered = 0 order by Id", null, s.UserId);
            if (t.Rows.Count > 0)
                Exec("update Message set Delivered = 1 where UserId = $0 and Delivered = 0 and Id <= $1", s.UserId, t.Rows[t.Rows.Count - 1]["Id"]);
            t.Columns.Remove("Id");
            // 在线人数变化时附一条 DisplayCount 消息
            if (s.OnlineCount != Sessions.Count)
            {
                s.OnlineCount = Sessions.Count;
                t.Rows.Add("SystemNotice", "DisplayCount", "在线人数", s.OnlineCount.ToString(Inv), "", "", "", "");
            }
            ds.Tables.Add(t);
        }

        /// <summary>
        /// 授权检查: 替身服务器没有授权, 总是拒绝
        /// </summary>
        static void Licence(DataSet ds, string[] a)
        {
            if (a.Length == 0)
            {
                // 授权状态: 只有标题 (拒绝原因), 没有授权项表 Right
                var title = ds.Tables.Add("Title");
                title.Columns.Add("Title");
                title.Rows.Add("未获得软件授权");
                return;
            }
            if (a[0] == "GetProject") throw EtsError.Server("未获得软件授权");
            string msg = "授权文件无效,本服务器不接受授权";
            try
            {
                Convert.FromBase64String(a[0]);
            }
            catch (FormatException)
            {
                msg = "授权文件格式错误";
            }
            var t = ds.Tables.Add("Table");
            t.Columns.Add("___Error");
            t.Rows.Add(msg);
            t.ExtendedProperties["Msg"] = msg;
        }

        /// <summary>
        /// 存储过程: sp_Sys_Logon ChangePassword ($Arg1 用户, $Arg2 新密码 MD5, $Arg3 原密码 MD5, $Arg4 新密码 base64)
        /// 返回 0 帐号不存在, 2 原密码错误, 1 已修改 (同时更新 BasePassword, 供强制修改初始密码的检查)
        /// </summary>
        static string Procedure(string[] a)
        {
            string proc = a.Length > 0 ? a[0] : "";
            var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i + 1 < a.Length; i += 2) p[a[i].TrimStart('$', '@')] = a[i + 1];
            string P(string n) => p.TryGetValue(n, out string v) ? v : "";
            if (!proc.Equals("sp_Sys_Logon", StringComparison.OrdinalIgnoreCase)) throw EtsError.Server("未知存储过程 " + proc);
            if (P("Name") != "ChangePassword") throw EtsError.Server("sp_Sys_Logon 不支持 " + P("Name"));
            string old = Str(Scalar("select Password from Sys_Account where UserId = $0", P("Arg1")));
            if (old == null) return "0";
            if (!old.Equals(P("Arg3"), StringComparison.OrdinalIgnoreCase)) return "2";
            Exec("update Sys_Account set Password = $1, BasePassword = $2 where UserId = $0", P("Arg1"), P("Arg2"), P("Arg4"));
            return "1";
        }

        /// <summary>
        /// 加一个值表 _Value&lt;n&gt;
        /// </summary>
        static void Value(DataSet ds, string value)
        {
            var t = ds.Tables.Add("_Value" + ds.Tables.Cast<DataTable>().Count(x => x.TableName.StartsWith("_Value")));
            t.Columns.Add("Value");
            t.Rows.Add((object)value ?? DBNull.Value);
        }

        static SqliteCommand Cmd(string sql, object[] args)
        {
            var cmd = Db.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        static int Exec(string sql, params object[] args)
        {
            using var cmd = Cmd(sql, args);
            return cmd.ExecuteNonQuery();
        }

        static object Scalar(string sql, params object[] args)
        {
            using var cmd = Cmd(sql, args);
            object v = cmd.ExecuteScalar();
            return v is DBNull ? null : v;
        }

        static string Str(object v) => v == null || v is DBNull ? null : v is byte[] b ? Convert.ToBase64String(b) : Convert.ToString(v, Inv);

        /// <summary>
        /// 查询为 DataTable; 列类型按声明类型 (TEXT/INT/BOOL/DATETIME), bools 列出强制为 bool 的列
        /// </summary>
        static DataTable Query(string name, string sql, string bools, params object[] args)
        {
            using var cmd = Cmd(sql, args);
            using var r = cmd.ExecuteReader();
            var t = new DataTable(name);
            var types = new Type[r.FieldCount];
            for (int i = 0; i < r.FieldCount; i++)
            {
                string col = r.GetName(i), decl = r.GetDataTypeName(i).ToUpperInvariant();
                types[i] = (bools ?? "").Split(',').Contains(col) || decl.Contains("BOOL") || decl == "BIT" ? typeof(bool)
                    : decl.Contains("INT") ? typeof(int)
                    : decl.Contains("DATE") || decl.Contains("TIME") ? typeof(DateTime) : typeof(string);
                var c = t.Columns.Add(t.Columns.Contains(col) ? col + i : col, types[i]);
                if (types[i] == typeof(DateTime)) c.DateTimeMode = DataSetDateTime.Unspecified;
            }
            while (r.Read())
            {
                var row = new object[r.FieldCount];
                for (int i = 0; i < r.FieldCount; i++)
                {
                    object v = r.GetValue(i);
                    row[i] = v is DBNull ? v
                        : types[i] == typeof(bool) ? (v is string sv ? sv == "1" || sv.Equals("True", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v) != 0)
                        : types[i] == typeof(int) ? Convert.ToInt32(v, Inv)
                        : types[i] == typeof(DateTime) ? DateTime.Parse(Str(v), Inv)
                        : Str(v);
                }
                t.Rows.Add(row);
            }
            return t;
        }
    }
}

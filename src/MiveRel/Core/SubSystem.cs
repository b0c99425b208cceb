/*
 * Carries calls from the client to the application server over the session's EtsChannel. SubSystem
 * owns the connection: Connect pings before installing a channel, and Call creates one from saved
 * settings if none exists. CdmpSubSystem builds on Call for login and logout, commands, queries,
 * procedure execution with return values, and locally cached replies keyed by an MD5 of the call.
 * It also builds the function-setting tree and starts background work through ThreadHelper. The
 * function list and channel live on the shared UserInfo, so every subsystem of one session sees
 * the same state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using MiveRel.Core;
using MiveRel.Helper;

namespace MiveRel
{
    /// <summary>
    /// 服务地址
    /// </summary>
    public class ServiceSite
    {
        /// <param name="protocol">协议: http (或空)</param>
        /// <param name="address">地址, 如 localhost 或 localhost:8881</param>
        public ServiceSite(string protocol, string address)
        {
            // Stored as given; the channel receives this object to make the connection.
            Protocol = protocol;
            Address = address;
        }

        public string Protocol { get; private set; }

        public string Address { get; private set; }
    }

    /// <summary>
    /// 子系统: 经当前会话的连接调用应用服务器
    /// </summary>
    public class SubSystem
    {
        protected SubSystem(UserInfo user)
        {
            // The session object holds the shared Channel, SettingList and flags used by every
            // call.
            User = user;
        }

        /// <summary>
        /// 所属会话
        /// </summary>
        protected UserInfo User { get; private set; }

        /// <summary>
        /// 连接服务器; createNew 为 false 时沿用已有连接
        /// </summary>
        public void Connect(ServiceSite site, bool createNew)
        {
            // With createNew false, an existing channel is kept and site is ignored.
            if (!createNew && User.Channel != null)
            {
                return;
            }
            // Cleared before pinging, so a failed ping leaves the session with no channel instead
            // of the old one.
            User.Channel = null;
            EtsChannel channel = new EtsChannel(site);
            // If the ping throws, the new channel is never stored.
            channel.Call("_Ping", null);
            User.Channel = channel;
        }

        /// <summary>
        /// 调用服务器(未连接时按本地设置的服务地址连接)
        /// </summary>
        internal DataSet Call(string name, params string[] args)
        {
            // Read once into a local so the whole call uses a single channel reference.
            EtsChannel channel = User.Channel;
            if (channel == null)
            {
                // This channel is not pinged; a bad saved address fails on the first real call.
                channel = new EtsChannel(new ServiceSite(SaveState.Read("Protocol"), SaveState.Read("Address")));
                User.Channel = channel;
            }
            return channel.Call(name, args);
        }
    }

    /// <summary>
    /// 主系统(CDMP)的服务代理
    /// </summary>
    public class CdmpSubSystem : SubSystem
    {
        /// <summary>
        /// 本地缓存时从不取缓存的调用(密码与授权必须每次由服务器判断)
        /// </summary>
        private static readonly string[] NoCacheKeys = { "CheckUserExsit", "_SoftLicenceCheck_Quavevo", "_GetMachineCode" };

        public CdmpSubSystem(UserInfo user)
            : base(user)
        {
        }

        private static string Flag(bool value)
        {
            // Booleans go to the server as "1" and "0".
            return value ? "1" : "0";
        }

        #region 登录

        /// <summary>
        /// 登录
        /// </summary>
        public void Login(string userId, string password, bool isAutoLogin, ClientUI ui)
        {
            // Keeps the history-view mode the session is already in.
            Login(userId, password, isAutoLogin, ui, User.IsHistoryView);
        }

        /// <summary>
        /// 登录(可指定历史帐套)
        /// </summary>
        public void Login(string userId, string password, bool isAutoLogin, ClientUI ui, bool isHistoryView)
        {
            // A null ui sends a null key.
            DataSet ds = Call("Login", userId, password, Flag(isAutoLogin), ui == null ? null : ui.Key,
                Flag(isHistoryView), Flag(SaveState.NeedCheck));
            // The server returns the session id in the first row of the Session table; it is
            // stored on the channel that Call used or created.
            User.Channel.SessionId = ds.Tables["Session"].Rows[0]["SessionId"] as string;
            User.Load(ds, ui, isHistoryView);
        }

        /// <summary>
        /// 注销当前用户
        /// </summary>
        public void Logout()
        {
            // Polling stops before the server ends the session, so the pool does not keep calling
            // with a dead session.
            User.MessagePool.Pause();
            // The empty user id stands for the current user.
            Call("Logout", "");
        }

        /// <summary>
        /// 注销指定用户
        /// </summary>
        public void Logout(string userId)
        {
            Call("Logout", userId);
        }

        /// <summary>
        /// 取帐号的密码(MD5), 帐号不存在时为空
        /// </summary>
        public string GetUserPwd(string userId)
        {
            return EtsChannel.FirstValue(Call("GetUserPwd", userId));
        }

        #endregion

        #region 调用

        /// <summary>
        /// 调用服务器命令
        /// </summary>
        public IDataTransfer Invoke(string command, params string[] args)
        {
            return new DataTransfer(Call(command, args));
        }

        /// <summary>
        /// 调用服务器, 可用本地缓存的应答(密码校验与授权除外)
        /// </summary>
        public T GetLocalCache<T>(string key, params string[] args)
        {
            // ds stays null and file stays null for keys in NoCacheKeys, so those always go to the
            // server and are never saved.
            DataSet ds = null;
            string file = null;
            if (!NoCacheKeys.Contains(key))
            {
                string text = User.Channel == null ? "" : User.Channel.Address;
                // The cache identity covers server address, history-view flag and arguments; the
                // control-character separator keeps ["ab","c"] and ["a","bc"] from producing the
                // same text. A null args becomes empty.
                text += "\u0001" + User.IsHistoryView + "\u0001" + string.Join("\u0001", args ?? new string[0]);
                using (MD5 md5 = MD5.Create())
                {
                    // The 16-byte MD5 becomes 32 lowercase hex characters, used as the file name
                    // inside a group named after the command.
                    file = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
                }
                // A missing file returns null, which falls through to the server call below.
                // Nothing here expires entries; they stay until deleted through LocalCacheHelper.
                ds = LocalCacheHelper.GetCacheFileData<DataSet>(key, file);
            }
            if (ds == null)
            {
                ds = Call(key, args);
                if (file != null)
                {
                    // Only server replies for cacheable keys are written; a cached reply is not
                    // rewritten.
                    LocalCacheHelper.SaveCacheFileData(key, file, ds);
                }
            }

            if (typeof(T) == typeof(DataSet))
            {
                return (T)(object)ds;
            }
            if (typeof(T) == typeof(DataTable))
            {
                // Returns the first table that is not the channel's value table, or null if there
                // is none.
                return (T)(object)ds.Tables.Cast<DataTable>().FirstOrDefault(t => !EtsChannel.IsValueTable(t));
            }
            string value = EtsChannel.FirstValue(ds);
            if (typeof(T) == typeof(bool))
            {
                // For bool, "1" or "true" in any case gives true; anything else, including null,
                // gives false.
                return (T)(object)("1" == value || "True".Equals(value, StringComparison.OrdinalIgnoreCase));
            }
            // Other types are converted with the invariant culture; a missing value gives
            // default(T).
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable GetDataTable(string sql)
        {
            return Invoke("GetDataTable", sql).PopupDataTable();
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable GetDataTable(SqlQueryInfo query)
        {
            return GetDataTable(query.Sql);
        }

        /// <summary>
        /// 查询单个值
        /// </summary>
        public string GetScalar(string sql)
        {
            return Invoke("GetScalar", sql).Popup();
        }

        /// <summary>
        /// 执行更新语句或存储过程; 存储过程的返回值(字符串)写回 ReturnValue 参数
        /// </summary>
        public void ExecuteSql(SqlUpdateInfo info)
        {
            // Sql takes precedence; the procedure branch runs only for instances built with the
            // procedure constructor.
            if (info.Sql != null)
            {
                Call("ExecuteSql", info.Sql);
            }
            else
            {
                // Sent as a flat list: procedure name, then alternating parameter names and
                // values.
                List<string> args = new List<string> { info.ProcedureName };
                SqlParameter returnValue = null;
                foreach (SqlParameter p in info.Parameters)
                {
                    if (p.Direction == ParameterDirection.ReturnValue)
                    {
                        // A ReturnValue parameter is not sent; if several are present, only the
                        // last one receives the result.
                        returnValue = p;
                        continue;
                    }
                    args.Add(p.ParameterName);
                    // Values are sent as invariant-culture text, so 1.5 becomes "1.5"; a null or
                    // DBNull value becomes an empty string.
                    args.Add(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                }
                string value = EtsChannel.FirstValue(Call("ExecuteProcedure", args.ToArray()));
                if (returnValue != null)
                {
                    // The procedure result is written back as a string, whatever the parameter's
                    // SqlDbType.
                    returnValue.Value = value;
                }
            }
            // The log is written only after the update call returns; if the update throws, no log
            // is written.
            if (info.OperateLog != null)
            {
                WriteLog(info.OperateLog);
            }
        }

        /// <summary>
        /// 取服务器选项
        /// </summary>
        public DataTable GetOption(string name)
        {
            return Invoke("GetOption", name).PopupDataTable();
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime ServerTime
        {
            get
            {
                // The server value must match this exact format; otherwise ParseExact throws
                // FormatException.
                return DateTime.ParseExact(EtsChannel.FirstValue(Call("ServerTime")), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 写操作日志
        /// </summary>
        public void WriteLog(OperateLogInfo info)
        {
            // The log type is sent as its enum name.
            Call("WriteLog", info.SubSystemKey, info.FormName, info.LogType.ToString(), info.Explain);
        }

        #endregion

        #region 功能设置

        /// <summary>
        /// 由 Setting 表建立功能树; parent 为空时重建全部, 否则表中的顶层功能挂到 parent 下
        /// </summary>
        public void InitializeSetting(DataTable settings, SettingInfo parent)
        {
            // The lock covers both passes, so readers in GetSetting never see a half-linked tree.
            IDictionary<string, SettingInfo> list = User.SettingList;
            lock (list)
            {
                if (parent == null)
                {
                    // Only a full rebuild clears the list; loading under a parent adds to the
                    // existing functions.
                    list.Clear();
                }
                List<KeyValuePair<SettingInfo, string>> created = new List<KeyValuePair<SettingInfo, string>>();
                // The first pass creates and registers every row, so the second pass can find a
                // parent whatever the row order.
                foreach (DataRow row in settings.Rows)
                {
                    SettingInfo setting = new SettingInfo(row);
                    // A later row with the same FuncName replaces the earlier one in the list.
                    list[setting.FuncName] = setting;
                    created.Add(new KeyValuePair<SettingInfo, string>(setting, row["ParentName"] as string));
                }
                foreach (KeyValuePair<SettingInfo, string> item in created)
                {
                    SettingInfo owner;
                    // ParentName is looked up in the whole list, including functions from earlier
                    // loads; an empty or unknown name falls back to the parent argument.
                    if (string.IsNullOrEmpty(item.Value) || !list.TryGetValue(item.Value, out owner))
                    {
                        owner = parent;
                    }
                    // When the parent argument is null, such rows stay top-level with Parent null.
                    if (owner != null)
                    {
                        item.Key.Parent = owner;
                        owner.DetailList.Add(item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// 取功能设置, 不存在时抛出异常
        /// </summary>
        public SettingInfo GetSetting(string funcName)
        {
            return GetSetting(funcName, false);
        }

        /// <summary>
        /// 取功能设置; allowNull 为 true 时不存在返回 null
        /// </summary>
        public SettingInfo GetSetting(string funcName, bool allowNull)
        {
            SettingInfo setting;
            lock (User.SettingList)
            {
                // A null funcName is treated as not found, not as a dictionary error.
                if (funcName != null && User.SettingList.TryGetValue(funcName, out setting))
                {
                    return setting;
                }
            }
            if (!allowNull)
            {
                // The message tells the user which function name was missing.
                throw new PromptException(string.Format("功能[{0}]不存在", funcName));
            }
            return null;
        }

        /// <summary>
        /// 功能是否存在
        /// </summary>
        public bool ExistSetting(string funcName)
        {
            return GetSetting(funcName, true) != null;
        }

        /// <summary>
        /// 顶层功能(按排序号)
        /// </summary>
        public List<SettingInfo> GetRootSettingList()
        {
            lock (User.SettingList)
            {
                // Top-level means Parent is null; ToList takes a snapshot under the lock.
                return User.SettingList.Values.Where(s => s.Parent == null).ToList();
            }
        }

        #endregion

        #region 后台线程

        /// <summary>
        /// 后台执行 doEvent, 完成后在 owner 的界面线程执行 completeEvent
        /// </summary>
        public void ThreadRun(ThreadHelper.TheadEventHandler doEvent, ThreadHelper.TheadEventHandler completeEvent, Control owner)
        {
            // With no error handler, errors are left to ThreadHelper's default handling.
            ThreadRun(doEvent, completeEvent, null, owner);
        }

        /// <summary>
        /// 后台执行 doEvent, 完成后在 owner 的界面线程执行 completeEvent, 出错时执行 errorEvent
        /// </summary>
        public void ThreadRun(ThreadHelper.TheadEventHandler doEvent, ThreadHelper.TheadEventHandler completeEvent,
            ThreadHelper.TheadEventHandler errorEvent, Control owner)
        {
            // The handlers are set through the initializer before Run starts the work.
            new ThreadHelper(owner)
            {
                threadDoEvent = doEvent,
                threadCompleteEvent = completeEvent,
                threadErrorEvent = errorEvent
            }.Run();
        }

        /// <summary>
        /// 延迟 delay 秒后再后台执行(owner 为空时回到调用者的界面线程)
        /// </summary>
        public void ThreadDelayRun(ThreadHelper.TheadEventHandler doEvent, ThreadHelper.TheadEventHandler completeEvent, Control owner, int delay)
        {
            // No error handler is set on this path; the delay is in seconds.
            new ThreadHelper(owner)
            {
                threadDoEvent = doEvent,
                threadCompleteEvent = completeEvent,
                DelaySeconds = delay
            }.Run();
        }

        #endregion
    }
}

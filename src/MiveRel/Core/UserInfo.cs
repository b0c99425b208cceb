/*
 * Holds the per-process session state of the current user, reached through the single instance
 * UserHelper.Current. The constructor seeds the user id and language from SaveState and creates
 * the helper objects. Load then fills identity fields, flags, and the job and area lists from the
 * login reply DataSet, selects the current job and area, and replaces the message pool. CheckRight
 * answers permission checks from SettingList unless IsAdmin is set. JobInfo, AreaInfo and
 * OrganizationInfo carry values through private setters, and ClientUI offers a fixed set of
 * interface kinds built inside the class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MiveRel.Core;

namespace MiveRel
{
    /// <summary>
    /// 当前用户(会话), 每个进程一个, 登录前即已建立
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Holds a single handler; registering again replaces the previous one rather than adding
        /// to it.
        /// </summary>
        private Action<string> AnyisitReportEvent;

        /// <summary>
        /// 与服务器的连接
        /// </summary>
        internal EtsChannel Channel;

        public UserInfo()
        {
            // Load may later overwrite this value with the id from the login reply.
            UserId = SaveState.Read("User");
            Language = SaveState.Read("Language");
            // Falls back to "zh" when no language was stored.
            if (string.IsNullOrEmpty(Language))
            {
                Language = "zh";
            }
            // Each sub-object receives this instance. Only MessagePool is replaced later, by Load.
            Cdmp = new CdmpSubSystem(this);
            Habit = new UserHabit(this);
            MessagePool = new MessagePool(this);
            // Starts empty, so CheckRight returns false for every function for a non-admin until
            // entries are added.
            SettingList = new Dictionary<string, SettingInfo>();
            JobList = new List<JobInfo>();
            AreaList = new List<AreaInfo>();
        }

        /// <summary>
        /// 主系统服务代理
        /// </summary>
        public CdmpSubSystem Cdmp { get; private set; }

        /// <summary>
        /// 个人习惯
        /// </summary>
        public UserHabit Habit { get; private set; }

        /// <summary>
        /// 消息池(每次登录新建)
        /// </summary>
        public MessagePool MessagePool { get; private set; }

        /// <summary>
        /// 全部功能设置(功能名 → 设置)
        /// </summary>
        public IDictionary<string, SettingInfo> SettingList { get; private set; }

        public string UserId { get; set; }

        public string EmployeeId { get; private set; }

        public string EmployeeName { get; private set; }

        public string CorpId { get; private set; }

        public string CorpName { get; private set; }

        /// <summary>
        /// 当前岗位
        /// </summary>
        public string JobId { get; private set; }

        public JobInfo Job { get; private set; }

        public List<JobInfo> JobList { get; private set; }

        /// <summary>
        /// 当前业务区域
        /// </summary>
        public string AreaId { get; set; }

        public string AreaText { get; set; }

        public List<AreaInfo> AreaList { get; private set; }

        public string Language { get; set; }

        /// <summary>
        /// 单点登录令牌
        /// </summary>
        public string Token { get; set; }

        public ClientUI UI { get; private set; }

        /// <summary>
        /// 是否查看历史帐套
        /// </summary>
        public bool IsHistoryView { get; set; }

        public bool IsAdmin { get; set; }

        /// <summary>
        /// 授权是否通过
        /// </summary>
        public bool IsPassCheck { get; private set; }

        public bool IsShowOnlineUsers { get; private set; }

        /// <summary>
        /// 是否可切换历史帐套
        /// </summary>
        public bool IsEnabledHistory { get; private set; }

        public string HomePageKey { get; private set; }

        public string HomePageDll { get; private set; }

        public string HomePageClass { get; private set; }

        /// <summary>
        /// 由登录应答填写(Session, User, Job, Area 表)
        /// </summary>
        internal void Load(DataSet ds, ClientUI ui, bool isHistoryView)
        {
            // Requires a "User" table with at least one row. An empty table makes Rows[0] throw,
            // and a missing table gives a NullReferenceException.
            DataRow row = ds.Tables["User"].Rows[0];
            // `as string` yields null for DBNull or any non-string value instead of throwing.
            UserId = row["UserId"] as string;
            EmployeeId = row["EmployeeId"] as string;
            EmployeeName = row["EmployeeName"] as string;
            CorpId = row["CorpId"] as string;
            CorpName = row["CorpName"] as string;
            // This is true only for a boxed bool true; DBNull, null, 1 or the string "true" all
            // give false.
            IsShowOnlineUsers = true.Equals(row["IsShowOnlineUsers"]);
            IsEnabledHistory = true.Equals(row["IsEnabledHistory"]);
            IsPassCheck = true.Equals(row["IsPassCheck"]);
            HomePageKey = row["HomePageKey"] as string;
            HomePageDll = row["HomePageDll"] as string;
            HomePageClass = row["HomePageClass"] as string;
            UI = ui;
            IsHistoryView = isHistoryView;
            // Every Load clears IsAdmin, so any admin flag must be set after Load.
            IsAdmin = false;

            // JobList is rebuilt before ChangeJob because ChangeJob searches it.
            JobList = ds.Tables["Job"].Rows.Cast<DataRow>()
                .Select(r => new JobInfo(r["JobId"] as string, r["DisplayName"] as string, r["OrgFullName"] as string)).ToList();
            ChangeJob(row["JobId"] as string);
            // The area list is built before ChangeArea for the same reason.
            InitializeAreaList(ds.Tables["Area"]);
            ChangeArea(row["AreaId"] as string);

            // The old pool is paused before it is replaced. Code that cached the previous
            // MessagePool still holds the old, paused object.
            MessagePool.Pause();
            MessagePool = new MessagePool(this);
        }

        /// <summary>
        /// 是否有功能的权限
        /// </summary>
        public bool CheckRight(string funcName)
        {
            // The admin bypass comes before the lookup, so admins pass even for names missing from
            // SettingList.
            if (IsAdmin) return true;
            SettingInfo setting;
            // The lock is the dictionary object itself, so writers elsewhere must lock the same
            // instance for this to exclude them.
            lock (SettingList)
            {
                // A null name, an absent name, or an entry with HasRight false each give false.
                return funcName != null && SettingList.TryGetValue(funcName, out setting) && setting.HasRight;
            }
        }

        /// <summary>
        /// 切换岗位(服务器已由 ChangePosition 切换)
        /// </summary>
        public void ChangeJob(string jobId)
        {
            JobId = jobId;
            // An id not found in JobList still sets JobId, but leaves Job null.
            Job = JobList.FirstOrDefault(j => j.JobId == jobId);
        }

        /// <summary>
        /// 切换业务区域
        /// </summary>
        public void ChangeArea(string areaId)
        {
            // An unknown id still sets AreaId, and AreaText becomes null.
            AreaInfo area = AreaList.FirstOrDefault(a => a.AreaId == areaId);
            AreaId = areaId;
            AreaText = area == null ? null : area.AreaText;
        }

        /// <summary>
        /// 由 Area 表(AreaId, AreaText)建立业务区域列表
        /// </summary>
        public void InitializeAreaList(DataTable areas)
        {
            // Replaces the list only; AreaId and AreaText keep their old values until ChangeArea
            // is called.
            AreaList = areas.Rows.Cast<DataRow>()
                .Select(r => new AreaInfo(r["AreaId"] as string, r["AreaText"] as string)).ToList();
        }

        /// <summary>
        /// 登记报表预览处理(参数为报表号)
        /// </summary>
        public void RegisterAnyisitReportEvent(Action<string> handler)
        {
            AnyisitReportEvent = handler;
        }

        /// <summary>
        /// 服务器要求预览报表
        /// </summary>
        internal void RaiseAnyisitReport(string reportId)
        {
            // The local copy is tested and invoked, so a concurrent re-registration between the
            // check and the call cannot swap the handler out mid-call.
            Action<string> handler = AnyisitReportEvent;
            if (handler != null) handler(reportId);
        }
    }

    /// <summary>
    /// 当前用户
    /// </summary>
    public static class UserHelper
    {
        /// <summary>
        /// Created during UserHelper's type initialization, before Current is first read, so the
        /// UserInfo constructor's SaveState reads happen then.
        /// </summary>
        private static readonly UserInfo current = new UserInfo();

        public static UserInfo Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// 组织
    /// </summary>
    public class OrganizationInfo
    {
        internal OrganizationInfo(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; private set; }
    }

    /// <summary>
    /// 岗位
    /// </summary>
    public class JobInfo
    {
        internal JobInfo(string jobId, string displayName, string orgFullName)
        {
            JobId = jobId;
            DisplayName = displayName;
            // Each job gets its own OrganizationInfo, even when several jobs share the same full
            // name.
            Organization = new OrganizationInfo(orgFullName);
        }

        public string JobId { get; private set; }

        public string DisplayName { get; private set; }

        public OrganizationInfo Organization { get; private set; }
    }

    /// <summary>
    /// 业务区域
    /// </summary>
    public class AreaInfo
    {
        internal AreaInfo(string areaId, string areaText)
        {
            AreaId = areaId;
            AreaText = areaText;
        }

        public string AreaId { get; private set; }

        public string AreaText { get; private set; }
    }
}

namespace MiveRel.Core
{
    /// <summary>
    /// 客户端界面类型
    /// </summary>
    public class ClientUI
    {
        /// <summary>
        /// With a private constructor, only the static instances declared in this class, such as
        /// WinAdv, can exist.
        /// </summary>
        private ClientUI(string key)
        {
            Key = key;
        }

        /// <summary>
        /// WinForms 高级版
        /// </summary>
        public static readonly ClientUI WinAdv = new ClientUI("WinAdv");

        /// <summary>
        /// 当前运行的界面类型
        /// </summary>
        public static ClientUI Current { get; set; }

        public string Key { get; private set; }
    }
}

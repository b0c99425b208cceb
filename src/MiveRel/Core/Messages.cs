/*
 * Moves user messages through the client. MessageHelper appends a one-line record per message to a
 * per-user text file, keeps one click handler per message-type name, and queries the message
 * centre on the server. MessagePool polls the server on a one-shot timer, turns each row into a
 * MessageInfo, and selects the handlers registered for its type and form. It then hands each call
 * to MessageReceiver, which holds calls while the software is locked and replays them on unlock.
 * Handlers are posted back to the SynchronizationContext captured by Start.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Helper;

namespace MiveRel
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Member names are part of the data: ToString is used as the handler key and sent to the
        /// server, and ToMessage parses rows back by name, so renaming a member changes both.
        /// </summary>
        SystemNotice,
        Common,
        SubSystemNotice,
        Alarm,
        UpdateClient,
        PassChange,
        HomePage,
        LocalCache,
        ProcessBar,
        Information,
        Mail,
        TaskDelay,
        ICQ,
        System,
        Task,
        Exception,
        ExceptionFile,
        ExceptionWebData,
        非实施类任务
    }

    /// <summary>
    /// 消息处理
    /// </summary>
    public static class MessageHelper
    {
        /// <summary>
        /// Keyed by MessageType name, with one handler per key; the dictionary also serves as the
        /// lock that serializes local message-file appends.
        /// </summary>
        private static readonly Dictionary<string, Action<MessageInfo>> BizProgressEvents = new Dictionary<string, Action<MessageInfo>>();

        /// <summary>
        /// 写消息到本地(本地数据目录\Quavevo\Message\用户.txt)
        /// </summary>
        public static void WriteLocalMessage(MessageInfo msg)
        {
            string folder = LocalCacheHelper.LocalFolder("Message");
            // Fields are tab-joined and CR/LF become spaces, so each message stays on exactly one
            // line of the file.
            string line = string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg.MasterType, msg.SubMsgType,
                msg.Subject, msg.Content, msg.Sender, msg.PrimaryVal, msg.FormId).Replace("\r", " ").Replace("\n", " ");
            // Appends from several threads to the same user file are serialized by this lock.
            lock (BizProgressEvents)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, UserHelper.Current.UserId + ".txt"), line + Environment.NewLine, Encoding.UTF8);
            }
        }

        /// <summary>
        /// 登记点击某类业务消息时的处理(键为消息类型名)
        /// </summary>
        public static void RegisterBizProgressEvent(string bizKey, Action<MessageInfo> handler)
        {
            lock (BizProgressEvents)
            {
                // The indexer replaces any handler already registered under the same key instead
                // of adding a second one.
                BizProgressEvents[bizKey] = handler;
            }
        }

        /// <summary>
        /// 执行消息所属业务的处理
        /// </summary>
        public static void InvokeBizProgressEvent(MessageInfo msg)
        {
            if (msg == null) return;
            Action<MessageInfo> handler;
            lock (BizProgressEvents)
            {
                BizProgressEvents.TryGetValue(msg.MasterType.ToString(), out handler);
            }
            // The handler runs after the lock is released, so a slow handler does not block
            // registration or message writing on other threads.
            if (handler != null) handler(msg);
        }

        /// <summary>
        /// 查询消息中心的消息
        /// </summary>
        public static DataTable GetCurentMessageInfo(MessageType type, string employeeId, string areaId, string childType, bool today)
        {
            // The today flag goes to the server as "1" or "0".
            return UserHelper.Current.Cdmp.Invoke("GetCurentMessageInfo", type.ToString(), employeeId, areaId, childType,
                today ? "1" : "0").PopupDataTable();
        }
    }
}

namespace MiveRel.Core
{
    /// <summary>
    /// 消息显示方式
    /// </summary>
    public enum SubMessageType
    {
        DisplayMsg,
        DisplayCount,
        DisplayPage
    }

    /// <summary>
    /// 推送的消息
    /// </summary>
    public class MessageInfo
    {
        public MessageType MasterType { get; set; }

        public SubMessageType SubMsgType { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }

        public string Sender { get; set; }

        /// <summary>
        /// 明细类型(任务: NewTask, TimeoutTask, SendBackTask)
        /// </summary>
        public string DetailType { get; set; }

        /// <summary>
        /// 业务主键
        /// </summary>
        public string PrimaryVal { get; set; }

        /// <summary>
        /// 要打开的功能
        /// </summary>
        public string FormId { get; set; }
    }

    /// <summary>
    /// 消息池: 登录后定时向服务器取消息, 在界面线程交给按类型登记的处理
    /// </summary>
    public class MessagePool
    {
        /// <summary>
        /// 消息处理
        /// </summary>
        public delegate void MessageHandler(UserInfo user, MessageInfo message);

        /// <summary>
        /// One registration: handlers match on Type, and an empty Filter matches any FormId.
        /// </summary>
        private class Entry
        {
            public MessageType Type;
            public string Filter;
            public MessageHandler Handler;
        }

        /// <summary>
        /// Milliseconds between the end of one poll and the start of the next.
        /// </summary>
        private const int Interval = 10000;
        private readonly UserInfo User;
        private readonly List<Entry> Entries = new List<Entry>();
        private readonly object Sync = new object();
        /// <summary>
        /// Used as a one-shot timer that each poll re-arms, so polls never overlap.
        /// </summary>
        private Timer Timer;
        /// <summary>
        /// Captured by Start; when it is null, handlers run on the thread that dispatched them.
        /// </summary>
        private SynchronizationContext Context;
        private bool IsRunning;
        /// <summary>
        /// Lets repeated connection failures be logged only once until a poll succeeds again.
        /// </summary>
        private bool LastFailed;

        internal MessagePool(UserInfo user)
        {
            User = user;
            UserId = user.UserId;
        }

        /// <summary>
        /// 消息池所属用户
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// 登记某类消息的处理(filter 为空时收该类全部消息, 否则只收 FormId 相同的)
        /// </summary>
        public void Registry(MessageType type, string filter, MessageHandler handler)
        {
            lock (Entries)
            {
                // Duplicates are not checked: the same handler registered twice is called twice
                // per message.
                Entries.Add(new Entry { Type = type, Filter = filter, Handler = handler });
            }
        }

        /// <summary>
        /// 取消登记
        /// </summary>
        public void UnRegistry(MessageType type, string filter, MessageHandler handler)
        {
            lock (Entries)
            {
                // Filter is compared exactly, so a handler registered with null is not removed by
                // passing "", even though both match every FormId on dispatch.
                Entries.RemoveAll(e => e.Type == type && e.Filter == filter && e.Handler == handler);
            }
        }

        /// <summary>
        /// 取消全部登记
        /// </summary>
        public void UnRegistryAll()
        {
            lock (Entries)
            {
                Entries.Clear();
            }
        }

        /// <summary>
        /// 开始取消息(在界面线程调用, 处理回到该线程)
        /// </summary>
        public void Start()
        {
            lock (Sync)
            {
                // Start is expected on the UI thread; called elsewhere, Context may be null and
                // handlers then run on the polling thread.
                Context = SynchronizationContext.Current;
                IsRunning = true;
                // The timer is created once and reused across Pause/Start cycles.
                if (Timer == null) Timer = new Timer(Poll);
                // The first poll comes after one second, with no period; each Poll schedules the
                // next one itself.
                Timer.Change(1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// 暂停取消息
        /// </summary>
        public MessagePool Pause()
        {
            lock (Sync)
            {
                IsRunning = false;
                // Stops a pending poll; a poll already running sees IsRunning false and does not
                // re-arm.
                if (Timer != null) Timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            return this;
        }

        /// <summary>
        /// 通知首页指标已变化(本地的 HomePage 消息)
        /// </summary>
        public void RaiseHomeIndexChange()
        {
            // Goes through the same Dispatch path as server messages, so HomePage handlers run and
            // are held while the software is locked.
            Dispatch(new MessageInfo { MasterType = MessageType.HomePage, SubMsgType = SubMessageType.DisplayMsg, PrimaryVal = "HomeIndex" });
        }

        private void Poll(object state)
        {
            try
            {
                // Runs on a thread-pool thread; only the handler calls are marshalled to the
                // captured context.
                DataTable table = User.Cdmp.Invoke("GetMessages").PopupDataTable();
                LastFailed = false;
                if (table != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        Dispatch(ToMessage(row));
                    }
                }
            }
            catch (Exception e)
            {
                // 服务器暂时不可达时下次再取, 只记录第一次
                if (!LastFailed) SysLog.Write(e);
                LastFailed = true;
            }
            lock (Sync)
            {
                // Re-arming under Sync means a Pause between the poll and this point wins, and the
                // next poll starts Interval after this one ended.
                if (IsRunning) Timer.Change(Interval, Timeout.Infinite);
            }
        }

        private static MessageInfo ToMessage(DataRow row)
        {
            MessageType type;
            SubMessageType subType;
            // TryParse sets the value to the enum's first member when parsing fails or the column
            // is null, so unknown types arrive as SystemNotice and DisplayMsg.
            Enum.TryParse(row["MasterType"] as string, out type);
            Enum.TryParse(row["SubMsgType"] as string, out subType);
            // Only Subject and Content are null-coalesced to ""; the other string fields can be
            // null.
            return new MessageInfo
            {
                MasterType = type,
                SubMsgType = subType,
                Subject = row["Subject"] as string ?? "",
                Content = row["Content"] as string ?? "",
                Sender = row["Sender"] as string,
                DetailType = row["DetailType"] as string,
                PrimaryVal = row["PrimaryVal"] as string,
                FormId = row["FormId"] as string
            };
        }

        private void Dispatch(MessageInfo msg)
        {
            // This detail type skips registered handlers and MessageReceiver holding, and the
            // report number in PrimaryVal goes straight to the user object.
            if (msg.DetailType == "AnyisitReport")
            {
                // 服务器要求预览报表(报表号在 PrimaryVal)
                Post(() => User.RaiseAnyisitReport(msg.PrimaryVal));
                return;
            }
            List<MessageHandler> handlers;
            lock (Entries)
            {
                // Handlers are copied under the lock and called outside it, so a handler may
                // register or unregister without affecting this dispatch.
                handlers = Entries.Where(e => e.Type == msg.MasterType && (string.IsNullOrEmpty(e.Filter) || e.Filter == msg.FormId))
                    .Select(e => e.Handler).ToList();
            }
            foreach (MessageHandler handler in handlers)
            {
                // MessageReceiver chooses when delivery happens, and Post then chooses the thread;
                // a held message is posted only when the software is unlocked.
                MessageReceiver.Deliver(() => Post(() => handler(User, msg)));
            }
        }

        private void Post(Action action)
        {
            if (Context != null)
            {
                // Post is asynchronous, so Dispatch returns before the handler runs on the UI
                // thread.
                Context.Post(s => action(), null);
            }
            else
            {
                action();
            }
        }
    }

    /// <summary>
    /// 消息接收: 软件锁定期间暂存消息, 解锁后再显示
    /// </summary>
    public static class MessageReceiver
    {
        /// <summary>
        /// Calls delivered while locked, kept in arrival order; the list is also the lock for
        /// IsLock.
        /// </summary>
        private static readonly List<Action> Held = new List<Action>();
        private static bool IsLock;

        /// <summary>
        /// 锁定软件
        /// </summary>
        public static void SetWindowIsLock()
        {
            lock (Held)
            {
                IsLock = true;
            }
        }

        /// <summary>
        /// 解锁软件, 显示暂存的消息
        /// </summary>
        public static void FreeWindowIsLock()
        {
            Action[] held;
            lock (Held)
            {
                IsLock = false;
                // Snapshot and clear under the lock, then run outside it, so a replayed action
                // that calls Deliver cannot deadlock or change the list being iterated.
                held = Held.ToArray();
                Held.Clear();
            }
            foreach (Action action in held)
            {
                action();
            }
        }

        /// <summary>
        /// 交付消息, 锁定时暂存
        /// </summary>
        internal static void Deliver(Action action)
        {
            lock (Held)
            {
                // The check and the Add share one lock with FreeWindowIsLock, so no call is added
                // after the list is drained and then stranded.
                if (IsLock)
                {
                    Held.Add(action);
                    return;
                }
            }
            // When unlocked, the action runs at once on the caller's thread, outside the lock.
            action();
        }
    }
}

/*
 * Queues incoming MessageInfo items in a WinForms panel and shows one at a time, with a title, an
 * "n/total" counter, first/previous/next/last links and a sound chosen from the current user's
 * habit settings. Open appends a message, points Index at it and calls Display, and the navigation
 * methods move Index before calling Display again. Clicking the body passes the shown message to
 * MessageHelper and advances; stepping past the last message calls Close, which empties the queue
 * and collapses the panel to zero height. Awake loads rows from the _Awake table and polls them on
 * a UI timer, showing each due subject and deleting its row. It reschedules itself for the next
 * due time or five minutes, and reloads the table once five minutes of server time have passed
 * since its last load.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using MiveRel.Lang;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Sys;
using MiveRel.Controls;

namespace MiveRel.Client
{
    /// <summary>
    /// 消息面板
    /// </summary>
    public class MessagePanel : global::MiveRel.Window.BaseUserControl
    {
        /// <summary>
        /// Child controls built in InitializeComponent; htmContent shows the current message body
        /// and carries that MessageInfo in its Tag, which ShellClick reads.
        /// </summary>
        private global::MiveRel.Controls.StarPanel pnlContent;
        private global::MiveRel.Controls.StarMutilLineLink htmContent;
        private global::MiveRel.Controls.StarBorderPanel pnlTool;
        private global::MiveRel.Controls.StarCommandLink lnkLast;
        private global::MiveRel.Controls.StarCommandLink lnkNext;
        private global::MiveRel.Controls.StarLabel lblCount;
        private global::MiveRel.Controls.StarCommandLink lnkPrev;
        private global::MiveRel.Controls.StarCommandLink lnkFirst;
        private global::MiveRel.Controls.StarBorderPanel pnlTitle;
        private global::MiveRel.Controls.StarLabel lblTitle;
        private global::MiveRel.Controls.StarCommandLink lnkClose;
        private global::MiveRel.Controls.StarCommandLink lnkIcon;
        /// <summary>
        /// 消息存储容器
        /// </summary>
        internal List<MessageInfo> MessageList { get; private set; }
        /// <summary>
        /// 播放器
        /// </summary>
        private MiveRel.Media.SoundPlayer Player = null;
        /// <summary>
        /// 当前消息的下标
        /// </summary>
        private int Index = 0;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造
        /// </summary>
        public MessagePanel()
        {
            // Must run first, because every following line sets properties on controls that
            // InitializeComponent creates.
            InitializeComponent();

            pnlTitle.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.NoticeTitle;
            pnlTitle.Border = FrameBorder.None;
            pnlTitle.Padding = new Padding(10, 4, 4, 4);
            pnlTitle.Height = 30;

            htmContent.ForeColor = Color.Black;

            pnlContent.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.NoticeBack;
            pnlContent.Padding = new Padding(4);
            pnlContent.Border = FrameBorder.None;

            pnlTool.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.NoticeTool;

            Player = new MiveRel.Media.SoundPlayer();

            // This later assignment replaces the NoticeTool value set above, so the tool bar ends
            // up with NoticeNavigate.
            pnlTool.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.NoticeNavigate;

            // The queue has to exist before any Open or navigation call; Index starts at 0.
            MessageList = new List<MessageInfo>();

            lblTitle.Font = new System.Drawing.Font(this.Font, FontStyle.Bold);

            lnkFirst.Click   += (o, e) => this.MoveFirst();
            lnkPrev.Click    += (o, e) => this.MovePrev();
            lnkNext.Click    += (o, e) => this.MoveNext();
            lnkLast.Click    += (o, e) => this.MoveLast();
            // The close link empties the whole queue, not just the current message.
            lnkClose.Click   += (o, e) => this.Close();
            htmContent.Click += (o, e) =>
            {
                ShellClick();
            };

            lnkIcon.ImageKey = "Base.message_ico.png";
            lnkClose.ImageKey = "Base.Close.gif";
        }

        /// <summary>
        /// 点击进入
        /// </summary>
        public void ShellClick()
        {
            // Tag is null until the first Display; with an empty queue MoveNext finds Index < -1
            // false and closes the panel.
            if (null == htmContent.Tag)
            {
                MoveNext();
                return;
            }

            // The shown message goes to the business handler before advancing, so it leaves view
            // once handled; if it was the last one the panel closes.
            MessageHelper.InvokeBizProgressEvent(htmContent.Tag as MessageInfo);

            MoveNext();
        }

        /**
         * 导出声音文件
         * */
        private void WriteSoundFile(string FileName)
        {
            // Copies the first manifest resource whose name ends with the file-name part of
            // FileName to FileName; for example, a path ending in "msg.wav" matches a resource
            // named "X.Sound.msg.wav". No match writes nothing.
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] strNames = assembly.GetManifestResourceNames();
            foreach (string strName in strNames)
            {
                if (strName.EndsWith(System.IO.Path.GetFileName(FileName)))
                {
                    using (Stream stream = assembly.GetManifestResourceStream(strName))
                    {
                        byte[] data = new byte[stream.Length];
                        stream.Read(data, 0, data.Length);

                        MiveRelExtend.WriteToFile(data, FileName);
                    }

                    // Stops after the first matching resource, so resource order decides which one
                    // is written when several names share that ending.
                    return;
                }
            }
        }

        /// <summary>
        /// 移动到第一条
        /// </summary>
        private void MoveFirst()
        {
            // Only redisplays when not already on the first message, which avoids replaying the
            // sound for a no-op click.
            if (Index > 0)
            {
                Index = 0;
                Display();
            }
        }

        /// <summary>
        /// 移动到上一条
        /// </summary>
        private void MovePrev()
        {
            if (Index > 0)
            {
                Index--;
                Display();
            }
        }

        /// <summary>
        /// 移动到下一条
        /// </summary>
        private void MoveNext()
        {
            // With Count 3, Index 0 or 1 steps forward, while Index 2 falls through to Close and
            // the queue is cleared.
            if (Index < MessageList.Count - 1)
            {
                Index++;
                Display();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// 移动到最后一条
        /// </summary>
        private void MoveLast()
        {
            // Jumps to Count - 1 only when not already there, so the sound is not replayed.
            if (Index < MessageList.Count - 1)
            {
                Index = MessageList.Count - 1;
                Display();
            }
        }

        /// <summary>
        /// 显示当前
        /// </summary>
        private void Display()
        {
            // Requires Index to be within MessageList; callers reach here only after Open adds an
            // item or after navigation has clamped Index.
            MessageInfo Message = MessageList[Index];

            //设置消息的主体【html标签的内容进行处理，防止消息堆放的较大数据，含有图片】
            string contentstring = Message.Content.ClearHtmlTag();

            //邮件类型显示主题
            if (Message.MasterType == MessageType.Mail)
            {
                // Mail messages show only the subject in this format and drop the body entirely.
                contentstring = string.Format("主题[{0}]", Message.Subject);
            }
            // Falls back to Subject when the cleaned body is empty.
            htmContent.Text = string.IsNullOrEmpty(contentstring) ? Message.Subject : contentstring;
            htmContent.Tag = Message;

            //设置消息的类型
            string Title = GetMessageTitle(Message);
            // The Alarm type yields an empty title, so its subject is shown as the title instead.
            if (Title.IsNullOrEmpty()) Title = Message.Subject;
            lblTitle.Text = Title;

            // Index 0 in a queue of 3 shows "1/3".
            lblCount.Text = (Index + 1) + @"/" + MessageList.Count;

            //根据件数计算上下翻的状态
            lnkFirst.Enabled = Index > 0;
            lnkPrev.Enabled = lnkFirst.Enabled;
            // Index 2 of 3 gives 3 > 3, which is false, so Next and Last are disabled on the final
            // message.
            lnkNext.Enabled = MessageList.Count > Index + 1;
            lnkLast.Enabled = lnkNext.Enabled;

            //置顶前台
            this.BringToFront();

            //播放声音
            PlaySound(Message.MasterType);
        }

        /// <summary>
        /// 播放声音
        /// </summary>
        /// <param name="MessageType"></param>
        public void PlaySound(MessageType MessageType)
        {
            // Each message type maps to one habit path; TaskDelay, Information, System and any
            // unlisted type all share AwakeSystem.
            string SoundPath = null;
            switch (MessageType)
            {
                case MessageType.TaskDelay://延期任务
                    SoundPath = CurrentUser.Habit.AwakeSystem;
                    break;
                case MessageType.ICQ:
                    SoundPath = CurrentUser.Habit.AwakeICQ;
                    break;
                case MessageType.Information:
                    SoundPath = CurrentUser.Habit.AwakeSystem;
                    break;
                case MessageType.Mail://邮件类型
                    SoundPath = CurrentUser.Habit.AwakeEmail;
                    break;
                case MessageType.System:
                    SoundPath = CurrentUser.Habit.AwakeSystem;
                    break;
                case MessageType.Task://任务类型
                    SoundPath = CurrentUser.Habit.AwakeTask;
                    break;
                default:
                    SoundPath = CurrentUser.Habit.AwakeSystem;
                    break;
            }
            if (!SoundPath.IsNullOrEmpty())
            {
                // A path without a drive separator is treated as relative to the application base
                // directory, so "Sound\a.wav" becomes BaseDirectory + "Sound\a.wav".
                if (!SoundPath.Contains(@":\"))
                {
                    //当前目录
                    SoundPath = AppDomain.CurrentDomain.BaseDirectory + SoundPath;
                }
                try
                {
                    // A missing file is first extracted from the embedded resources under the same
                    // name.
                    if (!File.Exists(SoundPath))
                    {
                        WriteSoundFile(SoundPath);
                    }
                    // Stopping first makes the new sound replace any one still playing.
                    Player.Stop();
                    Player.Play(SoundPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 获取消息类型
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        private string GetMessageTitle(MessageInfo Info)
        {
            // The ICQ title appends the sender, and the Task title appends the detail text in
            // parentheses; every exception type uses the system title.
            switch (Info.MasterType)
            {
                case MessageType.TaskDelay:
                    return LangMain.MessageTypeDelay;
                case MessageType.ICQ:
                    return LangMain.MessageTypeIcq + Info.Sender;
                case MessageType.Information:
                    return LangMain.MessageTypeInfo;
                case MessageType.Mail:
                    return LangMain.MessageTypeMail;
                case MessageType.Task:
                    return LangMain.MessageTypeTask + "(" + GetTaskDetailTypeText(Info.DetailType) + ")";
                case MessageType.Alarm:
                    return "";
                case MessageType.Exception:
                case MessageType.ExceptionFile:
                case MessageType.ExceptionWebData:
                    return LangMain.MessageTypeSystem;
                case MessageType.System:
                default:
                    return LangMain.MessageTypeSystem;
            }
        }

        /// <summary>
        /// 获取任务明细操作类型文本
        /// </summary>
        /// <param name="DetailType"></param>
        /// <returns></returns>
        private string GetTaskDetailTypeText(string DetailType)
        {
            // Any detail string not listed here falls back to the new-task text.
            switch (DetailType)
            {
                case "NewTask":
                    return LangTask.NewTask;
                case "TimeoutTask":
                    return LangTask.TimeoutTask;
                case "SendBackTask":
                    return LangTask.SendBackTask;
                default:
                    return LangTask.NewTask;
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every MessagePanel instance.
        /// </summary>
        private static object MsgLock = new object();

        /// <summary>
        /// 打开消息
        /// </summary>
        /// <param name="Message"></param>
        public void Open(MessageInfo Message)
        {
            // Serialises Open calls only; navigation and Close do not take this lock.
            lock (MsgLock)
            {
                if (Message == null)
                {
                    return;
                }


                MessageList.Add(Message);
                // IndexOf returns the first occurrence, so if the same instance is opened twice
                // Index points to the earlier copy.
                Index = MessageList.IndexOf(Message);
                Display();

                this.Visible = true;
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Visible is left unchanged and Index is not reset; the next Open recomputes Index
            // from the list.
            MessageList.Clear();
            this.Height = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the title bar docked at the top with the icon on the left and the close link on
        /// the right, and the content filling the rest with the navigation bar docked at the
        /// bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContent = new global::MiveRel.Controls.StarPanel();
            this.htmContent = new global::MiveRel.Controls.StarMutilLineLink();
            this.pnlTool = new global::MiveRel.Controls.StarBorderPanel();
            this.lnkLast = new global::MiveRel.Controls.StarCommandLink();
            this.lnkNext = new global::MiveRel.Controls.StarCommandLink();
            this.lblCount = new global::MiveRel.Controls.StarLabel();
            this.lnkPrev = new global::MiveRel.Controls.StarCommandLink();
            this.lnkFirst = new global::MiveRel.Controls.StarCommandLink();
            this.pnlTitle = new global::MiveRel.Controls.StarBorderPanel();
            this.lblTitle = new global::MiveRel.Controls.StarLabel();
            this.lnkIcon = new global::MiveRel.Controls.StarCommandLink();
            this.lnkClose = new global::MiveRel.Controls.StarCommandLink();
            this.pnlContent.SuspendLayout();
            this.pnlTool.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.Border = FrameBorder.None;
            this.pnlContent.Controls.Add(this.htmContent);
            this.pnlContent.Controls.Add(this.pnlTool);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 22);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(240, 138);
            this.pnlContent.TabIndex = 0;
            // 
            // htmContent
            // 
            this.htmContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmContent.Location = new System.Drawing.Point(0, 0);
            this.htmContent.Name = "htmContent";
            this.htmContent.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.htmContent.Size = new System.Drawing.Size(240, 114);
            this.htmContent.TabIndex = 7;
            // 
            // pnlTool
            // 
            this.pnlTool.Border = FrameBorder.Top;
            this.pnlTool.Controls.Add(this.lnkLast);
            this.pnlTool.Controls.Add(this.lnkNext);
            this.pnlTool.Controls.Add(this.lblCount);
            this.pnlTool.Controls.Add(this.lnkPrev);
            this.pnlTool.Controls.Add(this.lnkFirst);
            this.pnlTool.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlTool.Location = new System.Drawing.Point(0, 114);
            this.pnlTool.Name = "pnlTool";
            this.pnlTool.Padding = new System.Windows.Forms.Padding(4, 1, 1, 1);
            this.pnlTool.Size = new System.Drawing.Size(240, 24);
            this.pnlTool.TabIndex = 8;
            this.pnlTool.WindowBack = true;
            // 
            // lnkLast
            // 
            this.lnkLast.BackColor = System.Drawing.Color.Transparent;
            this.lnkLast.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lnkLast.Location = new System.Drawing.Point(171, 1);
            this.lnkLast.Name = "lnkLast";
            this.lnkLast.Size = new System.Drawing.Size(24, 22);
            this.lnkLast.TabIndex = 10;
            this.lnkLast.Text = ">|";
            // 
            // lnkNext
            // 
            this.lnkNext.BackColor = System.Drawing.Color.Transparent;
            this.lnkNext.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lnkNext.Location = new System.Drawing.Point(147, 1);
            this.lnkNext.Name = "lnkNext";
            this.lnkNext.Size = new System.Drawing.Size(24, 22);
            this.lnkNext.TabIndex = 9;
            this.lnkNext.Text = ">";
            // 
            // lblCount
            // 
            this.lblCount.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lblCount.Location = new System.Drawing.Point(99, 1);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(48, 22);
            this.lblCount.TabIndex = 13;
            this.lblCount.Text = "0/0";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lnkPrev
            // 
            this.lnkPrev.BackColor = System.Drawing.Color.Transparent;
            this.lnkPrev.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lnkPrev.Location = new System.Drawing.Point(75, 1);
            this.lnkPrev.Name = "lnkPrev";
            this.lnkPrev.Size = new System.Drawing.Size(24, 22);
            this.lnkPrev.TabIndex = 8;
            this.lnkPrev.Text = "<";
            // 
            // lnkFirst
            // 
            this.lnkFirst.BackColor = System.Drawing.Color.Transparent;
            this.lnkFirst.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lnkFirst.Location = new System.Drawing.Point(51, 1);
            this.lnkFirst.Name = "lnkFirst";
            this.lnkFirst.Size = new System.Drawing.Size(24, 22);
            this.lnkFirst.TabIndex = 7;
            this.lnkFirst.Text = "|<";
            // 
            // pnlTitle
            // 
            this.pnlTitle.Border = FrameBorder.Left | FrameBorder.Top | FrameBorder.Right;
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Controls.Add(this.lnkIcon);
            this.pnlTitle.Controls.Add(this.lnkClose);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new System.Windows.Forms.Padding(4, 1, 1, 1);
            this.pnlTitle.Size = new System.Drawing.Size(240, 22);
            this.pnlTitle.TabIndex = 9;
            this.pnlTitle.WindowBack = true;
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.lblTitle.Location = new System.Drawing.Point(20, 1);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(197, 20);
            this.lblTitle.TabIndex = 14;
            // 
            // lnkIcon
            // 
            this.lnkIcon.BackColor = System.Drawing.Color.Transparent;
            this.lnkIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.lnkIcon.Location = new System.Drawing.Point(4, 1);
            this.lnkIcon.Name = "lnkIcon";
            this.lnkIcon.Size = new System.Drawing.Size(16, 20);
            this.lnkIcon.TabIndex = 20;
            // 
            // lnkClose
            // 
            this.lnkClose.BackColor = System.Drawing.Color.Transparent;
            this.lnkClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lnkClose.Location = new System.Drawing.Point(217, 1);
            this.lnkClose.Name = "lnkClose";
            this.lnkClose.Size = new System.Drawing.Size(22, 20);
            this.lnkClose.TabIndex = 19;
            // 
            // MessagePanel
            // 
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlTitle);
            this.Size = new System.Drawing.Size(260, 160);
            this.pnlContent.ResumeLayout(false);
            this.pnlTool.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 单次的延期任务
    /// </summary>
    public class Awake
    {
        /// <summary>
        /// The tick handler stops the timer before ShowAwake, so each scan runs once and ShowAwake
        /// alone decides the next interval. The timer does not start until Initialize is called.
        /// </summary>
        public Awake(UserInfo User)
        {
            CurrentUser = User;

            //定时扫描
            timer.Stop();
            timer.Tick += (o, e) =>
            {
                timer.Stop();
                ShowAwake();
            };
        }

        /// <summary>
        /// Records the server time used for the five-minute reload check, loads every _Awake row
        /// and schedules the first scan two seconds later.
        /// </summary>
        internal void Initialize()
        {
            DelayOption = CurrentUser.Cdmp.GetOption("DelayTime");
            InitializeTime = CurrentUser.Cdmp.ServerTime;

            //从数据库中检索当前登录用户的下一条记录的时间，然后添加计时器
            SqlQueryInfo query = new SqlQueryInfo("select * from _Awake");
            Table = CurrentUser.Cdmp.GetDataTable(query);

            //设置定时器
            timer.Interval = 2000;
            timer.Start();
        }

        /// <summary>
        /// 设置当前数据行的唤醒任务的时间
        /// </summary>
        private void SetDelay(DataRow Row, DateTime? Time)
        {
            // A null time deletes the row; AcceptChanges then makes the deletion final in the
            // in-memory table, so later Select calls no longer see it.
            if (!Time.HasValue)
            {
                //删除记录
                Row.Delete();
            }
            else
            {
                Row["AwakeTime"] = Time;
            }
            Row.AcceptChanges();
        }

        private UserInfo CurrentUser = null;
        private DataTable Table = null;
        private DataTable DelayOption = null;
        private DateTime InitializeTime = DateTime.MinValue;

        Timer timer = new Timer();
        /// <summary>
        /// 查询数据
        /// </summary>
        private void ShowAwake()
        {
            //计算Table中有哪些记录需要显示
            if (CurrentUser.Cdmp.ServerTime >= InitializeTime.AddMinutes(5))//重起唤醒服务
            {
                Initialize();
                return;
            }

            DateTime Current = CurrentUser.Cdmp.ServerTime;//获取当前时间
            // Picks the rows whose AwakeTime has passed, sorted oldest first.
            DataRow[] Rows = Table.Select(MiveRelExtend.FormatEx("AwakeTime <= '{0}'", Current), "AwakeTime");//符合时间条件的适用行
            if (Rows.Length <= 0)
            {
                SetDelay();
            }
            else
            {
                //显示到时的提醒并删除, 再按下一条设置定时器
                foreach (DataRow Row in Rows)
                {
                    // Each due subject is shown and its row deleted before the next one, so it
                    // will not fire again.
                    MiveRel.Window.MessageDialog.ShowMessage(Row["Subject"].ToString());
                    SetDelay(Row, null);
                }
                SetDelay();
            }
        }

        /// <summary>
        /// 按下一次周期设置延期提示
        /// </summary>
        private void SetDelay()
        {
            // The default wait is five minutes. If the earliest row is already due the wait
            // becomes one second, and if it is due sooner than five minutes the wait is exactly
            // that gap, so a row due in 90 seconds gives an interval of 90000 ms.
            TimeSpan Span = new TimeSpan(0, 5, 0);

            //计算Table中最小的一条
            if (Table.Rows.Count > 0)
            {
                TimeSpan NextTime = MiveRelExtend.GetDateTime(Table.Select("", "AwakeTime")[0], "AwakeTime") - CurrentUser.Cdmp.ServerTime;
                if (NextTime.TotalSeconds <= 0)
                {
                    Span = new TimeSpan(0, 0, 1);
                }
                else if (NextTime < Span)
                {
                    Span = NextTime;
                }
            }

            //设置定时器
            timer.Interval = (int)Span.TotalMilliseconds;
            timer.Start();
        }
    }
}

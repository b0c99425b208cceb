/*
 * Logs in the test user against the test server, opens the main window once for the whole fixture,
 * and checks each part of the messaging feature in it. Rows are inserted into the server Message
 * table under one sender, and the message pool fetches them. The pool then passes them to
 * registered handlers, the bottom-right panel, the status bar, the message centre and the
 * delayed-reminder timer. All tests share that window and the server rows. Helpers read the
 * window's private fields by reflection. Teardown stops the reminder timer and the pool before
 * deleting the inserted rows and closing the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Window;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 消息: 服务器消息经消息池交给登记的处理, 右下角的消息面板, 状态栏的进度, 消息中心, 延期提醒(Awake)
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MessageTests
    {
        /// <summary>本组测试写入服务器 Message 表的行的 Sender, 结束时删除</summary>
        private const string Sender = "MessageTests";

        /// <summary>
        /// The single main window shared by every test; the reflection helpers below read its
        /// non-public fields.
        /// </summary>
        private MainForm Main;
        /// <summary>
        /// Polls for the licence form during setup so it can be answered without a person at the
        /// keyboard.
        /// </summary>
        private System.Windows.Forms.Timer LicenceTimer;
        /// <summary>
        /// Set once the failure text has been seen, so the licence form is told to close only once
        /// while its follow-up prompt is answered on later ticks.
        /// </summary>
        private bool LicenceSeen;

        private static UserInfo User
        {
            get { return UserHelper.Current; }
        }

        /// <summary>
        /// 像登录窗口那样登录 zhangsan, 由 MainForm.Exec 打开主窗口(它启动消息池与延期提醒);
        /// 5 秒后出现的授权窗体(授权总被拒绝)答复其提示后以"是"关闭, 然后才开始测试
        /// </summary>
        [OneTimeSetUp]
        public void OpenMain()
        {
            // A Windows Forms timer ticks only while this thread pumps messages, so it acts during
            // the waits at the end of setup.
            LicenceTimer = new System.Windows.Forms.Timer { Interval = 100 };
            LicenceTimer.Tick += (o, e) =>
            {
                Form licence = Application.OpenForms.OfType<FrmLicence>().FirstOrDefault(f => f.Visible);
                if (licence == null) return;
                // A visible message box on top of the licence form is answered first by pressing
                // its first button, before anything else is done on this tick.
                Form message = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == "MessageForm");
                if (message != null)
                {
                    Ui.All<Button>(message).First().PerformClick();
                }
                else if (!LicenceSeen && Ui.Find<Control>(licence, "lblState").Text == "获得青岚软件授权失败")
                {
                    // 关闭时还要问一次: 不在本计时器的处理中关闭, 否则计时器无法答复那个问题
                    LicenceSeen = true;
                    // BeginInvoke defers setting DialogResult until after this tick returns, so
                    // the question raised on closing is answered by a later tick.
                    licence.BeginInvoke(new Action(() => licence.DialogResult = DialogResult.Yes));
                }
            };
            LicenceTimer.Start();

            // 锁定中关闭的主窗口(别的测试)不再解锁: 锁定期间消息会被暂存, 这里先解除
            MessageReceiver.FreeWindowIsLock();
            // The login data is built from an argument array the same way the login window does
            // it.
            SystemLogonData data = SystemLogonData.Load(new[] { "zhangsan", "123456", "0" });
            // The password is replaced by its MD5 hex and flagged, so Login below receives the
            // hash and not the plain text.
            data.Password = data.Password.GetMd5HashHex();
            data.Md5Encrypt = true;
            ClientUI.Current = ClientUI.WinAdv;
            // The connection to the test server must exist before Login is called on it.
            User.Cdmp.Connect(new ServiceSite("http", Setup.Address), true);
            User.Cdmp.Login(data.UserId, data.Password, data.IsAutoLogin, ClientUI.Current);
            User.UserId = data.UserId;
            Main = (MainForm)MainForm.Exec(data);
            Main.Show();
            // The online-users command ends with "人" only once the online count has been loaded,
            // which shows the window finished starting.
            Assert.That(Ui.WaitFor(() => Field<Command>("cmdOnline").Text.EndsWith("人")), Is.True, "在线人数");
            // 等授权窗体来过并关闭, 免得它在测试中途弹出
            Assert.That(Ui.WaitFor(() => LicenceSeen && !Application.OpenForms.Cast<Form>().Any(f => f.Visible && f != Main), 30000), Is.True, "授权窗体");
        }

        [OneTimeTearDown]
        public void CloseMain()
        {
            // The reminder timer and the pool are stopped first, so no reminder or fetch runs
            // while the rows are deleted and the window closes.
            AwakeField<System.Windows.Forms.Timer>("timer").Stop();
            User.MessagePool.Pause();
            Sql("delete from Message where Sender = '" + Sender + "'");
            Main.CloseConfirm();
            Main.Close();
            // The static flag is set back to true after the close, since it outlives this fixture.
            MainForm.IsNeedConfimToClose = true;
            LicenceTimer.Dispose();
        }

        /// <summary>
        /// 测试线程就是主窗口的界面线程: 用界面线程的同步上下文(NUnit 在每个测试中换成了普通的上下文)
        /// </summary>
        [SetUp]
        public void UseUiContext()
        {
            // Posts from the message pool are marshalled to this thread only through a Windows
            // Forms context, which the handler-thread check relies on.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        private static void Sql(string sql)
        {
            User.Cdmp.ExecuteSql(new SqlUpdateInfo("Sys", sql));
        }

        /// <summary>
        /// 在服务器上给 zhangsan 加一条消息, 并让消息池马上取一次(否则每 10 秒一次)
        /// </summary>
        private static void Send(string masterType, string subject, string content, string formId = "", string primaryVal = "", string detailType = "")
        {
            // Every row carries the fixture's Sender, which is how teardown finds and deletes
            // them.
            Sql(string.Format("insert into Message(UserId, MasterType, Subject, Content, FormId, PrimaryVal, DetailType, Sender)"
                + " values ('zhangsan', '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}')", masterType, subject, content, formId, primaryVal, detailType, Sender));
            User.MessagePool.Start();
        }

        private T Field<T>(string name)
        {
            // GetField returns null for an unknown name, so a misspelt field fails here with a
            // NullReferenceException.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
        }

        private FieldInfo AwakeFieldInfo(string name)
        {
            return typeof(Awake).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        private T AwakeField<T>(string name)
        {
            // The Awake instance is held in the main window's DelayAwake field; its own private
            // fields are reached through it.
            return (T)AwakeFieldInfo(name).GetValue(Field<Awake>("DelayAwake"));
        }

        private static string TextOf(Control root, string name)
        {
            return Ui.Find<Control>(root, name).Text;
        }

        private string[] OpenedPages()
        {
            // Lists the FuncName of each setting whose page is currently open in the main window.
            return Field<KeyValueList<SettingInfo, IPluginPage>>("OpenedList").Keys.Select(s => s.FuncName).ToArray();
        }

        [Test]
        public void AwakeStartsWithThePoolAndSchedulesTheNextReminder()
        {
            var timer = AwakeField<System.Windows.Forms.Timer>("timer");
            // Calling the protected OnTick raises Tick at once, so the test runs a check without
            // waiting out the interval.
            Action tick = () => typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(timer, new object[] { EventArgs.Empty });

            // 登录时读 _Awake, 2 秒后第一次检查: 最近的提醒在 1 小时后, 下次 5 分钟后再查
            Assert.That(Ui.WaitFor(() => timer.Interval != 2000, 10000), Is.True);
            // The two reminder rows read from _Awake; 300000 ms is the five-minute recheck
            // interval.
            DataTable table = AwakeField<DataTable>("Table");
            Assert.That(table.Rows.Count, Is.EqualTo(2));
            Assert.That(timer.Enabled, Is.True);
            Assert.That(timer.Interval, Is.EqualTo(300000));

            // 不到 5 分钟的提醒: 到时再查
            table.Rows[0]["AwakeTime"] = User.Cdmp.ServerTime.AddSeconds(90);
            tick();
            Assert.That(timer.Interval, Is.InRange(80000, 90000));
            Assert.That(timer.Enabled, Is.True);

            // 已到时的提醒: 显示并删去, 按余下最早的一条再定时
            table.Rows[0]["AwakeTime"] = User.Cdmp.ServerTime.AddMinutes(-1);
            string text = null;
            // Answers the next message box with OK and keeps its text, so the due reminder can be
            // checked without blocking the tick.
            Ui.AnswerMessage(DialogResult.OK, t => text = t);
            tick();
            Assert.That(text, Is.EqualTo("项目周报"));
            Assert.That(table.Rows.Count, Is.EqualTo(1));
            Assert.That(timer.Enabled, Is.True);
            Assert.That(timer.Interval, Is.EqualTo(300000));

            // 初始化已过 5 分钟: 重新读 _Awake, 2 秒后再查
            AwakeFieldInfo("InitializeTime").SetValue(Field<Awake>("DelayAwake"), User.Cdmp.ServerTime.AddMinutes(-6));
            tick();
            Assert.That(AwakeField<DataTable>("Table"), Is.Not.SameAs(table));
            Assert.That(timer.Interval, Is.EqualTo(2000));
            Assert.That(Ui.WaitFor(() => timer.Interval != 2000, 10000), Is.True);
            Assert.That(timer.Interval, Is.EqualTo(300000));
        }

        [Test]
        public void MessageCentreFiltersByAreaTypeAndToday()
        {
            // One snapshot of grid IDs per read: today only, all dates, first type, second area
            // with that type, second area with all types.
            var ids = new List<string[]>();
            var areas = new List<string>();
            var types = new List<string>();
            bool idHidden = false;
            Exception error = null;
            // Errors are stored instead of thrown so they are asserted on the test side, and the
            // form is closed whatever happens.
            Ui.WhenShown(f => f is FrmMsgList, f =>
            {
              try
              {
                var grid = Ui.Find<StarDataGrid>(f, "dgProgress");
                var combo = Ui.Find<StarComboBoxEditor>(f, "cmbMsgType");
                var tree = Ui.Find<StarTreeView>(f, "topTree");
                Control refresh = Ui.Find<Control>(f, "btnRefresh");
                Action read = () => ids.Add(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ID"].Value as string).ToArray());

                read();
                areas.AddRange(Enumerable.Range(0, tree.Nodes[0].Nodes.Count).Select(i => tree.Nodes[0].Nodes[i].Key + ":" + tree.Nodes[0].Nodes[i].Text));
                types.AddRange(combo.DropSource.Rows.Cast<DataRow>().Select(r => r["ID"] + ":" + r["Name"]));

                Ui.Find<StarCheckBox>(f, "chkToday").Checked = false;
                Ui.Click(refresh);
                read();
                combo.SelectedIndex = 1;
                Ui.Click(refresh);
                read();
                // The grid is read right after the area node changes, without Refresh, so
                // selecting a node applies the filter by itself.
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                read();
                combo.SelectedIndex = 0;
                Ui.Click(refresh);
                read();
                idHidden = !grid.Columns["ID"].Visible;
              }
              catch (Exception e)
              {
                error = e;
              }
              finally
              {
                f.Close();
              }
            });

            // Opens the message centre through the status bar command's click handler; the
            // assertions below read what the shown-form handler collected.
            Field<Command>("cmdMsg").Click(null, EventArgs.Empty);

            Assert.That(error, Is.Null);
            Assert.That(idHidden, Is.True);

            Assert.That(areas, Is.EqualTo(new[] { "A01:青岛项目", "A02:济南项目" }));
            Assert.That(types, Is.EqualTo(new[] { ":全部", "Payment:付款申请" }), "类型取自今天的消息");
            Assert.That(ids[0], Is.EqualTo(new[] { "M003" }), "今天");
            Assert.That(ids[1], Is.EqualTo(new[] { "M003", "M004" }), "全部, 申请时间降序");
            Assert.That(ids[2], Is.EqualTo(new[] { "M003" }), "付款申请");
            Assert.That(ids[3], Is.Empty, "济南项目的付款申请");
            Assert.That(ids[4], Is.EqualTo(new[] { "M004" }), "济南项目");
        }

        [Test]
        public void PanelTitlesEachTypeAndNavigates()
        {
            using (var panel = new MessagePanel())
            {
                var titles = new List<string>();
                var contents = new List<string>();
                // Opens one message in a fresh panel and records the title and content text as
                // they stand right afterwards.
                Action<MessageType, string, string, string, string> open = (type, subject, content, sender, detail) =>
                {
                    panel.Open(new MessageInfo { MasterType = type, Subject = subject, Content = content, Sender = sender, DetailType = detail });
                    titles.Add(TextOf(panel, "lblTitle"));
                    contents.Add(TextOf(panel, "htmContent"));
                };
                open(MessageType.Task, "任务", "<b>请审批</b> &amp; 回复", "", "TimeoutTask");
                open(MessageType.Mail, "周报", "<p>正文</p>", "", "");
                open(MessageType.ICQ, "", "你好", "李四", "");
                open(MessageType.Information, "", "通知", "", "");
                open(MessageType.TaskDelay, "", "延期", "", "");
                open(MessageType.Alarm, "预警", "", "", "");
                open(MessageType.Exception, "", "出错", "", "");
                // The title comes from the type: the TimeoutTask detail adds a suffix, ICQ appends
                // the sender, and Alarm keeps its subject.
                Assert.That(titles, Is.EqualTo(new[] { "任务(超时任务)", "邮件", "即时通讯:李四", "通知信息", "延时消息", "预警", "系统消息" }));
                // HTML tags are dropped and &amp; decoded, Mail content shows only its subject in
                // brackets, and an empty Alarm content shows the subject.
                Assert.That(contents, Is.EqualTo(new[] { "请审批 & 回复", "主题[周报]", "你好", "通知", "延期", "预警", "出错" }));

                // Encodes position as "index/count" plus one flag each for first, previous, next
                // and last, where 1 means enabled; after seven opens, "7/7 1100".
                Func<string> state = () => TextOf(panel, "lblCount") + " " + string.Concat(new[] { "lnkFirst", "lnkPrev", "lnkNext", "lnkLast" }
                    .Select(n => Ui.Find<Control>(panel, n).Enabled ? "1" : "0"));
                Action<string> click = name => Ui.Click(Ui.Find<Control>(panel, name));
                Assert.That(state(), Is.EqualTo("7/7 1100"));
                click("lnkFirst");
                Assert.That(state(), Is.EqualTo("1/7 0011"));
                Assert.That(TextOf(panel, "lblTitle"), Is.EqualTo("任务(超时任务)"));
                click("lnkNext");
                Assert.That(state(), Is.EqualTo("2/7 1111"));
                click("lnkLast");
                Assert.That(state(), Is.EqualTo("7/7 1100"));
                click("lnkPrev");
                Assert.That(state(), Is.EqualTo("6/7 1111"));
                // Clicking the content moves to the next message, here from 6/7 to 7/7; at the
                // last one a click closes the panel and empties its list.
                click("htmContent");
                Assert.That(state(), Is.EqualTo("7/7 1100"), "点击后到下一条");
                click("htmContent");
                Assert.That(panel.Height, Is.EqualTo(0), "最后一条点击后关闭");
                Assert.That(panel.MessageList, Is.Empty);

                panel.Open(new MessageInfo { MasterType = MessageType.System, Subject = "系统", Content = "x" });
                // With a single message all four navigation links are disabled.
                Assert.That(state(), Is.EqualTo("1/1 0000"));
                click("lnkClose");
                Assert.That(panel.Height, Is.EqualTo(0));
                Assert.That(panel.MessageList, Is.Empty);
            }

            // 不存在的提示音在调用方抛出(PlaySound 捕获), 而不是在 Mono 的播放线程上结束程序
            string missing = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MessageTests-missing.wav");
            Assert.That(() => new MiveRel.Media.SoundPlayer().Play(missing), Throws.InstanceOf<Exception>());
        }

        [Test]
        public void PoolCallsRegisteredHandlersOnTheUiThread()
        {
            MessagePool pool = User.MessagePool;
            Assert.That(pool.UserId, Is.EqualTo("zhangsan"));
            var got = new List<MessageInfo>();
            var threads = new List<int>();
            // Records each message and the managed thread it arrived on; the thread must equal the
            // test thread, which is the UI thread.
            MessagePool.MessageHandler handler = (u, m) =>
            {
                got.Add(m);
                threads.Add(Thread.CurrentThread.ManagedThreadId);
            };
            MessagePanel panel = Field<MessagePanel>("Message");

            pool.Registry(MessageType.Task, "", handler);
            Send("Task", "新任务", "请审批", "", "T-2", "NewTask");
            Assert.That(Ui.WaitFor(() => got.Count == 1), Is.True);
            // SubMsgType is DisplayMsg in the delivered message, although the inserted row sets no
            // such column.
            Assert.That(new[] { got[0].MasterType.ToString(), got[0].SubMsgType.ToString(), got[0].Subject, got[0].Content, got[0].PrimaryVal, got[0].DetailType },
                Is.EqualTo(new[] { "Task", "DisplayMsg", "新任务", "请审批", "T-2", "NewTask" }));
            Assert.That(threads[0], Is.EqualTo(Thread.CurrentThread.ManagedThreadId));

            pool.UnRegistry(MessageType.Task, "", handler);
            Send("Task", "新任务", "不再送来", "", "T-3", "NewTask");
            // A marker message sent after the Task: once the panel shows it, the Task was fetched
            // too, so a count still at one proves the handler was not called.
            Send("Common", "标记", "取过了", "");
            Assert.That(Ui.WaitFor(() => panel.MessageList.Any(m => m.Subject == "标记")), Is.True);
            Assert.That(got.Count, Is.EqualTo(1));
            // Closing the panel clears its list for the tests that follow.
            panel.Close();

            // 首页指标变化: 本地的 HomePage 消息
            pool.Registry(MessageType.HomePage, "", handler);
            // Produces a HomePage message locally, without a server row.
            pool.RaiseHomeIndexChange();
            Assert.That(Ui.WaitFor(() => got.Count == 2), Is.True);
            Assert.That(got[1].MasterType, Is.EqualTo(MessageType.HomePage));
            pool.UnRegistry(MessageType.HomePage, "", handler);

            // 切换用户时旧消息池取消全部登记
            var last = new MessagePool(User);
            last.Registry(MessageType.HomePage, "", handler);
            last.UnRegistryAll();
            last.RaiseHomeIndexChange();
            // Lets any posted handler call run before the count is checked, so a missed
            // unregistration would show up here.
            Application.DoEvents();
            Assert.That(got.Count, Is.EqualTo(2));
        }

        [Test]
        public void ProgressMessagesShowInTheStatusBar()
        {
            Send("ProcessBar", "导入员工档案", "45");
            // The later content "5%" goes to the progress command, while the status command shows
            // the earlier value; the subject is cut to five characters plus "..".
            Send("ProcessBar", "导入员工档案", "5%");
            Assert.That(Ui.WaitFor(() => Field<Command>("cmdProcess").Text == "5%"), Is.True);
            Assert.That(Field<Command>("cmdStatus").Text, Is.EqualTo("导入员工档..:45%"));
            Assert.That(Field<Command>("cmdService").Visible, Is.False);
            Assert.That(Field<Command>("cmdMsg").Tag, Is.EqualTo("1"), "未读");
            // Received messages are kept per user in a tab-separated text file under local
            // application data.
            string store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quavevo", "Message", "zhangsan.txt");
            StringAssert.Contains("\tProcessBar\tDisplayMsg\t导入员工档案\t45\t", File.ReadAllText(store));

            // Content that is not a percentage ends the progress display and brings the service
            // command back.
            Send("ProcessBar", "导入员工档案", "导入成功");
            Assert.That(Ui.WaitFor(() => Field<Command>("cmdService").Visible), Is.True);
            Assert.That(Field<Command>("cmdProcess").Visible, Is.False);
        }

        [Test]
        public void ServerMessagePopsUpOnceAndAClickOpensItsPage()
        {
            MessagePanel panel = Field<MessagePanel>("Message");
            // Empties the panel left by earlier tests, so the counts below start at zero.
            panel.Close();
            // The online label must equal the number of rows GetOnlineUsers returns.
            Assert.That(Field<Command>("cmdOnline").Text, Is.EqualTo(User.Cdmp.Invoke("GetOnlineUsers").PopupDataTable().Rows.Count + "人"));

            Send("Alarm", "预警", "<p>项目登记有 <b>3</b> 条待审</p>", "Project");
            Assert.That(Ui.WaitFor(() => panel.MessageList.Count == 1), Is.True);
            Assert.That(panel.Parent, Is.SameAs(Main));
            // Docked bottom-right with a 4 px margin, a height of 150, and a bottom edge 34 px
            // above the client bottom; a 700 px tall client puts the top at 516.
            Assert.That(panel.Bounds, Is.EqualTo(new Rectangle(Main.ClientSize.Width - panel.Width - 4, Main.ClientSize.Height - 150 - 34, panel.Width, 150)));
            Assert.That(new[] { TextOf(panel, "lblTitle"), TextOf(panel, "htmContent"), TextOf(panel, "lblCount") },
                Is.EqualTo(new[] { "预警", "项目登记有 3 条待审", "1/1" }));

            // 再取一次: 预警不再送来
            Send("Common", "通知", "明天开会");
            Assert.That(Ui.WaitFor(() => panel.MessageList.Count == 2), Is.True);
            // Only the two new subjects are present, so the Alarm fetched earlier was not
            // delivered a second time.
            Assert.That(panel.MessageList.Select(m => m.Subject), Is.EqualTo(new[] { "预警", "通知" }));

            // 预警打开 FormId 的功能, 任务与邮件打开各自的功能页(业务主键放在设置的 Tag)
            Ui.Click(Ui.Find<Control>(panel, "lnkFirst"));
            Ui.Click(Ui.Find<Control>(panel, "htmContent"));
            Assert.That(OpenedPages(), Does.Contain("Project"));
            // Task and Mail messages opened directly; clicking each one opens its page and stores
            // PrimaryVal in that setting's Tag.
            panel.Open(new MessageInfo { MasterType = MessageType.Task, Subject = "任务", Content = "请审批", PrimaryVal = "T-1" });
            Ui.Click(Ui.Find<Control>(panel, "htmContent"));
            panel.Open(new MessageInfo { MasterType = MessageType.Mail, Subject = "周报", PrimaryVal = "M-1" });
            Ui.Click(Ui.Find<Control>(panel, "htmContent"));
            Assert.That(OpenedPages(), Is.SupersetOf(new[] { "Project", "Task", "Mail" }));
            Assert.That(User.Cdmp.GetSetting("Task").Tag, Is.EqualTo("T-1"));
            Assert.That(User.Cdmp.GetSetting("Mail").Tag, Is.EqualTo("M-1"));
            // The Mail click was on the last message, so the panel has closed.
            Assert.That(panel.Height, Is.EqualTo(0));
        }
    }
}

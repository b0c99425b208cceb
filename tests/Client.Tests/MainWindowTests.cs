/*
 * NUnit fixture that drives the client's main window in a single-threaded apartment. Each test
 * logs on to the test server, opens the main form through MainForm.Exec and then checks menus,
 * toolbar, tabs, navigation, search and the system menu. It does this by reading private fields
 * through reflection and by calling protected event handlers directly. A timer started in SetUp
 * watches the topmost visible form, answers the licence window and its message boxes, and counts
 * the licence windows it closed; TearDown waits until that count reaches the number the tests
 * expected. Tests that change server rows, user habits or saved state put them back in finally
 * blocks.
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
using MiveRel.Client.Controls;
using MiveRel.Controls;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Lang;
using MiveRel.Window;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 主窗口: 菜单、工具栏与状态栏, 页签中的功能页, 主页导航, 搜索框, 系统菜单
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MainWindowTests
    {
        /// <summary>
        /// Every reflection lookup in the fixture uses these flags, so only instance members are
        /// found: private ones declared on the type, plus protected or internal ones that are
        /// declared or inherited.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Set by Show and cleared by CloseMain; most helpers read their private fields from this
        /// instance.
        /// </summary>
        private MainForm Main;
        /// <summary>
        /// Number of licence windows the current test expects: one per shown main window, plus one
        /// for each action that rebuilds the window (reload, change user, position switch, account
        /// switch, navigation toggle, licence menu).
        /// </summary>
        private int Licences;
        /// <summary>
        /// Counted by the SetUp timer each time it closes a licence window; TearDown waits for it
        /// to reach Licences.
        /// </summary>
        private int LicencesSeen;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so its handler can touch forms without
        /// marshalling.
        /// </summary>
        private System.Windows.Forms.Timer LicenceTimer;

        #region 辅助

        /// <summary>
        /// 像登录窗口那样连接、以 MD5 密码登录
        /// </summary>
        private static SystemLogonData Login(string user, string password)
        {
            // The third array element is passed through as given; the fields read back below come
            // from the loaded object.
            SystemLogonData data = SystemLogonData.Load(new[] { user, password, "0" });
            // The plain password is replaced by its MD5 hex string and the flag is set, so Login
            // below sends the hash.
            data.Password = data.Password.GetMd5HashHex();
            data.Md5Encrypt = true;
            // Must be set before Login, which receives ClientUI.Current.
            ClientUI.Current = ClientUI.WinAdv;
            // Connect comes before Login on the same Cdmp subsystem; the user id is stored only
            // after the login call returns.
            UserHelper.Current.Cdmp.Connect(new ServiceSite("http", Setup.Address), true);
            UserHelper.Current.Cdmp.Login(data.UserId, data.Password, data.IsAutoLogin, ClientUI.Current);
            UserHelper.Current.UserId = data.UserId;
            return data;
        }

        /// <summary>
        /// 登录后由 MainForm.Exec 打开主窗口, 等后台线程填好工具栏
        /// </summary>
        private void Open(string user = "zhangsan", string password = "123456")
        {
            // Logon runs first and its data is handed to Exec, which builds the form that Show
            // then displays and waits on.
            Show(MainForm.Exec(Login(user, password)));
        }

        private void Show(Form main)
        {
            // The cast throws InvalidCastException if Exec returned a different form type.
            Main = (MainForm)main;
            // Every shown main window raises one licence window, so the expected count grows here
            // and not in each test.
            Licences++;
            Main.Show();
            // The position text and the mnuExit field are filled after the form is shown.
            // WaitFor's result is asserted, so a timeout fails the test instead of letting it run
            // on a half-built window.
            Assert.That(Ui.WaitFor(() => ControlOf("cmdPosition").Text.Length > 0 && Field<StarMenuItem>("mnuExit") != null), Is.True);
        }

        /// <summary>
        /// 授权窗体在主界面初始化 5 秒后出现(授权总被拒绝): 答复它的提示, 以"是"关闭(它问"确认要退出ETS?"时答"是"), 程序不退出
        /// </summary>
        [SetUp]
        public void WatchLicence()
        {
            // Both counters restart at zero for each test; the timer and set below are created
            // fresh per test as well.
            Licences = LicencesSeen = 0;
            // Holds licence forms already answered, because DialogResult is set through
            // BeginInvoke and the timer can tick again before the form has closed.
            HashSet<Form> closing = new HashSet<Form>();
            LicenceTimer = new System.Windows.Forms.Timer { Interval = 100 };
            LicenceTimer.Tick += (o, e) =>
            {
                // 只动最上层(最后打开)的窗体: 模态窗体会一层层叠起来
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                // All label texts of the top form joined into one string; it is empty when no form
                // is visible.
                string text = top == null ? "" : string.Join("", Ui.All<Label>(top).Select(l => l.Text));
                // Message boxes are recognised by type name plus one of two texts; any other
                // message box is left for the test's own Answer handler.
                if (top != null && top.GetType().Name == "MessageForm" && (text.Contains("获取授权信息失败") || text.Contains("确认要退出ETS")))
                {
                    // First throws if the box has neither an OK nor a Yes button.
                    Ui.All<Button>(top).First(b => b.DialogResult == DialogResult.OK || b.DialogResult == DialogResult.Yes).PerformClick();
                }
                else if (top is FrmLicence && !closing.Contains(top) && Ui.Find<Control>(top, "lblState").Text == "获得青岚软件授权失败")
                {
                    closing.Add(top);
                    LicencesSeen++;
                    // Setting DialogResult on a modal form closes it; deferring it with
                    // BeginInvoke lets the tick handler return first.
                    top.BeginInvoke(new Action(() => top.DialogResult = DialogResult.Yes));
                }
            };
            LicenceTimer.Start();
        }

        [TearDown]
        public void CloseMain()
        {
            // A test may already have closed and disposed the form, for example through the exit
            // menu.
            if (Main != null && !Main.IsDisposed)
            {
                // CloseConfirm is called before Close, as everywhere in the tests; the static flag
                // is set back to true below so the next test starts with it on.
                Main.CloseConfirm();
                Main.Close();
            }
            MainForm.IsNeedConfimToClose = true;
            // Waits up to 30000 ms for outstanding licence windows. The result is not asserted, so
            // a missing window only slows teardown. The timer is disposed afterwards because it
            // must keep running to answer them.
            Ui.WaitFor(() => LicencesSeen >= Licences, 30000);
            LicenceTimer.Dispose();
            Main = null;
        }

        private T Field<T>(string name)
        {
            // GetField returns null for an unknown name, which ends in a NullReferenceException; a
            // wrong T throws InvalidCastException.
            return (T)typeof(MainForm).GetField(name, Private).GetValue(Main);
        }

        private static object Invoke(object target, string method, params object[] args)
        {
            // Takes the first method with the given name and argument count, so overloads that
            // share a count are told apart by order only. Protected handlers such as OnMouseClick
            // are found because non-private inherited members are included.
            return target.GetType().GetMethods(Private).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        /// <summary>
        /// 命令生成的控件
        /// </summary>
        private Control ControlOf(string command)
        {
            // The command's private control field is the toolbar control that the command built.
            return (Control)typeof(Command).GetField("control", Private).GetValue(Field<Command>(command));
        }

        private StarMenuItem SystemMenu(string text)
        {
            // Single throws unless exactly one system menu item starts with the given text, so the
            // prefixes passed in must be unique.
            return Field<Command>("cmdSystem").DropDownMenu.Items.Single(i => i.Text.StartsWith(text));
        }

        private QuavevoTabHead TabHead
        {
            get { return Field<QuavevoTabHead>("tabHead"); }
        }

        /// <summary>
        /// 当前页签的页面显示的文字(演示页面显示打开它的功能设置)
        /// </summary>
        private string PageText
        {
            get
            {
                // The selected page of the tab panel; for the home tab this is the home page
                // control itself.
                Control page = Field<QuavevoTabPanel>("tabPanel").SelectedItem;
                // Searches the whole page; SingleOrDefault throws if the page holds more than one
                // lblSetting.
                Control label = page.Controls.Find("lblSetting", true).SingleOrDefault();
                // Pages without the label yield their type name, which is why the home tab reads
                // "HomePage" in the tests.
                return label == null ? page.GetType().Name : label.Text;
            }
        }

        private string[] Tabs
        {
            // Tab texts in display order, home first; several tests compare whole arrays, so order
            // matters.
            get { return TabHead.Items.Select(i => i.Text).ToArray(); }
        }

        private static void MouseClick(Control control, Point point)
        {
            // Calls the protected handler with a single left click at the point; no real mouse
            // input is involved, so the control need not be on screen.
            Invoke(control, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        /// <summary>
        /// 下一个消息框: 按下按钮, 记下文字
        /// </summary>
        private static List<string> Answer(DialogResult result)
        {
            // Registers the answer for the next message box and returns a list that is filled with
            // its text when the box shows. It must be called before the action that opens the box.
            List<string> texts = new List<string>();
            Ui.AnswerMessage(result, texts.Add);
            return texts;
        }

        #endregion

        [Test]
        public void FrameIsBuiltFromTheSettings()
        {
            // Uses the default account; the expected texts below come from that account's settings
            // on the test server.
            Open();

            // 菜单: 每个 IsMenu 的根设置一项, 子项按分组加分隔线, 根的快捷字母来自设置
            StarMenu menu = Ui.Find<StarMenu>(Main, "mnuMain");
            // Two root menus; only the first carries a shortcut letter.
            Assert.That(menu.Items.Select(i => i.Text), Is.EqualTo(new[] { "基础资料(&B)", "业务处理" }));
            // Separators become "-", so the array shows the group break between the second and
            // third items.
            Assert.That(menu.Items[0].DropDownItems.Cast<ToolStripItem>().Select(i => i is ToolStripSeparator ? "-" : i.Text),
                Is.EqualTo(new[] { "组织机构", "员工档案", "-", "计算器" }));
            // The last item under the second root has its own submenu of two reports.
            Assert.That(menu.Items[1].Items.Last().Items.Select(i => i.Text), Is.EqualTo(new[] { "月报", "年报" }));
            Assert.That(menu.Items[0].Items.First().Image, Is.Not.Null, "子项的图标");

            // 工具栏: 岗位、快捷链接的文字/图片/显示都是建好控件后在后台线程改的
            Control position = ControlOf("cmdPosition");
            // The quick links are filled by a background thread, so the test waits for the fourth
            // one before reading the others.
            Assert.That(Ui.WaitFor(() => ControlOf("cmdHomePage4").Visible), Is.True);
            Assert.That(position.Text, Is.EqualTo("<青岚软件有限公司 开发工程师>"));
            // Reads the private image field; it is set when the user holds more than one position.
            Assert.That(typeof(StarCommandLink).GetField("image", Private).GetValue(position), Is.Not.Null, "多个岗位时有下拉图标");
            // Five link slots exist; only four are visible for this account, and the fifth stays
            // hidden.
            Assert.That(new[] { 1, 2, 3, 4, 5 }.Select(i => ControlOf("cmdHomePage" + i)).Where(c => c.Visible).Select(c => c.Text),
                Is.EqualTo(new[] { "公司主页", "在线服务", "帮助中心", "项目登记" }));
            Assert.That(ControlOf("cmdOnline").Visible, Is.True, "IsShowOnlineUsers");
            Assert.That(ControlOf("cmdHisotryView").Visible, Is.False, "IsEnabledHistory 为假");
            // Has.Member chained with And checks that all three texts appear among the status
            // bar's child controls, in any order.
            Assert.That(Ui.Find<Control>(Main, "sbStatus").Controls.Cast<Control>().Select(c => c.Text),
                Has.Member(ProductHelper.Devloper).And.Member(LangMain.AboutUs).And.Member(LangMain.ContactUs));

            // 下拉菜单: 单击岗位弹出本人的岗位, 当前岗位打勾
            Ui.Click(position);
            // The position command's drop-down keeps its ContextMenuStrip in a private field, read
            // here to see whether it popped up.
            ContextMenuStrip strip = (ContextMenuStrip)typeof(StarContextMenu).GetField("strip", Private).GetValue(Field<Command>("cmdPosition").DropDownMenu);
            Assert.That(strip.Visible, Is.True);
            // A "*" is appended to checked items, so the expected array shows the current position
            // first and ticked.
            Assert.That(strip.Items.Cast<ToolStripMenuItem>().Select(i => i.Text + (i.Checked ? "*" : "")), Is.EqualTo(new[]
            {
                "开发工程师 (青岚集团/青岚软件有限公司/研发部)*", "财务专员 (青岚集团/青岚软件有限公司/财务部)"
            }));
            // Closes the strip so it does not stay open into teardown.
            strip.Close();
        }

        [Test]
        public void QuickLinksOpenAFunctionOrTheBrowser()
        {
            // A fresh temp folder per run keeps parallel or repeated runs apart.
            string bin = Path.Combine(Path.GetTempPath(), "xdg" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(bin);
            string opened = Path.Combine(bin, "opened");
            // Fake xdg-open that writes its first argument to the "opened" file, so the URL handed
            // to the browser can be read back.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepending with ':' (the Unix path separator) makes the fake script win over any
            // real xdg-open.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                Open();
                Assert.That(Ui.WaitFor(() => ControlOf("cmdHomePage4").Visible), Is.True);

                // This link's name matches a function, so it opens a tab instead of calling the
                // browser.
                Ui.Click(ControlOf("cmdHomePage4"));
                Assert.That(PageText, Is.EqualTo("项目登记 (Project)"), "链接名为功能名: 在程序内打开");

                Ui.Click(ControlOf("cmdHomePage1"));
                // The browser launch is asynchronous; up to 5000 ms is allowed for the file to
                // appear.
                Assert.That(Ui.WaitFor(() => File.Exists(opened), 5000), Is.True, "网址交给浏览器");
                Assert.That(File.ReadAllText(opened).Trim(), Is.EqualTo("http://www.vendor.example"));
            }
            finally
            {
                // PATH and the temp folder are restored in finally, even when an assertion fails.
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
            }
        }

        [Test]
        public void HeaderAndTabHeadArePaintedWithTheBar()
        {
            Open();
            // Reference colour sampled from the bar resource at (50, 30).
            Color bar = global::MiveRel.Client.Properties.Resources.bj_bar.GetPixel(50, 30);
            Control header = Ui.Find<Control>(Main, "pnlHeader");
            using (Bitmap bmp = new Bitmap(header.Width, header.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Paints the header into an off-screen bitmap by calling OnPaint directly.
                Invoke(header, "OnPaint", new PaintEventArgs(g, header.ClientRectangle));
                // The pixel 5 px from the right edge must match the sample, so the image has to
                // cover the full width of the header.
                Assert.That(bmp.GetPixel(header.Width - 5, 30), Is.EqualTo(bar), "整幅 bj_bar 拉满标题栏");
            }
            Control head = TabHead;
            using (Bitmap bmp = new Bitmap(head.Width, head.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Invoke(head, "OnPaintBackground", new PaintEventArgs(g, head.ClientRectangle));
                // ToArgb 0 would mean nothing was painted there, so the background must be neither
                // transparent nor black.
                Assert.That(bmp.GetPixel(head.Width - 5, head.Height / 2).ToArgb(), Is.Not.EqualTo(Color.Black.ToArgb()).And.Not.EqualTo(0));
            }
        }

        [Test]
        public void KiCutCutsARegionClippedToTheBitmap()
        {
            // A 100x60 blue bitmap with a red 20x20 square in its bottom-right corner at (80, 40).
            using (Bitmap b = new Bitmap(100, 60))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 80, 40, 20, 20);
                }
                // Asking for 50x50 at (80, 40) crosses both edges (80+50 > 100, 40+50 > 60), so
                // the result is clipped to 20x20 and lies wholly in the red square.
                using (Bitmap cut = QuavevoTabHead.KiCut(b, 80, 40, 50, 50))
                {
                    Assert.That(cut.Size, Is.EqualTo(new Size(20, 20)));
                    Assert.That(cut.GetPixel(10, 10).ToArgb(), Is.EqualTo(Color.Red.ToArgb()));
                }
                // A region inside the bitmap keeps its requested size; its last pixel (29, 19) is
                // still blue.
                using (Bitmap cut = QuavevoTabHead.KiCut(b, 10, 10, 30, 20))
                {
                    Assert.That(cut.Size, Is.EqualTo(new Size(30, 20)));
                    Assert.That(cut.GetPixel(29, 19).ToArgb(), Is.EqualTo(Color.Blue.ToArgb()));
                }
                // x equal to the width leaves nothing to cut, and a null source yields null as
                // well.
                Assert.That(QuavevoTabHead.KiCut(b, 100, 0, 10, 10), Is.Null);
                Assert.That(QuavevoTabHead.KiCut(null, 0, 0, 10, 10), Is.Null);
            }
        }

        [Test]
        public void FunctionsOpenInTabsAreReselectedAndClosed()
        {
            Open();
            StarMenu menu = Ui.Find<StarMenu>(Main, "mnuMain");
            // The first item under the first root is the organization function.
            StarMenuItem organization = menu.Items[0].Items.First();
            organization.PerformClick();
            Control page = Field<QuavevoTabPanel>("tabPanel").SelectedItem;
            StarTabHeadItem tab = TabHead.SelectedItem;
            Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage, "组织机构" }));
            Assert.That(PageText, Is.EqualTo("组织机构 (Organization)"));
            Assert.That(tab.HelpUrl, Is.EqualTo("Help,Organization"));
            // The wait layer and the mask are removed once the page has opened.
            Assert.That(Main.Controls.Find("__StarWaitForm", false), Is.Empty, "等待层已关");
            Assert.That(Field<PictureBox>("Mask").Parent, Is.Null, "遮罩层已撤");

            // F1: 打开 Help\Help.chm 的 Organization 主题(Mono 的 Help.ShowHelp 什么也不做)
            Invoke(Main, "OnKeyDown", new KeyEventArgs(Keys.F1));

            // 再次打开: 同一页面, 不加页签; 单击页签也回到它
            TabHead.Items[0].PerformClick();
            // Back on the home tab; PageText falls back to the page type name.
            Assert.That(PageText, Is.EqualTo("HomePage"));
            organization.PerformClick();
            // Opening the same function again reselects the existing page instance rather than
            // adding a tab.
            Assert.That(Field<QuavevoTabPanel>("tabPanel").SelectedItem, Is.SameAs(page));
            TabHead.Items[0].PerformClick();
            tab.PerformClick();
            Assert.That(Field<QuavevoTabPanel>("tabPanel").SelectedItem, Is.SameAs(page));
            Assert.That(Tabs.Length, Is.EqualTo(2));

            // 页签的关闭按钮: 页面同意(RequestClosePage)后关闭, 回到主页
            MouseClick(tab, new Point(tab.Width - 15, tab.Height / 2));
            Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage }));
            // The closed page is disposed and the home tab is selected again.
            Assert.That(page.IsDisposed, Is.True);
            Assert.That(TabHead.SelectedItem, Is.SameAs(TabHead.Items[0]));
        }

        [Test]
        public void CloseAllAsksFirst()
        {
            Open();
            StarMenuItem closeAll = SystemMenu(LangMain.MenuCloseAll);
            // Disabled while only the home tab exists.
            Assert.That(closeAll.Enabled, Is.False, "没有打开的页面");
            Main.OpenPage(RefreshMode.Full, "Organization");
            Main.OpenPage(RefreshMode.Full, "Project");
            Assert.That(closeAll.Enabled, Is.True);

            // Cancel keeps all three tabs (home plus two pages).
            List<string> asked = Answer(DialogResult.Cancel);
            closeAll.PerformClick();
            Assert.That(asked, Is.EqualTo(new[] { LangMain.AskCloseAll }));
            Assert.That(Tabs.Length, Is.EqualTo(3));

            // OK closes every page except home, and the home page is shown again.
            Answer(DialogResult.OK);
            closeAll.PerformClick();
            Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage }));
            Assert.That(PageText, Is.EqualTo("HomePage"));
        }

        [Test]
        public void SavedOpenPagesComeBackAtTheNextLogon()
        {
            Open();
            // The current auto-load list is kept and written back to the server in finally.
            string[] saved = UserHelper.Current.Habit.AutoLoadedList;
            try
            {
                Main.OpenPage(RefreshMode.Full, "Organization");
                Main.OpenPage(RefreshMode.Full, "ReportMonth");
                // Saves the two open pages as the auto-load list, then closes the main form.
                SystemMenu(LangMain.MenuSaveOpen).PerformClick();
                Main.CloseConfirm();
                Main.Close();

                // 新进程的习惯是空的; 主界面须先装入服务器的习惯再读 AutoLoaded:
                // 拿住习惯的锁, 后台线程(若由它装入)就晚于界面线程
                DataTable empty = new DataTable();
                empty.Columns.Add("Key");
                empty.Columns.Add("Value");
                // An empty Key/Value table makes the habit object look like a new process's habit.
                UserHelper.Current.Habit.Initialize(empty);
                SystemLogonData data = Login("zhangsan", "123456");
                Form main;
                lock (typeof(UserHabit).GetField("Values", Private).GetValue(UserHelper.Current.Habit))
                {
                    // Only Exec runs inside the lock; Show runs after it is released so any
                    // background load can then go on.
                    main = MainForm.Exec(data);
                }
                Show(main);
                // The restored tabs come back in the order the pages were saved.
                Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage, "组织机构", "月报" }));
                TabHead.Items[2].PerformClick();
                Assert.That(PageText, Is.EqualTo("月报 (ReportMonth)"));
            }
            finally
            {
                UserHelper.Current.Habit.AutoLoadedList = saved;
                UserHelper.Current.Habit.SubmitChanged("AutoLoaded");
            }
        }

        [Test]
        public void MaxOpenPagesStopsTheNextPage()
        {
            Open();
            // With a limit of 2, home plus one page fills it, so the second page is refused.
            UserHelper.Current.Habit.SetValue("MaxOpenPages", 2);
            try
            {
                Main.OpenPage(RefreshMode.Full, "Organization");
                // The answer is registered before the call that shows the message.
                List<string> told = Answer(DialogResult.OK);
                Main.OpenPage(RefreshMode.Full, "Project");
                Assert.That(told, Is.EqualTo(new[] { LangMain.MoreForm }));
                Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage, "组织机构" }));
            }
            finally
            {
                // Drops the local habit change so the limit does not persist.
                UserHelper.Current.Habit.RejectChanged();
            }
        }

        [Test]
        public void PopupSettingsOpenInAWindowOfTheParameterSize()
        {
            Open();
            Size size = Size.Empty;
            string text = null;
            // When a PopupPageHost appears, its size, title and label are recorded and the window
            // is closed so the click below returns.
            Ui.WhenShown(f => f is PopupPageHost, f =>
            {
                size = f.ClientSize;
                text = f.Text + "|" + f.Controls.Find("lblSetting", true).Single().Text;
                f.Close();
            });
            // The second item under the second root is a popup setting.
            Ui.Find<StarMenu>(Main, "mnuMain").Items[1].Items[1].PerformClick();
            Assert.That(size, Is.EqualTo(new Size(640, 480)));
            // The label shows the function name and key followed by the size from the parameters.
            Assert.That(text, Is.EqualTo("审批单|审批单 (Approve) 640,480"));
            Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage }), "不占页签");
        }

        [Test]
        public void HomeNavigationHasABarPerRootAndOpensItems()
        {
            Open();
            // The navigation panel is hosted in the home page.
            PanelNavigate navigate = Field<PanelNavigate>("pnlLeft");
            Assert.That(navigate.Visible && navigate.Parent is HomePage, Is.True);
            StarNavBar[] bars = Ui.All<StarNavBar>(navigate);
            Assert.That(bars.Select(b => b.LinkTitle.Text), Is.EqualTo(new[] { "首页", "我的任务", "我的邮件", "基础资料", "业务处理" }));
            // Only the first bar starts expanded.
            Assert.That(bars.Select(b => b.Collapse), Is.EqualTo(new[] { false, true, true, true, true }));
            // The private headerImage of each header must be set from the settings.
            Assert.That(bars.Select(b => typeof(GroupHeader).GetField("headerImage", Private).GetValue(b.Header)), Has.None.Null, "设置的图标");

            // 单击标题栏: 展开它, 其余折叠
            Ui.Click(bars[4].Header);
            Assert.That(bars.Select(b => b.Collapse), Is.EqualTo(new[] { true, true, true, true, false }));
            Assert.That(bars[4].Height, Is.GreaterThan(bars[0].Height));

            // 单击项: 有权限时打开(弹出式设置在窗口中打开)
            NavigateItem items = Ui.All<NavigateItem>(bars[4]).Single();
            // listRect holds the item rectangles; clicks go 3 px inside each one.
            List<Rectangle> rects = (List<Rectangle>)typeof(NavigateItem).GetField("listRect", Private).GetValue(items);
            MouseClick(items, rects[0].Location + new Size(3, 3));
            Assert.That(PageText, Is.EqualTo("项目登记 (Project)"));
            Size popup = Size.Empty;
            Ui.WhenShown(f => f.Text == "审批单", f =>
            {
                popup = f.Size;
                f.Close();
            });
            // The second item is a popup function, so it opens in a window and not a tab.
            MouseClick(items, rects[1].Location + new Size(3, 3));
            Assert.That(popup, Is.EqualTo(new Size(640, 480)));

            // 每个窗口消息只处理一次
            int wheels = 0;
            items.MouseWheel += (o, e) => wheels++;
            // 0x020A is the Windows mouse-wheel message; 120 in the high word of wParam is one
            // notch. The handler must fire exactly once.
            Invoke(items, "WndProc", Message.Create(items.Handle, 0x020A, (IntPtr)(120 << 16), IntPtr.Zero));
            Assert.That(wheels, Is.EqualTo(1));
        }

        [Test]
        public void AHomePageThatCannotBeCreatedIsToldAndTheDefaultOneOpens()
        {
            // Logs on directly so the account row can be changed before the main form is built.
            CdmpSubSystem cdmp = UserHelper.Current.Cdmp;
            cdmp.Connect(new ServiceSite("http", Setup.Address), true);
            cdmp.Login("zhangsan", "123456".GetMd5HashHex(), false, ClientUI.WinAdv);
            // Both the home-page key and the class are set to the same value; an empty value
            // restores the default.
            string set = "update Sys_Account set HomePageKey = '{0}', HomePageClass = '{0}' where UserId = 'zhangsan'";
            cdmp.Invoke("ExecuteSql", string.Format(set, "NoSuchHome"));
            try
            {
                // The error box appears during Open, so its answer is registered first.
                List<string> told = Answer(DialogResult.OK);
                Open();
                // The expected message is formatted with an empty first argument and the unknown
                // class name.
                Assert.That(told, Is.EqualTo(new[] { string.Format(LangMain.DllOrClassFault, "", "NoSuchHome") }));
                // After the error the default HomePage is used.
                Assert.That(Field<Control>("MyHome"), Is.InstanceOf<HomePage>());
            }
            finally
            {
                cdmp.Invoke("ExecuteSql", string.Format(set, ""));
            }
        }

        [Test]
        public void SearchBoxFindsByNameOrPinyinInitials()
        {
            Open();
            Control box = Ui.Find<Control>(Main, "searchBoxAdv");
            // The editor is the only PopupContainerEditCtrl inside the search box.
            TextBox edit = Ui.All<PopupContainerEditCtrl>(box).Single();
            ListBoxCtrl list = (ListBoxCtrl)typeof(SearchBox).GetField("listBox", Private).GetValue(box);
            // Each character raises OnKeyPress and is then appended, because calling the handler
            // does not change Text by itself.
            Action<string> type = keys =>
            {
                foreach (char c in keys)
                {
                    Invoke(edit, "OnKeyPress", new KeyPressEventArgs(c));
                    edit.Text += c;
                }
            };
            Func<string[]> found = () => list.Items.Cast<string>().ToArray();

            // A mouse down clears the hint text before typing.
            Invoke(edit, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 3, 3, 0));
            Assert.That(edit.Text, Is.Empty, "提示文字清掉");
            type("y");
            // "y" matches by pinyin initials; adding "w" narrows the list to one entry.
            Assert.That(found(), Is.EqualTo(new[] { "员工档案", "业务处理", "月报" }), "拼音首字母");
            type("w");
            Assert.That(found(), Is.EqualTo(new[] { "业务处理" }));
            // Text is cleared between searches so each query starts fresh.
            edit.Text = "";
            type("Rep");
            // Latin letters also match function names, and Chinese text matches display names.
            Assert.That(found(), Is.EqualTo(new[] { "报表", "月报", "年报" }), "功能名");
            edit.Text = "";
            type("审");
            Assert.That(found(), Is.EqualTo(new[] { "审批单" }), "显示名");

            // 下/上移动, 回车打开
            edit.Text = "";
            type("y");
            // Three Down presses end on index 2, the last of the three matches, and three Up
            // presses end on index 0.
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Down));
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Down));
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Down));
            Assert.That(list.SelectedIndex, Is.EqualTo(2));
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Up));
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Up));
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Up));
            Assert.That(list.SelectedIndex, Is.EqualTo(0));
            // Return opens the selected function and puts the hint text back.
            Invoke(edit, "OnKeyUp", new KeyEventArgs(Keys.Return));
            Assert.That(PageText, Is.EqualTo("员工档案 (Employee)"));
            Assert.That(edit.Text, Is.EqualTo("请输入功能名称或拼音首字母"));

            // 按钮列出全部菜单功能, 单击一项打开
            Ui.Click(edit.Controls.Cast<Control>().Single());
            Assert.That(found().Length, Is.EqualTo(10));
            // The item is selected by its index in the list; the click then opens it.
            list.SelectedIndex = Array.IndexOf(found(), "年报");
            Ui.Click(list);
            Assert.That(PageText, Is.EqualTo("年报 (ReportYear)"));
        }

        [Test]
        public void ReloadRebuildsTheWindow()
        {
            Open();
            Main.OpenPage(RefreshMode.Full, "Organization");
            Control home = Field<Control>("MyHome");
            StarMenuItem reload = SystemMenu(LangMain.MenuReload);

            // No leaves the window as it was, with both tabs still open.
            Answer(DialogResult.No);
            reload.PerformClick();
            Assert.That(Tabs.Length, Is.EqualTo(2));

            // Counts this account's rows among the server's online users.
            Func<int> online = () => UserHelper.Current.Cdmp.Invoke("GetOnlineUsers").PopupDataTable().Select("UserId = 'zhangsan'").Length;
            int before = online();
            List<string> asked = Answer(DialogResult.Yes);
            reload.PerformClick();
            // The rebuilt window raises another licence window.
            Licences++;
            Assert.That(asked, Is.EqualTo(new[] { LangMain.AskReload }));
            Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage }));
            // The old home page is disposed and a new one is attached.
            Assert.That(home.IsDisposed, Is.True);
            Assert.That(Field<Control>("MyHome").Parent, Is.Not.Null);
            // The menu is rebuilt with its two roots.
            Assert.That(Ui.Find<StarMenu>(Main, "mnuMain").Items.Count(), Is.EqualTo(2));
            // 同一帐号再次登录取代原会话: 在线用户中不多列一次 (别的测试留下的会话不算)
            Assert.That(online(), Is.EqualTo(before));
        }

        [Test]
        public void ChangeUserLogsAnotherAccountOnAndReloads()
        {
            Open();
            // system 有一条欢迎消息: 换成它后消息会被取走, 结束时放回
            DataTable undelivered = UserHelper.Current.Cdmp.GetDataTable("select Id from Message where UserId = 'system' and Delivered = 0");
            try
            {
                string error = null;
                // The dialog first gets a wrong password and the error label is read, then the
                // right one is entered.
                Ui.WhenShown(f => f is ChangeUser, f =>
                {
                    TextBox[] boxes = Ui.All<TextBox>(f);
                    boxes[0].Text = "system";
                    boxes[1].Text = "wrong";
                    Ui.All<Button>(f).First().PerformClick();
                    error = Ui.All<Label>(f).Last().Text;
                    boxes[1].Text = "system";
                    Ui.All<Button>(f).First().PerformClick();
                });
                Ui.Click(ControlOf("cmdUser"));
                // Switching user rebuilds the window, which raises another licence window.
                Licences++;
                Assert.That(error, Is.EqualTo(LangHelper.GetError("PasswordError")));
                Assert.That(UserHelper.Current.UserId, Is.EqualTo("system"));
                Assert.That(Ui.WaitFor(() => ControlOf("cmdPosition").Text == "<青岚软件有限公司 系统管理员>"), Is.True);
                Assert.That(ControlOf("cmdUser").Text, Is.EqualTo(LangMain.Welcome + " 系统管理员"));
            }
            finally
            {
                // Marks each recorded message undelivered again.
                foreach (DataRow row in undelivered.Rows)
                {
                    UserHelper.Current.Cdmp.Invoke("ExecuteSql", "update Message set Delivered = 0 where Id = " + row[0]);
                }
            }
        }

        [Test]
        public void SwitchingPositionReloadsWithItsRights()
        {
            Open();
            Ui.Click(ControlOf("cmdPosition"));
            // The second drop-down item is the finance position; Yes is registered for its
            // confirmation first.
            StarMenuItem finance = Field<Command>("cmdPosition").DropDownMenu.Items[1];
            Answer(DialogResult.Yes);
            finance.PerformClick();
            Licences++;
            // The job id and area list change to those of the new position.
            Assert.That(UserHelper.Current.JobId, Is.EqualTo("J04"));
            Assert.That(UserHelper.Current.AreaList.Select(a => a.AreaText), Is.EqualTo(new[] { "烟台项目", "潍坊项目" }));
            Assert.That(Ui.WaitFor(() => ControlOf("cmdPosition").Text == "<青岚软件有限公司 财务专员>"), Is.True);

            // 财务专员没有员工档案的权限: 导航里单击它不打开
            StarNavBar basic = Ui.All<StarNavBar>(Field<PanelNavigate>("pnlLeft"))[3];
            Ui.Click(basic.Header);
            NavigateItem items = Ui.All<NavigateItem>(basic).Single();
            List<Rectangle> rects = (List<Rectangle>)typeof(NavigateItem).GetField("listRect", Private).GetValue(items);
            // The second item has no right under this position, so no tab opens.
            MouseClick(items, rects[1].Location + new Size(3, 3));
            Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage }));
            // The first item is allowed and opens.
            MouseClick(items, rects[0].Location + new Size(3, 3));
            Assert.That(PageText, Is.EqualTo("组织机构 (Organization)"));
        }

        [Test]
        public void HistoryAccountSwitchesWhenEnabled()
        {
            // The history flag is set on the account before the main form reads it.
            CdmpSubSystem cdmp = UserHelper.Current.Cdmp;
            cdmp.Connect(new ServiceSite("http", Setup.Address), true);
            cdmp.Login("zhangsan", "123456".GetMd5HashHex(), false, ClientUI.WinAdv);
            cdmp.Invoke("ExecuteSql", "update Sys_Account set IsEnabledHistory = 1 where UserId = 'zhangsan'");
            try
            {
                Open();
                Control history = ControlOf("cmdHisotryView");
                // The account link is filled in the background, so the test waits for both
                // visibility and text.
                Assert.That(Ui.WaitFor(() => history.Visible && history.Text == "<当前帐套:ETS正式帐套>"), Is.True);
                Ui.Click(history);
                StarMenuItem[] items = Field<Command>("cmdHisotryView").DropDownMenu.Items.ToArray();
                // The current account is marked with "*".
                Assert.That(items.Select(i => i.Text + (i.Checked ? "*" : "")), Is.EqualTo(new[] { "ETS正式帐套*", "ETS历史帐套" }));

                List<string> asked = Answer(DialogResult.Yes);
                items[1].PerformClick();
                Licences++;
                // The confirmation names the target account; Yes switches and rebuilds the window.
                Assert.That(asked, Is.EqualTo(new[] { "您确定要切换到[ETS历史帐套]?" }));
                Assert.That(UserHelper.Current.IsHistoryView, Is.True);
                Assert.That(Ui.WaitFor(() => ControlOf("cmdHisotryView").Text == "<当前帐套:ETS历史帐套>"), Is.True);
            }
            finally
            {
                // Resets the client flag and the account row.
                UserHelper.Current.IsHistoryView = false;
                cdmp.Invoke("ExecuteSql", "update Sys_Account set IsEnabledHistory = 0 where UserId = 'zhangsan'");
            }
        }

        [Test]
        public void ClearLocalCacheEmptiesTheCacheFolder()
        {
            Open();
            // The cache folder under local application data must hold files before clearing.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quavevo", "LocalCache");
            Assert.That(Directory.GetFiles(folder, "*", SearchOption.AllDirectories), Is.Not.Empty);
            List<string> told = Answer(DialogResult.OK);
            SystemMenu("清空本地缓存").PerformClick();
            Assert.That(told, Is.EqualTo(new[] { "清空本地缓存成功！" }));
            // After clearing, the folder may be gone or empty; both pass.
            Assert.That(Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0], Is.Empty);
        }

        [Test]
        public void RunInBackgroundHidesUntilTheTrayIconIsClicked()
        {
            Open();
            // Running in the background hides the form and shows the tray icon.
            SystemMenu(LangMain.MenuBackRun).PerformClick();
            NotifyIcon icon = Field<NotifyIcon>("NotifyIcon");
            Assert.That(Main.Visible, Is.False);
            Assert.That(icon.Visible, Is.True);
            // A tray click, raised through the protected handler, restores the form and hides the
            // icon.
            Invoke(icon, "OnClick", EventArgs.Empty);
            Assert.That(Main.Visible, Is.True);
            Assert.That(icon.Visible, Is.False);
        }

        [Test]
        public void ShowNavigationIsSavedAndReloads()
        {
            Open();
            StarMenuItem show = SystemMenu("显示导航");
            // Navigation is shown at the start.
            Assert.That(show.Checked, Is.True);
            try
            {
                // Yes confirms the reload that the toggle asks for; the reload raises another
                // licence window.
                Answer(DialogResult.Yes);
                show.PerformClick();
                Licences++;
                Assert.That(SaveState.LeftNavigateShow, Is.False);
                Assert.That(show.Checked, Is.False);
                Assert.That(Field<PanelNavigate>("pnlLeft").Visible, Is.False);
            }
            finally
            {
                // Restores the saved setting whatever the outcome.
                SaveState.LeftNavigateShow = true;
            }
        }

        [Test]
        public void SystemMenuOpensItsDialogs()
        {
            Open();
            List<string> opened = new List<string>();
            // Registers a handler that records the form's type name and closes it, then clicks the
            // menu item.
            Action<string, Func<Form, bool>> expect = (item, match) =>
            {
                Ui.WhenShown(match, f =>
                {
                    opened.Add(f.GetType().Name);
                    f.Close();
                });
                SystemMenu(item).PerformClick();
            };
            expect("软件版本", f => f is FrmFileInfo);
            expect(LangMain.MenuMyUsed, f => f is MyHabit);
            expect(LangMain.MenuPwd, f => f is ModifyPwd);
            string[] about = null;
            Ui.WhenShown(f => f is About, f =>
            {
                // Reads two labels of the About form before closing it.
                about = new[] { "lblHttp", "lblTel" }.Select(n => f.Controls.Find(n, true).Single().Text).ToArray();
                f.Close();
            });
            SystemMenu(LangMain.MenuAbout).PerformClick();
            Assert.That(opened, Is.EqualTo(new[] { "FrmFileInfo", "MyHabit", "ModifyPwd" }));
            Assert.That(about, Is.EqualTo(new[] { "http://www.vendor.example", "400-0000-000" }));

            // 软件授权: 授权窗体(关闭时被监视器以"是"关掉)
            SystemMenu("软件授权").PerformClick();
            Licences++;
            Assert.That(LicencesSeen, Is.GreaterThanOrEqualTo(1));

            // 锁定: 锁定界面嵌在主窗口中
            SystemMenu("锁定应用").PerformClick();
            Assert.That(Main.Controls.Find("___Quavevo_Lock_Container_", false).Single().Visible, Is.True);
        }

        [Test]
        public void OnlineUsersAreListedFromTheServer()
        {
            Open();
            string title = null;
            string[] users = null;
            // The window title starts with a fixed text and ends with the user count.
            Ui.WhenShown(f => f.Text.StartsWith("在线用户"), f =>
            {
                title = f.Text;
                // The first column of each grid row is a user id.
                users = Ui.All<DataGridView>(f).Single().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()).ToArray();
                f.Close();
            });
            Ui.Click(ControlOf("cmdOnline"));
            Assert.That(users, Has.Member("zhangsan"));
            // The count in the title matches the rows in the grid.
            Assert.That(title, Is.EqualTo(string.Format("在线用户({0}人)", users.Length)));
        }

        [Test]
        public void DoubleClickOnTheLogoAsksTheAdminPassword()
        {
            Open();
            PictureBox logo = Ui.Find<PictureBox>(Main, "picLogo");
            // Fills the input dialog's only text box and clicks its first button.
            Action<string> enter = value => Ui.WhenShown(f => f is InputString, f =>
            {
                Ui.All<TextBox>(f).Single().Text = value;
                Ui.All<Button>(f).First().PerformClick();
            });
            enter("wrong");
            // A wrong password leaves admin off.
            Invoke(logo, "OnDoubleClick", EventArgs.Empty);
            Assert.That(UserHelper.Current.IsAdmin, Is.False);
            enter("ADMIN-password-placeholder");
            Invoke(logo, "OnDoubleClick", EventArgs.Empty);
            Assert.That(UserHelper.Current.IsAdmin, Is.True);
            // For an admin, a right check even on an unknown function name passes.
            Assert.That(UserHelper.Current.CheckRight("NoSuchFunction"), Is.True, "管理员有全部权限");
            UserHelper.Current.IsAdmin = false;

            // 密码是服务器选项 AdminPassword
            string set = "update Sys_Option set Value = '{0}' where Name = 'AdminPassword'";
            // Changes the server option that holds the admin password.
            UserHelper.Current.Cdmp.Invoke("ExecuteSql", string.Format(set, "other"));
            try
            {
                // A value differing only in letter case from the option is still accepted.
                enter("Other");
                Invoke(logo, "OnDoubleClick", EventArgs.Empty);
                Assert.That(UserHelper.Current.IsAdmin, Is.True);
            }
            finally
            {
                UserHelper.Current.IsAdmin = false;
                // Writes back the option value the earlier steps relied on.
                UserHelper.Current.Cdmp.Invoke("ExecuteSql", string.Format(set, "admin-password-placeholder"));
            }
        }

        [Test]
        public void CustomProgramFromMenuCfgIsStartedAndNoPageOpens()
        {
            // 计算器的 ClassName 为 MiveRel.Sys.OpenPrograms: 不建页面, 启动 StartupPath + @"\User\MenuCfg.quavevo" 中它对应的程序
            // (Linux 上这是 StartupPath 旁一个名字含 '\' 的文件)
            string cfg = Application.StartupPath + @"\User\MenuCfg.quavevo";
            string script = Path.Combine(Path.GetTempPath(), "calculator-" + Guid.NewGuid().ToString("N") + ".sh");
            // Maps the setting key Calculator to the temp script.
            File.WriteAllText(cfg, "<MenuCfg><ListMenu><MenuItem><SettingKey>Calculator</SettingKey><FilePath>" + script
                + "</FilePath></MenuItem></ListMenu></MenuCfg>");
            // The script creates a file named after itself plus ".ran", which proves it ran.
            File.WriteAllText(script, "#!/bin/sh\ntouch \"$0.ran\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            try
            {
                Open();
                // The last item under the first root is the calculator.
                Ui.Find<StarMenu>(Main, "mnuMain").Items[0].Items.Last().PerformClick();
                Assert.That(Ui.WaitFor(() => File.Exists(script + ".ran")), Is.True, "启动了 MenuCfg 中的程序");
                Assert.That(Tabs, Is.EqualTo(new[] { LangMain.HomePage }));
            }
            finally
            {
                // File.Delete does not throw for a missing file, so cleanup works even if the
                // script never ran.
                foreach (string file in new[] { cfg, script, script + ".ran" }) File.Delete(file);
            }
        }

        [Test]
        public void ExitAsksSavesTheStateAndTheNextStartRestoresIt()
        {
            // Saved and restored in finally; "0" restores the saved bounds instead of filling the
            // screen.
            string fill = SaveState.Read("FormFill");
            SaveState.Write("FormFill", "0");
            try
            {
                Open();
                // The habit value is set before exit, and the bounds are what exit should save.
                UserHelper.Current.Habit.SetValue("AutoSaveJob", 1);
                Main.Bounds = new Rectangle(30, 40, 900, 640);

                // Cancel keeps the window open and shown.
                List<string> asked = Answer(DialogResult.Cancel);
                SystemMenu(LangMain.MenuExit).PerformClick();
                Assert.That(asked, Is.EqualTo(new[] { LangMain.AskExitSys }));
                Assert.That(Main.Visible, Is.True);

                // OK closes it; the form may be disposed or just hidden.
                Answer(DialogResult.OK);
                SystemMenu(LangMain.MenuExit).PerformClick();
                Assert.That(Main.IsDisposed || !Main.Visible, Is.True);
                // The saved state holds the position id and the bounds set above.
                Assert.That(new[] { "Position", "FormLeft", "FormTop", "FormWidth", "FormHeight" }.Select(SaveState.Read),
                    Is.EqualTo(new[] { "J03", "30", "40", "900", "640" }));
                // The language is saved so a new UserInfo reads it back.
                Assert.That(new UserInfo().Language, Is.EqualTo(UserHelper.Current.Language));
                UserHelper.Current.Habit.RejectChanged();

                // The next start restores the saved bounds.
                Open();
                Assert.That(Main.Bounds, Is.EqualTo(new Rectangle(30, 40, 900, 640)));
                Main.CloseConfirm();
                Main.Close();

                // With FormFill "1" the form fills the primary screen's working area.
                SaveState.Write("FormFill", "1");
                Open();
                Assert.That(Main.Bounds, Is.EqualTo(Screen.PrimaryScreen.WorkingArea));
            }
            finally
            {
                SaveState.Write("FormFill", fill);
                UserHelper.Current.Habit.RejectChanged();
            }
        }
    }
}

/*
 * Drives the client's system-menu dialogs end to end against a running server: each test logs in,
 * opens the main window, opens a dialog from the system menu and checks both what the dialog shows
 * and what lands in the server database. Menu clicks and dialog buttons run modally, so a test
 * first arms its handlers with Ui.WhenShown and AnswerMessages and only then triggers the action;
 * the handler steps through the dialog while the triggering call is still blocked, and the
 * assertions read lists the handler filled. The fixture shares the Main window, the current user's
 * session and the server rows, so tests that change passwords, global parameters, habits, messages
 * or the server address put them back in finally blocks. The teardown closes the window even when
 * a test stops while the program is still locked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Helper;
using MiveRel.Lang;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 系统菜单的对话框: 修改密码, 个人习惯, 锁定应用, 软件版本, 软件授权
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class DialogTests
    {
        /// <summary>
        /// Name of the lock container that Locker looks for among the main window's child controls.
        /// </summary>
        private const string Lock = "___Quavevo_Lock_Container_";
        /// <summary>
        /// Set by Open and cleared by CloseMain. The tests that log in twice call CloseMain in
        /// between, so this only ever refers to the most recently opened main window.
        /// </summary>
        private MainForm Main;

        /// <summary>
        /// Reads UserHelper.Current on every access instead of keeping a copy, so after LogOn it
        /// points at the newly logged-in session.
        /// </summary>
        private static CdmpSubSystem Cdmp
        {
            get { return UserHelper.Current.Cdmp; }
        }

        /// <summary>
        /// Sends raw SQL under the "Sys" subsystem key. Tests use it to prepare server data and to
        /// restore it in their finally blocks.
        /// </summary>
        private static void Sql(string sql)
        {
            Cdmp.ExecuteSql(new SqlUpdateInfo("Sys", sql));
        }

        /// <summary>
        /// 像登录窗口那样连接、登录, 再由 MainForm.Exec 打开主窗口; 等主界面 5 秒后弹出的授权窗体(总被拒绝)并关闭它
        /// </summary>
        private void Open(string user = "zhangsan", bool dismissLicence = true)
        {
            // Only "system" logs in with its own name as password; every other user gets the
            // initial password "123456". The password is replaced by its MD5 hex and Md5Encrypt is
            // set, so LogOn and Exec receive the hashed form.
            SystemLogonData data = SystemLogonData.Load(new[] { user, user == "system" ? "system" : "123456", "0" });
            data.Password = data.Password.GetMd5HashHex();
            data.Md5Encrypt = true;
            LogOn(data.UserId, data.Password);
            // With dismissLicence false, the caller handles the licence window itself, and
            // dismissed starts true so the final wait only waits for the menu.
            bool dismissed = !dismissLicence;
            if (dismissLicence)
            {
                List<string> texts = new List<string>();
                // The first message box (the licence failure) is answered OK. The licence handler
                // fires once that answer is recorded and no message box is left open. Setting
                // DialogResult to Yes makes the form ask whether to exit, and that question is
                // answered Yes; the licence test shows this keeps the program running.
                AnswerMessages(texts, DialogResult.OK);
                Ui.WhenShown(f => f is FrmLicence && texts.Count == 1 && !Messages().Any(), f =>
                {
                    AnswerMessages(texts, DialogResult.Yes);
                    f.DialogResult = DialogResult.Yes;
                    dismissed = true;
                });
            }
            Main = (MainForm)MainForm.Exec(data);
            Main.Show();
            // mnuExit is read by reflection, so a non-null value shows the main window has built
            // its menu. The wait allows up to 30 seconds for that and for the licence window to be
            // dismissed.
            Assert.That(Ui.WaitFor(() => Field<StarMenuItem>("mnuExit") != null && dismissed, 30000), Is.True, "主窗口与授权窗体");
        }

        /// <summary>
        /// Connects to Setup.Address and logs in without opening a window. Tests call it directly
        /// to get a session for SQL before Open, and to log in again after pointing the client at
        /// an unreachable address.
        /// </summary>
        private static void LogOn(string user, string md5Password)
        {
            ClientUI.Current = ClientUI.WinAdv;
            Cdmp.Connect(new ServiceSite("http", Setup.Address), true);
            Cdmp.Login(user, md5Password, false, ClientUI.Current);
        }

        [TearDown]
        public void CloseMain()
        {
            // Open can fail before Main is assigned, and some tests already call CloseMain
            // themselves. This check and the null assignment below make a second call do nothing.
            if (Main != null && !Main.IsDisposed)
            {
                FrmLock locker = Locker();
                if (locker != null)
                {
                    // 测试中途失败仍锁着: 关闭时不再询问(答"是"会结束进程), 放出暂存的消息
                    locker.bIsCheck = true;
                    LockHelper.FreeWindowIsLock();
                }
                // CloseConfirm runs before Close.
                Main.CloseConfirm();
                Main.Close();
            }
            // Reset to true whether or not a window was open, so each test starts with the same
            // value.
            MainForm.IsNeedConfimToClose = true;
            Main = null;
        }

        private T Field<T>(string name)
        {
            // Reads a private instance field of the current Main. If the name does not exist,
            // GetField returns null and the call throws NullReferenceException rather than
            // returning null.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
        }

        /// <summary>
        /// 按下系统菜单中以 text 开头的项
        /// </summary>
        private void Menu(string text)
        {
            // First throws if no item text starts with the given prefix. Calling the Click handler
            // directly does not return until a modal dialog it opens is closed, which is why
            // handlers are armed before Menu. "锁定应用" opens no modal form, so Menu returns at once
            // with the lock in place.
            StarMenuItem item = Field<Command>("cmdSystem").DropDownMenu.Items.First(i => i.Text.StartsWith(text));
            item.Click(item, EventArgs.Empty);
        }

        private static IEnumerable<Form> Messages()
        {
            // Matches by type name and only visible forms, so message boxes that were closed or
            // are still hidden are ignored.
            return Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageForm");
        }

        /// <summary>
        /// 依次答复接连出现的消息框, 记下各自的文本
        /// </summary>
        private static void AnswerMessages(List<string> texts, params DialogResult[] results)
        {
            // Forms already answered are remembered, so a message box that is still closing is not
            // answered twice.
            HashSet<Form> answered = new HashSet<Form>();
            // A WinForms timer ticks on the UI thread, which keeps pumping while a modal dialog or
            // message box is open. This lets the callback answer boxes shown from inside a blocked
            // click.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (o, e) =>
            {
                // Each tick handles at most one new message box. The Nth box gets results[N-1]:
                // with (OK, OK), the first box is clicked OK, and on the second the count reaches
                // 2, the timer is disposed and the box is clicked OK.
                Form message = Messages().FirstOrDefault(f => !answered.Contains(f));
                if (message == null) return;
                answered.Add(message);
                // The timer is disposed as soon as the last expected box is taken, so later
                // message boxes are left for other handlers or for the test to see.
                if (answered.Count == results.Length) timer.Dispose();
                // The text is taken from all labels before the click, because the click closes the
                // box.
                texts.Add(string.Join("\n", Ui.All<Label>(message).Select(l => l.Text)));
                // Throws inside the tick if the box has no button with the wanted DialogResult.
                Ui.All<Button>(message).First(b => b.DialogResult == results[answered.Count - 1]).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// 文件对话框(Mono 中为 CommonDialog+DialogForm): 在文件名框填入路径, 按"打开"/"保存"
        /// </summary>
        private static void ChooseFile(string path)
        {
            // Each Single call throws if the dialog layout differs, for example when there is more
            // than one drop-down combo box or no "Open"/"Save" button.
            Ui.WhenShown(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", f =>
            {
                Ui.All<ComboBox>(f).Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Ui.All<Button>(f).Single(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
        }

        #region 修改密码

        private static void RestorePassword()
        {
            // Puts back both the MD5 Password and the Base64 BasePassword of "123456". Open logs
            // in with this password, and the forced-change test compares BasePassword against it.
            Sql("update Sys_Account set Password='" + "123456".GetMd5HashHex() + "', BasePassword='" + "123456".ToBase64UTF8() + "' where UserId='zhangsan'");
        }

        /// <summary>
        /// 在修改密码窗体中填写并提交, 返回提示的文本
        /// </summary>
        private static string Submit(Form form, string old, string new1, string new2)
        {
            Ui.Find<StarPasswordEditor>(form, "edtOld").Text = old;
            Ui.Find<StarPasswordEditor>(form, "edtNew1").Text = new1;
            Ui.Find<StarPasswordEditor>(form, "edtNew2").Text = new2;
            List<string> texts = new List<string>();
            // Only one answer is armed. The message box is modal inside the click, so its text is
            // already recorded when Ui.Click returns, and Single throws if no box appeared.
            AnswerMessages(texts, DialogResult.OK);
            Ui.Click(Ui.Find<Control>(form, "btnOK"));
            return texts.Single();
        }

        private static string Selected(Form form, string editor)
        {
            // After a refused entry the dialog selects the text of the faulty box. This reads that
            // selection from the inner TextBox.
            return ((TextBox)Ui.Find<StarPasswordEditor>(form, editor).EditControl).SelectedText;
        }

        [Test]
        public void ModifyPwdChecksTheEntriesThenChangesThePasswordWithTheLog()
        {
            Open();
            string logSql = "select count(*) from OperateLog where UserId='zhangsan' and LogType='ChangePassword_7' and SubSystemKey='Sys' and FormName='System'";
            // Baseline count of password-change log rows, compared after the dialog has run.
            int logs = int.Parse(Cdmp.GetScalar(logSql));
            List<string> texts = new List<string>();
            List<string> selected = new List<string>();
            string[] labels = null;
            DialogResult result = DialogResult.None;
            Ui.WhenShown(f => f is ModifyPwd, f =>
            {
                labels = new[] { f.Text, Ui.Find<StarPasswordEditor>(f, "edtOld").Label, Ui.Find<StarPasswordEditor>(f, "edtNew2").Label };
                // Four submissions in turn: the new password equals the old one; the two new
                // entries differ ("abc12345" vs "abc1234"); the old password is wrong; then a
                // valid change. Only the last two reach the server, which the log count of +2
                // checks.
                texts.Add(Submit(f, "123456", "123456", "123456"));
                selected.Add(Selected(f, "edtNew1"));
                texts.Add(Submit(f, "123456", "abc12345", "abc1234"));
                selected.Add(Selected(f, "edtNew2"));
                texts.Add(Submit(f, "654321", "abc12345", "abc12345"));
                selected.Add(Selected(f, "edtOld"));
                texts.Add(Submit(f, "123456", "abc12345", "abc12345"));
                result = f.DialogResult;
            });
            try
            {
                // Returns only after the handler has finished and the dialog has closed, so the
                // lists are complete here.
                Menu(LangMain.MenuPwd);

                Assert.That(labels, Is.EqualTo(new[] { LangMain.PwdChangePwd, LangMain.PwdOldPwd, LangMain.PwdLoseTime }));
                Assert.That(texts, Is.EqualTo(new[] { LangMain.PwdNewOldAreSame, LangMain.PwdTowTimesNot, "修改密码失败!原密码错误!", LangMain.PwdOK }));
                Assert.That(selected, Is.EqualTo(new[] { "123456", "abc1234", "654321" }), "出错的输入框选中其内容");
                Assert.That(result, Is.EqualTo(DialogResult.OK));
                Assert.That(Application.OpenForms.OfType<ModifyPwd>(), Is.Empty);
                // The new password is stored in both forms, MD5 in Password and Base64 in
                // BasePassword. RestorePassword in finally resets both.
                Assert.That(Cdmp.GetUserPwd("zhangsan"), Is.EqualTo("abc12345".GetMd5HashHex()));
                Assert.That(Cdmp.GetScalar("select BasePassword from Sys_Account where UserId='zhangsan'"), Is.EqualTo("abc12345".ToBase64UTF8()));
                Assert.That(int.Parse(Cdmp.GetScalar(logSql)), Is.EqualTo(logs + 2), "两次到达服务器的修改都记操作日志");
            }
            finally
            {
                RestorePassword();
            }
        }

        [Test]
        public void ModifyPwdRefusesASimplePasswordAndAnUnknownAccount()
        {
            Open();
            // Param1 of the ComplexPassword row is read first because the dialog shows that text
            // when it refuses a simple password.
            string rule = Cdmp.GetScalar("select Param1 from GlobalParameter where KeyStr='ComplexPassword'");
            Sql("update GlobalParameter set KeyValue='True' where KeyStr='ComplexPassword'");
            string[] texts = new string[2];
            Ui.WhenShown(f => f is ModifyPwd, f =>
            {
                texts[0] = Submit(f, "123456", "abcdefgh", "abcdefgh");
                // Changing the session's UserId makes the dialog submit for an account the server
                // does not have. It is set back before closing, and again in finally in case the
                // handler stopped early.
                UserHelper.Current.UserId = "nobody";
                texts[1] = Submit(f, "123456", "abc12345", "abc12345");
                UserHelper.Current.UserId = "zhangsan";
                f.Close();
            });
            try
            {
                Menu(LangMain.MenuPwd);

                Assert.That(texts, Is.EqualTo(new[] { rule, "修改密码失败!帐号不存在!" }));
                Assert.That(Cdmp.GetUserPwd("zhangsan"), Is.EqualTo("123456".GetMd5HashHex()));
            }
            finally
            {
                UserHelper.Current.UserId = "zhangsan";
                // finally sets ComplexPassword back to False.
                Sql("update GlobalParameter set KeyValue='False' where KeyStr='ComplexPassword'");
            }
        }

        [Test]
        public void LogonWithTheInitialPasswordAsksForANewOneWhenForced()
        {
            // Logs in first only to get a session for the SQL below; Open then logs in again with
            // the forced-change rule on.
            LogOn("zhangsan", "123456".GetMd5HashHex());
            Sql("update GlobalParameter set KeyValue='True' where KeyStr='ForceChangePwd'");
            try
            {
                int asked = 0;
                bool onUi = false;
                // Armed before Open. onUi records whether the form was shown on its own thread
                // (InvokeRequired false), and the close goes through Invoke.
                Ui.WhenShown(f => f is ModifyPwd, f =>
                {
                    asked++;
                    onUi = !f.InvokeRequired;
                    f.Invoke(new MethodInvoker(f.Close));
                });
                // BasePassword still holds the initial "123456", so logging in with the rule on
                // asks for a new password.
                Open();
                Assert.That(Ui.WaitFor(() => asked == 1), Is.True);
                Assert.That(onUi, Is.True, "在界面线程上显示");
                CloseMain();

                // Changing only BasePassword is enough to stop the request on the next login,
                // while Password and the login itself stay the same.
                Sql("update Sys_Account set BasePassword='" + "abc12345".ToBase64UTF8() + "' where UserId='zhangsan'");
                Open();
                Assert.That(asked, Is.EqualTo(1), "已改过初始密码时不再要求");
            }
            finally
            {
                RestorePassword();
                Sql("update GlobalParameter set KeyValue='False' where KeyStr='ForceChangePwd'");
            }
        }

        #endregion

        #region 个人习惯

        /// <summary>
        /// 在习惯窗体的树上选中 Id 为 id 的节点(同用户点击), 返回显示的页
        /// </summary>
        private static Control Select(Form form, string id)
        {
            // Looks only at top-level nodes and their direct children, matching on Key. Single
            // throws if the id is missing or used twice. The returned page is whatever tabPanel
            // selected after the tree selection changed.
            StarTreeView tree = Ui.Find<StarTreeView>(form, "tvItem");
            tree.SelectedNode = ((TreeView)tree).Nodes.Cast<StarTreeNode>().SelectMany(n => new[] { n }.Concat(((TreeNode)n).Nodes.Cast<StarTreeNode>())).Single(n => n.Key == id);
            return Ui.Find<StarTabPanel>(form, "tabPanel").SelectedItem;
        }

        [Test]
        public void MyHabitShowsThePageOfTheSelectedItemAndEditsTheHabit()
        {
            Open();
            // Same object the dialog edits. Its values change as soon as an editor changes, before
            // any save, which the seen list relies on.
            UserHabit habit = UserHelper.Current.Habit;
            string wav = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ding.wav");
            // An empty file is enough for the sound picker, which only records the file name. It
            // is deleted in finally.
            File.WriteAllBytes(wav, new byte[0]);
            List<string> seen = new List<string>();
            Ui.WhenShown(f => f is MyHabit, f =>
            {
                TreeView tree = Ui.Find<StarTreeView>(f, "tvItem");
                StarTabPanel pages = Ui.Find<StarTabPanel>(f, "tabPanel");
                // One entry per top-level node: its text followed by its child count, so "工具条5"
                // means the toolbar node has five children.
                seen.Add(string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text + n.Nodes.Count)));
                seen.Add(pages.SelectedItem.Name + pages.Controls.Cast<Control>().Count(c => c.Visible) + Ui.Find<HabitCheckBox>(f, "chkMainMenu").Checked);

                // Each page's Tag names the habit key it edits. Node B shows pagToolbarDouble for
                // ToolBarStyle1, and its radio button writes "StandardBottom" there; B3 shows
                // pagToolbarSingle for ToolBarStyle2.
                Control page = Select(f, "B");
                seen.Add(tree.SelectedNode.Text + ":" + page.Name + ":" + page.Tag);
                Ui.Find<StarRadioButton>(f, "rdbStandardBottom").Checked = true;
                seen.Add(habit.GetValue("ToolBarStyle1"));
                page = Select(f, "B3");
                seen.Add(page.Name + ":" + page.Tag);

                page = Select(f, "Z");
                HabitCheckBox job = Ui.Find<HabitCheckBox>(f, "chkAutoSaveJob");
                seen.Add(page.Name + job.Checked + Ui.Find<StarNumberEditor>(f, "edtAutoLockTime").Value);
                job.Checked = true;
                Ui.Find<StarNumberEditor>(f, "edtRecordPerPage").Value = 50;
                // AutoSaveJob is stored as "1" and RecordPerPage1 as "50", so the concatenation
                // expected here is "150".
                seen.Add(habit.GetValue("AutoSaveJob") + habit.GetValue("RecordPerPage1"));

                Select(f, "C");
                StarComboBoxEditor color = Ui.Find<StarComboBoxEditor>(f, "cboCheckedColor");
                seen.Add((string)color.SelectedValue);
                color.SelectedValue = "Red";
                seen.Add(habit.GetValue("CheckedColor"));

                Select(f, "E");
                HabitAwakeEditor awake = Ui.Find<HabitAwakeEditor>(f, "ttbAwakeSystem");
                // Armed before the editor's button opens the file dialog. The editor then shows,
                // and the habit stores, just the file name "ding.wav".
                ChooseFile(wav);
                Ui.All<Button>(awake).Single().PerformClick();
                seen.Add(awake.Text + ":" + habit.AwakeSystem);

                // Reset puts the form's editors back (colour Blue, sound empty), yet AutoSaveJob
                // still reads "1" here, giving "1Blue::".
                Ui.Click(Ui.Find<Control>(f, "btnReset"));
                seen.Add(habit.GetValue("AutoSaveJob") + color.SelectedValue + ":" + awake.Text + ":" + habit.AwakeSystem);
                // Exit without saving. The asserts below show AutoSaveJob, CheckedColor and
                // ToolBarStyle1 back at "0", "Blue" and "" afterwards.
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });
            try
            {
                Menu(LangMain.MenuMyUsed);

                Assert.That(seen, Is.EqualTo(new[]
                {
                    "界面布局0,工具条5,操作提醒0,消息提醒0,其他0",
                    "pagGuiLayout1True",
                    LangMain.MyUsedToolbarCommon + ":pagToolbarDouble:ToolBarStyle1",
                    "StandardBottom",
                    "pagToolbarSingle:ToolBarStyle2",
                    "pagOtherFalse30",
                    "150",
                    "Blue",
                    "Red",
                    "ding.wav:ding.wav",
                    "1Blue::",
                }));
                Assert.That(Application.OpenForms.OfType<MyHabit>(), Is.Empty);
                Assert.That(new[] { habit.GetValue("AutoSaveJob"), habit.GetValue("CheckedColor"), habit.GetValue("ToolBarStyle1") },
                    Is.EqualTo(new[] { "0", "Blue", "" }), "关闭时放弃修改");
            }
            finally
            {
                File.Delete(wav);
            }
        }

        [Test]
        public void MyHabitRefusesALockTimeBelowFiveAndSavesForTheNextLogon()
        {
            Open();
            // Snapshot of this user's habit rows. finally deletes all rows and inserts these
            // again.
            DataTable before = Cdmp.GetDataTable("select Key, Value from Sys_Habit where UserId='zhangsan'");
            List<string> texts = new List<string>();
            decimal corrected = 0;
            Ui.WhenShown(f => f is MyHabit, f =>
            {
                Select(f, "Z");
                StarNumberEditor lockTime = Ui.Find<StarNumberEditor>(f, "edtAutoLockTime");
                // Below the minimum of 5: the first save shows a message and sets the editor to 5,
                // so the second save stores "5". Both messages are answered OK by one armed call.
                lockTime.Value = 4;
                AnswerMessages(texts, DialogResult.OK, DialogResult.OK);
                Ui.Click(Ui.Find<Control>(f, "btnSave"));
                corrected = lockTime.Value;
                Ui.Click(Ui.Find<Control>(f, "btnSave"));
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });
            try
            {
                Menu(LangMain.MenuMyUsed);

                Assert.That(texts, Is.EqualTo(new[] { "自动锁屏间隔不可以小于5分钟!", "保存成功!" }));
                Assert.That(corrected, Is.EqualTo(5));
                Assert.That(Cdmp.GetScalar("select Value from Sys_Habit where UserId='zhangsan' and Key='AutoLockTime'"), Is.EqualTo("5"));

                CloseMain();
                // Empties the in-memory habits so the value after the next Open can only come from
                // what the login loads.
                UserHelper.Current.Habit.Initialize(new DataTable { Columns = { "Key", "Value" } });
                Open();
                Assert.That(UserHelper.Current.Habit.GetValue("AutoLockTime"), Is.EqualTo("5"), "下次登录读到保存的习惯");
                Assert.That(ProgrameLock.LockTimeTotal, Is.EqualTo(5));
            }
            finally
            {
                Sql("delete from Sys_Habit where UserId='zhangsan'");
                foreach (DataRow row in before.Rows)
                {
                    Sql(string.Format("insert into Sys_Habit(UserId, Key, Value) values('zhangsan', '{0}', '{1}')", row["Key"], row["Value"]));
                }
                // Also removes the local cache folder "_GetMainUserInfo" along with the restored
                // rows.
                LocalCacheHelper.DeleteCacheBizFolder("_GetMainUserInfo");
            }
        }

        [Test]
        public void MyHabitPageIndexAndComboTextFollowTheChoice()
        {
            Open();
            List<string> seen = new List<string>();
            Ui.WhenShown(f => f is MyHabit, f =>
            {
                StarTabPanel pages = Ui.Find<StarTabPanel>(f, "tabPanel");
                // Choosing index 2 selects pagMessageAwake, and the combo text then follows the
                // value as the localized name of Red.
                pages.SelectedIndex = 2;
                seen.Add(pages.SelectedItem.Name);
                StarComboBoxEditor color = Ui.Find<StarComboBoxEditor>(f, "cboCheckedColor");
                color.SelectedValue = "Red";
                seen.Add(color.Text);
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });
            Menu(LangMain.MenuMyUsed);
            Assert.That(seen, Is.EqualTo(new[] { "pagMessageAwake", LangMain.MyUsedRed }));
        }

        #endregion

        #region 锁定应用

        private FrmLock Locker()
        {
            // Null when the program is not locked. SingleOrDefault throws if two lock containers
            // exist.
            return Main.Controls.OfType<FrmLock>().SingleOrDefault(f => f.Name == Lock);
        }

        private static string Info(FrmLock locker)
        {
            return Ui.Find<Control>(locker, "lblInfos").Text;
        }

        /// <summary>
        /// 输入密码并按"确定", 等到校验结束, 返回提示
        /// </summary>
        private string Unlock(FrmLock locker, string password)
        {
            TextBox box = Ui.Find<TextBox>(locker, "txtPwd");
            box.Text = password;
            Ui.Click(Ui.Find<Control>(locker, "lblLogin"));
            // The password box is disabled while the server checks. The wait ends when it is
            // enabled again (refused or error) or the lock is gone, and the return value is null
            // in the second case.
            Assert.That(Ui.WaitFor(() => box.Enabled || Locker() == null), Is.True);
            return Locker() == null ? null : Info(locker);
        }

        [Test]
        public void LockFromTheMenuHoldsMessagesUntilThePasswordIsRight()
        {
            Open();
            List<string> shown = new List<string>();
            // Counts SystemNotice messages handed to this handler, so the test can tell held
            // messages from delivered ones. It is unregistered in finally.
            MessagePool.MessageHandler handler = (u, m) => shown.Add(m.Subject);
            UserHelper.Current.MessagePool.Registry(MessageType.SystemNotice, "", handler);
            try
            {
                Menu("锁定应用");
                FrmLock locker = Locker();
                Assert.That(locker, Is.Not.Null);
                Assert.That(Info(locker), Is.EqualTo("系统已启用安全锁定,请输入密码登录!"));
                Assert.That(Ui.Find<TextBox>(locker, "txtUser").Text, Is.EqualTo("zhangsan"));
                // While locked, every other child of the main window is disabled.
                Assert.That(Main.Controls.Cast<Control>().Where(c => c != locker).Any(c => c.Enabled), Is.False);

                Sql("insert into Message(UserId, MasterType, Subject, Content) values('zhangsan', 'SystemNotice', '锁定时到达', '内容')");
                // Delivered=1 shows the client has fetched the message. The extra one-second wait
                // gives a handler call time to happen before checking that none did.
                Assert.That(Ui.WaitFor(() => Cdmp.GetScalar("select Delivered from Message where Subject='锁定时到达'") == "1", 30000), Is.True);
                Ui.WaitFor(() => false, 1000);
                Assert.That(shown, Is.Empty, "锁定时暂存消息");

                Assert.That(Unlock(locker, "654321"), Is.EqualTo("您输入的密码不正确,解锁失败"));
                List<string> question = new List<string>();
                // Cancel asks whether to exit. Answering No keeps the same lock instance open.
                AnswerMessages(question, DialogResult.No);
                Ui.Click(Ui.Find<Control>(locker, "lblCancel"));
                Assert.That(question, Is.EqualTo(new[] { "程序当前正处于锁定状态,可能有消息等待处理，是否确认退出?" }));
                Assert.That(Locker(), Is.SameAs(locker));
                Unlock(locker, "123456");
                Assert.That(Locker(), Is.Null);
                Assert.That(Main.Controls.Cast<Control>().All(c => c.Enabled), Is.True);
                Assert.That(Ui.WaitFor(() => shown.Count == 1), Is.True, "解锁后显示暂存的消息");

                // Changes the password on the server while the client still holds the old one, so
                // a refusal of "123456" shows the unlock asks the server each time.
                Sql("update Sys_Account set Password='" + "abc12345".GetMd5HashHex() + "' where UserId='zhangsan'");
                Menu("锁定应用");
                locker = Locker();
                Assert.That(Unlock(locker, "123456"), Is.EqualTo("您输入的密码不正确,解锁失败"), "每次由服务器校验, 不用缓存的答复");
                Unlock(locker, "abc12345");
                Assert.That(Locker(), Is.Null);
            }
            finally
            {
                UserHelper.Current.MessagePool.UnRegistry(MessageType.SystemNotice, "", handler);
                Sql("delete from Message where Subject='锁定时到达'");
                RestorePassword();
            }
        }

        [Test]
        public void UnlockRetriesWhenTheServerCannotBeReached()
        {
            Open();
            Menu("锁定应用");
            FrmLock locker = Locker();
            string address = SaveState.Read("Address");
            // Port 1 on the local host is expected to refuse connections. The Connect assert
            // confirms the client really cannot reach the server before the unlock attempt.
            SaveState.Write("Address", "127.0.0.1:1");
            try
            {
                Assert.That(() => Cdmp.Connect(new ServiceSite("http", "127.0.0.1:1"), true), Throws.Exception);
                Assert.That(Unlock(locker, "123456"), Is.EqualTo("验证密码时发生一个错误，可能是网络中断..."));
                Assert.That(Locker(), Is.SameAs(locker));
            }
            finally
            {
                SaveState.Write("Address", address);
                // Restores the address and logs in again, so the unlock after finally can reach
                // the server.
                LogOn("zhangsan", "123456".GetMd5HashHex());
            }
            Unlock(locker, "123456");
            Assert.That(Locker(), Is.Null);
        }

        [Test]
        public void IdleInputLocksAfterTheHabitsMinutesUntilReleased()
        {
            Open();
            // LastInputTime is private and static; moving it back simulates idle time without
            // waiting.
            FieldInfo last = typeof(ProgrameLock).GetField("LastInputTime", BindingFlags.NonPublic | BindingFlags.Static);
            // 30 minutes is the lock time for zhangsan's saved habits.
            Assert.That(ProgrameLock.LockTimeTotal, Is.EqualTo(30));
            // 29 minutes idle is below the limit, so no lock appears within 11 seconds. At 30
            // minutes the lock must appear within 15 seconds, with the minutes in its text.
            last.SetValue(null, DateTime.Now.AddMinutes(-29));
            Assert.That(Ui.WaitFor(() => Locker() != null, 11000), Is.False);
            last.SetValue(null, DateTime.Now.AddMinutes(-30));
            Assert.That(Ui.WaitFor(() => Locker() != null, 15000), Is.True);
            Assert.That(Info(Locker()), Is.EqualTo("您已超过30分钟没有使用,系统已启用安全锁定"));
            Unlock(Locker(), "123456");
            Assert.That(Locker(), Is.Null);

            // Stops the idle monitoring, so even 60 minutes idle does not lock. It is registered
            // again at the end for later tests.
            ProgrameLock.ReleaseAppLockProcess();
            last.SetValue(null, DateTime.Now.AddMinutes(-60));
            Assert.That(Ui.WaitFor(() => Locker() != null, 11000), Is.False, "停止监视后不再锁定");
            ProgrameLock.RegisterAppLockProcess();
        }

        #endregion

        #region 软件版本

        /// <summary>
        /// 从菜单打开软件版本窗体, 等表格有了数据再执行 act
        /// </summary>
        private void Versions(Action<Form, DataTable> act)
        {
            // The predicate waits until the grid has a data source, because the form fills it from
            // the server after showing. Menu blocks until the handler closes the form.
            Ui.WhenShown(f => f is FrmFileInfo && ((DataGridView)Ui.Find<StarDataGrid>(f, "dgFileInfo")).DataSource != null, f =>
            {
                act(f, (DataTable)((DataGridView)Ui.Find<StarDataGrid>(f, "dgFileInfo")).DataSource);
                f.Close();
            });
            Menu("软件版本");
        }

        [Test]
        public void VersionsListTheLocalComponentsWithTheServerVersions()
        {
            Open();
            // Gives the server one client file with a version and two bytes of content. It is
            // removed in finally.
            Sql("insert into Sys_ClientFile(FileName, Version, Content) values('Plugins.dll', '9.0.0.0', X'4D5A')");
            DataTable table = null;
            string title = null;
            string[] headers = null;
            try
            {
                Versions((f, t) =>
                {
                    table = t;
                    title = Ui.Find<Control>(f, "starGroupBox1").Text;
                    headers = ((DataGridView)Ui.Find<StarDataGrid>(f, "dgFileInfo")).Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray();
                });
            }
            finally
            {
                Sql("delete from Sys_ClientFile where FileName='Plugins.dll'");
            }

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The title count and the row count must match the .dll, .exe and .ocx files in the
            // program directory. EndsWith here is case-sensitive.
            string[] files = Directory.GetFiles(dir).Where(p => p.EndsWith(".dll") || p.EndsWith(".exe") || p.EndsWith(".ocx")).ToArray();
            Assert.That(headers, Is.EqualTo(new[] { "组件名称", "本地版本", "服务器版本", "创建时间" }));
            Assert.That(title, Is.EqualTo(string.Format("当前软件目录共{0}个组件,并不代表系统会使用所有组件", files.Length)));
            Assert.That(table.Rows.Count, Is.EqualTo(files.Length));
            Assert.That(table.DefaultView.Sort, Is.EqualTo("[CreateTime] DESC"));
            // Linux 上 FrmFileInfo 按 '\' 取不到文件名, 组件名称是完整路径
            DataRow client = table.Rows.Cast<DataRow>().Single(r => Path.GetFileName((string)r["FileName"]) == "Client.exe");
            string exe = Path.Combine(dir, "Client.exe");
            Assert.That(client["Version"], Is.EqualTo(FileVersionInfo.GetVersionInfo(exe).FileVersion));
            Assert.That(client["CreateTime"], Is.EqualTo(File.GetLastWriteTime(exe)));
            // Only files the server lists get a server version; every other row has an empty
            // sVersion.
            Assert.That(table.Rows.Cast<DataRow>().Where(r => r["sVersion"] as string != "").Select(r => Path.GetFileName((string)r["FileName"]) + " " + r["sVersion"]),
                Is.EqualTo(new[] { "Plugins.dll 9.0.0.0" }));

            // 服务器连不上: 提示错误, 表格不绑定
            string address = SaveState.Read("Address");
            // The form is armed to close only after the error message has been answered. A null
            // data source shows the grid was never bound.
            SaveState.Write("Address", "127.0.0.1:1");
            List<string> texts = new List<string>();
            object source = null;
            try
            {
                Assert.That(() => Cdmp.Connect(new ServiceSite("http", "127.0.0.1:1"), true), Throws.Exception);
                AnswerMessages(texts, DialogResult.OK);
                Ui.WhenShown(f => f is FrmFileInfo && texts.Count == 1, f =>
                {
                    source = ((DataGridView)Ui.Find<StarDataGrid>(f, "dgFileInfo")).DataSource;
                    f.Close();
                });
                Menu("软件版本");
            }
            finally
            {
                SaveState.Write("Address", address);
                LogOn("zhangsan", "123456".GetMd5HashHex());
            }
            Assert.That(texts, Has.Count.EqualTo(1));
            Assert.That(source, Is.Null);
        }

        [Test]
        public void VersionButtonsCheckForNewerFilesAndSyncAll()
        {
            Open();
            string update = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update");
            Sql("insert into Sys_ClientFile(FileName, Version, Content) values('Plugins.dll', '0.0.0.1', X'4D5A')");
            List<string> texts = new List<string>();
            byte[] downloaded = null;
            try
            {
                Versions((f, t) =>
                {
                    AnswerMessages(texts, DialogResult.OK);
                    Ui.Click(Ui.Find<Control>(f, "btnRefresh"));
                    AnswerMessages(texts, DialogResult.OK, DialogResult.OK);
                    // Sync-all still reports the file and downloads it into the Update folder,
                    // where its bytes must equal the server content.
                    Ui.Click(Ui.Find<Control>(f, "starButton1"));
                    downloaded = File.ReadAllBytes(Path.Combine(update, "Plugins.dll"));
                    Directory.Delete(update, true);
                    Sql("update Sys_ClientFile set Version='9.0.0.0' where FileName='Plugins.dll'");
                    AnswerMessages(texts, DialogResult.Cancel);
                    Ui.Click(Ui.Find<Control>(f, "btnRefresh"));
                });
            }
            finally
            {
                Sql("delete from Sys_ClientFile where FileName='Plugins.dll'");
                if (Directory.Exists(update)) Directory.Delete(update, true);
            }

            Assert.That(texts, Is.EqualTo(new[]
            {
                "当前已是最新版本",
                "发现1个文件有新版本，是否立即更新?",
                "已下载1个更新文件，下次启动程序时生效",
                "发现1个文件有新版本，是否立即更新?",
            }));
            Assert.That(downloaded, Is.EqualTo(new byte[] { 0x4D, 0x5A }));
        }

        #endregion

        #region 软件授权

        [Test]
        public void LicenceIsRefusedAndClosingAsksBeforeTheProgramExits()
        {
            // A folder unique to this run for the machine-code and licence files chosen in the
            // file dialogs. It is deleted in finally.
            string dir = Path.Combine(Path.GetTempPath(), "DialogTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string machineFile = Path.Combine(dir, "m.quavevo");
            string licenceFile = Path.Combine(dir, "l.quavevo");
            // Any text not issued as a licence; the server refuses it.
            File.WriteAllText(licenceFile, "授权");
            List<string> texts = new List<string>();
            List<string> seen = new List<string>();
            string machineCode = null;
            // The licence handler runs only after the first failure message has been answered and
            // no message box is open, like the one Open arms when dismissing the licence.
            AnswerMessages(texts, DialogResult.OK);
            Ui.WhenShown(f => f is FrmLicence && texts.Count == 1 && !Messages().Any(), f =>
            {
                Control state = Ui.Find<Control>(f, "lblState");
                StarTabControl tabs = Ui.Find<StarTabControl>(f, "tabMain");
                Func<string, string> headers = name => string.Join(",", ((DataGridView)Ui.Find<StarDataGrid>(f, name)).Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                seen.Add(state.Text + ":" + headers("dataGrid") + ":" + Ui.Find<Control>(f, "btnLoad").Visible);

                tabs.SelectedTab = Ui.Find<StarTabPage>(f, "tabProject");
                // The project tab loads asynchronously. Refresh being enabled again marks the end,
                // and the grid stays unbound.
                Ui.WaitFor(() => Ui.Find<Control>(f, "btnRefresh").Enabled);
                seen.Add(headers("dtProject") + ":" + (((DataGridView)Ui.Find<StarDataGrid>(f, "dtProject")).DataSource == null));

                tabs.SelectedTab = Ui.Find<StarTabPage>(f, "starTabPage1");
                // Arms the save dialog for the machine-code file before the click that opens it.
                ChooseFile(machineFile);
                AnswerMessages(texts, DialogResult.OK);
                Ui.Click(Ui.Find<Control>(f, "btnGetMachineCode"));
                machineCode = Ui.Find<Control>(f, "txtMachineCode").Text;

                ChooseFile(licenceFile);
                AnswerMessages(texts, DialogResult.OK);
                Ui.Click(Ui.Find<Control>(f, "btnLoad"));

                // Close with No answered keeps the form visible. Then DialogResult Yes with Yes
                // answered closes it while the program keeps running. Both closes ask the same
                // question.
                AnswerMessages(texts, DialogResult.No);
                f.Close();
                seen.Add("关闭后" + f.Visible);
                AnswerMessages(texts, DialogResult.Yes);
                f.DialogResult = DialogResult.Yes;
            });
            // system 登录后主窗口会取走给它的消息: 测试后放回
            LogOn("system", "system".GetMd5HashHex());
            string waiting = Cdmp.GetScalar("select group_concat(Id) from Message where UserId='system' and Delivered=0");
            try
            {
                // dismissLicence is false because the handler above drives the licence window.
                // Five texts mean every armed answer has been used.
                Open("system", false);
                Assert.That(Ui.WaitFor(() => texts.Count == 5 && !Application.OpenForms.OfType<FrmLicence>().Any(), 30000), Is.True);

                Assert.That(seen, Is.EqualTo(new[] { "获得青岚软件授权失败:授权项,授权信息, :True", "项目名称:True", "关闭后True" }));
                Assert.That(texts, Is.EqualTo(new[]
                {
                    "获取授权信息失败",
                    "机器码生成成功！！",
                    "授权文件无效,本服务器不接受授权",
                    "当前授权没有验证成功，确认要退出ETS?",
                    "当前授权没有验证成功，确认要退出ETS?",
                }));
                // The box shows the server's _GetMachineCode result after
                // Security.EncryptPassWord, and the same text is written to the chosen file.
                Assert.That(machineCode, Is.EqualTo(new Security().EncryptPassWord(Cdmp.Invoke("_GetMachineCode").Popup())));
                Assert.That(File.ReadAllText(machineFile), Is.EqualTo(machineCode));
                Assert.That(Main.IsDisposed, Is.False, "答\"是\"以\"是\"关闭时程序不退出");
            }
            finally
            {
                Directory.Delete(dir, true);
                // Only the messages that were waiting before the test are marked undelivered
                // again.
                if (!string.IsNullOrEmpty(waiting)) Sql("update Message set Delivered=0 where Id in (" + waiting + ")");
            }
        }

        #endregion
    }
}

/*
 * Drives the client's logon end to end. Each window test registers handlers for the windows it
 * expects and then calls Logon.Exec; the handlers type credentials, click buttons and record texts
 * and state, which are asserted after Exec returns. Message boxes are handled by the timer from
 * Answer, which records each box's labels and clicks the first preferred button it finds. SetUp
 * saves the persisted settings and the auto-run flag, and TearDown writes them back and clears
 * static logon state so that a later Exec can run in the same process. The last tests call the
 * service directly through Cdmp and undo their database, file and cache changes in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using MiveRel.Core;
using MiveRel.Helper;
using MiveRel.Lang;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 登录: 服务设置, 登录窗口, 命令行登录, 单点登录, 登录时的更新检查, 授权拒绝, 存储过程返回值, 本地缓存
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class LogonTests
    {
        /// <summary>
        /// The licence state text that OnLicence waits for in lblState before it acts.
        /// </summary>
        private const string Refused = "获得青岚软件授权失败";

        /// <summary>
        /// Read from UserHelper.Current on every access, so after a logon it follows the current
        /// user object rather than an earlier one.
        /// </summary>
        private static CdmpSubSystem Cdmp
        {
            get { return UserHelper.Current.Cdmp; }
        }

        /// <summary>
        /// Each key's value is saved in SaveSettings and restored in TearDown. Tests overwrite
        /// Protocol, Address and LDAPLogin, and the logon check boxes may change User and FormFill.
        /// </summary>
        private static readonly string[] Keys = { "User", "FormFill", "Protocol", "Address", "LDAPLogin" };
        private string[] Saved;
        private bool AutoRun;

        [SetUp]
        public void SaveSettings()
        {
            // Saved holds one value per key in Keys order, and RestoreSettings pairs them back by
            // index.
            Saved = Keys.Select(SaveState.Read).ToArray();
            // Recorded because the right-password test ticks chkAutoStart, which changes the
            // auto-run entry.
            AutoRun = FormHelper.IsAutoRun("QuavevoETS");
        }

        [TearDown]
        public void RestoreSettings()
        {
            // Index i of Saved belongs to Keys[i], because the Select in SaveSettings keeps both
            // order and length.
            for (int i = 0; i < Keys.Length; i++) SaveState.Write(Keys[i], Saved[i]);
            FormHelper.SetAutuStart(AutoRun, "QuavevoETS", Application.ExecutablePath);
            // 一个进程只登录一次: 测试之间复位登录窗口与主窗口留下的静态状态
            typeof(Logon).GetField("frmMain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Cleared together with frmMain so that the next Exec in this process starts from the
            // same static state.
            Logon.outer = "";
            MainForm.IsNeedConfimToClose = true;
            // Tests that switch the cross-thread check on for their own run have it switched off
            // again here, so later tests run without it.
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        #region 辅助

        /// <summary>
        /// Runs raw SQL on "Sys" through the current connection. Tests use it to change rows or
        /// tables and undo each change in a finally block.
        /// </summary>
        private static void Sql(string sql)
        {
            Cdmp.ExecuteSql(new SqlUpdateInfo("Sys", sql));
        }

        /// <summary>
        /// Logs on without the logon window. ClientUI.Current is set first because Login receives
        /// it. The password goes as its MD5 hex string, the same hashing the lock check below uses.
        /// </summary>
        private static void LogOn(string user, string password)
        {
            ClientUI.Current = ClientUI.WinAdv;
            Cdmp.Connect(new ServiceSite("http", Setup.Address), true);
            Cdmp.Login(user, password.GetMd5HashHex(), false, ClientUI.Current);
        }

        /// <summary>
        /// 本机上没有监听的地址
        /// </summary>
        private static string ClosedAddress()
        {
            // Port 0 lets the system pick a free port. Stopping the listener leaves nothing
            // listening there, so a connection to the returned address is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "127.0.0.1:" + port;
        }

        /// <summary>
        /// 答复出现的每个消息框(按 prefer 的顺序选按钮), 记下其文本; Dispose 停止
        /// </summary>
        private static IDisposable Answer(List<string> texts, params DialogResult[] prefer)
        {
            // A Forms timer raises Tick on the thread that created it, through the message loop.
            // The 100 ms polling therefore runs while a modal box is pumping messages on that
            // thread.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (o, e) =>
            {
                // Matches by type name and takes the last visible match in OpenForms, so a newer
                // box opened over an older one is answered first.
                Form message = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == "MessageForm");
                if (message == null) return;
                // One entry per answered box: all its label texts joined with a newline.
                texts.Add(string.Join("\n", Ui.All<Label>(message).Select(l => l.Text)));
                Button[] buttons = Ui.All<Button>(message);
                // Tries the results in prefer order. With (Yes, OK), a box with Yes and No gets
                // Yes and a box with only OK gets OK. If no preferred button exists, First throws
                // inside the Tick handler.
                prefer.Select(r => buttons.FirstOrDefault(b => b.DialogResult == r)).First(b => b != null).PerformClick();
            };
            timer.Start();
            // The timer is returned as the IDisposable, so leaving the caller's using block
            // disposes it and stops the polling.
            return timer;
        }

        /// <summary>
        /// 登录窗口出现且启动时的连接已建立(connected)后执行 act
        /// </summary>
        private static void OnLogonWindow(Action<Form> act, bool connected = true)
        {
            // Captured before the handler is registered, so the wait below can tell a connection
            // made at startup from the channel that existed before this test.
            object channel = UserHelper.Current.Channel;
            Ui.WhenShown(f => f.Controls.OfType<Logon>().Any(), f =>
            {
                // With connected false the condition is true at once. Tests whose startup
                // connection is meant to fail pass false, because their Channel would not change.
                Ui.WaitFor(() => !connected || UserHelper.Current.Channel != null && UserHelper.Current.Channel != channel);
                act(f);
            });
        }

        /// <summary>
        /// 输入用户名与密码并按"登录", 等登录结束, 返回信息行的文字
        /// </summary>
        private static string Login(Form logon, string user, string password, bool wait = true)
        {
            Ui.Find<TextBox>(logon, "txtUser").Text = user;
            Ui.Find<TextBox>(logon, "txtPwd").Text = password;
            Control ok = Ui.Find<Control>(logon, "btnOK");
            Ui.Click(ok);
            // wait is false when a good logon goes on to the main window. Otherwise btnOK becoming
            // enabled again is taken as the end of the attempt before lblInfo is read.
            if (wait) Ui.WaitFor(() => ok.Enabled);
            return Ui.Find<Control>(logon, "lblInfo").Text;
        }

        /// <summary>
        /// 主界面 5 秒后弹出的授权窗体(授权总被拒绝, 它的提示由 Answer 答复)出现后执行 act
        /// </summary>
        private static void OnLicence(Action<Form> act)
        {
            // Also requires that no visible MessageForm is open, so act runs only after Answer has
            // dismissed the box shown with the refused licence.
            Ui.WhenShown(f => f is FrmLicence && Ui.Find<Control>(f, "lblState").Text == Refused
                && !Application.OpenForms.Cast<Form>().Any(m => m.Visible && m.GetType().Name == "MessageForm"), act);
        }

        #endregion

        [Test]
        public void ServiceSettingsTestTheConnectionAndSaveTheAddress()
        {
            var texts = new List<string>();
            string info = null;
            // Protocol is cleared and Address points to a closed port, so the startup connection
            // fails. That is why OnLogonWindow is passed false below.
            SaveState.Write("Protocol", "");
            SaveState.Write("Address", ClosedAddress());
            using (Answer(texts, DialogResult.OK))
            {
                OnLogonWindow(f =>
                {
                    // 启动时的连接失败后再打开服务设置
                    Ui.WaitFor(() => Ui.Find<Control>(f, "lblInfo").Text.StartsWith("连接服务器失败"));
                    // Registered before btnService is clicked, so the settings dialog's handler is
                    // in place when it opens.
                    Ui.WhenShown(s => s is Service, s =>
                    {
                        // The first test hits a closed port, giving the refused message. The
                        // second, against the real address, gives the success text. The LDAP box
                        // is then ticked before saving.
                        Ui.Find<TextBox>(s, "txtAddr").Text = ClosedAddress();
                        Ui.Find<Button>(s, "btnTest").PerformClick();
                        Ui.Find<TextBox>(s, "txtAddr").Text = Setup.Address;
                        Ui.Find<Button>(s, "btnTest").PerformClick();
                        Ui.Find<CheckBox>(s, "chkLDAP").Checked = true;
                        Ui.Find<Button>(s, "btnSave").PerformClick();
                    });
                    // 登录窗口的服务设置链接; 保存后重新连接
                    Ui.Click(Ui.Find<Control>(f, "btnService"));
                    // Read after the dialog's handler has saved. The assertion expects the prompt
                    // to enter a user, which follows a successful reconnect.
                    info = Ui.Find<Control>(f, "lblInfo").Text;
                    Ui.Click(Ui.Find<Control>(f, "btnExit"));
                }, false);
                // Exec comes last, after every handler above is registered.
                Logon.Exec(null);
            }
            Assert.That(new[] { SaveState.Read("Protocol"), SaveState.Read("Address"), SaveState.Read("LDAPLogin") },
                Is.EqualTo(new[] { "http", Setup.Address, "1" }));
            // One text per box, in order: the refused test connection, the successful test, the
            // save.
            Assert.That(texts, Is.EqualTo(new[] { new SocketException((int)SocketError.ConnectionRefused).Message, "连接成功", "保存成功" }));
            Assert.That(info, Is.EqualTo(LangMain.LogonInputUser));
        }

        [Test]
        public void WrongPasswordUnknownUserAndEmptyUserShowTheirTextInTheRedInfoLine()
        {
            var texts = new List<string>();
            Color color = Color.Empty;
            OnLogonWindow(f =>
            {
                // Three attempts in the same window: an unknown user, a wrong password for a known
                // user, and an empty user name. The info colour is read after the last one.
                texts.Add(Login(f, "nobody", "123456"));
                texts.Add(Login(f, "zhangsan", "654321"));
                texts.Add(Login(f, "", "123456"));
                color = Ui.Find<Control>(f, "lblInfo").ForeColor;
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });
            Logon.Exec(null);
            Assert.That(texts, Is.EqualTo(new[] { "用户nobody不存在", "密码错误", "请输入用户名和密码" }));
            Assert.That(color, Is.EqualTo(Color.Red));
        }

        [Test]
        public void WithTheServerStoppedTheInfoLineAsksToStartTheEtsService()
        {
            const string failed = "连接服务器失败,请检查ETS服务是否启动";
            string atStart = null, atLogin = null;
            // A closed port makes both the startup connection and the later logon attempt fail
            // with the same text.
            SaveState.Write("Address", ClosedAddress());
            // 登录时的连接不得在后台线程操作界面
            Control.CheckForIllegalCrossThreadCalls = true;
            OnLogonWindow(f =>
            {
                Control info = Ui.Find<Control>(f, "lblInfo");
                Ui.WaitFor(() => info.Text == failed);
                atStart = info.Text;
                // Cleared so that the value read after Login comes from the logon attempt and not
                // from the startup failure.
                info.Text = "";
                atLogin = Login(f, "zhangsan", "123456");
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            }, false);
            Logon.Exec(null);
            Assert.That(new[] { atStart, atLogin }, Is.EqualTo(new[] { failed, failed }));
        }

        [Test]
        public void RightPasswordOpensTheMaximisedMainWindowAndTheRefusedLicenceExits()
        {
            var texts = new List<string>();
            Rectangle bounds = Rectangle.Empty;
            bool autoRunAfter = false, closedLicence = false;
            string userAfter = null;
            MainForm main = null;
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            int logged = File.Exists(log) ? File.ReadAllBytes(log).Length : 0;
            // Yes answers the exit confirmation and OK answers the box reporting that the licence
            // could not be fetched.
            using (Answer(texts, DialogResult.Yes, DialogResult.OK))
            {
                OnLogonWindow(f =>
                {
                    Ui.Find<CheckEdit>(f, "chkSaveUser").Checked = true;
                    Ui.Find<CheckEdit>(f, "chkFormFill").Checked = true;
                    Ui.Find<CheckEdit>(f, "chkAutoStart").Checked = true;
                    // wait is false because a good logon leaves the logon window for the main
                    // window.
                    Login(f, "zhangsan", "123456", false);
                });
                Ui.WhenShown(f => f is MainForm, f =>
                {
                    main = (MainForm)f;
                    bounds = f.Bounds;
                    userAfter = SaveState.Read("User");
                    autoRunAfter = FormHelper.IsAutoRun("QuavevoETS");
                });
                // 关闭授权窗体: 问"确认要退出ETS?", 答"是"后程序退出(Application.Exit, 不结束进程), Logon.Exec 返回
                OnLicence(f =>
                {
                    closedLicence = true;
                    f.Close();
                });
                Logon.Exec(null);
            }
            Assert.That(main, Is.Not.Null);
            Assert.That(bounds, Is.EqualTo(Screen.PrimaryScreen.WorkingArea), "登录后最大化窗口");
            Assert.That(userAfter, Is.EqualTo("zhangsan"), "记住用户名");
            Assert.That(autoRunAfter, Is.True, "开机启动");
            Assert.That(UserHelper.Current.IsPassCheck, Is.False);
            Assert.That(closedLicence, Is.True);
            // Exactly these two boxes, so no update question appeared during logon.
            Assert.That(texts, Is.EqualTo(new[] { "获取授权信息失败", "当前授权没有验证成功，确认要退出ETS?" }), "没有更新提示");
            byte[] logBytes = File.Exists(log) ? File.ReadAllBytes(log) : new byte[0];
            // Decodes only the tail from offset logged onward. For example, a 1000-byte log that
            // grows to 1200 decodes bytes 1000 to 1199.
            Assert.That(System.Text.Encoding.UTF8.GetString(logBytes, logged, logBytes.Length - logged), Does.Not.Contain("MainForm"), "主界面读授权状态不出错");
            Assert.That(main.IsDisposed || !main.Visible, Is.True, "程序已退出");
        }

        [Test]
        public void DomainLogonSendsTheTypedPasswordAndOpensTheMainWindow()
        {
            // 启用域登录: 密码不转 MD5, 由服务器的目录核对
            MainForm main = null;
            // With LDAPLogin set to "1", the typed password "system" is used for the logon, as the
            // comment above says.
            SaveState.Write("LDAPLogin", "1");
            using (Answer(new List<string>(), DialogResult.Yes, DialogResult.OK))
            {
                OnLogonWindow(f => Login(f, "system", "system", false));
                Ui.WhenShown(f => f is MainForm, f => main = (MainForm)f);
                OnLicence(f => f.Close());
                Logon.Exec(null);
            }
            Assert.That(main, Is.Not.Null);
            Assert.That(UserHelper.Current.UserId, Is.EqualTo("system"));
        }

        [Test]
        public void FailedUpdateCheckAtLogonAsksToForceTheUpdateAndCancelOpensTheMainWindow()
        {
            // 服务端取不到文件版本(版本不一致): 问是否强制更新, 取消则照常打开主界面
            var texts = new List<string>();
            MainForm main = null;
            // Renaming the table makes reading client file versions fail on the server. The
            // finally block renames it back even if the logon throws.
            Sql("alter table Sys_ClientFile rename to Sys_ClientFile0");
            try
            {
                // Cancel comes before OK in the order, so a box with OK and Cancel gets Cancel,
                // which declines the forced update. A box with only OK still gets OK.
                using (Answer(texts, DialogResult.Yes, DialogResult.Cancel, DialogResult.OK))
                {
                    OnLogonWindow(f => Login(f, "zhangsan", "123456", false));
                    Ui.WhenShown(f => f is MainForm, f => main = (MainForm)f);
                    OnLicence(f => f.Close());
                    Logon.Exec(null);
                }
            }
            finally
            {
                Sql("alter table Sys_ClientFile0 rename to Sys_ClientFile");
            }
            Assert.That(main, Is.Not.Null);
            Assert.That(texts.First(), Does.StartWith("获取更新信息失败"));
        }

        [Test]
        public void CommandLineLogonShowsTheSplashAndOpensTheMainWindowOrTheLogonWindowWithTheError()
        {
            bool splash = false;
            var watch = new Thread(() =>
            {
                // Polls every 5 ms on a background thread until a visible SplashForm is seen.
                // IsBackground keeps the thread from holding the process open if none appears.
                while (!splash) { splash = Application.OpenForms.OfType<SplashForm>().Any(f => f.Visible); Thread.Sleep(5); }
            }) { IsBackground = true };
            watch.Start();
            MainForm main = null;
            bool licence = false;
            var texts = new List<string>();
            using (Answer(texts, DialogResult.Yes, DialogResult.OK))
            {
                Ui.WhenShown(f => f is MainForm, f => main = (MainForm)f);
                OnLicence(f =>
                {
                    licence = true;
                    // Setting DialogResult closes the licence form with Yes.
                    f.DialogResult = DialogResult.Yes;
                });
                // Fires only once the licence form has been handled and is no longer open. It then
                // confirms and closes the main window so that Exec returns.
                Ui.WhenShown(f => f is MainForm && licence && !Application.OpenForms.OfType<FrmLicence>().Any(), f =>
                {
                    main.CloseConfirm();
                    main.Close();
                });
                // Arguments are user, plain password and "0", the same form that
                // SystemLogonData.Load receives below.
                Logon.Exec(new[] { "zhangsan", "123456", "0" });
            }
            Assert.That(splash, Is.True, "启动画面");
            Assert.That(main, Is.Not.Null);
            Assert.That(main.Text, Is.EqualTo(ProductHelper.Application));
            Assert.That(UserHelper.Current.UserId, Is.EqualTo("zhangsan"));

            // 密码错误: 回到登录窗口, 用户名已填, 信息行给出原因
            string user = null, info = null;
            // On the second run the wrong password must return to the logon window, so this
            // handler waits for that window instead of the main window.
            Ui.WhenShown(f => f.Controls.OfType<Logon>().Any(), f =>
            {
                user = Ui.Find<TextBox>(f, "txtUser").Text;
                info = Ui.Find<Control>(f, "lblInfo").Text;
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });
            Logon.Exec(new[] { "zhangsan", "654321", "0" });
            Assert.That(new[] { user, info }, Is.EqualTo(new[] { "zhangsan", "密码错误" }));
        }

        [Test]
        public void SsoTokenFromTheBrowserLogsOnAndExitDropsTheCachedToken()
        {
            const string link = "quavevo:Client.exe?token=token-zhangsan";
            var texts = new List<string>();
            string cached = null, token = null, user = null;
            bool licence = false;
            // Setting an SSO address in the options enables the token path. The finally block
            // resets it to an empty string.
            Sql("update Sys_Option set Value = 'http://sso.vendor.example' where Name = 'SSOAddress'");
            // 启动时的连接(含单点登录)不得在后台线程操作界面
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                using (Answer(texts, DialogResult.Yes, DialogResult.OK))
                {
                    Ui.WhenShown(f => f is MainForm, f =>
                    {
                        // The cached SSO token and the session token are both expected to equal
                        // the whole link, not only its token parameter.
                        cached = LocalCacheHelper.GetCacheFileData<string>("Token", "SSO");
                        token = UserHelper.Current.Token;
                        user = UserHelper.Current.UserId;
                        // 主界面的"退出": 问是否退出, 再清除缓存的令牌
                        typeof(MainForm).GetMethod("PerformExit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
                    });
                    // The handler above exits the main window, and the licence form registered
                    // below can still appear afterwards. The wait of up to 15 seconds covers its
                    // delayed opening.
                    Logon.Exec(new[] { link });
                    // 主界面 5 秒后的授权窗体仍会出现: 以"是"关闭
                    OnLicence(f =>
                    {
                        licence = true;
                        f.DialogResult = DialogResult.Yes;
                    });
                    Assert.That(Ui.WaitFor(() => licence, 15000), Is.True);
                }
            }
            finally
            {
                Sql("update Sys_Option set Value = '' where Name = 'SSOAddress'");
            }
            Assert.That(new[] { cached, token, user }, Is.EqualTo(new[] { link, link, "zhangsan" }));
            Assert.That(texts.First(), Is.EqualTo(LangMain.AskExitSys));
            Assert.That(LocalCacheHelper.GetCacheFileData<string>("Token", "SSO"), Is.Null, "退出后令牌已清除");
            // An empty "URL Protocol" value under the scheme's key is how Windows marks a key as a
            // URL protocol handler.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Classes\quavevo"))
            {
                Assert.That(key.GetValue("URL Protocol"), Is.EqualTo(""), "注册了 quavevo: 协议");
            }
        }

        [Test]
        public void UpdateCheckAtLogonAsksThenANewerFileIsDownloadedAndShellUpdateMovesItIntoPlace()
        {
            LogOn("zhangsan", "123456");
            SystemLogonData data = SystemLogonData.Load(new[] { "zhangsan", "123456", "0" });
            string dir = AppDomain.CurrentDomain.BaseDirectory, target = Path.Combine(dir, "Plugins.dll"), update = Path.Combine(dir, "Update");
            byte[] original = File.ReadAllBytes(target);
            // One extra zero byte makes the published file differ from the installed one while
            // staying easy to compare byte by byte.
            byte[] published = original.Concat(new byte[] { 0 }).ToArray();
            var texts = new List<string>();
            bool nothingNewer, declined, downloaded;
            byte[] waiting, placed, old;
            using (Answer(texts, DialogResult.OK))
            {
                // 登录时的参数: 没有更新的文件时不提示, 返回 false(继续打开主界面)
                nothingNewer = UpdateHelper.CheckUpdate(data, true, false, true, false);
            }
            Sql("insert into Sys_ClientFile(FileName, Version, Content) values('Plugins.dll', '9.0.0.0', X'"
                + string.Concat(published.Select(b => b.ToString("X2"))) + "')");
            try
            {
                using (Answer(texts, DialogResult.Cancel))
                {
                    // Cancel on the update question returns false, and the assertion below checks
                    // that no Update folder was created.
                    declined = UpdateHelper.CheckUpdate(data, true, false, true, false);
                }
                Assert.That(Directory.Exists(update), Is.False, "不更新时不下载");
                using (Answer(texts, DialogResult.OK))
                {
                    // 主界面运行中(服务器推送更新): 不问, 下载后告知下次启动生效
                    downloaded = UpdateHelper.CheckUpdate(data, true, true, false, false);
                }
                waiting = File.ReadAllBytes(Path.Combine(update, "Plugins.dll"));
                // Moves the waiting file over the target and keeps the previous file as
                // Plugins.dll.old, as the next two reads expect.
                UpdateHelper.ShellUpdate();
                placed = File.ReadAllBytes(target);
                old = File.ReadAllBytes(target + ".old");
            }
            finally
            {
                Sql("delete from Sys_ClientFile where FileName = 'Plugins.dll'");
                // Puts the original file back from .old only if ShellUpdate got as far as making
                // it. The Update folder is removed in every case.
                if (File.Exists(target + ".old"))
                {
                    File.Delete(target);
                    File.Move(target + ".old", target);
                }
                if (Directory.Exists(update)) Directory.Delete(update, true);
            }
            Assert.That(new[] { nothingNewer, declined, downloaded }, Is.EqualTo(new[] { false, false, true }));
            Assert.That(texts, Is.EqualTo(new[] { "发现1个文件有新版本，是否立即更新?", "已下载1个更新文件，下次启动程序时生效" }));
            Assert.That(waiting, Is.EqualTo(published));
            Assert.That(placed, Is.EqualTo(published));
            Assert.That(old, Is.EqualTo(original));
        }

        [Test]
        public void ChangePasswordProcedureReturnsItsValueAndTheLockCheckIsNeverCached()
        {
            LogOn("zhangsan", "123456");
            // Returns the procedure's return value read as a string. The assertions expect "2" for
            // a wrong old password and "1" for success.
            Func<string, string, string> change = (oldPwd, newPwd) =>
            {
                // 与 ModifyPwd 相同的调用
                SqlUpdateInfo sui = new SqlUpdateInfo("sp_Sys_Logon");
                sui.Parameters.Add("$ReturnValue", SqlDbType.Int, 0, 0, ParameterDirection.ReturnValue);
                sui.Parameters.Add("$Name", SqlDbType.VarChar, "ChangePassword");
                sui.Parameters.Add("$Lang", SqlDbType.VarChar, UserHelper.Current.Language);
                sui.Parameters.Add("$Arg1", SqlDbType.VarChar, UserHelper.Current.UserId);
                // Argument order is new hash, old hash, then the new password in Base64 of its
                // UTF-8 bytes.
                sui.Parameters.Add("$Arg2", SqlDbType.VarChar, MiveRelExtend.GetMd5HashHex(newPwd));
                sui.Parameters.Add("$Arg3", SqlDbType.VarChar, MiveRelExtend.GetMd5HashHex(oldPwd));
                sui.Parameters.Add("$Arg4", SqlDbType.VarChar, newPwd.ToBase64UTF8());
                Cdmp.ExecuteSql(sui);
                return sui.Parameters[0].Value as string;
            };
            // 锁定窗口的密码核对(FrmLock)经 GetLocalCache, 不得用缓存的答复
            Func<string, bool> unlock = pwd => Cdmp.GetLocalCache<bool>("CheckUserExsit", UserHelper.Current.EmployeeId, pwd.GetMd5HashHex(), "1");

            Assert.That(unlock("123456"), Is.True);
            Assert.That(change("000000", "654321"), Is.EqualTo("2"), "原密码错误");
            Assert.That(unlock("123456"), Is.True, "未修改");
            string changed = change("123456", "654321");
            try
            {
                Assert.That(changed, Is.EqualTo("1"));
                Assert.That(new[] { unlock("123456"), unlock("654321") }, Is.EqualTo(new[] { false, true }));
            }
            finally
            {
                // Changes the password back only when the change succeeded, so the next test can
                // log on with 123456 again.
                if (changed == "1") Assert.That(change("654321", "123456"), Is.EqualTo("1"));
            }
        }

        [Test]
        public void GetLocalCacheKeepsTheMainInfoUntilSavingAHabitDropsIt()
        {
            LogOn("zhangsan", "123456");
            UserInfo user = UserHelper.Current;
            // 与 MainForm 取主界面信息相同的调用
            Func<string> habit = () => user.Cdmp.GetLocalCache<DataSet>("_GetMainUserInfo", user.Language, user.CorpId, user.JobId, user.EmployeeId, ClientUI.Current.Key)
                .Tables["Habit"].Select("Key = 'LogonTests'").Select(r => (string)r["Value"]).SingleOrDefault();
            // Deleting the cache folder first makes the first call fetch from the server.
            LocalCacheHelper.DeleteCacheBizFolder("_GetMainUserInfo");
            try
            {
                string first = habit();
                Sql("insert into Sys_Habit(UserId, Key, Value) values('zhangsan', 'LogonTests', '1')");
                // The row was inserted straight into the database, so null here shows that the
                // cached DataSet was reused.
                string kept = habit();
                user.Habit.SetValue("LogonTests", "2");
                user.Habit.SubmitChanged();
                // After SubmitChanged the next call returns the submitted "2", so saving a habit
                // drops the cached main info.
                string dropped = habit();
                Assert.That(new[] { first, kept, dropped }, Is.EqualTo(new[] { null, null, "2" }));
            }
            finally
            {
                // Removes the test rows and the cache folder so that other tests start without
                // them.
                Sql("delete from Sys_Habit where Key = 'LogonTests'");
                LocalCacheHelper.DeleteCacheBizFolder("_GetMainUserInfo");
            }
        }
    }
}

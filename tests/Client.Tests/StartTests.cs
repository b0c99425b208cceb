/*
 * Tests that drive the client from startup through the logon window: date-format checks, language
 * switching, the FormFill checkbox, WebOffice registration and command-line parsing. Each UI test
 * first queues actions with Ui.WhenShown, then makes a blocking call such as Program.Main or
 * Logon.Exec. The queued actions run inside that call's message loop and must close the window so
 * the call returns. Assertions on the captured values come after it. The tests share the current
 * user's registry and SaveState, so each writes the values it depends on before reading them.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MiveRel.Controls;
using MiveRel.Core.Utility;
using MiveRel.Lang;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 启动到登录窗口: 日期格式检查, 登录窗口, 语言切换, 启动参数
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class StartTests
    {
        private const string IntlKey = @"Control Panel\International";

        /// <summary>
        /// Writes the short date pattern and a fixed 24-hour time format under the current user's
        /// International key, so the next check sees these values.
        /// </summary>
        private static void SaveDateFormat(string date)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(IntlKey))
            {
                key.SetValue("sShortDate", date);
                key.SetValue("sTimeFormat", "HH:mm:ss");
            }
        }

        [Test]
        public void StartAsksForDateFormatThenShowsLogonWindow()
        {
            // A pattern other than yyyy-MM-dd makes startup show a message asking to change the
            // format before the logon window appears.
            SaveDateFormat("M/d/yyyy");
            string question = null;
            Form logonWindow = null;
            string loginText = null;
            // Both handlers must be queued before Main runs, because Main does not return until
            // the windows close; answering OK accepts the format change.
            Ui.AnswerMessage(DialogResult.OK, text => question = text);
            Ui.WhenShown(f => f.Controls.OfType<Logon>().Any(), f =>
            {
                logonWindow = f;
                loginText = Ui.Find<Control>(f, "btnOK").Text;
                Assert.That(Ui.Find<StarPanel>(f, "pnlContent").BackgroundImage.Width, Is.GreaterThanOrEqualTo(610));
                // Exiting the logon window lets Main return so the assertions below can run.
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });

            // Main is non-public and static, so it is reached by reflection and given an empty
            // argument array.
            typeof(Logon).Assembly.GetType("MiveRel.Client.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });

            StringAssert.Contains("yyyy-MM-dd", question);
            Assert.That(logonWindow, Is.Not.Null);
            Assert.That(logonWindow.Text, Is.EqualTo(ProductHelper.Application));
            Assert.That(loginText, Is.EqualTo("登录"));
            // Accepting the change saved yyyy-MM-dd, so a check without auto-adjust now passes.
            Assert.That(CultureHelper.CheckDateTimeFormat(false), Is.True, "下次启动不再询问");
        }

        [Test]
        public void CultureHelperChecksAndSetsTheSavedPatterns()
        {
            SaveDateFormat("dd.MM.yyyy");
            // With adjustment off, dd.MM.yyyy fails the check, yet the current culture has already
            // taken the saved pattern.
            Assert.That(CultureHelper.CheckDateTimeFormat(false), Is.False);
            Assert.That(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, Is.EqualTo("dd.MM.yyyy"));

            Assert.That(CultureHelper.SetDateTimeFormat(), Is.True);
            // After SetDateTimeFormat, a parsed date formats back in yyyy-MM-dd HH:mm:ss, matching
            // the text it was parsed from.
            Assert.That(DateTime.Parse("2026-12-10 08:09:10").ToString(), Is.EqualTo("2026-12-10 08:09:10"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(IntlKey))
            {
                Assert.That(key.GetValue("sShortDate"), Is.EqualTo("yyyy-MM-dd"));
            }

            // Restores the wrong pattern so the next line tests the adjusting path.
            SaveDateFormat("dd.MM.yyyy");
            // Passing true fixes the format itself and reports success.
            Assert.That(CultureHelper.CheckDateTimeFormat(true), Is.True, "自动调整");
        }

        [Test]
        public void LanguageSwitchAndCheckboxesOnTheLogonWindow()
        {
            string[] twTexts = null;
            string zhLogin = null;
            Ui.WhenShown(f => f.Controls.OfType<Logon>().Any(), f =>
            {
                var language = Ui.Find<StarComboBox>(f, "cboLanguage");
                // Selecting tw relabels the open window at once, so the texts are read before
                // switching back to zh.
                language.SelectedValue = "tw";
                twTexts = new[] { Ui.Find<Control>(f, "btnOK").Text, Ui.Find<Control>(f, "lblUser").Text, Ui.Find<Control>(f, "chkFormFill").Text };
                language.SelectedValue = "zh";
                zhLogin = Ui.Find<Control>(f, "btnOK").Text;

                var formFill = Ui.Find<DevExpress.XtraEditors.CheckEdit>(f, "chkFormFill");
                // The toggle is saved immediately, as 1 when checked and 0 when not.
                formFill.Checked = !formFill.Checked;
                Assert.That(SaveState.Read("FormFill"), Is.EqualTo(formFill.Checked ? "1" : "0"));
                formFill.Checked = false;
                Ui.Click(Ui.Find<Control>(f, "btnExit"));
            });

            // Shows the logon window modally and returns after the queued exit click.
            Logon.Exec(null);

            Assert.That(twTexts, Is.EqualTo(new[] { "登錄", "用戶名:", "登錄後最大化窗口" }));
            Assert.That(zhLogin, Is.EqualTo("登录"));
            // The language resource keeps the last language chosen, zh.
            Assert.That(LangMain.LogonLogin, Is.EqualTo("登录"));
            Assert.That(SaveState.Read("FormFill"), Is.EqualTo("0"));
        }

        [Test]
        public void FailedWebOfficeRegistrationIsNotRecordedAndTriedAgain()
        {
            // regsvr32 注册失败(返回非 0): 不记下已注册
            string dir = Path.Combine(Path.GetTempPath(), "regsvr32-fails"), tool = Path.Combine(dir, "regsvr32");
            // The original PATH is kept so the finally block can restore it.
            string path = Environment.GetEnvironmentVariable("PATH");
            Directory.CreateDirectory(dir);
            // A fake regsvr32 that always exits with code 3; putting its folder first on PATH
            // makes it the one that is found.
            File.WriteAllText(tool, "#!/bin/sh\nexit 3\n");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Quavevo"))
            {
                // Removes the stored WebOffice value without throwing if it is absent, so
                // registration is actually attempted.
                key.DeleteValue("WebOffice", false);
            }
            try
            {
                Assert.That(FormHelper.RegistryWebOffice(), Is.False);
                Assert.That(RegHelper.CheckRegValueInRoot("WebOffice"), Is.False);
            }
            finally
            {
                // Restores PATH and the flag Setup wrote, so later tests don't run the failing
                // registration.
                Environment.SetEnvironmentVariable("PATH", path);
                RegHelper.SetRegValueInRootPath("WebOffice", "1");
            }
        }

        [Test]
        public void SystemLogonDataReadsTheCommandLine()
        {
            // The user id is Base64 of UTF-8 text; with this seven-argument line, Md5 flag 2 gives
            // false and OpenFunc stays empty.
            var data = SystemLogonData.Load(new[] { Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("张三")), "pwd", "2", "0", "0", "1", "1" });
            Assert.That(data.UserId, Is.EqualTo("张三"));
            Assert.That(data.Md5Encrypt, Is.False);
            Assert.That(new[] { data.ChangePwd, data.ChangeStyle, data.IsAutoLogin }, Is.EqualTo(new[] { false, false, true }));
            Assert.That(data.OpenFunc, Is.EqualTo(""));

            // Text that is not valid Base64 gives an empty user id instead of an exception.
            data = SystemLogonData.Load(new[] { "%%", "x", "2" });
            Assert.That(data.UserId, Is.EqualTo(""), "无效的 base64");

            // This special password value is blanked and turns off password checking, both on the
            // data and in SaveState; with six arguments the last one becomes OpenFunc.
            data = SystemLogonData.Load(new[] { "system", "_NoNeXy$#$$%_", "1", "1", "1", "Task" });
            Assert.That(data.Password, Is.EqualTo(""));
            Assert.That(data.IsCheckPwd, Is.False);
            Assert.That(SaveState.NeedCheck, Is.False);
            Assert.That(new[] { data.Md5Encrypt, data.ChangePwd, data.ChangeStyle }, Is.EqualTo(new[] { true, true, true }));
            Assert.That(data.OpenFunc, Is.EqualTo("Task"));

            // A different special value is also blanked but leaves password checking on.
            data = SystemLogonData.Load(new[] { "system", "_QuaveVo_Pwd_" });
            Assert.That(data.Password, Is.EqualTo(""));
            Assert.That(data.IsCheckPwd, Is.True);
            Assert.That(SaveState.NeedCheck, Is.True);

            // A null argument array still returns an object, with UserId left null.
            data = SystemLogonData.Load(null);
            Assert.That(data.UserId, Is.Null);
        }
    }
}

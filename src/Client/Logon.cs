/*
 * Runs the logon screen. Exec builds the logon data from the command line, a cached single sign-on
 * token or the current domain account. With a user id it checks the user at once behind a splash
 * screen; otherwise it hosts this control in a borderless dialog. A manual login goes through
 * CheckUser(), then CheckUser(data, ...), then OpenMain(data, callBack), which connects and logs
 * in; OpenMain() then builds the main form. The static frmMain and frmLogon carry state between
 * these steps: OpenMain() sets frmMain and closes frmLogon with OK, and InitializeForm then runs
 * frmMain. DisableControl and EnableControl/SetError bracket each attempt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.UserSkins;
using Microsoft.Win32;
using MiveRel.Client;
using MiveRel.Controls;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Helper;
using MiveRel.Lang;
using MiveRel.Window;
using Timer = System.Windows.Forms.Timer;
using MiveRel.Sys;
namespace MiveRel.Client
{
	internal partial class Logon : BaseUserControl
	{
		/// <summary>
		/// Main window, set by OpenMain() or Exec and run with Application.Run once the logon
		/// dialog has closed.
		/// </summary>
		private static Form frmMain = null;
		/// <summary>
		/// Dialog that hosts this control, created in InitializeForm; btnExit, Escape and
		/// OpenMain() end its ShowDialog by setting DialogResult.
		/// </summary>
		private static Form frmLogon = null;
		/// <summary>
		/// Single sign-on login text, set by Exec from the cache or from a prefixed argument;
		/// Connect(true) branches on whether it is empty.
		/// </summary>
		public static string outer = "";
		/// <summary>
		/// The combo box lists one entry per keyed radio button except rdbLan_en, and choosing an
		/// entry checks the matching radio button, whose handler switches the language.
		/// </summary>
		public Logon()
		{
			InitializeComponent();
			SetText();
			var Languages = new Dictionary<string, string>();
			foreach (Control Ctl in pnlContent.Controls)
			{
				var rdb = Ctl as StarRadioButton;
				if ((rdb != null) && (rdb.Key != null))
				{
					if (object.ReferenceEquals(rdb, this.rdbLan_en))
					{
						continue;//暂时隐藏英文版
					}
					// rdb is declared inside the loop, so each handler captures its own button.
					rdb.CheckedChanged += (o, e) => SetText(rdb);
					Languages.Add(rdb.Key, rdb.Text);
				}
			}
			cboLanguage.SetDropDown(Languages);
			cboLanguage.SelectedValueChanged += (o, e) =>
			{
				foreach (Control Ctl in pnlContent.Controls)
				{
					var rdb = Ctl as StarRadioButton;
					if ((rdb != null) && rdb.Key.Equals(cboLanguage.SelectedValue))
					{
						rdb.Checked = true;
						break;
					}
				}
			};
			// Assigning the saved language raises SelectedValueChanged, which checks the matching
			// radio button and so runs SetText(rdb), including its Connect(false).
			cboLanguage.SelectedValue = UserHelper.Current.Language;
			btnOK.Click += (o, e) => CheckUser();

			ShowInfo(LangMain.LogonInputUser);
			this.pnlContent.BackgroundImage = ResourceHelper.ReadImage("Logon.jpg");
			pnlContent.MouseDown += new MouseEventHandler(pnlContent_MouseDown);
			// 根据logon设置窗体大小
			if (pnlContent.BackgroundImage == null)
			{
				MessageDialog.ShowMessage("Can not find Logon.jpg!");
			}
			else
			{
				// The control takes the background image's size, and InitializeForm later sizes
				// the dialog to match.
				this.Size = pnlContent.BackgroundImage.Size;
			}
			this.btnService.Enabled = !ProductHelper.IsSingleVersion;
			// frmLogon is only assigned in InitializeForm, before the dialog can show this button.
			this.btnExit.Click += (o, e) => frmLogon.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.txtUser.KeyDown += KeyDownHandler;
			this.txtPwd.KeyDown += KeyDownHandler;
			this.btnOnline.Click += (o, e) => this.OpenUrl("http://www.support.example");
			// Reconnects with a progress message only when Service.Exec returns true.
			this.btnService.Click += (o, e) => { if (Service.Exec()) { InitializeService(true); } };
			this.btnConnect.Click += (o, e) => InitializeService(true);
			this.btnService.Enabled = !ProductHelper.IsSingleVersion;
			this.btnConnect.Enabled = this.btnService.Enabled;
			this.lblInfo.DoubleClick += (o, e) => { if (lblInfo.Tag is Exception) { MessageDialog.ShowError((Exception)lblInfo.Tag); } };
			// The setting is stored as "1" or "0" and is rewritten on every change.
			this.chkFormFill.Checked = (SaveState.Read("FormFill") == "1");
			this.chkFormFill.CheckedChanged += (o, e) => SaveState.Write("FormFill", (this.chkFormFill.Checked) ? "1" : "0");
			// This only reflects whether a saved user name exists; InitializeForm fills the name
			// from its caller.
			this.chkSaveUser.Checked = !SaveState.Read("User").IsNullOrEmpty();
			// The skin assembly is registered before LoadStyle runs.
			DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(MiveRelSkin).Assembly);
			SkinHelper.LoadStyle();
			chkAutoStart.Checked = FormHelper.IsAutoRun("QuavevoETS");
			Action at = new Action(delegate()
			{
				RegistryActiveX("QuavevoActivex.ocx");
			});
			// Delegate BeginInvoke runs the registration on a thread-pool thread, so the
			// constructor does not wait for regsvr32.
			at.BeginInvoke(null, null);
		}

		/// <summary>
		/// The panel fills the control, so pressing anywhere on the background drags the borderless
		/// window; the local variable hides the static frmLogon, and failures are ignored.
		/// </summary>
		private void pnlContent_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				Form frmLogon = this.FindForm();
				FormHelper.MoveWindow(frmLogon);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Enter submits like btnOK and Escape cancels like btnExit.
		/// </summary>
		private void KeyDownHandler(object Sender, KeyEventArgs Event)
		{
			if (Event.KeyCode == Keys.Return)
			{
				this.CheckUser();
			}
			else if (Event.KeyCode == Keys.Escape)
			{
				frmLogon.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
		}

		/// <summary>
		/// When Connect fails it has already shown the error and re-enabled the inputs, so nothing
		/// more is done here.
		/// </summary>
		private void InitializeService(bool ShowMessage)
		{
			DisableControl();
			if (ShowMessage)
			{
				ShowInfo(LangMain.LogonCheckingNet);
			}
			if (Connect(true))
			{
				EnableControl(true);
				this.txtUser.Focus();
				this.txtUser.SelectAll();
				ShowInfo(LangMain.LogonInputUser);
			}
		}

		/// <summary>
		/// Re-reads protocol and address on every call, so settings changed through btnService
		/// apply on reconnect. Only when CreateNew is true, and an SSO address is configured, does
		/// the single sign-on branch run. Returns true on success; on an exception it returns
		/// ProcessExecption's result, which is always false.
		/// </summary>
		private bool Connect(bool CreateNew)
		{
			try
			{
				var protocol = SaveState.Read("Protocol");
				var address = SaveState.Read("Address");
				ServiceSite ss = new ServiceSite(protocol, address);
				CurrentUser.Cdmp.Connect(ss, CreateNew);
				if (CreateNew)
				{
					//老的SSO登录方式 不涉及账号输入
					string ssoAdd = SSO.SSOAddress(CurrentUser);
					if (!string.IsNullOrEmpty(ssoAdd))
					{
						SSO.RegistryQuavevo();
						// With no login text, a returned config starts cf.HaiOuII and exits this
						// process at once.
						if (string.IsNullOrEmpty(Logon.outer))
						{
							Outer.SSO ssou = new Outer.SSO();
							ServiceConfig cf = ssou.GetConfig(ssoAdd);
							if (cf != null)
							{
								System.Diagnostics.Process.Start(cf.HaiOuII);
								System.Environment.Exit(0);
							}
						}
						else
						{
							ShowInfo("正在获取用户信息");
							new Outer.SSO(
								Logon.outer,					//登录信息
								ssoAdd,
								delegate(string userid)
							{
								ShowInfo("正在校验用户信息");
								txtUser.Text = userid;
								CdmpSubSystem cdmp = new CdmpSubSystem(this.CurrentUser);
								string pwd = cdmp.GetUserPwd(userid);
								if (string.IsNullOrEmpty(pwd))
								{
									ShowInfo("帐号错误");
									EnableControl(true);
								}
								else
								{
									// The login text is cached under "Token"/"SSO" so that Exec
									// can read it on the next start without arguments.
									LocalCacheHelper.SaveCacheFileData<string>("Token", "SSO", Logon.outer);
									DisableControl();
									LogonData.UserId = userid;
									// The fetched password counts as already hashed, and OpenMain
									// is called directly, so CheckUser's hashing is skipped.
									LogonData.Md5Encrypt = true;
									LogonData.Password = pwd;
									LogonData.IsAutoLogin = false;
									// Invoke runs OpenMain on the control's thread, and the null
									// callBack selects its ThreadHelper path.
									base.Invoke(new Action(() => { OpenMain(LogonData, null); }));
								}
							});
						}
					}
				}
				return true;
			}
			catch (Exception e)
			{
				// Off the UI thread, the controls are updated and the error shown through Invoke,
				// and its false result is still returned.
				if (InvokeRequired)
				{
					//登录的后台线程中: 在界面线程显示错误
					return (bool)Invoke(new Func<bool>(() => { EnableControl(true); return ProcessExecption(e); }));
				}
				EnableControl(true);
				return ProcessExecption(e);
			}
		}

		/// <summary>
		/// 正常初始化系统
		/// </summary>
		private void OpenMain()
		{
			// Builds the main form, records the executable path, then closes the dialog with OK so
			// that InitializeForm's ShowDialog returns OK and runs frmMain.
			try
			{
				ShowInfo(LangMain.LogonInitSystem);
				frmMain = MiveRel.Client.MainForm.Exec(LogonData);
				ThreadPool.QueueUserWorkItem((object b) =>
				{
					// 将客户端应用程序路径写入注册表，供一体化服务程序使用
					try
					{
						string mRegPath = @"SOFTWARE\Quavevo";
						string val = RegeditHelper.GetValue<string>(RegeditHelper.LocalMachine, mRegPath, "ClientPath", (string)null);
						// The machine registry value is written only when it differs; if the
						// registry access throws, the path goes to a temp file instead.
						if (val != System.Windows.Forms.Application.ExecutablePath)
						{
							RegeditHelper.SetValue(RegeditHelper.LocalMachine, mRegPath, "ClientPath", System.Windows.Forms.Application.ExecutablePath);
						}
					}
					catch
					{
						try
						{
							string ClientPathFile = System.IO.Path.GetTempPath() + "ETSClientPath.txt";
							File.WriteAllText(ClientPathFile, System.Windows.Forms.Application.ExecutablePath, Encoding.UTF8);
						}
						catch
						{
						}
					}
				}, null);
				// frmLogon is null on Exec's automatic path, where Exec runs frmMain itself.
				if (frmLogon != null)
				{
					frmLogon.DialogResult = System.Windows.Forms.DialogResult.OK;
					frmLogon.Close();
				}

			}
			catch (Exception exx)
			{
				ProcessExecption(exx);
			}
		}

		/// <summary>
		/// OpenMain() runs only when CheckUpdate returns false; bIsForceUpdate is passed through
		/// unchanged.
		/// </summary>
		private void UpdateVersion(bool bIsForceUpdate)
		{
			if (!UpdateHelper.CheckUpdate(LogonData, true, false, true, bIsForceUpdate))
			{
				OpenMain();
			}
		}

		/// <summary>
		/// Update and DoEvents repaint the label at once, even while the UI thread is busy with a
		/// long step.
		/// </summary>
		private void ShowInfo(string Message)
		{
			this.lblInfo.Text = Message;
			this.Update();
			Application.DoEvents();
		}

		/// <summary>
		/// With no arguments, the cached token is used. A single prefixed argument becomes the
		/// login text if none is set yet, and Args becomes null so Load gets no user. Domain mode
		/// replaces Args with the current account plus "LDAP" and fixed flags. An empty UserId
		/// shows the dialog; otherwise a splash covers an immediate check, and a failed check falls
		/// back to the dialog.
		/// </summary>
		internal static void Exec(string[] Args)
		{
			//获取客户端单点登录
			if (Args == null || Args.Length < 1)
			{
				Logon.outer = MiveRel.Helper.LocalCacheHelper.GetCacheFileData<string>("Token", "SSO");
			}
			else if (Args != null && Args.Length == 1 && Args[0].StartsWithIgnoreCase("quavevo:Client.exe"))
			{
				if (string.IsNullOrEmpty(Logon.outer))
				{
					Logon.outer = Args[0];
				}
				Args = null;
			}
			if (SaveState.AuthorIdentifyType == EnumHelper.AuthorType.Domain)
			{
				string ctxAccount = FormHelper.GetCurrentFullName();
				if (!ctxAccount.IsNullOrEmpty())
				{
					Args = new string[] { ctxAccount, "LDAP", "0", "0", "0", "", "1" };
				}
			}
			SystemLogonData data = SystemLogonData.Load(Args); 
			Logon logon = new Logon();
			try
			{
				logon.LogonData = data;
				if (data.UserId.IsNullOrEmpty())
				{
					logon.InitializeForm(UserHelper.Current.UserId, false);
				}
				else
				{
					//以上为非域模式窗体登录后的情况
					//以下为用户既登录客户端窗体又登录JAVA WEB窗体的情况，直接进入主程序
					try
					{
						//弹出启动画面
						SplashForm sp = null;
						try { sp = new SplashForm(); sp.Show(); }
						catch { sp = null; }
						//登录检验过程
						logon.CheckUser(data, true, (succ) =>
						{
							if (succ)
							{
								if ((!UpdateHelper.CheckUpdate(logon.LogonData, true, false, true, false)))
								{
									// The main form is built only when CheckUpdate returns false
									// and no frmMain exists yet.
									if (null == frmMain) frmMain = MainForm.Exec(data);
								}
								if (null != sp) sp.Close();
								Application.Run(frmMain);
							}
							else
							{
								if (null != sp) sp.Close();
								logon.InitializeForm(data.UserId, false);
							}
						});
					}
					catch (Exception ex)
					{
						MessageDialog.ShowMessage(ex.Message + "\r\n" + ex.StackTrace);
						logon.InitializeForm(data.UserId, false);
					}
				}
			}
			finally
			{
				// Runs after Application.Run or ShowDialog has returned.
				if (logon != null) logon.Dispose();
			}
		}

		/// <summary>
		/// Sets the application icon from an embedded resource, builds a borderless, centred form
		/// sized to this control, and blocks in ShowDialog. When that returns OK, which OpenMain()
		/// sets, the main form is run.
		/// </summary>
		private void InitializeForm(string UserId, bool bIsAutoLogin)
		{
			Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MiveRel.Client.Resource.App.ico");
			ProductHelper.ApplicationIcon = new Icon(iconStream);
			iconStream.Dispose();
			frmLogon = new MiveRel.Window.BaseForm();
			frmLogon.ClientSize = this.Size;
			frmLogon.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			frmLogon.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			frmLogon.ShowInTaskbar = true;
			frmLogon.Text = ProductHelper.Application;
			frmLogon.Controls.Add(this);
			frmLogon.MouseDown += new MouseEventHandler(frmLogon_MouseDown);
			if (!ProductHelper.IsSingleVersion && !bIsAutoLogin)
			{
				frmLogon.Load += (o, e) =>
				{
					Action act = () => Connect(true);
					//窗体显示后在界面线程连接(连接会更新界面)
					frmLogon.BeginInvoke(act);
				};
			}
			this.txtUser.Text = UserId;
			this.txtPwd.Text = string.Empty;
			// Focus goes to the first field that needs input: the password when the user name is
			// known.
			if (UserId.IsNullOrEmpty()) this.txtUser.Focus(); else this.txtPwd.Focus();
			SkinHelper.CurrentMainForm = frmLogon;
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			// Only auto-login keeps the timer, firing every 100 ms; otherwise it is disposed and
			// set to null.
			if (bIsAutoLogin)
			{
				quavevoTimer.Enabled = true;
				quavevoTimer.Interval = 100;
				quavevoTimer.Start();
			}
			else
			{
				quavevoTimer.Enabled = false;
				quavevoTimer.Dispose();
				quavevoTimer = null;
			}
			if (frmLogon.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Application.Run(frmMain);
			}
		}

		/// <summary>
		/// Same drag behaviour as the panel, for any part of the form it leaves uncovered.
		/// </summary>
		private void frmLogon_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				System.Windows.Forms.Form frm = (System.Windows.Forms.Form)sender;
				FormHelper.MoveWindow(frm);
			}
			catch
			{
			}


		}

		/// <summary>
		/// With a null callBack, connect and login run through a ThreadHelper. Completion stores
		/// the user and token, sets auto-start and calls UpdateVersion(false). With a callBack,
		/// both run inline and the result is reported as a bool.
		/// </summary>
		private void OpenMain(SystemLogonData Data, Action<bool> callBack)
		{
			ClientUI.Current = ClientUI.WinAdv;
			ShowInfo(LangMain.LogonCheckingUser);
			if (null == callBack)
			{
				ThreadHelper th = new ThreadHelper(this);
				th.threadDoEvent += (thd) =>
				{
					if (!Connect(false))
					{
						thd.IsErrorHappen = true;
						return;
					}
					this.CurrentUser.Cdmp.Login(Data.UserId, Data.Password, Data.IsAutoLogin, ClientUI.Current);
				};
				th.threadCompleteEvent += (thd) =>
				{
					if (!thd.IsErrorHappen)
					{
						if (null == callBack)
						{
							this.ShowInfo("登录成功，正在初始化主页...");
							UserHelper.Current.UserId = Data.UserId;
							UserHelper.Current.Token = SSO.Token;
							FormHelper.SetAutuStart(this.chkAutoStart.Checked, "QuavevoETS", System.Windows.Forms.Application.ExecutablePath);
							// This flag tells threadErrorEvent whether the failure came from the
							// update step rather than from login.
							thd.AddAgruMent("UpdateError", false);
							try
							{
								this.UpdateVersion(false);
							}
							catch (Exception exx)
							{
								thd.IsErrorHappen = true;
								SysLog.Write(exx);
								thd.AddAgruMent("UpdateError", true);
								throw exx;
							}
						}
						else callBack.Invoke(true);
					}
					else if (null != callBack)
					{
						callBack.Invoke(false);
					}
				};
				th.threadErrorEvent += (thd) =>
				{
					if (null == callBack)
					{
						if (null != thd.CurrentError)
						{
							if (thd.GetBool("UpdateError"))
							{
								this.lblInfo.Text = "";
								// After an update failure the user chooses: OK forces an update,
								// and Cancel opens the main window without one.
								string msg = "获取更新信息失败,原因可能为客户端与服务端版本不一致,\n是否强制更新为服务器端最新版本?";
								MessageDialog.ShowMessage((o, e) =>
								{
									if (e.DialogResult == DialogResult.OK)
									{
										this.UpdateVersion(true);
									}
									else
									{
										//不更新, 直接打开主界面
										this.OpenMain();
									}
								}, msg, MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button1);
							}
							else
								this.ProcessExecption(thd.CurrentError);
						}
					}
					else
					{
						callBack.Invoke(false);
					}
				};
				th.Run();
			}
			else
			{
				// Each outcome ends in a callBack call: false when Connect fails or an exception
				// is caught.
				try
				{
					if (!Connect(false))
					{
						callBack.Invoke(false);
						return;
					}
					this.CurrentUser.Cdmp.Login(Data.UserId, Data.Password, Data.IsAutoLogin, ClientUI.Current);
					callBack.Invoke(true);
				}
				catch (Exception e)
				{
					SysLog.Write(e);
					ProcessExecption(e);
					callBack.Invoke(false);
				}
			}
		}

		//检查用户登录操作
		private void CheckUser()
		{
			LogonData.UserId = txtUser.Text.Trim();
			if (LogonData.UserId.Length == 0)
			{
				ShowInfo(LangMain.LogonInputUser);
				txtUser.Focus();
				return;
			}
			LogonData.Md5Encrypt = false;
			LogonData.Password = txtPwd.Text.Trim();
			DisableControl();
			ShowInfo(LangMain.LogonCheckingNet);
			Application.DoEvents();
			CheckUser(LogonData, false, null);
		}

		//检查用户
		private bool CheckUser(SystemLogonData Data, bool ShowError, Action<bool> callBack)
		{
			// 转化为MD5码
			if (SaveState.AuthorIdentifyType == EnumHelper.AuthorType.Inline)
			{
				if (!Data.Md5Encrypt)
				{
					Data.Password = Data.Password.GetMd5HashHex();
					Data.Md5Encrypt = true;
				}
			}
			// 检查用户密码
			try
			{
				this.OpenMain(Data, callBack);
				// 记录上次正确登录的用户信息
				SaveState.Write("User", chkSaveUser.Checked ? Data.UserId : string.Empty);
				return true;
			}
			catch (Exception e)
			{
				if (ShowError)
				{ MessageDialog.ShowMessage(e + "\r\n" + e.StackTrace); }
				else
				{ ProcessExecption(e); }
				return false;
			}
		}

		#region 设置状态
		//设置状态
		private void SetText(StarRadioButton RadioButton)
		{
			UserHelper.Current.Language = RadioButton.Key;
			LangHelper.SetLanguage(UserHelper.Current.Language);
			SetText();
			ShowInfo(LangMain.LogonInputUser);
			Connect(false);
		}

		//设置文本
		private void SetText()
		{
			lblLanguage.Text = LangMain.LogonLanguage;
			lblUser.Text = LangMain.LogonUser;
			lblPwd.Text = LangMain.LogonPassword;
			btnOK.Text = LangMain.LogonLogin;
			btnExit.Text = LangMain.LogonExit;
			chkFormFill.Text = LangMain.LogonFormFill;
			chkSaveUser.Text = LangMain.LogonRememberUser;
			// The three link buttons get empty text; btnService gets its localized label as a
			// tooltip instead.
			btnConnect.Text = string.Empty;
			btnService.Text = string.Empty;
			btnOnline.Text = string.Empty;
			chkAutoStart.Text = LangMain.StartToRun;
			btnService.SetToolTip(LangMain.LogonService);
		}

		//处理异常
		private bool ProcessExecption(Exception Exception)
		{
			Exception = Exception.GetInnerException();
			if (Exception is ErrorKeyException)
			{
				ErrorKeyException e = Exception as ErrorKeyException;
				string text = LangHelper.GetError(e.ErrorKey);
				text = text.FormatEx(e.Parameters);
				SetError(true, text, this.txtUser, e);
			}
			else if (Exception is System.Net.Sockets.SocketException)
			{
				int errId = ((System.Net.Sockets.SocketException)Exception).ErrorCode;
				string errMsg = Exception.Message;
				switch (errId)
				{
					case 10061:
						errMsg = "连接服务器失败,请检查ETS服务是否启动";
						break;
					case 10050:
					case 10051:
						errMsg = "请检查网络连接状况";
						break;
				}
				SetError(true, errMsg, this.txtUser, Exception);
			}
			else
			{
				SetError(true, Exception.Message, this.txtUser, Exception);
			}
			SysLog.Write(Exception);
			return false;
		}

		//获取语言
		private string GetLan()
		{
			foreach (Control Ctl in pnlContent.Controls)
			{
				RadioButton radioButton = Ctl as RadioButton;
				if (radioButton != null && radioButton.Checked)
				{
					return radioButton.Tag as string;
				}
			}
			return "zh";
		}

		//设置错误
		private bool SetError(bool AllowLogin, string ErrorMessage, TextBox TextBox, Exception e)
		{
			this.lblInfo.Text = ErrorMessage;
			this.lblInfo.Tag = e;
			EnableControl(AllowLogin);
			if (TextBox != null)
			{
				TextBox.Focus();
				TextBox.SelectAll();
			}
			return false;
		}

		//启动控件
		private void EnableControl(bool AllowLogin)
		{
			try
			{
				this.Cursor = Cursors.Default;
				this.btnOK.Enabled = AllowLogin;
				this.txtUser.ReadOnly = !AllowLogin;
				this.txtPwd.ReadOnly = !AllowLogin;
				this.btnService.Enabled = !ProductHelper.IsSingleVersion;
				this.btnConnect.Enabled = !ProductHelper.IsSingleVersion;
			}
			catch
			{
			}
		}

		//停使用用控件
		private void DisableControl()
		{
			this.Cursor = Cursors.WaitCursor;
			this.txtUser.ReadOnly = true;
			this.btnOK.Enabled = false;
			this.txtPwd.ReadOnly = true;
			this.btnService.Enabled = false;
			this.btnConnect.Enabled = false;
		}

		/// <summary>
		/// When FileName exists in the startup folder, writes a batch file named
		/// Install_&lt;FileName&gt;.bat holding a silent regsvr32 command for that file, replacing
		/// any old one; for example, A.ocx gives Install_A.ocx.bat. It runs the batch file hidden
		/// and waits for it. Failures are ignored, and the Excel and WebOffice steps run in every
		/// case.
		/// </summary>
		public void RegistryActiveX(string FileName)
		{
			try
			{
				string StartHome = Application.StartupPath; ;
				string filePath = StartHome + "\\" + FileName;
				if (File.Exists(filePath))
				{
					string bat = String.Format("{0}\\Install_{1}.bat", StartHome, FileName);
					if (File.Exists(bat))
					{
						File.Delete(bat);
					}
					string command = String.Format("regsvr32 /s \"{0}\\{1}\"", StartHome, FileName);
					Byte[] bytes = Encoding.UTF8.GetBytes(command);
					MiveRelExtend.WriteToFile(bytes, bat);
					using (System.Diagnostics.Process process = new System.Diagnostics.Process())
					{
						// CreateNoWindow takes effect only with UseShellExecute false.
						process.StartInfo.UseShellExecute = false;
						process.StartInfo.FileName = bat;
						process.StartInfo.CreateNoWindow = true;
						process.Start();
						process.WaitForExit();
						process.Dispose();
					}
				}
			}
			catch
			{
			}
			FormHelper.ClearExcelSafeCheck();
			//再注册WEBOFFICE
			FormHelper.RegistryWebOffice();
		}
		#endregion

		/// <summary>
		/// The first tick starts one attempt with ShowError set; the guard makes any later ticks do
		/// nothing.
		/// </summary>
		private void quavevoTimer_Tick(object sender, EventArgs e)
		{
			if (!bIsLoadingLogin)
			{
				bIsLoadingLogin = true;
				this.DisableControl();
				CheckUser(this.LogonData, true, null);
				this.quavevoTimer.Stop();
			}
		}
		/// <summary>
		/// Set by Exec before the dialog is shown; CheckUser() fills its user and password from the
		/// text boxes.
		/// </summary>
		private SystemLogonData LogonData = null;
		/// <summary>
		/// Set once and never cleared, so the timer starts at most one login attempt.
		/// </summary>
		private bool bIsLoadingLogin = false;
	}
}

/*
 * Hosts the client shell window. It builds a menu bar, a header toolbar, a tab strip, a content
 * panel and a status bar, then fills them after login from a cached user-info data set and from
 * the settings tree served by CurrentUser.Cdmp. Plugin pages are created by reflection from the
 * DLL and class names in each SettingInfo, shown as tabs, and tracked in OpenedList, which is the
 * shared record of which setting owns which live page. MessagePool handlers feed the status bar
 * and a sliding message panel. Exec constructs the form and starts InitializeForm, and Reload
 * tears everything down and rebuilds it through InitializeSysMenu and InitializeForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Threading;

using DevExpress.LookAndFeel;
using DevExpress.Skins;

using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Lang;

using MiveRel.Controls;
using MiveRel.Window;
using MiveRel.Sys;
using MiveRel.Helper;

using MiveRel.Client.Controls;

namespace MiveRel.Client
{
    /// <summary>
    /// Implements IPluginPageController so plugin pages can ask the shell to open, find, create and
    /// close pages, toggle the mask layer, and call static methods in plugin assemblies. Those
    /// members are implemented explicitly near the end of the class and route into the same private
    /// helpers the shell uses itself.
    /// </summary>
    public class MainForm : MiveRel.Window.BaseForm, IPluginPageController
    {
        #region 设计器

        private System.ComponentModel.IContainer components;
        private StarBorderPanel pnlBody;
        private QuavevoPanelHeader pnlHeader;
        private StarBorderPanel pnlTool;
        private StarCommandBar tbTool;
        private StarPanel pnlHost;
        private QuavevoTabPanel tabPanel;
        private StarMenu mnuMain;
        private StarLine lineTool;
        private QuavevoTabHead tabHead;
        private QuavevoStatus sbStatus;
        private System.Windows.Forms.PictureBox picLogo;
        /// <summary>
        /// Created by the designer but not added to any container here. Pages receive it through
        /// InitializeLeftNavigate, and CloseAll and ClosePluginPage detach it by setting Parent to
        /// null.
        /// </summary>
        private MiveRel.Client.Controls.PanelNavigate pnlLeft;
        private MiveRel.Client.Controls.SearchBox searchBoxAdv;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. pnlBody fills the area under the 20-pixel mnuMain. Inside it, sbStatus
        /// docks to the bottom, pnlHeader docks to the top at 60 pixels, and pnlHost is anchored on
        /// all sides from y=59, so it overlaps the header's last pixel row. tabHead and
        /// searchBoxAdv sit over the header by absolute position. KeyPreview lets Main_KeyDown see
        /// key presses before child controls do.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pnlBody = new MiveRel.Controls.StarBorderPanel();
            this.tabHead = new MiveRel.Client.Controls.QuavevoTabHead();
            this.searchBoxAdv = new MiveRel.Client.Controls.SearchBox();
            this.sbStatus = new MiveRel.Client.Controls.QuavevoStatus();
            this.pnlHeader = new MiveRel.Client.Controls.QuavevoPanelHeader();
            this.pnlTool = new MiveRel.Controls.StarBorderPanel();
            this.tbTool = new MiveRel.Controls.StarCommandBar();
            this.lineTool = new MiveRel.Controls.StarLine();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.pnlHost = new MiveRel.Controls.StarPanel();
            this.tabPanel = new MiveRel.Client.Controls.QuavevoTabPanel();
            this.mnuMain = new MiveRel.Controls.StarMenu();
            this.pnlLeft = new MiveRel.Client.Controls.PanelNavigate();
            this.pnlBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabHead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlTool.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.pnlHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mnuMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.tabHead);
            this.pnlBody.Controls.Add(this.searchBoxAdv);
            this.pnlBody.Controls.Add(this.sbStatus);
            this.pnlBody.Controls.Add(this.pnlHeader);
            this.pnlBody.Controls.Add(this.pnlHost);
            this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBody.Location = new System.Drawing.Point(0, 20);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(924, 617);
            this.pnlBody.TabIndex = 0;
            // 
            // tabHead
            // 
            this.tabHead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabHead.IsLimitWidth = false;
            this.tabHead.Location = new System.Drawing.Point(183, 26);
            this.tabHead.Name = "tabHead";
            this.tabHead.Size = new System.Drawing.Size(540, 32);
            this.tabHead.TabIndex = 9;
            // 
            // searchBoxAdv
            // 
            this.searchBoxAdv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchBoxAdv.Border = FrameBorder.None;
            this.searchBoxAdv.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.SysBtnFace;
            this.searchBoxAdv.Location = new System.Drawing.Point(724, 29);
            this.searchBoxAdv.Name = "searchBoxAdv";
            this.searchBoxAdv.Padding = new System.Windows.Forms.Padding(2);
            this.searchBoxAdv.Size = new System.Drawing.Size(190, 25);
            this.searchBoxAdv.TabIndex = 10;
            // 
            // sbStatus
            // 
            this.sbStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sbStatus.Location = new System.Drawing.Point(0, 587);
            this.sbStatus.Name = "sbStatus";
            this.sbStatus.Padding = new System.Windows.Forms.Padding(2);
            this.sbStatus.Size = new System.Drawing.Size(924, 30);
            this.sbStatus.TabIndex = 7;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.pnlTool);
            this.pnlHeader.Controls.Add(this.lineTool);
            this.pnlHeader.Controls.Add(this.picLogo);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(924, 60);
            this.pnlHeader.TabIndex = 6;
            // 
            // pnlTool
            // 
            this.pnlTool.Controls.Add(this.tbTool);
            this.pnlTool.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTool.Location = new System.Drawing.Point(180, 2);
            this.pnlTool.Name = "pnlTool";
            this.pnlTool.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.pnlTool.Size = new System.Drawing.Size(742, 56);
            this.pnlTool.TabIndex = 3;
            // 
            // tbTool
            // 
            this.tbTool.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbTool.Location = new System.Drawing.Point(0, 2);
            this.tbTool.Name = "tbTool";
            this.tbTool.Padding = new System.Windows.Forms.Padding(2);
            this.tbTool.Size = new System.Drawing.Size(742, 21);
            this.tbTool.TabIndex = 3;
            // 
            // lineTool
            // 
            this.lineTool.Location = new System.Drawing.Point(0, 59);
            this.lineTool.Name = "lineTool";
            this.lineTool.Size = new System.Drawing.Size(924, 1);
            this.lineTool.TabIndex = 5;
            // 
            // picLogo
            // 
            this.picLogo.BackColor = System.Drawing.Color.Transparent;
            this.picLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.picLogo.Location = new System.Drawing.Point(2, 2);
            this.picLogo.Name = "picLogo";
            this.picLogo.Padding = new System.Windows.Forms.Padding(1);
            this.picLogo.Size = new System.Drawing.Size(178, 56);
            this.picLogo.TabIndex = 6;
            this.picLogo.TabStop = false;
            // 
            // pnlHost
            // 
            this.pnlHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlHost.Border = FrameBorder.None;
            this.pnlHost.Controls.Add(this.tabPanel);
            this.pnlHost.Location = new System.Drawing.Point(0, 59);
            this.pnlHost.Name = "pnlHost";
            this.pnlHost.Size = new System.Drawing.Size(924, 528);
            this.pnlHost.TabIndex = 5;
            // 
            // tabPanel
            // 
            this.tabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanel.Location = new System.Drawing.Point(0, 0);
            this.tabPanel.Name = "tabPanel";
            this.tabPanel.Size = new System.Drawing.Size(924, 528);
            this.tabPanel.TabIndex = 0;
            // 
            // mnuMain
            // 
            this.mnuMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Padding = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.mnuMain.Size = new System.Drawing.Size(924, 20);
            this.mnuMain.TabIndex = 5;
            // 
            // pnlLeft
            // 
            this.pnlLeft.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.SysControl;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(150, 150);
            this.pnlLeft.TabIndex = 0;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(924, 637);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.mnuMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Main_KeyDown);
            this.pnlBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabHead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlTool.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.pnlHost.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mnuMain)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Static, so it applies to every MainForm in the process. Once CloseConfirm clears it,
        /// OnFormClosing stops asking and lets the close go ahead. No code in this class sets it
        /// back to true.
        /// </summary>
        internal static bool IsNeedConfimToClose = true;

        /// <summary>
        /// Turns off the exit prompt for the rest of the process, so a later Close proceeds without
        /// asking the user.
        /// </summary>
        public void CloseConfirm()
        {
            IsNeedConfimToClose = false;
        }

        #region 字 段

        /// <summary>
        /// Login data given to Exec. InitializeSysMenu reads ChangePwd from it during construction,
        /// and Reload logs in again with its UserId and Password, so it is assigned in the
        /// constructor before InitializeSysMenu runs.
        /// </summary>
        SystemLogonData LogonData = null;

        /// <summary>
        /// Items of the System drop-down. InitializeSysMenu assigns them and creates them again on
        /// every reload.
        /// </summary>
        StarMenuItem mnuPwd = null;
        StarMenuItem mnuReload = null;
        StarMenuItem mnuUser = null;
        StarMenuItem mnuMyUsed = null;
        StarMenuItem mnuSaveOpen = null;
        StarMenuItem mnuCloseAll = null;
        StarMenuItem mnuTheme = null;
        StarMenuItem mnuThemeForm = null;
        StarMenuItem mnuBackRun = null;
        StarMenuItem mnuExit = null;
        StarMenuItem mnuAbout = null;
        StarMenuItem mnuLock = null;
        StarMenuItem mnuVersion = null;
        StarMenuItem mnuRightInfo = null;
        StarMenuItem mnuLeftNavigate = null;
        StarMenuItem mnuClearCache = null;

        /// <summary>
        /// Tab header for the home page. CreateHomePage creates it, CloseAll(false) adds it back,
        /// and OpenPreviousPluginPage compares the selected header against it.
        /// </summary>
        StarTabHeadItem CommandHome = null;
        /// <summary>
        /// Home page instance. Reload(MessagePool) disposes it and sets it to null, and
        /// CreateHomePage builds it again when it is null.
        /// </summary>
        BaseHomePage MyHome = null;
        /// <summary>
        /// Shared helper control passed to every page's InitializePage. It is detached by setting
        /// Parent to null whenever pages are closed.
        /// </summary>
        Control AssistPanel = null;

        /// <summary>
        /// The first submenu setting that has a FuncName, found by CreateSubMenu. OpenDefault opens
        /// it when no Home setting exists. Reload does not clear it, so the first value found is
        /// kept.
        /// </summary>
        SettingInfo SettingFirst = null;
        /// <summary>
        /// Both colours stay Color.Empty in this class, and CreateTabHead(bool) copies them into
        /// every new tab header.
        /// </summary>
        Color HeadItemColor = Color.Empty;
        Color SelectedHeadItemColor = Color.Empty;

        /// <summary>
        /// True while the form or pages are being closed. ProcessException and the
        /// unhandled-exception hook suppress their dialogs while it is set.
        /// </summary>
        bool IsClosing = false;

        /// <summary>
        /// Settings marked IsAutoRun, collected by CreateMenuItem while the menus are built.
        /// InitializeForm opens a tab header for each one.
        /// </summary>
        private List<SettingInfo> AutoRunList = new List<SettingInfo>();
        /// <summary>
        /// FuncNames that SaveOpen stored in the user habit. InitializeForm copies them in here and
        /// creates their tab headers after login.
        /// </summary>
        private List<string> AutoLoadedList = new List<string>();
        /// <summary>
        /// Maps each open setting to its live page. OpenPreviousPluginPage reactivates
        /// Values.Last(), and OpenPage removes and then re-adds a reused entry, so the code relies
        /// on entries keeping the order they were added.
        /// </summary>
        private KeyValueList<SettingInfo, IPluginPage> OpenedList = new KeyValueList<SettingInfo, IPluginPage>();
        /// <summary>
        /// Controls registered by key through AddSubControl. The first control registered under a
        /// key is kept.
        /// </summary>
        private Dictionary<string, Control> dicSubControl = new Dictionary<string, Control>();

        /// <summary>
        /// Hidden panel created on the first AddSubControl call.
        /// </summary>
        private StarPanel pnlHideArea = null;

        /// <summary>
        /// Status-bar links switched by SwitchStatus: cmdService is shown while idle, and
        /// cmdProcess holds the progress text.
        /// </summary>
        Command cmdService = null;
        Command cmdProcess = null;
        /// <summary>
        /// Sliding message panel. InitializeForm adds it back to Controls with height 0, and
        /// ResetMessageStyle sizes and places it when a message arrives.
        /// </summary>
        MessagePanel Message = new MessagePanel();
        Awake DelayAwake = new Awake(UserHelper.Current);

        /// <summary>
        /// Tray icon used by the run-in-background menu item. InitializeForm replaces it, disposing
        /// the previous one.
        /// </summary>
        NotifyIcon NotifyIcon = null;

        #region 状态栏

        Command cmdGroup = null;
        /// <summary>
        /// Toolbar link that shows company and job. Its drop-down lists each job, and choosing one
        /// goes through SetPosition.
        /// </summary>
        Command cmdPosition = null;
        /// <summary>
        /// Account-set switch link. It stays hidden unless CreateHistoryView finds history enabled.
        /// </summary>
        Command cmdHisotryView = null;
        Command cmdCurrentArea = null;
        Command cmdArea = null;
        Command cmdUser = null;

        #endregion

        #region 工具栏
        /// <summary>
        /// Five fixed toolbar link slots. InitializeForm fills at most five of them from the
        /// home-page table and keeps each URL in Tag.
        /// </summary>
        Command cmdHomePage1 = null;
        Command cmdHomePage2 = null;
        Command cmdHomePage3 = null;
        Command cmdHomePage4 = null;
        Command cmdHomePage5 = null;
        Command cmdOnline = null;
        Command cmdSystem = null;
        /// <summary>
        /// Tag holds "1" after a ProcessBar message and "0" otherwise. The click handler passes Tag
        /// == "1" on to FrmMsgList.
        /// </summary>
        Command cmdMsg = null;
        #endregion

        Command cmdStatus = null;
        /// <summary>
        /// Assigned in InitializeStatusBar. It recomputes the status-bar spacer width from the form
        /// width, and ResizeHost calls it when the size changes.
        /// </summary>
        Action AdjustStatusCenter = null;

        #region 插件程序集

        /// <summary>
        /// Cache of loaded plugin assemblies, keyed by the file name string exactly as passed in,
        /// using the default case-sensitive comparer.
        /// </summary>
        Dictionary<string, System.Reflection.Assembly> AddedAssemblys = new Dictionary<string, System.Reflection.Assembly>();

        #endregion

        /// <summary>
        /// Screenshot overlay that covers the form while a new page is built. See ShowMaskLayer.
        /// </summary>
        PictureBox Mask = null;

        #endregion

        #region 构 造

        /// <summary>
        /// Private constructor. Exec is the entry point, and it also starts InitializeForm, which
        /// the constructor does not call.
        /// </summary>
        private MainForm(SystemLogonData Data)
        {
            // Sets the XtraReports localizer for the whole process before any report is shown.
            DevExpress.XtraReports.Localization.ReportLocalizer.Active = new DxperienceXtraReportsLocalizationCHS();
            // Exceptions thrown on the UI thread's message loop go straight to ProcessException.
            Application.ThreadException += (o, e) => ProcessException(e.Exception);
            // Exceptions from other threads are logged first, then sent to the UI thread with
            // Invoke, because ProcessException shows dialogs and touches controls. They are
            // dropped while IsClosing is set.
            AppDomain.CurrentDomain.UnhandledException += (o, e) =>
            {
                if (IsClosing) return;
                Exception ex = e.ExceptionObject as Exception;
                // ExceptionObject may be a non-Exception object. Such objects are ignored.
                if (ex == null) return;
                SysLog.Write(ex);
                if (this.InvokeRequired)
                {
                    Action<Exception> handler = new Action<Exception>(ProcessException);
                    this.Invoke(handler, new object[] { ex });
                }
                else
                {
                    ProcessException(ex);
                }
            };

            InitializeComponent();
            // InitializeToolBar must come before InitializeSysMenu, which hangs its drop-down on
            // cmdSystem. InitializeStatusBar creates cmdStatus, cmdService and cmdProcess, which
            // the message handlers use.
            InitializeToolBar();
            InitializeStatusBar();
            tabHead.IsLimitWidth = true;
            this.ShowInTaskbar = true;

            // 在界面线程上先做完: Exec 随即调用的 InitializeForm 要用 LogonData 与 AssistPanel
            {
                // UserPaint together with AllPaintingInWmPaint and OptimizedDoubleBuffer makes the
                // form paint double-buffered, which reduces flicker.
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                AssistPanel = new Control();
                AssistPanel.Name = "AssistPanel";
                this.Text = ProductHelper.Application;
                LogonData = Data;
                // Visual setup inside InitializeConfig is posted to the message queue, so it runs
                // only after the constructor returns.
                InitializeConfig();
                InitializeSysMenu();
            }

            // Double-clicking the logo opens the administrator password prompt.
            picLogo.DoubleClick += (o, e) => OpenAdmin();
            tabHead.ItemCloseClick += (o, e) => ClosePluginPage(e.Item);
            LoadKeyEvent();
            // Paired with ReleaseAppLockProcess in OnClosed.
            ProgrameLock.RegisterAppLockProcess();
        }

        public MainForm()
            : this(null)
        {
        }

        /// <summary>
        /// Attaches Main_KeyDown to the main panels as well as the form, so F1 is handled when one
        /// of these panels has focus.
        /// </summary>
        private void LoadKeyEvent()
        {
            pnlBody.KeyDown += new KeyEventHandler(Main_KeyDown);
            pnlHost.KeyDown += new KeyEventHandler(Main_KeyDown);
            pnlLeft.KeyDown += new KeyEventHandler(Main_KeyDown);
            pnlHeader.KeyDown += new KeyEventHandler(Main_KeyDown);
            pnlTool.KeyDown += new KeyEventHandler(Main_KeyDown);
        }

        /// <summary>
        /// Tear-down order: release the app lock, unregister every MessagePool handler that
        /// InitializeForm registered, close all pages including home, then log out. Each step has
        /// its own try/catch, so a failure in one step does not skip the next, and base.OnClosed
        /// runs last.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Set first so the exception handlers stay silent during tear-down.
            IsClosing = true;
            #region 对程序授权的进程解除锁定关系

            try
            {
                ProgrameLock.ReleaseAppLockProcess();
            }
            catch { }

            #endregion

            try
            {
                // These calls mirror the Registry calls in InitializeForm one for one, with the
                // same handler for each message type.
                CurrentUser.MessagePool.UnRegistry(MessageType.SystemNotice, "", ShowMessagePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.Common, "", ShowMessagePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.SubSystemNotice, "", ShowMessagePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.Alarm, "", ShowMessagePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.UpdateClient, "", ShowMessagePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.PassChange, "", ShowMessagePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.HomePage, "", ShowMessageCachePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.LocalCache, "", ShowMessageCachePanel);
                CurrentUser.MessagePool.UnRegistry(MessageType.ProcessBar, "", ShowMessageCachePanel);


                CloseAll(true);
            }
            catch { }

            try
            {
                CurrentUser.Cdmp.Logout();
            }
            catch { }
            base.OnClosed(e);
        }

        /// <summary>
        /// When IsNeedConfimToClose is true, shows an OK/Cancel exit prompt with Cancel as the
        /// default button. On Cancel the callback sets e.Cancel. On OK it saves the job, language
        /// and window bounds through SaveState, ignoring any errors.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs ex) =>
            {
                if (ex.DialogResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    IsClosing = false;
                }
                else
                {
                    // 保存位置，退出有效
                    try
                    {
                        // 保存位置
                        if (CurrentUser.Habit.AutoSaveJob && CurrentUser.JobId != SaveState.Read("Position"))
                        {
                            // The job is written only when AutoSaveJob is on and it differs from
                            // the stored value. The language is handled the same way under
                            // AutoSaveLang.
                            SaveState.Write("Position", CurrentUser.JobId);
                        }
                        // 保存语言
                        if (CurrentUser.Habit.AutoSaveLang && CurrentUser.Language != SaveState.Read("Language"))
                        {
                            SaveState.Write("Language", CurrentUser.Language);
                        }
                        // Bounds are saved only when the top-left corner is left of 800 and above
                        // 600 and the window is larger than 400x300. Negative Left or Top is
                        // stored as 0, and twice the overhang is subtracted from the size. For
                        // example, Left=-8 and Width=1936 store FormLeft=0 and FormWidth=1920.
                        if (this.Left < 800
                                && this.Top < 600
                                && this.Width > 400
                                && this.Height > 300
                           )
                        {
                            SaveState.Write("FormLeft", Math.Max(this.Left, 0));
                            SaveState.Write("FormTop", Math.Max(this.Top, 0));
                            SaveState.Write("FormWidth", this.Width + Math.Min(this.Left, 0) * 2);
                            SaveState.Write("FormHeight", this.Height + Math.Min(this.Top, 0) * 2);
                        }
                    }
                    catch { }
                    IsClosing = false;
                }
            });
           if(IsNeedConfimToClose)
            MessageDialog.ShowMessage(clickHandler, LangMain.AskExitSys, MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button2);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Close is synchronous, so the closing handlers run before the SSO token cache is cleared.
        /// </summary>
        private void PerformExit()
        {
            this.Close();
            MiveRel.Sys.SSO.CleanTokenCache();
        }

        /// <summary>
        /// Places the message panel at 150 pixels high, 4 pixels from the right edge and 34 from
        /// the bottom, which is above the 30-pixel status bar. With a client size of 924x637 and a
        /// panel width W, Left = 920 - W and Top = 453.
        /// </summary>
        private void ResetMessageStyle()
        {
            Message.Height = 150;
            Message.Left = this.ClientSize.Width - Message.Width - 4;
            Message.Top = this.ClientSize.Height - Message.Height - 34;
            Message.BringToFront();
        }

        public delegate void OpenMessageDelegate(UserInfo User, MessageInfo Message);
        private delegate void MessageDelegate(UserInfo User, MessageInfo Message);
        /// <summary>
        /// Handler for the display-type MessagePool messages. When called off the UI thread it
        /// re-posts itself with BeginInvoke, which does not wait for the result. On the UI thread
        /// it branches on SubMsgType. DisplayMsg opens the panel, may bring the window to the top,
        /// and for Common messages also stores the message locally and updates the status text.
        /// DisplayCount writes the online count, and DisplayPage only opens the panel.
        /// </summary>
        private void ShowMessagePanel(UserInfo User, MessageInfo Message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OpenMessageDelegate(ShowMessagePanel), new object[] { User, Message });
            }
            else
            {
                if (Message != null)
                {
                    if (Message.SubMsgType == SubMessageType.DisplayMsg)
                    {
                        if (Message.MasterType == MessageType.Common || Message.MasterType == MessageType.SubSystemNotice || Message.MasterType == MessageType.Information)
                        {
                            // The window is raised only for Common, SubSystemNotice and
                            // Information messages, and only when the user's BringToFrontOnMsg
                            // habit is on.
                            if (CurrentUser.Habit.BringToFrontOnMsg) Win32.SetWindowsToTop(this);
                        }
                        ResetMessageStyle();
                        this.Message.Open(Message);

                        // 写消息到本地数据库
                        if (Message.MasterType == MessageType.Common)
                        {
                            MessageHelper.WriteLocalMessage(Message);
                            SetMsgType(Message);
                        }
                    }
                    else if (Message.SubMsgType == SubMessageType.DisplayCount)
                    {
                        string str = Message.Content.Length <= 3 ? string.Format("{0}人", Message.Content) : string.Format("{0}人", Message.Content);

                        cmdOnline.Text = str;
                    }
                    else if (Message.SubMsgType == SubMessageType.DisplayPage)
                    {
                        ResetMessageStyle();
                        this.Message.Open(Message);
                    }
                }
            }
        }

        /// <summary>
        /// Builds status text in the form "subject:content%". A subject longer than four characters
        /// is cut to five characters plus "..", so subject "Backup job" with content "40" gives
        /// "Backu..:40%". For ProcessBar messages with integer content, values below 100 show that
        /// text, while 100 or more opens the panel and restores the developer label. Non-integer
        /// content leaves the status unchanged, and any other message type resets it to
        /// ProductHelper.Devloper.
        /// </summary>
        private void SetMsgType(MessageInfo msg)
        {
            string txt = msg.Subject.Length > 4 ? msg.Subject.Substring(0, 5) + ".." : msg.Subject;
            txt = string.Format("{0}:{1}%", txt, msg.Content);

            // 设置未读状态
            if (msg.MasterType == MessageType.ProcessBar)
                cmdMsg.Tag = "1";
            else
                cmdMsg.Tag = "0";

            if (msg.MasterType == MessageType.ProcessBar)
            {
                int cent = 0;
                if (int.TryParse(msg.Content, out cent))
                {
                    if (string.IsNullOrEmpty(txt) || cent >= 100)
                    {
                        if (cent >= 100)
                            this.Message.Open(msg);
                        cmdStatus.Text = ProductHelper.Devloper;
                    }
                    else
                    {
                        cmdStatus.Text = txt;
                    }
                }
            }
            else
            {
                cmdStatus.Text = ProductHelper.Devloper;
            }
        }

        /// <summary>
        /// Handler for HomePage, LocalCache and ProcessBar messages. HomePage deletes the cache
        /// file named by PrimaryVal. ProcessBar stores the message, then either shows progress or
        /// updates the status text and switches back to the idle link once the content contains one
        /// of the two completion words. Any other type opens the message panel.
        /// </summary>
        private void ShowMessageCachePanel(UserInfo User, MessageInfo Message)
        {
            if (Message.MasterType == MessageType.HomePage)
            {
                LocalCacheHelper.DeleteCacheFile(Message.PrimaryVal);
            }
            else if (Message.MasterType == MessageType.ProcessBar)
            {
                // 写消息到本地数据库
                MessageHelper.WriteLocalMessage(Message);

                bool falg = Message.Content.Contains("成功") || Message.Content.Contains("失败");
                // Only two-character percentages take the progress path. "7%" shows as progress,
                // while "45%" has length 3 and goes through SetMsgType instead.
                if (Message.Content.Length == 2 && Message.Content.EndsWith("%"))
                    SwitchStatus(true, Message.Content);
                else
                {
                    SetMsgType(Message);
                    if (falg)
                        SwitchStatus(false, "");
                }
            }
            else
            {
                ResetMessageStyle();
                if (Message != null)
                {
                    MessageHelper.WriteLocalMessage(Message);
                    this.Message.Open(Message);
                    SetMsgType(Message);
                }
            }
        }

        /// <summary>
        /// true hides the service link and writes strMsg into cmdProcess when it exists. false
        /// shows the service link and hides cmdProcess.
        /// </summary>
        private void SwitchStatus(bool bIsProcess, string strMsg)
        {
            if (bIsProcess)
            {
                cmdService.Visible = false;
                if (null == cmdProcess)
                { }
                else
                {
                    cmdProcess.Text = strMsg;
                }
            }
            else
            {
                cmdService.Visible = true;
                if (null != cmdProcess)
                    cmdProcess.Visible = false;
            }
        }

        /// <summary>
        /// Adds an auto-sized link command with Dock set and AutoSizeAdjust 20. The overload below
        /// lets the caller choose the adjustment.
        /// </summary>
        private Command CreateCommandLink(CommandCollection Collection, string Text, string ImageKey, DockStyle Dock)
        {
            Command cmd = Collection.AddCommand(Text, "", ImageKey, HotKeys.None);
            cmd.Dock = Dock;
            cmd.AutoSizeAdjust = 20;
            cmd.AutoSize = true;
            return cmd;
        }

        private Command CreateCommandLink(CommandCollection Collection, string Text, string ImageKey, DockStyle Dock, int nAdjuest)
        {
            Command cmd = Collection.AddCommand(Text, "", ImageKey, HotKeys.None);
            cmd.Dock = Dock;
            cmd.AutoSizeAdjust = nAdjuest;
            cmd.AutoSize = true;
            return cmd;
        }

        /// <summary>
        /// CreateControlHandler replaces the default control with a StarCommandLabel, so the
        /// command renders as a label instead of a link.
        /// </summary>
        private Command CreateCommandLabel(CommandCollection Collection, string Text, DockStyle Dock)
        {
            Command cmd = Collection.AddCommand(Text, "", null, HotKeys.None);
            cmd.CreateControlHandler = () => new StarCommandLabel(); ;
            cmd.Dock = Dock;
            cmd.AutoSize = true;
            return cmd;
        }

        /// <summary>
        /// Fixed 3-pixel white "|" label used between status-bar links.
        /// </summary>
        private Command CreateCommandSeperator(CommandCollection Collection, DockStyle Dock)
        {
            Command cmd = Collection.AddCommand("|", null, null, HotKeys.None);
            cmd.CreateControlHandler = () => new StarCommandLabel(); ;
            cmd.Dock = Dock;
            cmd.ForeColor = Color.White;
            cmd.Width = 3;
            return cmd;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Registers this form as SkinHelper.CurrentMainForm at once, then posts the visual setup
        /// to SynchronizationContext.Current. InitializeComponent has already created controls,
        /// which installs the WinForms context on this thread, so Current is available here.
        /// </summary>
        private void InitializeConfig()
        {
            SkinHelper.CurrentMainForm = this;

            SynchronizationContext.Current.Post((object b) =>
            {
                try
                {
                    picLogo.SizeMode = PictureBoxSizeMode.CenterImage;
                    // The logo is read from ICONs\logo.gif under the startup path. If loading
                    // fails, the exception is swallowed and the logo stays empty.
                    picLogo.Image = Image.FromFile(Application.StartupPath + "\\ICONs\\logo.gif");
                }
                catch (Exception)
                {
                }

                #region 根据客户修改内容 程序图片 官网 电话 邮箱
                // These product fields are overwritten only when the posted callback runs.
                // cmdService's text was already built from Tel in InitializeStatusBar, whereas
                // cmdStatus reads HomePage at click time and so sees the new value.
                ProductHelper.HomePage = "http://www.vendor.example";
                ProductHelper.Tel = "400-0000-000";
                ProductHelper.Email = "mailto://service@vendor.example";
                #endregion

                pnlHeader.BackColor = Color.Transparent;
                pnlHeader.BackgroundImage = global::MiveRel.Client.Properties.Resources.bj_bar;
                pnlTool.BackColor = Color.Transparent;
                tabHead.BackColor = Color.Transparent;
                tabHead.Border = FrameBorder.None;
                tabPanel.Border = FrameBorder.None;
                tabPanel.Padding = new Padding(0);
                tabHead.Border = FrameBorder.None;
                // Moves pnlHost to the back of pnlBody's z-order, so sibling controls that overlap
                // it paint above it.
                pnlHost.SendToBack();

                tbTool.ContainerType = StarBorderPanel.SkinBackColorType.SysControl;
                lineTool.Visible = false;
            }, null);
        }

        #endregion

        #region ToolBar

        /// <summary>
        /// Builds the header toolbar as a CommandCollection and turns it into controls inside
        /// tbTool at the end. Left-docked commands are the user, position and account-set links, a
        /// 50-pixel spacer and five home-page slots. Right-docked commands are system, messages and
        /// online count.
        /// </summary>
        private void InitializeToolBar()
        {
            CommandCollection Commands = new CommandCollection();

            cmdUser = CreateCommandLink(Commands, "", null, DockStyle.Left);
            cmdUser.Align = HorizontalAlignment.Left;
            cmdUser.AutoSizeAdjust = -10;
            cmdUser.ForeColor = Color.Black;
            cmdUser.AutoSize = true;
            // Clicking the welcome text starts a user change through Reload(true).
            cmdUser.Click = (o, e) => Reload(true);

            cmdPosition = CreateCommandLink(Commands, "", null, DockStyle.Left, -10);
            cmdPosition.Align = HorizontalAlignment.Left;
            cmdPosition.ImageAlign = HorizontalAlignment.Right;
            cmdPosition.AutoSize = true;
            cmdPosition.ForeColor = Color.Black;

            cmdHisotryView = CreateCommandLink(Commands, "", null, DockStyle.Left, -10);
            cmdHisotryView.Align = HorizontalAlignment.Left;
            cmdHisotryView.ImageAlign = HorizontalAlignment.Right;
            cmdHisotryView.AutoSize = true;
            cmdHisotryView.ForeColor = Color.Black;
            cmdHisotryView.Visible = false;

            Command disparityInner = CreateCommandLabel(Commands, "", DockStyle.Left);
            disparityInner.AutoSize = false;
            disparityInner.Width = 50;

            cmdHomePage1 = CreateCommandLink(Commands, "", "", DockStyle.Left);
            // Each home-page link reads the URL from its Tag at click time, and the callback
            // passes what HttpHelper returns to OpenPage as a full refresh. The other four slots
            // are wired the same way.
            cmdHomePage1.Click = (o, e) => HttpHelper.OpenHttp(cmdHomePage1.Tag as string, (set) => { OpenPage(RefreshMode.Full, set); });
            cmdHomePage1.Align = HorizontalAlignment.Left;
            cmdHomePage1.Visible = false;
            cmdHomePage1.ForeColor = Color.Black;

            cmdHomePage2 = CreateCommandLink(Commands, "", "", DockStyle.Left);
            cmdHomePage2.Click = (o, e) => HttpHelper.OpenHttp(cmdHomePage2.Tag as string, (set) => { OpenPage(RefreshMode.Full, set); });
            cmdHomePage2.Align = HorizontalAlignment.Left;
            cmdHomePage2.Visible = false;
            cmdHomePage2.ForeColor = Color.Black;

            cmdHomePage3 = CreateCommandLink(Commands, "", "", DockStyle.Left);
            cmdHomePage3.Click = (o, e) => HttpHelper.OpenHttp(cmdHomePage3.Tag as string, (set) => { OpenPage(RefreshMode.Full, set); });
            cmdHomePage3.Align = HorizontalAlignment.Left;
            cmdHomePage3.Visible = false;
            cmdHomePage3.ForeColor = Color.Black;

            cmdHomePage4 = CreateCommandLink(Commands, "", "", DockStyle.Left);
            cmdHomePage4.Click = (o, e) => HttpHelper.OpenHttp(cmdHomePage4.Tag as string, (set) => { OpenPage(RefreshMode.Full, set); });
            cmdHomePage4.Align = HorizontalAlignment.Left;
            cmdHomePage4.Visible = false;
            cmdHomePage4.ForeColor = Color.Black;

            cmdHomePage5 = CreateCommandLink(Commands, "", "", DockStyle.Left);
            cmdHomePage5.Click = (o, e) => HttpHelper.OpenHttp(cmdHomePage5.Tag as string, (set) => { OpenPage(RefreshMode.Full, set); });
            cmdHomePage5.Align = HorizontalAlignment.Left;
            cmdHomePage5.Visible = false;
            cmdHomePage5.ForeColor = Color.Black;

            cmdSystem = CreateCommandLink(Commands, LangMain.System, "Base.system_ico.png", DockStyle.Right);
            cmdSystem.ForeColor = Color.Black;
            cmdSystem.Border = FrameBorder.None;
            cmdSystem.AutoSizeAdjust = -4;

            cmdMsg = CreateCommandLink(Commands, "消息", "Base.message_ico.png", DockStyle.Right);
            cmdMsg.ForeColor = Color.Black;
            cmdMsg.Border = FrameBorder.None;
            cmdMsg.AutoSize = true;
            cmdMsg.AutoSizeAdjust = -7;
            cmdMsg.Tag = "0";
            // The Tag is read when the click happens, so the latest SetMsgType state decides how
            // the message list opens.
            cmdMsg.Click = (o, e) => FrmMsgList.ShowMsgForm(cmdMsg.Tag.ToString() == "1");

            cmdOnline = CreateCommandLink(Commands, "在线", "HR.Item.gif", DockStyle.Right);
            cmdOnline.ForeColor = Color.Black;
            cmdOnline.Border = FrameBorder.None;
            cmdOnline.ToolTip = "在线人数";
            cmdOnline.AutoSizeAdjust = -7;
            cmdOnline.Click = (o, e) => MiveRel.Sys.OnlineUser.Exec();

            Commands.CreateControl<StarCommandLink>(tbTool);
        }

        #endregion

        #region 系统菜单

        /// <summary>
        /// Maps two known DevExpress skin names to display labels. Any other skin name is returned
        /// unchanged.
        /// </summary>
        private string GetMenuLang(string strSkinName)
        {
            if (strSkinName.Equals("Office 2007 Silver")) return "默认风格(经典蓝)";
            else if (strSkinName.Equals("DevExpress Style")) return "灰色天空";
            else
                return strSkinName;
        }

        /// <summary>
        /// Rebuilds the System drop-down by assigning a new StarContextMenu, so calling it again on
        /// reload replaces every item. It needs cmdSystem from InitializeToolBar and LogonData, and
        /// adds the password item only when LogonData.ChangePwd is true.
        /// </summary>
        private void InitializeSysMenu()
        {
            cmdSystem.DropDownMenu = new StarContextMenu();
            if (LogonData.ChangePwd)
            {
                mnuPwd = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuPwd, "Main.ChangePwd.gif", HotKeys.P);
                mnuPwd.Click = (o, e) => ModifyPwd.Exec();
            }
            mnuReload = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuReload, "Main.Reload.gif", HotKeys.R, mnuPwd != null);
            // Clears every local cache, starts the confirmed reload of the same user, then deletes
            // the logs folder under the base directory, ignoring any errors.
            mnuReload.Click = (o, e) =>
            {
                LocalCacheHelper.ResetAllLocalCache();
                Reload(false);
                try
                {
                    MiveRelExtend.DeleteDirectory(AppDomain.CurrentDomain.BaseDirectory + "logs");
                }
                catch { }
            }; ;
            mnuUser = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuUser, "Main.ChangeUser.gif", HotKeys.U, true);
            mnuUser.Click = (o, e) => Reload(true);

            bool bEnableChangeStyle = LogonData.ChangeStyle;
            bEnableChangeStyle = false;
            if (bEnableChangeStyle)
            {
                mnuTheme = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuStyle, HotKeys.None, true);
                LookAndFeelStyle s = MiveRelExtend.ParseEnum<LookAndFeelStyle>(SaveState.ThemeStyle, LookAndFeelStyle.Flat);
                List<string> SkinArray = new List<string>();
                SkinArray.Add("DevExpress Dark Style");
                string strSkinName = SaveState.ThemeSkin;
                StarMenuItem mnu;
                for (int i = 0; i < SkinManager.Default.Skins.Count; i++)
                {
                    SkinContainer skin = SkinManager.Default.Skins[i];

                    if (SkinArray.Contains(skin.SkinName)) continue;
                    mnu = new StarMenuItem(i == 0);
                    mnu.Text = GetMenuLang(skin.SkinName);
                    mnu.Tag = skin.SkinName;
                    if (skin.SkinName == strSkinName)
                    {
                        mnu.Checked = true;
                    }

                    mnu.Click = (o, e) =>
                    {
                        SaveState.ThemeSkin = skin.SkinName;

                        SkinHelper.LoadStyle();
                        foreach (StarMenuItem item in mnuTheme.Items)
                        {
                            if (item == mnuThemeForm)
                                continue;
                            item.Checked = skin.SkinName.Equals(item.Tag);
                        }
                        Refresh();
                    };
                    mnuTheme.Items.Add(mnu);
                }
            }

            mnuMyUsed = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuMyUsed, "Main.MyUsed.gif", HotKeys.H, true);
            mnuMyUsed.Click = (o, e) => MyHabit.Exec();
            mnuSaveOpen = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuSaveOpen, "Main.SaveOpen.gif", HotKeys.S, true);
            mnuSaveOpen.Click = (o, e) => SaveOpen();
            mnuCloseAll = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuCloseAll, HotKeys.C);
            mnuCloseAll.Click = (o, e) => PerformCloseAll();
            // The item is enabled only while a page is open. The home page is never added to
            // OpenedList, so it does not count.
            mnuCloseAll.EnabledMethod = (o, e) => OpenedList.Count > 0;
            mnuLock = cmdSystem.DropDownMenu.Items.Add("锁定应用", "Main.Pwd.gif", HotKeys.L);
            mnuLock.Click = (o, e) => ProgrameLock.ShowLockWindow(false);

            // 清空缓存
            mnuClearCache = cmdSystem.DropDownMenu.Items.Add("清空本地缓存", "Base.Clear.gif", HotKeys.None, true);
            // Clears the server-side form cache first and the local caches second.
            mnuClearCache.Click = (o, e) =>
            {
                CurrentUser.Cdmp.Invoke("ClearFormCache");
                LocalCacheHelper.ResetAllLocalCache();
                MessageDialog.ShowMessage("清空本地缓存成功！");
            };

            mnuBackRun = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuBackRun, HotKeys.B, true);
            // Shows the tray icon and hides the window. The tray icon's Click handler, set in
            // InitializeForm, brings the window back.
            mnuBackRun.Click = (o, e) =>
            {
                NotifyIcon.Visible = true;
                this.Hide();
            };

            // 左侧导航
            mnuLeftNavigate = cmdSystem.DropDownMenu.Items.Add("显示导航", HotKeys.None, true);
            // The toggle takes effect only after the user confirms a reload, because left
            // navigation is bound while the home page is rebuilt. The new state is saved in
            // SaveState.LeftNavigateShow and mirrored into SkinHelper.
            mnuLeftNavigate.Click = (ox, ex) =>
            {
                ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs e) =>
                {
                    if (e.DialogResult == DialogResult.Yes)
                    {
                        bool bShow = mnuLeftNavigate.Checked;
                        mnuLeftNavigate.Checked = !bShow;
                        MiveRel.Controls.SkinHelper.IsUseLeftNavigate = !bShow;
                        SaveState.LeftNavigateShow = !bShow;
                        Reload();
                    }
                });
                MiveRel.Window.MessageDialog.ShowMessage(clickHandler, LangMain.AskReload, MessageBoxButtons.YesNo);
            };
            // The check mark and SkinHelper flag are synced from the saved state each time the
            // menu is rebuilt.
            mnuLeftNavigate.Checked = SaveState.LeftNavigateShow;
            SkinHelper.IsUseLeftNavigate = SaveState.LeftNavigateShow;

            // 软件版本
            mnuVersion = cmdSystem.DropDownMenu.Items.Add("软件版本...", HotKeys.None, true);
            mnuVersion.Click = (o, e) => FrmFileInfo.Exec(LogonData);

            // 软件授权
            mnuVersion = cmdSystem.DropDownMenu.Items.Add("软件授权...", HotKeys.None, true);
            // ShowRightInfo(false) always opens the licence dialog, unlike the automatic check
            // after login.
            mnuVersion.Click = (o, e) => ShowRightInfo(false);

            mnuAbout = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuAbout, HotKeys.A, true);
            mnuAbout.Click = (o, e) => About.Exec();
            mnuExit = cmdSystem.DropDownMenu.Items.Add(LangMain.MenuExit, "Main.Exit.gif", HotKeys.E, true);
            mnuExit.Click = (o, e) => PerformExit();
        }

        #endregion

        #region StatusBar

        /// <summary>
        /// Builds the status bar. On the left are the developer label, a spacer, About, a separator
        /// and Contact, and both About and Contact open About.Exec. On the right are the
        /// online-service link and the progress link that SwitchStatus swaps in.
        /// </summary>
        private void InitializeStatusBar()
        {
            CommandCollection cmds = new CommandCollection();
            cmdStatus = CreateCommandLink(cmds, ProductHelper.Devloper, null, DockStyle.Left);
            cmdStatus.ForeColor = Color.White;
            cmdStatus.Font = new Font(this.Font.Name, 9, FontStyle.Regular, GraphicsUnit.Point);
            cmdStatus.Click = (o, e) => OpenUrl(ProductHelper.HomePage);
            Command disparity = CreateCommandLabel(cmds, "", DockStyle.Left);
            disparity.AutoSize = false;
            Command cmd = CreateCommandLink(cmds, LangMain.AboutUs, null, DockStyle.Left);
            cmd.Click = (o, e) => About.Exec();
            cmd.ForeColor = Color.White;
            CreateCommandSeperator(cmds, DockStyle.Left);
            cmd = CreateCommandLink(cmds, LangMain.ContactUs, null, DockStyle.Left);
            cmd.Click = (o, e) => About.Exec();
            cmd.ForeColor = Color.White;

            // The phone number is joined into the text here, once, at construction time.
            cmdService = CreateCommandLink(cmds, LangMain.OnlineService + ProductHelper.Tel, "Main.Online.gif", DockStyle.Right);
            cmdService.Click = (o, e) => OpenUrl("http://service.vendor.example");
            cmdService.ForeColor = Color.White;

            // 进度条
            cmdProcess = CreateCommandLink(cmds, "", null, DockStyle.Right);
            cmdProcess.ForeColor = Color.White;

            //adjust the status Text center
            AdjustStatusCenter = () => disparity.Width = this.Width / 2 - (MiveRelExtend.GetChineseLength(ProductHelper.Devloper)
                + MiveRelExtend.GetChineseLength(LangMain.AboutUs)) * 20;
            // Run once here so the layout is right before the first resize. ResizeHost runs it
            // again on every size change.
            AdjustStatusCenter();
            cmds.CreateControl<StarCommandLink>(sbStatus);
        }

        public void SetFormText(string Text)
        {
            this.Text = Text;
        }

        #endregion

        #region 重新加载

        delegate void ExceptionDelegate(Exception e);
        /// <summary>
        /// Always logs the exception and resets the wait form, cursor and activation, even while
        /// closing. Only the dialog is skipped when IsClosing is set. A ServerException marked
        /// IsWarning shows a plain message instead of the error dialog.
        /// </summary>
        private void ProcessException(Exception e)
        {
            SysLog.Write(e);
            StarControlPlusExtend.CloseWaitForm(this);
            this.Cursor = Cursors.Default;
            this.Activate();
            if (IsClosing) return;
            if (e is ServerException)
            {
                ServerException se = e as ServerException;
                if (se.IsWarning)
                    MessageDialog.ShowMessage(se.Message);
                else
                    MessageDialog.ShowError(e);
            }
            else
            {
                MessageDialog.ShowError(e);
            }
        }

        /// <summary>
        /// true opens ChangeUser and, when it completes, calls Reload with the pool captured before
        /// the change. Reload(MessagePool) can then unregister it and log out the previous user.
        /// false asks for confirmation and logs the same user in again.
        /// </summary>
        private void Reload(bool IsUserChanged)
        {
            if (IsUserChanged)
            {
                // Captured now, so the callback gets the pool that existed before the user change.
                // Reload(MessagePool) compares its UserId with the new current user.
                MessagePool pool = CurrentUser.MessagePool;
                ChangeUser.Exec(LogonData, (o, e) =>
                    {
                        this.Reload(pool);
                    });
            }
            else
            {
                ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs e) =>
                {
                    if (e.DialogResult == DialogResult.Yes)
                    {
                        Reload();
                    }
                });

                MessageDialog.ShowMessage(clickHandler, LangMain.AskReload, MessageBoxButtons.YesNo);
            }
        }
        /// <summary>
        /// Asks before switching between the normal and history account sets. On Yes it sets
        /// IsHistoryView, clears the local caches and reloads.
        /// </summary>
        private bool ReloadToHistory(string strMsg, bool bIsHistory)
        {
            bool bIsChanged = false;
            strMsg = MiveRelExtend.FormatEx("您确定要切换到[{0}]?", strMsg);
            ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs e) =>
            {
                if (e.DialogResult == DialogResult.Yes)
                {
                    UserHelper.Current.IsHistoryView = bIsHistory;
                    LocalCacheHelper.ResetAllLocalCache();
                    Reload();
                    bIsChanged = true;
                }
            });

            MessageDialog.ShowMessage(clickHandler, strMsg, MessageBoxButtons.YesNo);
            return bIsChanged;
        }
        /// <summary>
        /// Logs in again with the stored login data. The password is MD5-hashed to hex unless
        /// LogonData.Md5Encrypt says it already is, and the current pool is paused and handed on
        /// for cleanup. If login fails, the error is shown, every page is closed and the
        /// application exits.
        /// </summary>
        private void Reload()
        {
            try
            {
                // Failure to clear the server form cache does not stop the reload.
                CurrentUser.Cdmp.Invoke("ClearFormCache");
            }
            catch
            { }

            // 当前用户
            string oldName = CurrentUser.UserId;

            string strUser = LogonData.UserId;
            string pwd = LogonData.Password;
            if (!LogonData.Md5Encrypt)
            {
                pwd = pwd.GetMd5HashHex();
            }
            MessagePool poolLast = CurrentUser.MessagePool.Pause();
            try
            {
                CurrentUser.Cdmp.Login(strUser, pwd, false, CurrentUser.UI, CurrentUser.IsHistoryView);
                Reload(poolLast);
            }
            catch (Exception e)
            {
                ProcessException(e);
                CloseAll(true);
                PerformExit();
            }
        }

        /// <summary>
        /// Order matters here. Caches and pages are cleared and pending UI messages are pumped
        /// before the home page is disposed. Then the old pool loses all its handlers, and its user
        /// is logged out only if it differs from the current user. Finally menus, lists and tabs
        /// are emptied, and InitializeSysMenu and InitializeForm rebuild everything. A null pool
        /// skips the pool cleanup.
        /// </summary>
        private void Reload(MessagePool LastMessagePool)
        {
            LocalCacheHelper.ResetAllLocalCache();

            // 关闭所有窗体
            CloseAll(true);
            // Marks the left navigation panel for rebinding when the home page is created again.
            pnlLeft.SetNeedInit(true);
            Application.DoEvents();

            // 释放主系统控件
            if (MyHome != null)
            {
                MyHome.Dispose();
                MyHome = null;
            }

            // 再次登录
            if (LastMessagePool != null)
            {
                LastMessagePool.UnRegistryAll();
                // A same-user reload keeps the server session, and a user change logs the previous
                // user out.
                if (LastMessagePool.UserId != CurrentUser.UserId)
                {
                    CurrentUser.Cdmp.Logout(LastMessagePool.UserId);
                }
            }

            // 重新初始化
            mnuMain.Items.Clear();
            AutoRunList.Clear();
            AutoLoadedList.Clear();
            OpenedList.Clear();
            tabHead.Items.Clear();

            InitializeSysMenu();

            InitializeForm();
        }

        #endregion

        /// <summary>
        /// Saves the FuncNames of open tabs whose SettingInfo has both DllName and ClassName into
        /// the user habit and submits the AutoLoaded change. The home tab has no SettingInfo Tag,
        /// so it is skipped. The next InitializeForm creates headers for these names again.
        /// </summary>
        private void SaveOpen()
        {
            List<string> FuncNames = new List<string>();
            foreach (StarTabHeadItem item in tabHead.Items)
            {
                SettingInfo set = item.Tag as SettingInfo;
                if (set == null ||
                    MiveRelExtend.IsNullOrEmpty(set.DllName) ||
                    MiveRelExtend.IsNullOrEmpty(set.ClassName)
                    )
                {
                    continue;
                }
                FuncNames.Add(set.FuncName);
            }
            CurrentUser.Habit.AutoLoadedList = FuncNames.ToArray();
            CurrentUser.Habit.SubmitChanged("AutoLoaded");
        }

        private void CreateMenu()
        {
            if (CurrentUser.Habit.ShowMainMenu)
            {
                CreateRootMenu();
            }
            else
            {
                // Detaching mnuMain removes the menu bar from the form.
                mnuMain.Parent = null;
            }
        }

        /// <summary>
        /// Creates a fresh tray icon, disposing any previous one, and hooks up report previews. It
        /// then loads "_GetMainUserInfo" through the local cache, keyed by language, company, job,
        /// employee and UI key, and passes that data set to the overload below.
        /// </summary>
        private void InitializeForm()
        {
            if (NotifyIcon != null)
                NotifyIcon.Dispose();
            NotifyIcon = new NotifyIcon();
            NotifyIcon.Icon = this.Icon;
            NotifyIcon.Text = this.Text;
            SkinHelper.CurrentMainForm = this;
            NotifyIcon.Click += (o, e) =>
                {
                    this.Show();
                    NotifyIcon.Visible = false;
                };
            CurrentUser.RegisterAnyisitReportEvent(new Action<string>(ReportID =>
                UIReportViewHelper.ShowPreview(ReportID)));

            DataSet dsResult = CurrentUser.Cdmp.GetLocalCache<DataSet>("_GetMainUserInfo", CurrentUser.Language, CurrentUser.CorpId, CurrentUser.JobId, CurrentUser.EmployeeId, ClientUI.Current == null ? null : ClientUI.Current.Key);
            InitializeForm(dsResult);
        }

        /// <summary>
        /// Expects at least three tables: settings at index 0, habits at index 1 and home-page
        /// links at index 2. Habits are initialised first because later steps read them. Toolbar
        /// text that depends on user info is posted to run after this method returns. Settings are
        /// then initialised, menus built (which fills AutoRunList), the home page and tab headers
        /// created, the default page opened, and message handlers registered last.
        /// </summary>
        private void InitializeForm(DataSet Data)
        {
            CdmpSubSystem cdmpClient = CurrentUser.Cdmp;
            SkinHelper.CurrentMainForm = this;
            DataTable dt = Data.Tables[0];
            DataTable dtHabit = Data.Tables[1];
            DataTable dtHomePage = Data.Tables[2];

            cmdHomePage1.Visible = false;
            cmdHomePage2.Visible = false;
            cmdHomePage3.Visible = false;
            cmdHomePage4.Visible = false;
            cmdHomePage5.Visible = false;

            UserHabit habit = CurrentUser.Habit;
            habit.Initialize(dtHabit);

            SynchronizationContext.Current.Post(new SendOrPostCallback(b =>
            {
                if (dtHomePage.Rows.Count > 0)
                {
                    // Only the first five rows are used. With 7 rows, slots 1 to 5 are filled and
                    // rows 6 and 7 are ignored. With 2 rows, slots 3 to 5 stay hidden after the
                    // reset above.
                    int count = Math.Min(dtHomePage.Rows.Count, 5);
                    Command[] cmds = new Command[] { cmdHomePage1, cmdHomePage2, cmdHomePage3, cmdHomePage4, cmdHomePage5 };
                    for (int i = 0; i < count; i++)
                    {
                        cmds[i].ImageKey = dtHomePage.Rows[i].GetString("ImageKey");
                        cmds[i].Text = dtHomePage.Rows[i].GetString("AddressName");
                        cmds[i].Tag = dtHomePage.Rows[i].GetString("AddressUrl");
                        cmds[i].Visible = true;
                    }
                }

                cmdOnline.Visible = CurrentUser.IsShowOnlineUsers;

                //====================== insert user info
                if (cmdArea != null)
                {
                    Boolean bHasArea = CurrentUser.AreaList.Count > 0;
                    if (bHasArea)
                    {
                        cmdArea.DropDownMenu = new StarContextMenu();
                        foreach (AreaInfo info in CurrentUser.AreaList)
                        {
                            StarMenuItem item = cmdArea.DropDownMenu.Items.Add(info.AreaText, HotKeys.None);
                            item.Tag = info.AreaId;
                            if (CurrentUser.AreaId == info.AreaId)
                            {
                                item.Checked = true;
                                cmdArea.Text = item.Text;
                            }
                            // item is declared inside the loop, so each click handler captures its
                            // own menu item.
                            item.Click = (o, e) => SetArea(item);
                        }
                    }
                    cmdCurrentArea.Visible = bHasArea;
                    cmdArea.Visible = bHasArea;
                }

                cmdPosition.DropDownMenu = new StarContextMenu();
                foreach (JobInfo info in CurrentUser.JobList)
                {
                    StarMenuItem item;
                    string strOrgName = info.Organization.FullName;
                    // A missing organisation name becomes an empty string, so an entry reads like
                    // "Clerk ()".
                    if (MiveRelExtend.IsNullOrEmpty(strOrgName))
                        strOrgName = "";
                    string strText = string.Format("{0} ({1})", info.DisplayName, strOrgName);
                    item = cmdPosition.DropDownMenu.Items.Add(strText, HotKeys.None);
                    item.Tag = info.JobId;
                    if (CurrentUser.JobId == info.JobId)
                    {
                        item.Checked = true;
                    }
                    item.Click = (o, e) => SetPosition(item);
                }
                cmdPosition.Text = "<" + CurrentUser.CorpName + " " + CurrentUser.Job.DisplayName + ">";
                // The drop-down arrow image is shown only when the user has more than one job.
                cmdPosition.ImageKey = CurrentUser.JobList.Count > 1 ? "Base.drowns.png" : null;

                #region 创建帐套切换
                CreateHistoryView();
                #endregion
            }), null);

            // Must come before CreateMenu and the GetSetting calls below, which read the settings
            // loaded here.
            cdmpClient.InitializeSetting(dt, null);
            cmdUser.Text = LangMain.Welcome + " " + CurrentUser.EmployeeName;
            foreach (string strFuncName in CurrentUser.Habit.AutoLoadedList)
            {
                AutoLoadedList.Add(strFuncName);
            }
            CreateMenu();

            // The login record is written on a thread-pool thread, so a slow server call does not
            // block startup.
            ThreadPool.QueueUserWorkItem(new WaitCallback(b =>
            {
                OperateLogInfo info = new OperateLogInfo(OperateLogType.Click);
                info.SubSystemKey = "Sys";
                info.FormName = "System";
                info.Explain = LangMain.SystemLogin;
                CurrentUser.Cdmp.WriteLog(info);
            }));


            // The home page is created before the other tab headers so its header comes first.
            CreateHomePage();
            foreach (SettingInfo setting in AutoRunList)
            {
                CreateTabHead(setting);
            }
            // A saved name that no longer resolves to a setting is skipped. CreateTabHead only
            // adds a header whose click opens the page, so these pages are built on their first
            // click.
            foreach (string strFuncName in AutoLoadedList)
            {
                try
                {
                    SettingInfo setting = cdmpClient.GetSetting(strFuncName);
                    CreateTabHead(setting);
                }
                catch
                {
                }
            }

            // Opens the home page or SettingFirst, then the function named in the login data, if
            // any, so that function ends up selected.
            OpenDefault();
            if (!LogonData.OpenFunc.IsNullOrEmpty())
            {
                OpenPage(RefreshMode.Init, LogonData.OpenFunc);
            }

            // The message panel is cleared, put back on the form and collapsed to height 0.
            // ResetMessageStyle gives it its size when a message arrives.
            Message.MessageList.Clear();
            this.Controls.Add(Message);
            this.Message.Height = 0;
            // The pool is started before the handlers below are registered.
            CurrentUser.MessagePool.Start();
            DelayAwake.Initialize();
            CurrentUser.MessagePool.Registry(MessageType.SystemNotice, "", ShowMessagePanel);
            CurrentUser.MessagePool.Registry(MessageType.Common, "", ShowMessagePanel);
            CurrentUser.MessagePool.Registry(MessageType.SubSystemNotice, "", ShowMessagePanel);
            CurrentUser.MessagePool.Registry(MessageType.Alarm, "", ShowMessagePanel);
            CurrentUser.MessagePool.Registry(MessageType.UpdateClient, "", ShowMessagePanel);
            CurrentUser.MessagePool.Registry(MessageType.PassChange, "", ShowMessagePanel);

            CurrentUser.MessagePool.Registry(MessageType.HomePage, "", ShowMessageCachePanel);
            CurrentUser.MessagePool.Registry(MessageType.LocalCache, "", ShowMessageCachePanel);
            CurrentUser.MessagePool.Registry(MessageType.ProcessBar, "", ShowMessageCachePanel);

            // Task and Mail progress events open their page with the message's PrimaryVal stored
            // in setting.Tag.
            MessageHelper.RegisterBizProgressEvent("Task", (msgInfo) =>
            {
                SettingInfo setting = CurrentUser.Cdmp.GetSetting("Task", true);
                setting.Tag = msgInfo.PrimaryVal;
                OpenPage(RefreshMode.Full, setting);
            });

            MessageHelper.RegisterBizProgressEvent("Mail", (msgInfo) =>
            {
                SettingInfo setting = CurrentUser.Cdmp.GetSetting("Mail", true);
                setting.Tag = msgInfo.PrimaryVal;
                OpenPage(RefreshMode.Full, setting);
            });

            MessageHelper.RegisterBizProgressEvent("Alarm", (msgInfo) =>
            {
                // Alarm events need a FormId that resolves to a setting. Otherwise nothing opens.
                if (MiveRelExtend.IsNullOrEmpty(msgInfo.FormId)) return;
                SettingInfo setting = CurrentUser.Cdmp.GetSetting(msgInfo.FormId, true);
                if (setting == null)
                    return;
                OpenPage(RefreshMode.Full, setting);
            });
            MessageHelper.RegisterBizProgressEvent(MessageType.UpdateClient.ToString(), (msgInfo) =>
            {
                if (msgInfo.SubMsgType == SubMessageType.DisplayPage)
                {
                    UpdateHelper.CheckUpdate(LogonData, true, true, false, false);
                }
            });
            // Schedules ShowRightInfo(true) through ThreadDelayRun with an empty work step, so the
            // licence check comes after startup.
            CurrentUser.Cdmp.ThreadDelayRun(thd => { }, thd => { ShowRightInfo(true); }, null, 5);
        }

        /// <summary>
        /// In automatic mode the licence dialog appears only when CurrentUser.IsPassCheck is false.
        /// In manual mode it always appears. If FrmLicence.Exec returns true, a notice is shown and
        /// the form reloads. Otherwise the local caches are reset.
        /// </summary>
        private void ShowRightInfo(bool IsAutoShow)
        {
            string strMsg = "新的授权已成功导入,请点击\"确定\"进行重新加载，以启用授权";
            if (IsAutoShow)
            {
                if (!CurrentUser.IsPassCheck)
                {
                    if (FrmLicence.Exec(this))
                    {
                        MessageDialog.ShowMessage(strMsg);
                        Reload();
                    }
                    else
                    {
                        LocalCacheHelper.ResetAllLocalCache();
                    }
                }
            }
            else
            {
                if (FrmLicence.Exec(this))
                {
                    MessageDialog.ShowMessage(strMsg);
                    Reload();
                }
                else
                {
                    LocalCacheHelper.ResetAllLocalCache();
                }
            }
        }

        /// <summary>
        /// Does nothing unless history is enabled. It builds two fixed entries, normal at index 0
        /// and history at index 1, and FormatHistoryViewText relies on that order. The initial
        /// check follows CurrentUser.IsHistoryView.
        /// </summary>
        private void CreateHistoryView()
        {
            if (!CurrentUser.IsEnabledHistory) return;
            cmdHisotryView.Visible = true;

            cmdHisotryView.DropDownMenu = new StarContextMenu();

            StarMenuItem item1 = new StarMenuItem();
            item1.Text = "ETS正式帐套";
            item1.Click = (o, e) =>
            {
                if (ReloadToHistory(item1.Text, false))
                {
                    FormatHistoryViewText(item1.Text, false);
                    item1.Checked = true;
                }
            };
            cmdHisotryView.DropDownMenu.Items.Add(item1);
            StarMenuItem item2 = new StarMenuItem();
            item2.Text = "ETS历史帐套";
            cmdHisotryView.DropDownMenu.Items.Add(item2);
            item2.Click = (o, e) =>
            {
                if (ReloadToHistory(item2.Text, true))
                {
                    FormatHistoryViewText(item2.Text, true);
                    item2.Checked = true;
                }
            };

            cmdHisotryView.Text = "<ETS正式帐套>";
            cmdHisotryView.ImageKey = "Base.drowns.png";

            if (CurrentUser.IsHistoryView)
            {
                FormatHistoryViewText(item2.Text, true);
                item2.Checked = true;
            }
            else
            {
                FormatHistoryViewText(item1.Text, false);
                item1.Checked = true;
            }
        }
        /// <summary>
        /// Sets the current account-set flag, shows its name in the link, and checks exactly one of
        /// the two entries by index.
        /// </summary>
        private void FormatHistoryViewText(String strText, bool bIsHistoryCurrent)
        {
            UserHelper.Current.IsHistoryView = bIsHistoryCurrent;
            cmdHisotryView.Text = MiveRelExtend.FormatEx("<当前帐套:{0}>", strText);
            foreach (StarMenuItem item in cmdHisotryView.DropDownMenu.Items)
                item.Checked = false;
            if (bIsHistoryCurrent)
            {
                cmdHisotryView.DropDownMenu.Items[1].Checked = true;
            }
            else
            {
                cmdHisotryView.DropDownMenu.Items[0].Checked = true;
            }
        }

        #region Reload Boss
        /// <summary>
        /// Tag holds the area id, and choosing the current area does nothing. On Yes the server and
        /// local area fields are changed before the reload with the current pool. On No the item is
        /// unchecked.
        /// </summary>
        private void SetArea(StarMenuItem Item)
        {
            string sAreaId = Item.Tag as string;
            if (sAreaId == CurrentUser.AreaId)
            {
                return;
            }

            ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs e) =>
            {
                if (e.DialogResult == DialogResult.Yes)
                {
                    CurrentUser.ChangeArea(sAreaId);
                    CurrentUser.AreaId = sAreaId;
                    CurrentUser.AreaText = Item.Text;
                    Reload(CurrentUser.MessagePool);
                    Item.Checked = true;
                }
                else
                {
                    Item.Checked = false;
                }
            });
            MessageDialog.ShowMessage(clickHandler, LangMain.AskReload, MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Choosing the current job does nothing. On Yes the server switch sends "1" or "0" for
        /// AutoSaveJob, a returned job table refreshes the area list, and the job changes before
        /// the reload. On No the item is unchecked.
        /// </summary>
        private void SetPosition(StarMenuItem Item)
        {
            string sPositionId = Item.Tag.ToStringEx();
            if (sPositionId != CurrentUser.JobId)
            {
                ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs e) =>
                {
                    if (e.DialogResult == DialogResult.Yes)
                    {
                        IDataTransfer dt = CurrentUser.Cdmp.Invoke("ChangePosition", sPositionId, CurrentUser.Habit.AutoSaveJob ? "1" : "0");
                        DataTable dtJobList = dt.PopupDataTable();
                        if (dtJobList != null)
                        {
                            CurrentUser.InitializeAreaList(dtJobList);
                        }
                        CurrentUser.ChangeJob(sPositionId);

                        Reload(CurrentUser.MessagePool);
                        Item.Checked = true;
                    }
                    else
                    {
                        Item.Checked = false;
                    }
                });

                MessageDialog.ShowMessage(clickHandler, LangMain.AskReload, MessageBoxButtons.YesNo);
            }
        }
        #endregion

        #region 二级菜单

        /// <summary>
        /// Builds top-level menu items without images between BeginInit and EndInit. Settings with
        /// IsMenu false are skipped, together with their subtree.
        /// </summary>
        private void CreateRootMenu()
        {
            mnuMain.BeginInit();
            List<SettingInfo> ListRootSetting = CurrentUser.Cdmp.GetRootSettingList();
            StarMenuItem item;
            foreach (SettingInfo setting in ListRootSetting)
            {
                if (setting.IsMenu == false)
                {
                    continue;
                }

                item = CreateMenuItem(setting, false, false);
                CreateSubMenu(setting, item);
                mnuMain.Items.Add(item);
            }
            mnuMain.EndInit();
        }

        /// <summary>
        /// Recursive. A group break starts whenever MenuGroup differs from the previous visible
        /// sibling. Groups A, A, B give break flags true, false, true. If the first group is null,
        /// the first item gets no break.
        /// </summary>
        private void CreateSubMenu(SettingInfo Setting, StarMenuItem Parent)
        {
            string strLastGroupName = null;
            string strGroupName;
            bool bBeginGroup;
            StarMenuItem mnu;

            foreach (SettingInfo setting in Setting.DetailList)
            {
                if (setting.IsMenu == false)
                {
                    continue;
                }

                if (SettingFirst == null && !MiveRelExtend.IsNullOrEmpty(setting.FuncName))
                {
                    SettingFirst = setting;
                }
                strGroupName = setting.MenuGroup;
                bBeginGroup = strLastGroupName != strGroupName;
                mnu = CreateMenuItem(setting, true, bBeginGroup);

                if (bBeginGroup)
                {
                    strLastGroupName = strGroupName;
                }
                CreateSubMenu(setting, mnu);
                Parent.Items.Add(mnu);
            }
        }

        /// <summary>
        /// The click handler captures this Setting and opens it as a full refresh. Auto-run
        /// settings are collected here at every menu level, which is why Reload clears AutoRunList
        /// first.
        /// </summary>
        private StarMenuItem CreateMenuItem(SettingInfo Setting, bool CreateImage, bool BeginGroup)
        {
            StarMenuItem mnu = new StarMenuItem(BeginGroup);
            mnu.Text = Setting.ShowText;
            mnu.HotKey = Setting.HotKey;
            if (CreateImage && !String.IsNullOrEmpty(Setting.ImageKey))
            {
                mnu.ImageKey = Setting.ImageKey;
            }
            mnu.Click += (o, e) => OpenPage(RefreshMode.Full, Setting);
            if (Setting.IsAutoRun)
            {
                AutoRunList.Add(Setting);
            }

            return mnu;
        }

        #endregion

        #region 系统程序
        /// <summary>
        /// Holds IsClosing for the duration. A tab with no SettingInfo, or one that is not open,
        /// just has its header removed. Otherwise the plugin decides through RequestClosePage and
        /// calls closeHandler when it agrees. finally resets IsClosing as soon as RequestClosePage
        /// returns, so a handler that runs later does so with IsClosing false.
        /// </summary>
        private void ClosePluginPage(StarTabHeadItem Item)
        {
            try
            {
                IsClosing = true;
                SettingInfo setting = Item.Tag as SettingInfo;
                if (setting == null || !OpenedList.ContainsKey(setting))
                {
                    if (tabHead.Items.Contains(Item))
                    {
                        tabHead.Items.Remove(Item);
                    }
                    return;
                }

                IPluginPage plugin = OpenedList[setting];
                EventHandler closeHandler = new EventHandler((object o, EventArgs e) =>
                {
                    OpenedList.Remove(setting);
                    if (tabHead.Items.Contains(Item))
                    {
                        tabHead.Items.Remove(Item);
                    }
                    AssistPanel.Parent = null;

                    pnlLeft.Parent = null;
                    // Another page is activated before this plugin is removed from tabPanel and
                    // disposed.
                    OpenPreviousPluginPage();

                    if (plugin != null)
                    {
                        if (tabPanel.Contains(plugin))
                        {
                            tabPanel.RemoveItem(plugin);
                        }
                        (plugin as IDisposable).Dispose();
                        PlatformHelper.RecycleMemory();
                    }
                });
                if (plugin == null)
                {
                    closeHandler(this, EventArgs.Empty);
                }
                else
                {
                    plugin.RequestClosePage(closeHandler);
                }
            }
            catch { }
            finally
            {
                IsClosing = false;
            }
        }

        /// <summary>
        /// Goes home when the home tab is selected or nothing is open. Otherwise it selects the
        /// last page in OpenedList and performs its header click, which opens that page again
        /// through the header's handler.
        /// </summary>
        private void OpenPreviousPluginPage()
        {
            if (tabHead.SelectedItem == CommandHome || OpenedList.Count == 0)
            {
                OpenDefault();
            }
            else
            {
                IPluginPage plugin = OpenedList.Values.Last();

                if (plugin != null)
                {
                    tabHead.SelectedItem = plugin.PageHeader as StarTabHeadItem;
                    tabHead.SelectedItem.PerformClick();
                }
                else
                {
                    OpenDefault();
                }
            }
        }

        private bool CheckCanClose(string FuncName)
        {
            if (CurrentUser.Cdmp.ExistSetting(FuncName))
            {
                SettingInfo setting = CurrentUser.Cdmp.GetSetting(FuncName);
                if (OpenedList.ContainsKey(setting))
                {
                    IPluginPage plugin = OpenedList[setting];
                    if (plugin != null)
                    {
                        if (!plugin.CheckCanClose())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// OK/Cancel prompt with Cancel as the default button. After OK, CloseAll(false) keeps the
        /// home page and OpenDefault selects it.
        /// </summary>
        private void PerformCloseAll()
        {
            ClosedEventHandler clickHandler = new ClosedEventHandler((object o, ClosedEventArgs e) =>
            {
                if (e.DialogResult == DialogResult.OK && CloseAll(false))
                {
                    OpenDefault();
                }
            });
            MessageDialog.ShowMessage(clickHandler, LangMain.AskCloseAll, MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button2);
        }

        /// <summary>
        /// Closes and disposes every page in OpenedList without asking, using PerformClosePage
        /// rather than RequestClosePage. Errors are swallowed so the lists are still cleared.
        /// CloseHome=false puts MyHome and CommandHome back, and true leaves the tab area empty, as
        /// on reload and on close. It always returns true.
        /// </summary>
        private bool CloseAll(bool CloseHome)
        {
            IsClosing = true;
            AssistPanel.Parent = null;

            pnlLeft.Parent = null;
            try
            {
                foreach (SettingInfo setting in OpenedList.Keys)
                {
                    IPluginPage page = OpenedList[setting];
                    if (page != null)
                    {
                        page.PerformClosePage();
                    }

                    if (page != null) ((IDisposable)page).Dispose();
                }
                PlatformHelper.RecycleMemory();
            }
            catch { }
            tabHead.SuspendLayout();
            tabPanel.SuspendLayout();

            OpenedList.Clear();
            tabHead.Items.Clear();
            tabPanel.Controls.Clear();
            if (!CloseHome)
            {
                tabPanel.Controls.Add(MyHome);
                // Setting null first makes the next assignment a real change, even if MyHome was
                // already selected.
                tabPanel.SelectedItem = null;
                tabPanel.SelectedItem = MyHome;
                tabHead.Items.Add(CommandHome);
            }

            tabPanel.ResumeLayout();
            tabHead.ResumeLayout();
            IsClosing = false;

            return true;
        }

        /// <summary>
        /// When a Home setting exists, it creates the home page or adds it back and refreshes it,
        /// selects its header and panel, sets up left navigation and raises the home-index event.
        /// Without a Home setting it opens SettingFirst, if any.
        /// </summary>
        private void OpenDefault()
        {
            if (CurrentUser.Cdmp.ExistSetting("Home"))
            {
                if (MyHome == null)
                {
                    CreateHomePage();
                }
                else
                {
                    MyHome.Visible = false;
                    tabPanel.AppendItem(MyHome);
                    MyHome.RefreshPage(RefreshMode.Full);
                    ReBuildNavigate(MyHome.Setting);
                }

                tabHead.SelectedItem = CommandHome;
                tabPanel.SelectedItem = MyHome;

                if (MyHome != null)
                    MyHome.InitializeLeftNavigate(pnlLeft);

                MyHome.InitializeRightPanel();
                CurrentUser.MessagePool.RaiseHomeIndexChange();
            }
            else if (SettingFirst != null)
            {
                OpenPage(RefreshMode.Init, SettingFirst);
            }
        }
        // 重建导航
        private void ReBuildNavigate(SettingInfo set)
        {
            pnlLeft.Visible = SaveState.LeftNavigateShow;
            if (SaveState.LeftNavigateShow)
            {
                pnlLeft.BindChildItem(this, true);
                if (set != null)
                    pnlLeft.SetSelect(set);
            }
        }
        /// <summary>
        /// Runs only when MyHome is null. An empty HomePageKey gives the built-in HomePage;
        /// otherwise the configured class is created by reflection, falling back to HomePage if
        /// that fails. The home header cannot be closed and has no Tag, so SaveOpen and
        /// ClosePluginPage treat it differently from other tabs.
        /// </summary>
        private void CreateHomePage()
        {
            if (null == MyHome)
            {
                MyHome = CurrentUser.HomePageKey.IsNullOrEmpty() ? new HomePage() : CreateClass(CurrentUser.HomePageDll, CurrentUser.HomePageClass) as BaseHomePage;
                // 配置的主页加载不了(已提示)时用默认主页
                if (MyHome == null)
                    MyHome = new HomePage();
                MyHome.Dock = DockStyle.Fill;
                MyHome.Visible = false;
                tabPanel.AppendItem(MyHome);
                ReBuildNavigate(MyHome.Setting);

                // 形成主页菜单
                SettingInfo SettingIndex = CurrentUser.Cdmp.GetSetting("Home");
                MyHome.InitializePage(this, SettingIndex, AssistPanel, SettingIndex.IsPopup);
                MyHome.InitializeLeftNavigate(pnlLeft);

                CommandHome = CreateTabHead(false);
                CommandHome.Text = LangMain.HomePage;
                CommandHome.HelpUrl = SettingIndex.HelpUrl;
                CommandHome.Click = (o, e) => OpenDefault();
                CommandHome.ImageKey = "Main.Home.gif";
                tabHead.Items.Add(CommandHome);
            }
        }

        /// <summary>
        /// Compares the typed value, lowercased, with the server option AdminPassword. A stored
        /// value containing uppercase letters therefore never matches. On a match IsAdmin is set,
        /// and nothing here clears it again.
        /// </summary>
        private void OpenAdmin()
        {
            InputString.Exec((value) =>
            {
                // 管理员密码取自服务器选项 AdminPassword
                DataTable dt = CurrentUser.Cdmp.GetOption("AdminPassword");
                if (dt.Rows.Count > 0 && value.ToLower() == dt.Rows[0].GetString("Value"))
                {
                    CurrentUser.IsAdmin = true;
                }
            }, LangMain.AdminText, LangMain.AdminPwdInfo, string.Empty, true);
        }

        /// <summary>
        /// FuncName打开界面
        /// </summary>
        public bool OpenPage(RefreshMode Mode, string FuncName, params string[] Parameter)
        {
            try
            {
                SettingInfo setting = CurrentUser.Cdmp.GetSetting(FuncName);
                if (setting.ClassName.Equals("MiveRel.Sys.OpenPrograms"))
                {
                    OpenPrograms(FuncName);
                    return true;
                }

                if (Parameter != null && Parameter.Length > 0)
                {
                    setting.Parameter.Initialize(Parameter);
                }

                OpenPage(Mode, setting);
                return true;
            }
            catch (Exception e)
            {
                StarControlPlusExtend.CloseWaitForm(this);
                MessageDialog.ShowError(e);
            }
            return false;
        }

        /// <summary>
        /// Runs inside the wait form and has three paths. A popup gets a new page in PopupPageHost
        /// every time and is not tracked. An open page is re-attached, selected, moved to the end
        /// of OpenedList and refreshed, with Init mapped to Full. A new page is checked against
        /// MaxOpenPages, created, registered and refreshed. finally closes the wait form and hides
        /// the mask on every path.
        /// </summary>
        private bool OpenPage(RefreshMode Mode, SettingInfo Setting)
        {
            return StarControlPlusExtend.ShowWaitForm<bool>(this, () =>
            {
                try
                {
                    if (Setting.ClassName.Equals("MiveRel.Sys.OpenPrograms"))
                    {
                        OpenPrograms(Setting.FuncName);
                        return true;
                    }

                    if (Setting.IsPopup)
                    {
                        IPluginPage page = CreatePage(Setting);
                        if (page != null)
                        {
                            PopupPageHost.Exec(this, Setting, page);
                        }
                    }
                    else if (OpenedList.ContainsKey(Setting) && OpenedList[Setting] != null)
                    {
                        IPluginPage page = OpenedList[Setting];
                        // A Refresh is refused while the page reports it cannot close, which
                        // protects unsaved work.
                        if (Mode == RefreshMode.Refresh && !page.CheckCanClose())
                        {
                            MessageDialog.ShowMessage(LangMain.CanNotRefreshLocate);
                            return false;
                        }
                        this.tabPanel.Controls.Add(page as Control);
                        StarTabHeadItem item = page.PageHeader as StarTabHeadItem;
                        if (null == item)
                        {
                            item = CreateTabHead(Setting);
                        }

                        item.HelpUrl = Setting.HelpUrl;
                        tabHead.SelectedItem = item;
                        tabPanel.SelectedItem = page as Control;
                        (page as Control).Focus();
                        OpenedList.Remove(Setting);
                        SwitchLeftNavigate(page);
                        OpenedList.Add(Setting, page);
                        page.InitializeRightPanel();
                        page.RefreshPage(Mode == RefreshMode.Init ? RefreshMode.Full : Mode);
                    }
                    else
                    {
                        int formWidth = tabHead.Items.Cast<StarTabHeadItem>().Sum(p => p.Width);

                        // The count includes the home tab. With MaxOpenPages 10, the home tab plus
                        // 9 page tabs refuses the next page.
                        if (tabHead.Items.Count >= CurrentUser.Habit.MaxOpenPages)
                        {
                            MessageDialog.ShowMessage(LangMain.MoreForm);
                            return false;
                        }

                        IPluginPage page = CreatePage(Setting);

                        // A null page means creation failed and CreateClass has already shown a
                        // message, so it returns true without showing a second error.
                        if (page == null)
                            return true;

                        // Covers the form with a screenshot so the new page lays out underneath it
                        // unseen.
                        ShowMaskLayer();

                        Control ctrlPage = page as Control;

                        this.tabPanel.AppendItem(ctrlPage);
                        page.InitializePage(this, Setting, AssistPanel, Setting.IsPopup);
                        // Reuses a header with the same FuncName, such as one created for an
                        // auto-loaded tab, instead of adding a second one.
                        StarTabHeadItem item = tabHead.Items.Find(itm => itm.Name == Setting.FuncName);
                        if (null == item)
                        {
                            item = CreateTabHead(Setting);
                        }

                        item.HelpUrl = Setting.HelpUrl;
                        page.PageHeader = item;
                        tabHead.SelectedItem = item;
                        tabPanel.SelectedItem = ctrlPage;
                        ctrlPage.Focus();
                        if (!OpenedList.ContainsKey(Setting))
                        {
                            OpenedList.Add(Setting, page);
                        }

                        SwitchLeftNavigate(page);

                        page.InitializeRightPanel();
                        page.RefreshPage(RefreshMode.Full);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    ProcessException(e);
                }
                finally
                {
                    StarControlPlusExtend.CloseWaitForm(this);
                    HideMaskLayer();
                }
                return false;
            });
        }

        /// <summary>
        /// Reads User\MenuCfg.quavevo under the startup path and starts the FilePath of the first
        /// entry whose SettingKey matches. Nothing happens if the file yields nothing or no entry
        /// matches.
        /// </summary>
        private void OpenPrograms(string strSettingKey)
        {
            MiveRel.Sys.CustomMenu.MenuCfg MenuCfg = MiveRel.Core.Helper.DataTableHelper
                .DeserializeDataTable<MiveRel.Sys.CustomMenu.MenuCfg>(Application.StartupPath + @"\User\MenuCfg.quavevo");

            if (MenuCfg != null && MenuCfg.ListMenu.Count > 0)
            {
                MiveRel.Sys.CustomMenu.MenuItem FstCustomMenu = MenuCfg.ListMenu
                    .Where(p => p.SettingKey.Equals(strSettingKey))
                    .FirstOrDefault();

                if (FstCustomMenu != null && !string.IsNullOrEmpty(FstCustomMenu.SettingKey))
                {
                    System.Diagnostics.Process.Start(FstCustomMenu.FilePath);
                }
            }
        }

        /// <summary>
        /// Only home-page type pages set up left navigation, and only while it is enabled.
        /// </summary>
        private void SwitchLeftNavigate(IPluginPage plugin)
        {
            if (SaveState.LeftNavigateShow &&
                    (plugin is BaseHomePage)
            )
                plugin.InitializeLeftNavigate(pnlLeft);
        }
        #endregion

        #region 插件程序
        /// <summary>
        /// Returns null when DllName or ClassName is empty or the instance cannot be created.
        /// Throws PromptException when the created object is not an IPluginPage.
        /// </summary>
        public IPluginPage CreatePage(SettingInfo Setting)
        {
            if (Setting.DllName.IsNullOrEmpty() || Setting.ClassName.IsNullOrEmpty())
            {
                return null;
            }
            object plugin = CreateClass(Setting.DllName, Setting.ClassName);
            if (plugin == null)
            {
                return null;
            }
            else if (plugin is IPluginPage)
            {
                return plugin as IPluginPage;
            }
            else throw new PromptException(LangMain.NotIFrame);
        }
        #endregion

        #region TabHead
        /// <summary>
        /// Name holds FuncName, which OpenPage searches for. The click handler resolves the page
        /// again by FuncName, so it opens whatever is currently registered for that name.
        /// </summary>
        private StarTabHeadItem CreateTabHead(SettingInfo Setting)
        {
            StarTabHeadItem item = CreateTabHead(true);
            item.Name = Setting.FuncName;
            item.Text = Setting.ShowText;
            item.ImageKey = Setting.ImageKey;
            item.Tag = Setting;
            item.Click = (o, e) => OpenPage(RefreshMode.Full, Setting.FuncName);
            tabHead.Items.Add(item);
            return item;
        }

        /// <summary>
        /// ShowClose is false only for the home tab.
        /// </summary>
        private StarTabHeadItem CreateTabHead(bool ShowClose)
        {
            return new StarTabHeadItem()
            {
                ShowClose = ShowClose,
                UnSelectedColor = HeadItemColor,
                SelectedColor = SelectedHeadItemColor,
                AutoSize = true
            };
        }
        #endregion

        #region  动态加载

        /// <summary>
        /// Returns a cached assembly when one exists. The path is BaseDirectory + FileName. A
        /// missing file in single-version mode shows a message and returns null; otherwise LoadFrom
        /// is still tried, and its exception is shown and gives null. Failed loads are not cached,
        /// so they are retried on the next call.
        /// </summary>
        private System.Reflection.Assembly LoadAssembly(string FileName)
        {
            if (AddedAssemblys.ContainsKey(FileName)) return AddedAssemblys[FileName];
            try
            {
                System.Reflection.Assembly Plugin = null;
                string strPath = AppDomain.CurrentDomain.BaseDirectory + FileName;
                string version = "0";
                if (!File.Exists(strPath))
                {
                    if (ProductHelper.IsSingleVersion)
                    {
                        MessageDialog.ShowMessage(LangMain.DllNotExist, FileName);
                        return null;
                    }
                }
                else
                {
                    version = MiveRelExtend.GetVersionTime(strPath);
                }
                Plugin = System.Reflection.Assembly.LoadFrom(strPath);
                AddedAssemblys.Add(FileName, Plugin);
                return Plugin;
            }
            catch (Exception e)
            {
                MessageDialog.ShowError(e);
                return null;
            }
        }

        /// <summary>
        /// An empty FileName means the executing assembly. The type is looked up ignoring case.
        /// When CreateInstance finds no such type it returns null, and the user is told which DLL
        /// and class failed.
        /// </summary>
        private object CreateClass(string FileName, string ClassName)
        {
            System.Reflection.Assembly Plugin = FileName.IsNullOrEmpty() ? System.Reflection.Assembly.GetExecutingAssembly() : LoadAssembly(FileName);
            if (Plugin == null)
            {
                return null;
            }
            try
            {
                object page = Plugin.CreateInstance(ClassName, true);
                if (page == null)
                {
                    string strMessage = string.Format(LangMain.DllOrClassFault, FileName, ClassName);
                    MessageDialog.ShowMessage(strMessage);
                }
                return page;
            }
            catch (Exception e)
            {
                MessageDialog.ShowError(e);
                return null;
            }
        }
        #endregion

        #region Mask Layer

        /// <summary>
        /// Skipped while the mask is already attached. It adds a PictureBox over the whole client
        /// area, copies the screen under it into a bitmap, and pumps messages so the frozen image
        /// paints before the caller continues. Any error leaves the form without a mask.
        /// </summary>
        private void ShowMaskLayer()
        {
            try
            {
                if (Mask == null)
                {
                    Mask = new PictureBox();
                }
                if (Mask.Parent == null)
                {
                    Mask.Left = 0;
                    Mask.Top = 0;
                    Mask.Size = this.ClientSize;
                    this.Controls.Add(Mask);
                    Mask.BringToFront();
                    Bitmap image = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                    Graphics g = Graphics.FromImage(image);
                    Point p;
                    try
                    {
                        p = Mask.PointToScreen(Point.Empty);
                        g.CopyFromScreen(p.X, p.Y, 0, 0, this.ClientSize);
                    }
                    finally
                    {
                        if (g != null) g.Dispose();
                    }

                    Mask.Image = image;
                    Application.DoEvents();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes the screenshot and detaches the mask. The PictureBox itself is kept for the
        /// next use.
        /// </summary>
        private void HideMaskLayer()
        {
            if (Mask != null)
            {
                if (Mask.Image != null)
                {
                    Mask.Image.Dispose();
                    Mask.Image = null;
                }
                Mask.Parent = null;
            }
        }

        #endregion

        #region Control
        /// <summary>
        /// Returns false for a null control or a key that already exists. The control is hidden
        /// before the key check, so a duplicate call still hides the control passed in. New
        /// controls are added to the form itself, not to pnlHideArea.
        /// </summary>
        public bool AddSubControl(string strKey, Control ctrl)
        {
            if (null == ctrl) return false;
            if (null == pnlHideArea)
            {
                pnlHideArea = new StarPanel();
                this.Controls.Add(pnlHideArea);

                pnlHideArea.Visible = false;
            }

            ctrl.Visible = false;

            if (!dicSubControl.ContainsKey(strKey))
            {
                this.Controls.Add(ctrl);
                dicSubControl.Add(strKey, ctrl);

                return true;
            }
            return false;
        }

        public Control GetSubControl(string strKey)
        {
            if (dicSubControl.ContainsKey(strKey)) return dicSubControl[strKey];
            else
                return null;
        }

        public void SetTabItemText(string Text)
        {
            if (tabHead.SelectedItem != null)
            {
                tabHead.SelectedItem.Text = Text;
            }
        }

        #endregion

        bool IPluginPageController.WindowMaximized
        {
            get
            {
                // The window counts as maximized when both its width and height reach the primary
                // screen's working area.
                return Width >= System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width
                    && Height >= System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            }
        }

        Point IPluginPageController.Location
        {
            get { return this.Location; }
        }

        Size IPluginPageController.Size
        {
            get { return this.Size; }
        }

        UserInfo IPluginPageController.CurrentUser
        {
            get { return base.CurrentUser; }
        }

        object IPluginPageController.CreateInstance(string FileName, string ClassName)
        {
            return CreateClass(FileName, ClassName);
        }

        /// <summary>
        /// Returns null for a null setting or one that is not open.
        /// </summary>
        IPluginPage IPluginPageController.FindPage(SettingInfo Setting)
        {
            if (Setting != null && OpenedList.ContainsKey(Setting))
            {
                return OpenedList[Setting];
            }
            return null;
        }

        IPluginPage IPluginPageController.CreatePage(SettingInfo Setting)
        {
            return CreatePage(Setting);
        }

        /// <summary>
        /// Unlike CreatePage, this tells the user when DllName or ClassName is missing.
        /// </summary>
        bool IPluginPageController.OpenPage(SettingInfo Setting)
        {
            if (Setting.DllName.IsNullOrEmpty() || Setting.ClassName.IsNullOrEmpty())
            {
                MessageDialog.ShowMessage(LangMain.DllOrClassIsEmpty);
                return false;
            }
            return OpenPage(RefreshMode.Full, Setting);
        }

        /// <summary>
        /// Adopts a page the caller already created. Its header click goes to OpenPage(Page, Mode),
        /// so it keeps showing this same instance instead of resolving a page by FuncName. A page
        /// that already has a header is just reactivated.
        /// </summary>
        void IPluginPageController.OpenPage(IPluginPage Page, SettingInfo Setting)
        {
            StarTabHeadItem item = Page.PageHeader as StarTabHeadItem;
            if (item == null)
            {
                Control ctrl = Page as Control;
                tabPanel.AppendItem(ctrl);
                Page.InitializePage(this, Setting, AssistPanel, Setting.IsPopup);
                item = CreateTabHead(Setting);
                item.Click = (o, e) => OpenPage(Page, RefreshMode.Full);

                Page.PageHeader = item;
                item.HelpUrl = Setting.HelpUrl;
                tabHead.SelectedItem = item;
                tabPanel.SelectedItem = ctrl;

                if (!OpenedList.ContainsKey(Setting))
                {
                    OpenedList.Add(Setting, Page);
                }
                Page.InitializeRightPanel();
                SwitchLeftNavigate(Page);
                Page.RefreshPage(RefreshMode.Full);
            }
            else
            {
                OpenPage(Page, RefreshMode.Full);
            }
        }
        /// <summary>
        /// Requires Page.PageHeader to be set. It re-attaches the control if it was removed, brings
        /// the header forward, selects both, then sets up the right panel and navigation and
        /// refreshes in the given mode.
        /// </summary>
        private void OpenPage(IPluginPage Page, RefreshMode Mode)
        {
            Control ctrl = Page as Control;
            if (!tabPanel.Contains(ctrl))
            {
                tabPanel.AppendItem(ctrl);
            }
            Page.PageHeader.BringToFront();
            tabHead.SelectedItem = Page.PageHeader as StarTabHeadItem;
            tabPanel.SelectedItem = ctrl;

            Page.InitializeRightPanel();
            SwitchLeftNavigate(Page);
            Page.RefreshPage(Mode);
        }

        /// <summary>
        /// Only pages whose header is a StarTabHeadItem can be closed, through the same path as the
        /// tab close button.
        /// </summary>
        void IPluginPageController.ClosePage(IPluginPage Page)
        {
            if (Page != null && Page.PageHeader is StarTabHeadItem)
            {
                ClosePluginPage(Page.PageHeader as StarTabHeadItem);
            }
        }

        void IPluginPageController.ShowMaskLayer()
        {
            ShowMaskLayer();
        }

        void IPluginPageController.HideMaskLayer()
        {
            HideMaskLayer();
        }

        /// <summary>
        /// Unlike CreateClass, there is no fallback to the executing assembly for an empty
        /// FileName. Only public static methods are found. A missing type or method, an ambiguous
        /// overload, or a throwing method is routed to ProcessException and gives null.
        /// </summary>
        object IPluginPageController.InvokeStatic(string FileName, string ClassName, string MethodName, params object[] Args)
        {
            System.Reflection.Assembly Plugin = LoadAssembly(FileName);
            if (Plugin == null)
            {
                return null;
            }
            try
            {
                Type typ = Plugin.GetType(ClassName);
                System.Reflection.MethodInfo method = typ.GetMethod(MethodName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                return method.Invoke(null, Args);
            }
            catch (Exception e)
            {
                ProcessException(e);
                return null;
            }
        }

        /// <summary>
        /// Shortcut for calling the static Exec method of the named class.
        /// </summary>
        object IPluginPageController.InvokeExec(string FileName, string ClassName, params object[] Args)
        {
            return ((IPluginPageController)this).InvokeStatic(FileName, ClassName, "Exec", Args);
        }

        #region 大小变化
        /// <summary>
        /// When FormFill is "1", the window fills the primary working area. Otherwise the saved
        /// bounds are used, defaulting to 800x573, which matches the minimum size of 800 by 600 -
        /// 27.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Text = ProductHelper.Application;
            this.MinimumSize = new Size(800, 600 - 27);
            if (SaveState.Read("FormFill") == "1")
            {
                this.Left = 0;
                this.Top = 0;
                this.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            }
            else
            {
                this.Left = SaveState.Read("FormLeft").ParseInt();
                this.Top = SaveState.Read("FormTop").ParseInt();
                this.Width = SaveState.Read("FormWidth").ParseInt(800);
                this.Height = SaveState.Read("FormHeight").ParseInt(573);
            }

            // Loads the licence-check data through the local cache on a background thread, then
            // reads it in the completion step.
            new ThreadHelper(this)
            {
                threadDoEvent = t =>
                {
                    DataSet dsResult = CurrentUser.Cdmp.GetLocalCache<DataSet>("_SoftLicenceCheck_Quavevo");
                    t.AddAgruMent("dsResult", dsResult);
                },
                threadCompleteEvent = t =>
                {
                    DataSet dsResult = (DataSet)t.GetObject("dsResult");
                    string code = dsResult.Tables["Title"].Rows[0][0].ToString();
                }
            }.Run();
        }

        /// <summary>
        /// 检查管理员修改了密码，需要强制用户再次登陆
        /// </summary>
        static void CheckInitialPwd(SystemLogonData Data, MainForm form)
        {
            string strSql = "select id from syscolumns where id=object_id('GlobalParameter')";
            DataTable dt = form.CurrentUser.Cdmp.GetDataTable(strSql);
            if (dt.Rows.Count > 0)
            {
                strSql = "select * from GlobalParameter where KeyStr='ForceChangePwd'";
                dt = form.CurrentUser.Cdmp.GetDataTable(strSql);
                if (dt.Rows.Count > 0)
                {
                    bool IsForce = bool.Parse(dt.Rows[0].GetString("KeyValue"));

                    if (IsForce)
                    {
                        string strPwd = dt.Rows[0].GetString("Param1");
                        // Single quotes are doubled so the user id fits inside the quoted SQL
                        // literal.
                        string UserCode = (Data.UserId ?? string.Empty).Replace("'", "''");
                        strSql = string.Format("select BasePassword from Sys_Account  where userid='{0}'", UserCode);
                        string strUserPwd = form.CurrentUser.Cdmp.GetScalar(strSql);
                        if (!strUserPwd.IsNullOrEmpty())
                        {
                            if (strPwd.ToBase64UTF8() == strUserPwd)
                            {
                                ModifyPwd frm = new ModifyPwd();
                                frm.ShowDialog();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point. It constructs the form, then runs InitializeForm right away, or on Shown
        /// when AsynchronizeLoad is set. The password check is queued with BeginInvoke from a later
        /// Shown handler, so it runs after an asynchronous InitializeForm has finished.
        /// </summary>
        internal static Form Exec(SystemLogonData Data)
        {
            MainForm form = new MainForm(Data);
            if (SaveState.AsynchronizeLoad)
            {
                form.Shown += (o, e) => form.InitializeForm();
            }
            else
            {
                form.InitializeForm();
            }
            form.Shown += (o, e) => form.BeginInvoke(new MethodInvoker(() =>
            {
                CheckInitialPwd(Data, form);
            }));
            return form;
        }

        /// <summary>
        /// From the first show onward, every Resize recentres the status text as well.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ResizeHost();
            Resize += (o, ex) => ResizeHost();
        }

        /// <summary>
        /// tabPanel is hidden while the base layout runs, so the hosted pages do not repaint at
        /// each step of the resize. The wait form and lock window are resized to follow.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (tabPanel != null && tabPanel.Visible)
            {
                tabPanel.Visible = false;
                base.OnSizeChanged(e);
                ResizeHost();
                tabPanel.Visible = true;
            }
            else
            {
                base.OnSizeChanged(e);
                ResizeHost();
            }
            StarControlPlusExtend.ResizeWaitFrom(this);
            FrmLock.ResizeLocker(this);
        }

        /// <summary>
        /// AdjustStatusCenter is null until InitializeStatusBar runs. Setting ClientSize inside
        /// InitializeComponent already raises a size change, which reaches here before that.
        /// </summary>
        private void ResizeHost()
        {
            if (AdjustStatusCenter != null)
            {
                AdjustStatusCenter();
            }
        }

        #endregion

        #region 模块事件

        /// <summary>
        /// Registry of named callbacks that modules use to call each other through the shell.
        /// </summary>
        Dictionary<string, Action<object>> dicGlobalEvent = new Dictionary<string, Action<object>>();
        /// <summary>
        /// The first registration for a key is kept, and later attempts return false.
        /// </summary>
        public bool GlobalCallAdd(string Key, Action<object> action)
        {
            if (!dicGlobalEvent.ContainsKey(Key))
            {
                dicGlobalEvent.Add(Key, action);
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty key is ignored, and an unregistered key shows a message instead of throwing.
        /// </summary>
        public void GlobalCallShell(string Key, object obj)
        {
            if (MiveRelExtend.IsNullOrEmpty(Key)) return;
            if (dicGlobalEvent.ContainsKey(Key)) dicGlobalEvent[Key](obj);
            else MiveRel.Window.MessageDialog.ShowMessage(MiveRelExtend.FormatEx("{0}事件没有进行注册", Key));
        }

        #endregion
        /// <summary>
        /// F1 opens help from the selected tab's HelpUrl in the form "file,topic".
        /// "Sales,Order.htm" opens Help\Sales.chm under the base directory at topic "Order.htm".
        /// Values with fewer than two parts are ignored, and parts after the second are unused.
        /// </summary>
        private void Main_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                if (tabHead.SelectedItem == null) return;
                string strHelpUrl = tabHead.SelectedItem.HelpUrl;
                if (string.IsNullOrEmpty(strHelpUrl)) return;
                string[] strHelpArray = strHelpUrl.Split(',');
                if (strHelpArray.Length < 2) return;
                Help.ShowHelp(null, AppDomain.CurrentDomain.BaseDirectory + "\\Help\\" + strHelpArray[0] +
                     ".chm", HelpNavigator.Topic, strHelpArray[1]);
            }
        }
    }
}

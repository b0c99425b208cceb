/*
 * Exposes table entries as read-only static properties named after their keys, in three classes
 * for main-program, common and task-message text. Each getter calls its class's private T without
 * an argument, so the compiler supplies the property name through CallerMemberName.
 * LangHelper.GetText then returns the text in the current language. Nothing is cached: every read
 * looks the key up again, so values follow the latest SetLanguage call. Renaming a property
 * without renaming its table key makes the property return its own name.
 */
using System.Runtime.CompilerServices;

namespace MiveRel.Lang
{
    /// <summary>
    /// 主程序界面文本(随 LangHelper.SetLanguage 切换)
    /// </summary>
    public static class LangMain
    {
        /// <summary>
        /// The compiler fills key with the calling member's name. For an expression-bodied property
        /// that is the property name, e.g. "LogonLogin" rather than "get_LogonLogin".
        /// </summary>
        private static string T([CallerMemberName] string key = null) { return LangHelper.GetText(key); }

        /// <summary>
        /// Login-form texts. Each read goes to LangHelper, so a form shows the other language only
        /// after it reassigns these values following SetLanguage.
        /// </summary>
        public static string LogonInputUser => T();
        public static string LogonCheckingNet => T();
        public static string LogonInitSystem => T();
        public static string LogonCheckingUser => T();
        public static string LogonLanguage => T();
        public static string LogonUser => T();
        public static string LogonPassword => T();
        public static string LogonLogin => T();
        public static string LogonExit => T();
        public static string LogonFormFill => T();
        public static string LogonRememberUser => T();
        public static string StartToRun => T();
        public static string LogonService => T();

        /// <summary>
        /// Service-settings texts. ServiceAgreement's text holds a \r\n break between its two
        /// sentences.
        /// </summary>
        public static string ConnectedSuccess => T();
        public static string ConnectionTest => T();
        public static string ServiceSaveSettings => T();
        public static string Exit => T();
        public static string Protocol => T();
        public static string ServiceNamedPipe => T();
        public static string ServiceTcp => T();
        public static string ServiceHttp => T();
        public static string Address => T();
        public static string ServiceAgreement => T();
        public static string ServiceSetup => T();
        /// <summary>
        /// This property supplies only the caption; the stored on/off value is SaveState.LDAPLogin.
        /// </summary>
        public static string LDAPLogin => T();

        public static string AboutAbout => T();
        public static string AboutSoftName => T();
        public static string AboutVersion => T();
        public static string AboutCopyRight => T();
        public static string AboutCompanyHome => T();
        public static string AboutServiceHotline => T();
        public static string AboutCloseWindow => T();
        public static string AboutSendMail => T();

        public static string AskExitSys => T();
        /// <summary>
        /// A member named System hides the System namespace inside LangMain, so code added to this
        /// class would need global::System to reach that namespace.
        /// </summary>
        public static string System => T();
        public static string MenuPwd => T();
        public static string MenuReload => T();
        public static string MenuUser => T();
        public static string MenuStyle => T();
        public static string MenuMyUsed => T();
        public static string MenuSaveOpen => T();
        public static string MenuCloseAll => T();
        public static string MenuBackRun => T();
        public static string MenuAbout => T();
        public static string MenuExit => T();
        public static string AboutUs => T();
        public static string ContactUs => T();
        /// <summary>
        /// OnlineService's text ends with a space in both languages, and the space is returned as
        /// part of it.
        /// </summary>
        public static string OnlineService => T();
        public static string AskReload => T();
        public static string Welcome => T();
        public static string SystemLogin => T();
        public static string HomePage => T();
        public static string AdminText => T();
        public static string AdminPwdInfo => T();
        public static string CanNotRefreshLocate => T();
        public static string MoreForm => T();
        public static string NotIFrame => T();
        /// <summary>
        /// DllNotExist holds {0} for a file name, and DllOrClassFault holds {0} and {1} for a file
        /// and a class; string.Format is needed to fill them.
        /// </summary>
        public static string DllNotExist => T();
        public static string DllOrClassFault => T();
        public static string DllOrClassIsEmpty => T();
        public static string AskCloseAll => T();

        public static string MessageTypeDelay => T();
        public static string MessageTypeIcq => T();
        public static string MessageTypeInfo => T();
        public static string MessageTypeMail => T();
        public static string MessageTypeTask => T();
        public static string MessageTypeSystem => T();

        /// <summary>
        /// Password-dialog texts. PwdLoseTime, PwdNewPwd and PwdOldPwd end with a space in both
        /// languages.
        /// </summary>
        public static string PwdNewOldAreSame => T();
        public static string PwdTowTimesNot => T();
        public static string PwdOK => T();
        public static string PwdCancel => T();
        public static string PwdSubmit => T();
        public static string PwdLoseTime => T();
        public static string PwdNewPwd => T();
        public static string PwdOldPwd => T();
        public static string PwdChangePwd => T();

        /// <summary>
        /// Personal-preference dialog texts. MyUsedUILayout and MyUsedInterfaceLayout are separate
        /// keys that give the same words.
        /// </summary>
        public static string MyUsedUILayout => T();
        public static string MyUsedToolbar => T();
        public static string MyUsedToolbarCommon => T();
        public static string MyUsedToolbarCommonDetail => T();
        public static string MyUsedToolbarPopup => T();
        public static string MyUsedToolbarPopupDetail => T();
        public static string MyUsedToolbarGroup => T();
        public static string MyUsedOperateAwake => T();
        public static string MyUsedMessageAwake => T();
        public static string MyUsedOther => T();
        public static string MyUsedBlue => T();
        public static string MyUsedYellow => T();
        public static string MyUsedBlack => T();
        public static string MyUsedWhite => T();
        public static string MyUsedRed => T();
        public static string MyUsedGreen => T();
        public static string MyUsedDetailStyle => T();
        public static string MyUsedLayoutPage => T();
        public static string MyUsedLayoutMixed => T();
        public static string MyUsedLayoutPopup => T();
        public static string MyUsedDetailLocation => T();
        public static string MyUsedDetailUp => T();
        public static string MyUsedDetailDown => T();
        public static string MyUsedMasterDetailBrowse => T();
        public static string MyUsedStandardUpdown => T();
        public static string MyUsedPopupUpdown => T();
        public static string MyUsedPageUpdown => T();
        public static string MyUsedStandardGroup => T();
        public static string MyUsedPopupGroup => T();
        public static string MyUsedPageGroup => T();
        public static string MyUsedTabStyle => T();
        public static string MyUsedInterfaceLayout => T();
        public static string MyUsedShowMainMenu => T();
        public static string MyUsedShowTaskPane => T();
        public static string MyUsedNavigateTreeWidth => T();
        public static string MyUsedTaskPaneWidth => T();
        public static string MyUsedSave => T();
        public static string MyUsedClose => T();
        public static string MyUsedText => T();
        public static string MyUsedStandardTop => T();
        public static string MyUsedStandardBottom => T();
        public static string MyUsedStandardDouble => T();
        public static string MyUsedSingleLeftTop => T();
        public static string MyUsedSingleRightTop => T();
        public static string MyUsedSingleLeftBottom => T();
        public static string MyUsedSingleRightBottom => T();
        public static string MyUsedDoubleLeft => T();
        public static string MyUsedDoubleRight => T();
        public static string MyUsedCheckedColor => T();
        public static string MyUsedCheckedBold => T();
        public static string MyUsedExitEditAwake => T();
        public static string MyUsedShowInputAwake => T();
        public static string MyUsedDeleteAwake => T();
        public static string MyUsedExitSystemAwake => T();
        public static string MyUsedPageRecord => T();
        public static string MyUsedFilterRecord => T();
        public static string MyUsedAutoSaveUser => T();
        public static string MyUsedAutoSaveJob => T();
        public static string MyUsedAutoSaveArea => T();
        public static string MyUsedAutoSaveLang => T();
        public static string MyUsedAutoEditMode => T();
        /// <summary>
        /// MyUsedAwakeSystem gives the same words as MessageTypeSystem but is a separate key, so
        /// each can be changed without affecting the other.
        /// </summary>
        public static string MyUsedAwakeSystem => T();
        public static string MyUsedAwakeTask => T();
        public static string MyUsedAwakeEmail => T();
        public static string MyUsedAwakeICQ => T();
    }

    /// <summary>
    /// 通用界面文本
    /// </summary>
    public static class LangBase
    {
        /// <summary>
        /// Repeats LangMain.T because CallerMemberName takes the name of the direct caller, which
        /// has to be the property itself.
        /// </summary>
        private static string T([CallerMemberName] string key = null) { return LangHelper.GetText(key); }

        public static string Reset => T();
        public static string SaveSuccess => T();
    }

    /// <summary>
    /// 任务消息文本
    /// </summary>
    public static class LangTask
    {
        private static string T([CallerMemberName] string key = null) { return LangHelper.GetText(key); }

        /// <summary>
        /// Task notice labels for new, overdue and returned tasks, in the current language.
        /// </summary>
        public static string NewTask => T();
        public static string TimeoutTask => T();
        public static string SendBackTask => T();
    }
}

/*
 * Serves interface and server error text in Simplified (zh) or Traditional (tw) Chinese from one
 * in-code table. Each row holds a key and its two translations. During type initialization
 * BuildIndex maps each key to its row. GetText looks the key up and picks the column from the
 * language stored by SetLanguage. Unknown keys come back unchanged, so a non-null key never yields
 * null. The LangMain, LangBase and LangTask properties reach GetText by passing their own names as
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MiveRel.Lang
{
    /// <summary>
    /// 多语言帮助类: 当前语言、界面文本表与服务端错误文本
    /// </summary>
    public static class LangHelper
    {
        /// <summary>
        /// Only the exact value "tw" selects the Traditional column; every other value, including
        /// codes such as "en", falls back to Simplified. The field is static, so one language
        /// setting applies to the whole process.
        /// </summary>
        private static string CurrentLanguage = "zh";

        /// <summary>
        /// 文本表: 键, 简体(zh), 繁体(tw)
        /// </summary>
        private static readonly string[,] Texts =
        {
            // 登录
            { "LogonInputUser", "请输入用户名和密码", "請輸入用戶名和密碼" },
            { "LogonCheckingNet", "正在检查网络连接...", "正在檢查網絡連接..." },
            { "LogonInitSystem", "正在初始化系统...", "正在初始化系統..." },
            { "LogonCheckingUser", "正在验证用户...", "正在驗證用戶..." },
            { "LogonLanguage", "语  言:", "語  言:" },
            { "LogonUser", "用户名:", "用戶名:" },
            { "LogonPassword", "密  码:", "密  碼:" },
            { "LogonLogin", "登录", "登錄" },
            { "LogonExit", "退出", "退出" },
            { "LogonFormFill", "登录后最大化窗口", "登錄後最大化窗口" },
            { "LogonRememberUser", "记住用户名, 在公共场合请勿选择此项", "記住用戶名, 在公共場合請勿選擇此項" },
            { "StartToRun", "开机启动", "開機啟動" },
            { "LogonService", "服务设置", "服務設置" },
            // 服务设置
            { "ConnectedSuccess", "连接成功", "連接成功" },
            { "ConnectionTest", "测试连接", "測試連接" },
            { "ServiceSaveSettings", "保存设置", "保存設置" },
            { "Exit", "退出", "退出" },
            { "Protocol", "协议", "協議" },
            { "ServiceNamedPipe", "命名管道", "命名管道" },
            { "ServiceTcp", "Tcp协议", "Tcp協議" },
            { "ServiceHttp", "Http协议", "Http協議" },
            { "Address", "服务地址", "服務地址" },
            { "ServiceAgreement", "不需输入协议,如:localhost\r\n如需包括端口,可按:localhost:8881样式输入", "不需輸入協議,如:localhost\r\n如需包括端口,可按:localhost:8881樣式輸入" },
            { "ServiceSetup", "服务设置", "服務設置" },
            { "LDAPLogin", "启用域登录", "啟用域登錄" },
            // 关于
            { "AboutAbout", "关于", "關於" },
            { "AboutSoftName", "软件名称", "軟件名稱" },
            { "AboutVersion", "版本", "版本" },
            { "AboutCopyRight", "版权所有", "版權所有" },
            { "AboutCompanyHome", "公司主页", "公司主頁" },
            { "AboutServiceHotline", "服务热线", "服務熱線" },
            { "AboutCloseWindow", "关闭窗口", "關閉窗口" },
            { "AboutSendMail", "发送邮件", "發送郵件" },
            // 主窗体
            { "AskExitSys", "确定要退出系统吗?", "確定要退出系統嗎?" },
            { "System", "系统", "系統" },
            { "MenuPwd", "修改密码", "修改密碼" },
            { "MenuReload", "重新加载", "重新加載" },
            { "MenuUser", "切换用户", "切換用戶" },
            { "MenuStyle", "界面风格", "界面風格" },
            { "MenuMyUsed", "个人习惯", "個人習慣" },
            { "MenuSaveOpen", "保存打开页面", "保存打開頁面" },
            { "MenuCloseAll", "关闭所有页面", "關閉所有頁面" },
            { "MenuBackRun", "后台运行", "後台運行" },
            { "MenuAbout", "关于...", "關於..." },
            { "MenuExit", "退出系统", "退出系統" },
            { "AboutUs", "关于我们", "關於我們" },
            { "ContactUs", "联系我们", "聯繫我們" },
            { "OnlineService", "在线客服 ", "在線客服 " },
            { "AskReload", "此操作需要重新加载系统, 是否继续?", "此操作需要重新加載系統, 是否繼續?" },
            { "Welcome", "欢迎您", "歡迎您" },
            { "SystemLogin", "登录系统", "登錄系統" },
            { "HomePage", "首页", "首頁" },
            { "AdminText", "管理员", "管理員" },
            { "AdminPwdInfo", "请输入管理员密码", "請輸入管理員密碼" },
            { "CanNotRefreshLocate", "当前页面正在编辑, 不能刷新", "當前頁面正在編輯, 不能刷新" },
            { "MoreForm", "打开的页面过多, 请先关闭部分页面", "打開的頁面過多, 請先關閉部分頁面" },
            { "NotIFrame", "该类不是插件页面", "該類不是插件頁面" },
            { "DllNotExist", "文件{0}不存在", "文件{0}不存在" },
            { "DllOrClassFault", "无法从文件{0}创建类{1}", "無法從文件{0}創建類{1}" },
            { "DllOrClassIsEmpty", "功能未设置文件或类名", "功能未設置文件或類名" },
            { "AskCloseAll", "确定要关闭所有页面吗?", "確定要關閉所有頁面嗎?" },
            // 消息
            { "MessageTypeDelay", "延时消息", "延時消息" },
            { "MessageTypeIcq", "即时通讯:", "即時通訊:" },
            { "MessageTypeInfo", "通知信息", "通知信息" },
            { "MessageTypeMail", "邮件", "郵件" },
            { "MessageTypeTask", "任务", "任務" },
            { "MessageTypeSystem", "系统消息", "系統消息" },
            { "NewTask", "新任务", "新任務" },
            { "TimeoutTask", "超时任务", "超時任務" },
            { "SendBackTask", "退回任务", "退回任務" },
            // 修改密码
            { "PwdNewOldAreSame", "新密码不能与原密码相同", "新密碼不能與原密碼相同" },
            { "PwdTowTimesNot", "两次输入的新密码不一致", "兩次輸入的新密碼不一致" },
            { "PwdOK", "密码修改成功", "密碼修改成功" },
            { "PwdCancel", "取消", "取消" },
            { "PwdSubmit", "确定", "確定" },
            { "PwdLoseTime", "再输一次 ", "再輸一次 " },
            { "PwdNewPwd", "新密码 ", "新密碼 " },
            { "PwdOldPwd", "原密码 ", "原密碼 " },
            { "PwdChangePwd", "更改密码", "更改密碼" },
            // 个人习惯
            { "MyUsedUILayout", "界面布局", "界面佈局" },
            { "MyUsedToolbar", "工具条", "工具條" },
            { "MyUsedToolbarCommon", "通用工具条", "通用工具條" },
            { "MyUsedToolbarCommonDetail", "通用明细工具条", "通用明細工具條" },
            { "MyUsedToolbarPopup", "弹出窗口工具条", "彈出窗口工具條" },
            { "MyUsedToolbarPopupDetail", "弹出明细工具条", "彈出明細工具條" },
            { "MyUsedToolbarGroup", "群组工具条", "群組工具條" },
            { "MyUsedOperateAwake", "操作提醒", "操作提醒" },
            { "MyUsedMessageAwake", "消息提醒", "消息提醒" },
            { "MyUsedOther", "其他", "其他" },
            { "MyUsedBlue", "蓝色", "藍色" },
            { "MyUsedYellow", "黄色", "黃色" },
            { "MyUsedBlack", "黑色", "黑色" },
            { "MyUsedWhite", "白色", "白色" },
            { "MyUsedRed", "红色", "紅色" },
            { "MyUsedGreen", "绿色", "綠色" },
            { "MyUsedDetailStyle", "明细显示", "明細顯示" },
            { "MyUsedLayoutPage", "分页显示", "分頁顯示" },
            { "MyUsedLayoutMixed", "混合模式", "混合模式" },
            { "MyUsedLayoutPopup", "弹出窗口", "彈出窗口" },
            { "MyUsedDetailLocation", "明细位置", "明細位置" },
            { "MyUsedDetailUp", "明细在上", "明細在上" },
            { "MyUsedDetailDown", "明细在下", "明細在下" },
            { "MyUsedMasterDetailBrowse", "主从浏览", "主從瀏覽" },
            { "MyUsedStandardUpdown", "标准上下式", "標準上下式" },
            { "MyUsedPopupUpdown", "弹出上下式", "彈出上下式" },
            { "MyUsedPageUpdown", "分页上下式", "分頁上下式" },
            { "MyUsedStandardGroup", "标准群组式", "標準群組式" },
            { "MyUsedPopupGroup", "弹出群组式", "彈出群組式" },
            { "MyUsedPageGroup", "分页群组式", "分頁群組式" },
            { "MyUsedTabStyle", "页签式", "頁簽式" },
            { "MyUsedInterfaceLayout", "界面布局", "界面佈局" },
            { "MyUsedShowMainMenu", "显示菜单", "顯示菜單" },
            { "MyUsedShowTaskPane", "显示任务区", "顯示任務區" },
            { "MyUsedNavigateTreeWidth", "导航树宽度", "導航樹寬度" },
            { "MyUsedTaskPaneWidth", "任务区宽度", "任務區寬度" },
            { "MyUsedSave", "保存", "保存" },
            { "MyUsedClose", "关闭", "關閉" },
            { "MyUsedText", "个人习惯", "個人習慣" },
            { "MyUsedStandardTop", "标准单工具条(上)", "標準單工具條(上)" },
            { "MyUsedStandardBottom", "标准单工具条(下)", "標準單工具條(下)" },
            { "MyUsedStandardDouble", "标准双工具条", "標準雙工具條" },
            { "MyUsedSingleLeftTop", "单工具条(左上)", "單工具條(左上)" },
            { "MyUsedSingleRightTop", "单工具条(右上)", "單工具條(右上)" },
            { "MyUsedSingleLeftBottom", "单工具条(左下)", "單工具條(左下)" },
            { "MyUsedSingleRightBottom", "单工具条(右下)", "單工具條(右下)" },
            { "MyUsedDoubleLeft", "双工具条(左)", "雙工具條(左)" },
            { "MyUsedDoubleRight", "双工具条(右)", "雙工具條(右)" },
            { "MyUsedCheckedColor", "选中项颜色", "選中項顏色" },
            { "MyUsedCheckedBold", "选中项加粗显示", "選中項加粗顯示" },
            { "MyUsedExitEditAwake", "修改模式时关闭提醒", "修改模式時關閉提醒" },
            { "MyUsedShowInputAwake", "修改模式显示可输入标记", "修改模式顯示可輸入標記" },
            { "MyUsedDeleteAwake", "删除数据前显示提醒信息", "刪除數據前顯示提醒信息" },
            { "MyUsedExitSystemAwake", "关闭系统前显示提醒信息", "關閉系統前顯示提醒信息" },
            { "MyUsedPageRecord", "分页默认记录数", "分頁默認記錄數" },
            { "MyUsedFilterRecord", "筛选器查询记录数", "篩選器查詢記錄數" },
            { "MyUsedAutoSaveUser", "记录上次账号", "記錄上次賬號" },
            { "MyUsedAutoSaveJob", "记录上次职位", "記錄上次職位" },
            { "MyUsedAutoSaveArea", "记录上次区域", "記錄上次區域" },
            { "MyUsedAutoSaveLang", "记录上次语言", "記錄上次語言" },
            { "MyUsedAutoEditMode", "自动转换为修改模式", "自動轉換為修改模式" },
            { "MyUsedAwakeSystem", "系统消息", "系統消息" },
            { "MyUsedAwakeTask", "任务提醒", "任務提醒" },
            { "MyUsedAwakeEmail", "邮件提醒", "郵件提醒" },
            { "MyUsedAwakeICQ", "即时通讯", "即時通訊" },
            // 通用
            { "Reset", "重置", "重置" },
            { "SaveSuccess", "保存成功", "保存成功" },
            { "DialogOK", "确定", "確定" },
            { "DialogCancel", "取消", "取消" },
            { "DialogYes", "是", "是" },
            { "DialogNo", "否", "否" },
            { "DialogAbort", "中止", "中止" },
            { "DialogRetry", "重试", "重試" },
            { "DialogIgnore", "忽略", "忽略" },
            { "DialogDetail", "详细信息", "詳細信息" },
            // 服务端错误键
            { "UserNotExist", "用户{0}不存在", "用戶{0}不存在" },
            { "PasswordError", "密码错误", "密碼錯誤" },
            { "UserDisabled", "用户已被禁用", "用戶已被禁用" },
        };

        /// <summary>
        /// Static field initializers run in textual order, so Texts is already filled when
        /// BuildIndex runs. Moving this field above Texts would make BuildIndex read null.
        /// </summary>
        private static readonly Dictionary<string, int> Index = BuildIndex();

        /// <summary>
        /// Builds the key-to-row lookup once, so GetText does not scan the table on every call.
        /// </summary>
        private static Dictionary<string, int> BuildIndex()
        {
            var index = new Dictionary<string, int>();
            // GetLength(0) is the row count; each row has three columns: key, zh text and tw text.
            for (int i = 0; i < Texts.GetLength(0); i++)
            {
                // Dictionary.Add throws on a repeated key, so a duplicate first column in Texts
                // makes the type initializer fail, and every later use of LangHelper then throws
                // TypeInitializationException. Keys are case-sensitive, so "Exit" and "exit" would
                // count as different keys.
                index.Add(Texts[i, 0], i);
            }
            return index;
        }

        /// <summary>
        /// 设置当前语言(zh 简体, tw 繁体; 其它按简体)
        /// </summary>
        public static void SetLanguage(string lang)
        {
            // Null or empty resets the language to "zh"; any other value is stored as given. Only
            // "tw" changes the column GetText reads, so "TW" or "zh-TW" still give Simplified
            // text. The language is read on each lookup, so the change affects only text fetched
            // afterwards; captions already assigned to controls keep their old text.
            CurrentLanguage = string.IsNullOrEmpty(lang) ? "zh" : lang;
        }

        /// <summary>
        /// 服务端错误键对应的当前语言文本(可含{0}参数); 未知键返回键本身
        /// </summary>
        public static string GetError(string key)
        {
            // Uses the same lookup as GetText. Text with placeholders, such as the UserNotExist
            // row's {0}, still needs string.Format by the caller, and an unknown server key is
            // returned as it is.
            return GetText(key);
        }

        /// <summary>
        /// 取当前语言的文本; 未知键返回键本身
        /// </summary>
        internal static string GetText([CallerMemberName] string key = null)
        {
            // CallerMemberName means a call without an argument passes the calling member's name.
            // The key must match the table's first column exactly, including case.
            int row;
            // A null key returns null and an unknown key returns itself, so an absent row shows
            // its identifier on screen instead of throwing. Example: GetText("Foo") returns "Foo".
            if (key == null || !Index.TryGetValue(key, out row))
            {
                return key;
            }
            // Column 2 is used only when CurrentLanguage is "tw"; any other value reads column 1.
            // Example: with "tw", "LogonLogin" gives "登錄", otherwise "登录".
            return Texts[row, CurrentLanguage == "tw" ? 2 : 1];
        }
    }
}

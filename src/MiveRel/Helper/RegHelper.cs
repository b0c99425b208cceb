/*
 * Registry and culture helpers. RegHelper and RegeditHelper read and write values under HKCU or
 * HKLM, opening each key in a using block. CultureHelper reads sShortDate and sTimeFormat from the
 * user's International key and applies them to a clone of CurrentCulture for the process. It then
 * compares the result with yyyy-MM-dd and HH:mm:ss, optionally writing those patterns back and
 * applying them. SetDateTimeFormat and ApplyPatterns are the steps the check reuses.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;

namespace MiveRel.Core.Utility
{
    /// <summary>
    /// 注册表操作(产品根路径 HKCU\Software\Quavevo)
    /// </summary>
    public static class RegHelper
    {
        /// <summary>
        /// Resolved against HKCU by both root-path methods.
        /// </summary>
        private const string RootPath = @"Software\Quavevo";

        /// <summary>
        /// 注册表根
        /// </summary>
        public enum RegistryType
        {
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE
        }

        /// <summary>
        /// 设置键值; create 为 true 时键不存在则创建, 否则跳过
        /// </summary>
        public static void SetRegValue(string subKey, string valueName, object value, RegistryType type, bool create)
        {
            // Any value other than HKEY_LOCAL_MACHINE selects the current-user root.
            RegistryKey root = type == RegistryType.HKEY_LOCAL_MACHINE ? Registry.LocalMachine : Registry.CurrentUser;
            // With create false, a missing key makes OpenSubKey return null and the write is
            // skipped. The writable flag is needed for SetValue.
            using (RegistryKey key = create ? root.CreateSubKey(subKey) : root.OpenSubKey(subKey, true))
            {
                if (key != null)
                {
                    // The registry value kind is inferred from the runtime type: an int is stored
                    // as DWORD, a string as String.
                    key.SetValue(valueName, value);
                }
            }
        }

        /// <summary>
        /// 产品根路径下是否有该值
        /// </summary>
        public static bool CheckRegValueInRoot(string valueName)
        {
            // Opened read-only. A missing key gives false.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RootPath))
            {
                return key != null && key.GetValue(valueName) != null;
            }
        }

        /// <summary>
        /// 在产品根路径下写值
        /// </summary>
        public static void SetRegValueInRootPath(string valueName, string value)
        {
            // CreateSubKey opens the key when it exists and creates it otherwise.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RootPath))
            {
                key.SetValue(valueName, value);
            }
        }
    }

    /// <summary>
    /// 注册表读写
    /// </summary>
    public static class RegeditHelper
    {
        /// <summary>
        /// HKEY_LOCAL_MACHINE
        /// </summary>
        public static readonly RegistryKey LocalMachine = Registry.LocalMachine;

        /// <summary>
        /// 读取值, 没有时返回默认值
        /// </summary>
        public static T GetValue<T>(RegistryKey root, string subKey, string valueName, T defaultValue)
        {
            using (RegistryKey key = root.OpenSubKey(subKey))
            {
                object value = key == null ? null : key.GetValue(valueName);
                // The stored value is converted to T. For example, a DWORD 1 read as string gives
                // "1", while an unconvertible value throws InvalidCastException or
                // FormatException.
                return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
            }
        }

        /// <summary>
        /// 写入值(键不存在则创建; 无权限时抛出异常)
        /// </summary>
        public static void SetValue(RegistryKey root, string subKey, string valueName, object value)
        {
            using (RegistryKey key = root.CreateSubKey(subKey))
            {
                key.SetValue(valueName, value);
            }
        }
    }

    /// <summary>
    /// 区域格式: 系统要求日期格式 yyyy-MM-dd, 时间格式 HH:mm:ss
    /// </summary>
    public static class CultureHelper
    {
        private const string IntlKey = @"Control Panel\International";
        private const string DatePattern = "yyyy-MM-dd";
        private const string TimePattern = "HH:mm:ss";

        /// <summary>
        /// 检查用户的短日期及时间格式(HKCU\Control Panel\International 的 sShortDate/sTimeFormat, 没有时取当前区域);
        /// 保存过的格式同 Windows 一样作用于本进程. autoSet 为 true 时格式不对则自动调整
        /// </summary>
        public static bool CheckDateTimeFormat(bool autoSet)
        {
            // null means the value was not found or the read failed.
            string date = null;
            string time = null;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(IntlKey))
                {
                    if (key != null)
                    {
                        date = key.GetValue("sShortDate") as string;
                        time = key.GetValue("sTimeFormat") as string;
                    }
                }
            }
            catch (Exception e)
            {
                // A failed read is logged and treated as no stored patterns, leaving the current
                // culture in force.
                SysLog.Write(e);
            }
            // Applied even when only one of the two is present; ApplyPatterns keeps the other from
            // the current culture.
            if (!string.IsNullOrEmpty(date) || !string.IsNullOrEmpty(time))
            {
                ApplyPatterns(date, time);
            }
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            // The long time pattern is compared, not the short one. A stored "yyyy/M/d", for
            // instance, fails the check.
            bool ok = format.ShortDatePattern == DatePattern && format.LongTimePattern == TimePattern;
            if (!ok && autoSet)
            {
                // The outcome of the write becomes the result, so the method returns false if
                // saving the patterns fails.
                ok = SetDateTimeFormat();
            }
            return ok;
        }

        /// <summary>
        /// 保存正确的日期及时间格式并应用到本进程; 失败返回 false
        /// </summary>
        public static bool SetDateTimeFormat()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(IntlKey))
                {
                    // Writes into the user's International key, which other programs read as well.
                    key.SetValue("sShortDate", DatePattern);
                    key.SetValue("sTimeFormat", TimePattern);
                }
                // Applied at once, because the running culture does not pick up the registry
                // change by itself.
                ApplyPatterns(DatePattern, TimePattern);
                return true;
            }
            catch (Exception e)
            {
                SysLog.Write(e);
                return false;
            }
        }

        /// <summary>
        /// 当前区域的副本加上指定格式, 作为本线程及新线程的区域
        /// </summary>
        private static void ApplyPatterns(string date, string time)
        {
            // Works on a clone, because the current culture may be read-only and setting its
            // patterns would then throw.
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            if (!string.IsNullOrEmpty(date))
            {
                culture.DateTimeFormat.ShortDatePattern = date;
            }
            if (!string.IsNullOrEmpty(time))
            {
                culture.DateTimeFormat.LongTimePattern = time;
            }
            // Affects this thread now and, through DefaultThreadCurrentCulture, threads created
            // later. Other threads that are already running keep their culture.
            Thread.CurrentThread.CurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
        }
    }
}

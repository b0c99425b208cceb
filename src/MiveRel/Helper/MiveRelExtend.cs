/*
 * General helpers: string extensions for hashing, formatting, parsing, HTML stripping and pinyin
 * initials, plus exception unwrapping, file and version helpers, DataRow accessors, and one shared
 * ToolTip for controls. The methods do not depend on each other. Only SetToolTip keeps state, in a
 * lazily created static ToolTip. Display length and pinyin lookup both rely on the GB2312
 * encoding, where ASCII takes one byte and a Chinese character takes two.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MiveRel
{
    /// <summary>
    /// 常用扩展方法与工具
    /// </summary>
    public static class MiveRelExtend
    {
        /// <summary>
        /// Created by the first SetToolTip call and then reused, so one ToolTip instance serves
        /// every control.
        /// </summary>
        private static ToolTip SharedToolTip;

        /// <summary>
        /// 字符串是否为空
        /// </summary>
        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// 字符串的MD5(十六进制小写)
        /// </summary>
        public static string GetMd5HashHex(this string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // null is hashed as an empty string, so null and "" give the same result. The
                // 16-byte digest becomes 32 hex characters.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                var hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>
        /// 格式化字符串(无参数时原样返回)
        /// </summary>
        public static string FormatEx(this string format, params object[] args)
        {
            // With no arguments the braces are not interpreted, so "{0}" comes back unchanged.
            // With arguments, a malformed format throws FormatException.
            if (args == null || args.Length == 0)
            {
                return format;
            }
            return string.Format(format, args);
        }

        /// <summary>
        /// 是否以指定内容开头(忽略大小写)
        /// </summary>
        public static bool StartsWithIgnoreCase(this string text, string prefix)
        {
            // A null on either side gives false.
            return text != null && prefix != null && text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 取最内层的异常
        /// </summary>
        public static Exception GetInnerException(this Exception e)
        {
            // Walks the InnerException chain down to the deepest exception; a null input returns
            // null.
            while (e != null && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e;
        }

        /// <summary>
        /// 设置控件的提示文字
        /// </summary>
        public static void SetToolTip(this Control control, string text)
        {
            if (SharedToolTip == null)
            {
                SharedToolTip = new ToolTip();
            }
            SharedToolTip.SetToolTip(control, text);
        }

        /// <summary>
        /// 字节写入文件(覆盖)
        /// </summary>
        public static void WriteToFile(byte[] data, string path)
        {
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// 读取整个文件
        /// </summary>
        public static byte[] ReadFromFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// 文件版本号
        /// </summary>
        public static string GetVersion(string filePath)
        {
            string version = FileVersionInfo.GetVersionInfo(filePath).FileVersion;
            if (string.IsNullOrEmpty(version))
            {
                // When FileVersion is empty, this falls back to the assembly version, which throws
                // BadImageFormatException for a file that is not a .NET assembly.
                version = AssemblyName.GetAssemblyName(filePath).Version.ToString();
            }
            return version;
        }

        /// <summary>
        /// 文件的时间版本(最后修改时间)
        /// </summary>
        public static string GetVersionTime(string filePath)
        {
            // The invariant culture keeps this text format fixed whatever the user's regional
            // settings are.
            return File.GetLastWriteTime(filePath).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 删除目录及其内容
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                // Recursive delete. A directory that does not exist is a no-op.
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// 以汉字为单位的显示长度(两个半角字符算一个)
        /// </summary>
        public static int GetChineseLength(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // Adding 1 before dividing rounds up. For example, "ab中" is 1+1+2 = 4 bytes, so
            // (4+1)/2 = 2; "a" gives (1+1)/2 = 1.
            return (Encoding.GetEncoding("GB2312").GetByteCount(text) + 1) / 2;
        }

        /// <summary>
        /// 数据行的字符串值(空值为空串)
        /// </summary>
        public static string GetString(this DataRow row, string column)
        {
            object value = row[column];
            // Both DBNull and null become an empty string. An unknown column name throws
            // ArgumentException.
            return (value == null || value == DBNull.Value) ? string.Empty : value.ToString();
        }

        /// <summary>
        /// 数据行的日期值
        /// </summary>
        public static DateTime GetDateTime(DataRow row, string column)
        {
            // A DBNull value makes Convert.ToDateTime throw InvalidCastException.
            return Convert.ToDateTime(row[column]);
        }

        /// <summary>
        /// 转换为整数, 失败时为0
        /// </summary>
        public static int ParseInt(this string text)
        {
            return ParseInt(text, 0);
        }

        /// <summary>
        /// 转换为整数, 失败时为默认值
        /// </summary>
        public static int ParseInt(this string text, int defaultValue)
        {
            int value;
            // Uses the current culture. Input such as "abc", "12a" or a value beyond int range
            // returns the default, so "abc".ParseInt() gives 0.
            return int.TryParse(text, out value) ? value : defaultValue;
        }

        /// <summary>
        /// 转换为枚举, 失败时为默认值
        /// </summary>
        public static T ParseEnum<T>(string text, T defaultValue) where T : struct
        {
            T value;
            // Case-insensitive. A numeric string such as "5" also succeeds, even when no member
            // has that value.
            return Enum.TryParse(text, true, out value) ? value : defaultValue;
        }

        /// <summary>
        /// 空对象为空串的 ToString
        /// </summary>
        public static string ToStringEx(this object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// UTF8 编码后的 Base64
        /// </summary>
        public static string ToBase64UTF8(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// 是否为日期时间
        /// </summary>
        public static bool IsDateTime(this string text)
        {
            DateTime value;
            // Uses the current culture, so the result depends on the date format applied by
            // CultureHelper.
            return DateTime.TryParse(text, out value);
        }

        /// <summary>
        /// 去除 HTML 标记
        /// </summary>
        public static string ClearHtmlTag(this string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            // Tags are removed first and entities decoded afterwards. So "<p>a &amp; b</p>"
            // becomes "a & b", while "&lt;b&gt;" ends up as a literal "<b>".
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", string.Empty));
        }

        // 汉字(GB2312)拼音首字母分界
        private static readonly int[] PinYinCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481 };
        /// <summary>
        /// Holds 23 letters, one per PinYinCodes entry at the same index.
        /// </summary>
        private const string PinYinLetters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 汉字转拼音首字母(其它字符原样保留)
        /// </summary>
        public static string GetPingYing(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            Encoding gb = Encoding.GetEncoding("GB2312");
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                char letter = c;
                // Each character is encoded on its own, so each input char maps to exactly one
                // output char.
                byte[] bytes = gb.GetBytes(c.ToString());
                // Only non-ASCII characters that encode to two bytes are looked up; everything
                // else is kept as is.
                if (c >= 128 && bytes.Length == 2)
                {
                    // Lead byte times 256 plus trail byte. For example, bytes 0xB0 0xA1 give
                    // 176*256+161 = 45217, which matches index 0 and yields 'A'.
                    int code = bytes[0] * 256 + bytes[1];
                    // Scans from the highest boundary down; the first boundary less than or equal
                    // to the code picks the letter.
                    for (int i = PinYinCodes.Length - 1; i >= 0; i--)
                    {
                        if (code >= PinYinCodes[i])
                        {
                            // Codes at or above 55290 match the last boundary but keep the
                            // original character. Codes below 45217 match nothing and are also
                            // kept.
                            if (code < 55290)
                            {
                                letter = PinYinLetters[i];
                            }
                            break;
                        }
                    }
                }
                result.Append(letter);
            }
            return result.ToString();
        }
    }
}

/*
 * Keeps cached values as files under a LocalCache folder in the user's local application-data
 * directory, one subfolder per group and one file per key. A DataSet is written and read as XML
 * with its schema, and any other value is stored as UTF-8 invariant-culture text and converted
 * back with Convert.ChangeType. A missing file reads as default(T), and callers use that as a
 * cache miss. Entries can be deleted by key across all groups, by whole group, or all at once.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace MiveRel.Helper
{
    /// <summary>
    /// 本地缓存: 用户本地应用数据目录\Quavevo\LocalCache\分组\键.cache
    /// </summary>
    public static class LocalCacheHelper
    {
        /// <summary>
        /// 本地数据目录下的文件夹
        /// </summary>
        internal static string LocalFolder(string name)
        {
            // Other helpers use this for sibling folders too, so every local folder shares one
            // application root under LocalApplicationData.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quavevo", name);
        }

        private static string RootFolder
        {
            get { return LocalFolder("LocalCache"); }
        }

        private static string FilePath(string group, string key)
        {
            // For example, group "Menu" and key "abc" map to <root>\LocalCache\Menu\abc.cache; the
            // key gets the .cache extension here and nowhere else.
            return Path.Combine(RootFolder, group, key + ".cache");
        }

        /// <summary>
        /// 读缓存, 没有时为默认值
        /// </summary>
        public static T GetCacheFileData<T>(string group, string key)
        {
            string path = FilePath(group, key);
            if (!File.Exists(path))
            {
                // For reference types such as DataSet this is null, which GetLocalCache treats as
                // "not cached".
                return default(T);
            }
            if (typeof(T) == typeof(DataSet))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(path, XmlReadMode.ReadSchema);
                return (T)(object)ds;
            }
            // Non-DataSet values are parsed from the whole file text with the invariant culture,
            // so "42" read as int gives 42, matching how SaveCacheFileData wrote it.
            return (T)Convert.ChangeType(File.ReadAllText(path, Encoding.UTF8), typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 写缓存
        /// </summary>
        public static void SaveCacheFileData<T>(string group, string key, T value)
        {
            string path = FilePath(group, key);
            // Creates the group folder on first write; CreateDirectory does nothing if it already
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            DataSet ds = value as DataSet;
            if (ds != null)
            {
                ds.WriteXml(path, XmlWriteMode.WriteSchema);
            }
            else
            {
                File.WriteAllText(path, Convert.ToString(value, CultureInfo.InvariantCulture), Encoding.UTF8);
            }
        }

        /// <summary>
        /// 删除各分组中键为 key 的缓存
        /// </summary>
        public static void DeleteCacheFile(string key)
        {
            if (!Directory.Exists(RootFolder)) return;
            // The key is passed as a search pattern, so * or ? in it match more than one file
            // name.
            foreach (string file in Directory.GetFiles(RootFolder, key + ".cache", SearchOption.AllDirectories))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// 删除一个分组(一种调用)的全部缓存
        /// </summary>
        public static void DeleteCacheBizFolder(string bizKey)
        {
            string folder = Path.Combine(RootFolder, bizKey);
            if (Directory.Exists(folder))
            {
                // Recursive delete removes every cached key in the group.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// 清空全部本地缓存
        /// </summary>
        public static void ResetAllLocalCache()
        {
            if (Directory.Exists(RootFolder))
            {
                Directory.Delete(RootFolder, true);
            }
        }
    }
}

/*
 * Reads an object of type T from an XML file with XmlSerializer, returning null when the file does
 * not exist.
 */
using System.IO;
using System.Xml.Serialization;

namespace MiveRel.Core.Helper
{
    /// <summary>
    /// 对象文件序列化
    /// </summary>
    public static class DataTableHelper
    {
        /// <summary>
        /// 从 XML 文件反序列化对象; 文件不存在时为 null
        /// </summary>
        public static T DeserializeDataTable<T>(string filePath) where T : class
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            using (FileStream stream = File.OpenRead(filePath))
            {
                // XML that does not match T throws InvalidOperationException; the stream is closed
                // either way.
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}

/*
 * Reads images embedded in this assembly, whose resource names are a fixed prefix followed by a
 * key. GetIcon rejects null or empty keys and trims the rest before calling ReadImage.
 */
using System.Drawing;
using System.IO;

namespace MiveRel
{
    /// <summary>
    /// 内嵌图片资源(MiveRel.Client.Resource.文件名)
    /// </summary>
    public static class ResourceHelper
    {
        private const string Prefix = "MiveRel.Client.Resource.";

        /// <summary>
        /// 读取图片, 每次返回新的可绘制位图; 不存在时为 null
        /// </summary>
        public static Image ReadImage(string key)
        {
            using (Stream stream = typeof(ResourceHelper).Assembly.GetManifestResourceStream(Prefix + key))
            {
                if (stream == null)
                {
                    return null;
                }
                using (Image image = Image.FromStream(stream))
                {
                    // An image from Image.FromStream depends on its stream staying open, so it is
                    // copied into a new Bitmap before both using blocks dispose their objects.
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// 读取小图标; 键为空或不存在时为 null
        /// </summary>
        public static Image GetIcon(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            return ReadImage(key.Trim());
        }
    }
}

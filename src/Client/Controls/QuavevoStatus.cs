/*
 * Command bar for the bottom of the main window, with no frame border and a fixed dark blue
 * background set once in the constructor.
 */
using System.Drawing;
using MiveRel.Controls;

namespace MiveRel.Client.Controls
{
    /// <summary>
    /// 主窗口底部的状态栏：深色底，放置白色文字的命令链接
    /// </summary>
    public class QuavevoStatus : StarCommandBar
    {
        public QuavevoStatus()
        {
            Border = FrameBorder.None;
            BackColor = Color.FromArgb(46, 84, 140);
        }
    }
}

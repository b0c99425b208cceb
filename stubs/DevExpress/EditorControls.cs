// Stand-in for DevExpress (替身): 编辑框按钮及其事件. 依调用方自行编写, 并非取自 DevExpress.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// 按钮的预定义样式
    /// </summary>
    public enum ButtonPredefines
    {
        Glyph
    }

    /// <summary>
    /// 文本部分的编辑方式
    /// </summary>
    public enum TextEditStyles
    {
        Standard
    }

    /// <summary>
    /// 编辑框右侧的按钮
    /// </summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        /// <summary>
        /// 按钮样式
        /// </summary>
        public ButtonPredefines Kind { get; private set; }
    }

    /// <summary>
    /// 编辑框按钮的集合
    /// </summary>
    public class EditorButtonCollection
    {
        internal readonly List<EditorButton> Items = new List<EditorButton>();

        internal event Action<EditorButton[]> Added;

        /// <summary>
        /// 添加一组按钮
        /// </summary>
        public void AddRange(EditorButton[] buttons)
        {
            Items.AddRange(buttons);
            Added?.Invoke(buttons);
        }
    }

    /// <summary>
    /// 编辑框按钮被按下的参数
    /// </summary>
    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        /// <summary>
        /// 被按下的按钮
        /// </summary>
        public EditorButton Button { get; private set; }
    }

    /// <summary>
    /// 编辑框按钮被按下
    /// </summary>
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}

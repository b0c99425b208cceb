// Stand-in for DevExpress (替身): 外观设置. 依调用方自行编写, 并非取自 DevExpress.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>
    /// 控件的外观设置, 改动时通知所属控件
    /// </summary>
    public class AppearanceObject
    {
        Color foreColor;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
        }

        /// <summary>
        /// 外观改变
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// 前景色 (Options.UseForeColor 为真时生效)
        /// </summary>
        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnChanged(); }
        }

        /// <summary>
        /// 哪些设置生效
        /// </summary>
        public AppearanceOptions Options { get; private set; }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 外观设置中生效的项
    /// </summary>
    public class AppearanceOptions
    {
        readonly AppearanceObject owner;
        bool useForeColor;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// 是否使用外观的前景色
        /// </summary>
        public bool UseForeColor
        {
            get { return useForeColor; }
            set { useForeColor = value; owner.OnChanged(); }
        }
    }
}

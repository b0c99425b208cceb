/*
 * Small modal prompt for one text value, which can be masked like a password. Exec creates the
 * form, shows it and disposes it. The typed text goes to the callback only when OK closes the
 * form; Cancel, Esc or the close box call nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Window;

namespace MiveRel.Client
{
    /// <summary>
    /// 输入一个字符串的对话框（可用作密码输入）
    /// </summary>
    public class InputString : BaseForm
    {
        private Label lblPrompt;
        private TextBox txtValue;
        private Button btnOK;
        private Button btnCancel;

        private InputString(string Title, string Prompt, string DefaultValue, bool IsPassword)
        {
            lblPrompt = new Label { Text = Prompt, Location = new Point(12, 12), Size = new Size(296, 20) };
            // DefaultValue pre-fills the box. When IsPassword is true, the input is masked with
            // the system password character.
            txtValue = new TextBox { Text = DefaultValue, Location = new Point(12, 36), Size = new Size(296, 22), UseSystemPasswordChar = IsPassword };
            // Both buttons carry a DialogResult, so either one closes the form without a click
            // handler; Enter and Esc reach them through AcceptButton and CancelButton.
            btnOK = new Button { Text = "确定", Location = new Point(152, 70), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            btnCancel = new Button { Text = "取消", Location = new Point(233, 70), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lblPrompt, txtValue, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Text = Title;
            ClientSize = new Size(320, 107);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// 显示对话框，确定后把输入值交给 OnOK
        /// </summary>
        /// <param name="OnOK">确定时的回调</param>
        /// <param name="Title">标题</param>
        /// <param name="Prompt">提示</param>
        /// <param name="DefaultValue">默认值</param>
        /// <param name="IsPassword">是否按密码方式遮蔽输入</param>
        public static void Exec(Action<string> OnOK, string Title, string Prompt, string DefaultValue, bool IsPassword)
        {
            using (InputString frm = new InputString(Title, Prompt, DefaultValue, IsPassword))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The text is passed untrimmed, exactly as typed, and is read before the using
                    // block disposes the form.
                    OnOK(frm.txtValue.Text);
                }
            }
        }
    }
}

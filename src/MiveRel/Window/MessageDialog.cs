/*
 * Shows message boxes with a form built in code instead of MessageBox. Every public overload goes
 * through Show, which picks an owner window, re-enters itself on that owner's UI thread when
 * called from another thread, shows the form modally and then calls the optional callback with the
 * pressed button's result. MessageForm measures the text, lays out a right-aligned row of
 * fixed-size buttons, and chooses the accept and cancel buttons. For errors it also adds a hidden
 * detail box that a Detail button toggles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Lang;

namespace MiveRel.Window
{
    /// <summary>
    /// 消息框关闭回调
    /// </summary>
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    /// <summary>
    /// 消息框关闭参数
    /// </summary>
    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }

        /// <summary>
        /// 用户按下的按钮
        /// </summary>
        public DialogResult DialogResult { get; private set; }
    }

    /// <summary>
    /// 模态消息框; 带回调的重载在返回前调用回调
    /// </summary>
    public static class MessageDialog
    {
        /// <summary>
        /// 显示提示(有参数时按格式串格式化)
        /// </summary>
        public static void ShowMessage(string text, params object[] args)
        {
            // Only this overload formats the text with arguments; the callback overloads show it
            // as given.
            Show(null, text.FormatEx(args), null, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 询问, 关闭后以所按按钮调用 onClosed
        /// </summary>
        public static void ShowMessage(ClosedEventHandler onClosed, string text, MessageBoxButtons buttons)
        {
            Show(onClosed, text, null, buttons, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 询问(指定默认按钮), 关闭后以所按按钮调用 onClosed
        /// </summary>
        public static void ShowMessage(ClosedEventHandler onClosed, string text, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            Show(onClosed, text, null, buttons, defaultButton);
        }

        /// <summary>
        /// 显示异常信息, 可展开详细信息
        /// </summary>
        public static void ShowError(Exception e)
        {
            // The short message comes from what GetInnerException returns, while ToString supplies
            // the full type, message and stack trace for the detail box.
            Show(null, e.GetInnerException().Message, e.ToString(), MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
        }

        private static void Show(ClosedEventHandler onClosed, string text, string detail, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            Form owner = FindOwner();
            // Invoke blocks until the nested Show finishes on the owner's thread, so the callback
            // has already run before this call returns.
            if (owner != null && owner.InvokeRequired)
            {
                // 在所属窗体的界面线程上显示, 等待其关闭
                owner.Invoke(new Action(() => Show(onClosed, text, detail, buttons, defaultButton)));
                return;
            }
            using (MessageForm frm = new MessageForm(text, detail, buttons, defaultButton, owner != null))
            {
                DialogResult result = (owner == null) ? frm.ShowDialog() : frm.ShowDialog(owner);
                if (onClosed != null)
                {
                    // The form passed as sender is disposed as soon as the callback returns.
                    onClosed(frm, new ClosedEventArgs(result));
                }
            }
        }

        /// <summary>
        /// 当前活动窗体, 否则最后一个可见窗体
        /// </summary>
        private static Form FindOwner()
        {
            Form owner = Form.ActiveForm;
            if (owner == null)
            {
                // With no active form, the loop keeps the last visible form in OpenForms order,
                // skipping message forms.
                foreach (Form frm in Application.OpenForms)
                {
                    if (frm.Visible && !(frm is MessageForm))
                    {
                        owner = frm;
                    }
                }
            }
            return owner;
        }

        /// <summary>
        /// 消息框窗体
        /// </summary>
        private sealed class MessageForm : BaseForm
        {
            private const int Gap = 16;
            private const int TextWidth = 420;
            private readonly TextBox txtDetail;

            public MessageForm(string text, string detail, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, bool hasOwner)
            {
                this.Text = ProductHelper.Application;
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ShowInTaskbar = !hasOwner;
                this.StartPosition = hasOwner ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;

                // Height 0 leaves the height unbounded, so text wraps at 420 pixels and the
                // measured height grows with the line count.
                Size textSize = TextRenderer.MeasureText(text ?? string.Empty, this.Font, new Size(TextWidth, 0), TextFormatFlags.WordBreak);
                Label lblText = new Label();
                lblText.AutoSize = false;
                lblText.Location = new Point(Gap, Gap);
                // Width is at least 200, or the full 420 when there is detail, so the detail box
                // has room; for example 90-pixel text without detail gives a 200 label and a 232
                // dialog.
                lblText.Size = new Size(Math.Max(textSize.Width, detail != null ? TextWidth : 200), textSize.Height);
                lblText.Text = text;
                this.Controls.Add(lblText);

                int width = lblText.Width + Gap * 2;
                int top = lblText.Bottom + Gap;

                List<DialogResult> results = GetResults(buttons);
                List<Button> list = new List<Button>();
                if (detail != null)
                {
                    Button btnDetail = CreateButton(LangHelper.GetText("DialogDetail"), DialogResult.None);
                    btnDetail.Click += (o, e) => ToggleDetail();
                    list.Add(btnDetail);
                }
                foreach (DialogResult result in results)
                {
                    // The label key is Dialog plus the enum name, such as DialogYes.
                    Button btn = CreateButton(LangHelper.GetText("Dialog" + result), result);
                    list.Add(btn);
                    // Escape maps to the only button, else to Cancel, else to No; with YesNoCancel
                    // the later Cancel wins, and AbortRetryIgnore gets no cancel button.
                    if (results.Count == 1 || result == DialogResult.Cancel || (result == DialogResult.No && !results.Contains(DialogResult.Cancel)))
                    {
                        this.CancelButton = btn;
                    }
                }
                // Each button takes 80 plus 8 spacing; for example, detail plus YesNoCancel needs
                // 4 × 88 + 32 = 384, so the width of 452 from a 420 label wins.
                width = Math.Max(width, list.Count * (list[0].Width + 8) + Gap * 2);
                // Right-aligns the row: the last button's right edge is left + n × 88 − 8 = width
                // − Gap; with width 452 and four buttons they start at 92, 180, 268 and 356.
                int left = width - Gap - list.Count * (list[0].Width + 8) + 8;
                foreach (Button btn in list)
                {
                    btn.Location = new Point(left, top);
                    left += btn.Width + 8;
                    this.Controls.Add(btn);
                }
                // Button1, Button2 and Button3 are 0, 256 and 512, giving index 0, 1 or 2. The
                // index is clamped to the last result button, and the detail button, when present,
                // is skipped.
                int index = (int)defaultButton / 256;
                Button accept = list[(detail != null ? 1 : 0) + Math.Min(index, results.Count - 1)];
                this.AcceptButton = accept;
                this.ActiveControl = accept;
                // The title-bar close shows only for OK or a set containing Cancel, so YesNo and
                // AbortRetryIgnore force a choice among the buttons.
                this.ControlBox = results.Contains(DialogResult.Cancel) || buttons == MessageBoxButtons.OK;

                if (detail != null)
                {
                    txtDetail = new TextBox();
                    txtDetail.Multiline = true;
                    txtDetail.ReadOnly = true;
                    txtDetail.ScrollBars = ScrollBars.Both;
                    txtDetail.WordWrap = false;
                    txtDetail.Text = detail;
                    txtDetail.Location = new Point(Gap, list[0].Bottom + Gap);
                    txtDetail.Size = new Size(width - Gap * 2, 180);
                    txtDetail.Visible = false;
                    this.Controls.Add(txtDetail);
                }
                // The client area ends below the button row, leaving the hidden detail box cut off
                // until ToggleDetail grows it.
                this.ClientSize = new Size(width, list[0].Bottom + Gap);
            }

            private Button CreateButton(string text, DialogResult result)
            {
                Button btn = new Button();
                btn.Text = text;
                // All buttons share this size, which is why the layout code measures every button
                // by list[0].
                btn.Size = new Size(80, 26);
                // None keeps the detail button from closing the dialog.
                btn.DialogResult = result;
                return btn;
            }

            /// <summary>
            /// 展开/收起详细信息
            /// </summary>
            private void ToggleDetail()
            {
                txtDetail.Visible = !txtDetail.Visible;
                // The hidden height equals the detail box's top, which is the button row's bottom
                // plus Gap, the same as the initial height; showing the box adds 180 + 16 = 196
                // pixels.
                int height = txtDetail.Visible ? txtDetail.Bottom + Gap : txtDetail.Top;
                this.ClientSize = new Size(this.ClientSize.Width, height);
            }

            private static List<DialogResult> GetResults(MessageBoxButtons buttons)
            {
                switch (buttons)
                {
                    case MessageBoxButtons.OKCancel:
                        return new List<DialogResult> { DialogResult.OK, DialogResult.Cancel };
                    case MessageBoxButtons.AbortRetryIgnore:
                        return new List<DialogResult> { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                    case MessageBoxButtons.YesNoCancel:
                        return new List<DialogResult> { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                    case MessageBoxButtons.YesNo:
                        return new List<DialogResult> { DialogResult.Yes, DialogResult.No };
                    case MessageBoxButtons.RetryCancel:
                        return new List<DialogResult> { DialogResult.Retry, DialogResult.Cancel };
                    default:
                        return new List<DialogResult> { DialogResult.OK };
                }
            }
        }
    }
}

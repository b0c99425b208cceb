/*
 * Helpers that let tests act on windows shown inside a blocking modal loop. WhenShown starts a
 * WinForms timer on the test thread, so the timer fires within whatever message loop the test
 * enters next and polls for the wanted form. AnswerMessage builds on it for message boxes. Find
 * and All search the control tree, Click raises a control's Click, and WaitFor pumps messages
 * until a condition holds.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 测试用: 在模态窗体出现后操作它, 按名称找控件, 点击控件
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// 等到满足条件的窗体显示出来(含模态循环中)再执行动作; 超时则关闭全部窗体并记为失败
        /// </summary>
        public static void WhenShown(Func<Form, bool> match, Action<Form> act, int timeoutMs = 30000)
        {
            // A Forms timer ticks on the thread's message loop, so it only fires once the test
            // enters Application.Run, a modal dialog or DoEvents.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            DateTime start = DateTime.Now;
            timer.Tick += (o, e) =>
            {
                // When several visible forms match, the one opened last wins.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
                if (form == null && (DateTime.Now - start).TotalMilliseconds < timeoutMs)
                {
                    return;
                }
                timer.Stop();
                timer.Dispose();
                if (form == null)
                {
                    // The forms are copied into a list first because closing one changes OpenForms
                    // while it is being iterated; closing them lets the blocking call in the test
                    // return.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        f.Close();
                    }
                    Assert.Fail("窗体未出现");
                }
                act(form);
            };
            timer.Start();
        }

        /// <summary>
        /// 消息框: 按下指定结果的按钮, 返回其文本
        /// </summary>
        public static void AnswerMessage(DialogResult result, Action<string> text = null)
        {
            // Matched by the runtime type name only.
            WhenShown(f => f.GetType().Name == "MessageForm", f =>
            {
                if (text != null)
                {
                    // Label texts are joined with newlines in the order of the control tree.
                    text(string.Join("\n", All<Label>(f).Select(l => l.Text)));
                }
                // First throws if no button carries the requested result.
                All<Button>(f).First(b => b.DialogResult == result).PerformClick();
            });
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants; Single throws unless exactly one control has that name.
            return (T)root.Controls.Find(name, true).Single();
        }

        public static T[] All<T>(Control root) where T : Control
        {
            // Recursive, depth-first, with each control listed before its own children.
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c as T }.Concat(All<T>(c))).Where(c => c != null).ToArray();
        }

        public static void Click(Control control)
        {
            // Calling the protected OnClick raises the Click event on any control type, not only
            // buttons.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// 处理消息直到条件成立
        /// </summary>
        public static bool WaitFor(Func<bool> done, int timeoutMs = 20000)
        {
            DateTime start = DateTime.Now;
            // Each round pumps pending messages and sleeps 20 ms; returns false once the timeout
            // passes.
            while (!done())
            {
                if ((DateTime.Now - start).TotalMilliseconds > timeoutMs)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}

/*
 * Locks the main window on demand, or after a configurable idle period. RegisterAppLockProcess
 * installs a message filter that stamps LastInputTime on key and mouse messages. It also starts a
 * 10-second timer that compares the idle time with the AutoLockTime habit. ShowLockWindow shows
 * the locker over the main form; on unlock it resets the idle clock and frees the window lock.
 * Register and Release are paired, and a repeated Register is ignored.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace MiveRel.Client
{
    /// <summary>
    /// 程序锁定：手动锁定，或超过习惯设置 AutoLockTime 分钟没有键盘鼠标操作时自动锁定
    /// </summary>
    public static class ProgrameLock
    {
        /// <summary>
        /// This name is looked up among the main form's direct child controls to tell whether a
        /// locker is already showing.
        /// </summary>
        private const string LockName = "___Quavevo_Lock_Container_";
        private static Timer LockTimer = null;
        private static InputFilter Filter = null;
        /// <summary>
        /// Shared by the input filter, the timer check and the unlock callback.
        /// </summary>
        private static DateTime LastInputTime = DateTime.Now;

        /// <summary>
        /// 自动锁定的空闲分钟数（0 为不自动锁定）
        /// </summary>
        public static int LockTimeTotal
        {
            get
            {
                int minutes;
                // A failed parse leaves minutes at 0, so a missing or invalid AutoLockTime turns
                // auto-lock off.
                int.TryParse(UserHelper.Current.Habit.GetValue("AutoLockTime"), out minutes);
                return minutes;
            }
        }

        /// <summary>
        /// 显示锁定界面（已锁定时不重复显示）
        /// </summary>
        /// <param name="IsAutoLock">是否自动锁定</param>
        public static void ShowLockWindow(bool IsAutoLock)
        {
            Form main = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
            // When there is no main form yet, or a locker is already present, nothing happens.
            // This way the timer can keep firing while the window is locked without stacking
            // lockers.
            if (main == null || main.Controls.Find(LockName, false).Length > 0) return;
            // 锁定期间暂存消息, 解锁后再显示
            LockHelper.SetWindowIsLock();
            FrmLock.ShowLocker(IsAutoLock, main, () =>
            {
                // Resetting the idle clock on unlock stops the next tick from locking again at
                // once.
                LastInputTime = DateTime.Now;
                LockHelper.FreeWindowIsLock();
            });
        }

        /// <summary>
        /// 开始监视键盘鼠标操作，空闲超时自动锁定
        /// </summary>
        public static void RegisterAppLockProcess()
        {
            // Filter doubles as the "registered" flag; Release clears it.
            if (Filter != null) return;
            LastInputTime = DateTime.Now;
            Filter = new InputFilter();
            Application.AddMessageFilter(Filter);
            LockTimer = new Timer();
            LockTimer.Interval = 10000;
            LockTimer.Tick += (o, e) =>
            {
                int minutes = LockTimeTotal;
                // e.g. with AutoLockTime 5, the first tick at or after 5 idle minutes locks. Ticks
                // are 10 s apart, so the lock can come up to about 10 s late.
                if (minutes > 0 && (DateTime.Now - LastInputTime).TotalMinutes >= minutes)
                {
                    ShowLockWindow(true);
                }
            };
            LockTimer.Start();
        }

        /// <summary>
        /// 停止监视
        /// </summary>
        public static void ReleaseAppLockProcess()
        {
            if (Filter == null) return;
            Application.RemoveMessageFilter(Filter);
            Filter = null;
            LockTimer.Stop();
            LockTimer.Dispose();
            LockTimer = null;
        }

        /// <summary>
        /// 记录最后一次键盘鼠标操作的时间
        /// </summary>
        private class InputFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref System.Windows.Forms.Message m)
            {
                // WM_KEYDOWN..WM_SYSKEYUP, WM_MOUSEMOVE..WM_MOUSEWHEEL
                if ((m.Msg >= 0x100 && m.Msg <= 0x105) || (m.Msg >= 0x200 && m.Msg <= 0x20A))
                {
                    LastInputTime = DateTime.Now;
                }
                // Returning false lets every message continue to its control; the filter only
                // observes.
                return false;
            }
        }
    }
}

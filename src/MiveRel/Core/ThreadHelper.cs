/*
 * Runs a caller-supplied delegate on a new background thread, then sends a completion or error
 * callback back to a UI thread. The constructor captures the owner control and the creating
 * thread's SynchronizationContext. Run starts the thread. Work optionally sleeps, runs
 * threadDoEvent and records any exception, then dispatches Finish through the owner's BeginInvoke,
 * a Post to the captured context, or a direct call. The locked Arguments dictionary and dtSource
 * carry data between the worker and the callbacks. The worker thread reads the delegates and
 * DelaySeconds, so set them before calling Run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using MiveRel.Core.Utility;

namespace MiveRel
{
    /// <summary>
    /// 后台线程: threadDoEvent 在工作线程执行, 之后在所属控件的界面线程执行 threadCompleteEvent,
    /// 出错(异常或 IsErrorHappen)且有 threadErrorEvent 时改为执行 threadErrorEvent
    /// </summary>
    public class ThreadHelper
    {
        /// <summary>
        /// 线程事件
        /// </summary>
        public delegate void TheadEventHandler(ThreadHelper thd);

        /// <summary>
        /// 工作线程中执行
        /// </summary>
        public TheadEventHandler threadDoEvent;

        /// <summary>
        /// 完成后在界面线程执行
        /// </summary>
        public TheadEventHandler threadCompleteEvent;

        /// <summary>
        /// 出错后在界面线程执行
        /// </summary>
        public TheadEventHandler threadErrorEvent;

        /// <summary>
        /// Control whose UI thread receives Finish. It may be null, in which case Context, or
        /// failing that the worker thread, is used.
        /// </summary>
        private readonly Control Owner;
        /// <summary>
        /// Captured at construction, so it is null when the constructing thread has no
        /// synchronization context installed.
        /// </summary>
        private readonly SynchronizationContext Context;
        /// <summary>
        /// Shared by the worker thread and the UI callbacks. Both accessors take lock(Arguments)
        /// around every read and write.
        /// </summary>
        private readonly Dictionary<string, object> Arguments = new Dictionary<string, object>();

        /// <param name="owner">所属控件, 完成事件在它的界面线程执行; 为空时回到创建者的界面线程</param>
        public ThreadHelper(Control owner)
        {
            Owner = owner;
            Context = SynchronizationContext.Current;
        }

        /// <summary>
        /// 开始前等待的秒数
        /// </summary>
        internal int DelaySeconds { get; set; }

        /// <summary>
        /// 是否出错
        /// </summary>
        public bool IsErrorHappen { get; set; }

        /// <summary>
        /// 发生的异常
        /// </summary>
        public Exception CurrentError { get; private set; }

        /// <summary>
        /// 在事件间传递的数据表
        /// </summary>
        public DataTable dtSource { get; set; }

        /// <summary>
        /// 保存参数
        /// </summary>
        public void AddAgruMent(string key, object value)
        {
            lock (Arguments)
            {
                // The indexer overwrites instead of throwing, so adding the same key twice keeps
                // the last value.
                Arguments[key] = value;
            }
        }

        /// <summary>
        /// 取参数, 不存在时为 null
        /// </summary>
        public object GetObject(string key)
        {
            lock (Arguments)
            {
                object value;
                // A missing key and a stored null both come back as null.
                return Arguments.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// 取布尔参数, 不存在时为 false
        /// </summary>
        public bool GetBool(string key)
        {
            object value = GetObject(key);
            // A missing or null value gives false. Anything else goes through Convert.ToBoolean,
            // which throws FormatException on a string such as "yes".
            return value != null && Convert.ToBoolean(value);
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Run()
        {
            // Each call starts another thread on the same instance, so calling Run twice runs
            // threadDoEvent twice concurrently over the same shared state.
            Thread thread = new Thread(Work);
            // A background thread does not keep the process alive once the foreground threads
            // exit.
            thread.IsBackground = true;
            thread.Start();
        }

        private void Work()
        {
            // A DelaySeconds of 3 sleeps 3000 ms; zero or a negative value skips the sleep.
            if (DelaySeconds > 0)
            {
                Thread.Sleep(DelaySeconds * 1000);
            }
            try
            {
                // Runs on the worker thread, so the handler must not touch WinForms controls
                // directly.
                if (threadDoEvent != null) threadDoEvent(this);
            }
            catch (Exception e)
            {
                // The recorded exception makes Finish choose threadErrorEvent. A handler can also
                // set IsErrorHappen itself without throwing.
                IsErrorHappen = true;
                CurrentError = e;
            }

            try
            {
                // If the owner was disposed while the work ran, neither callback runs at all.
                if (Owner != null && Owner.IsDisposed)
                {
                    return;
                }
                if (Owner != null && Owner.IsHandleCreated)
                {
                    // BeginInvoke needs a created handle and queues Finish asynchronously, so the
                    // worker thread returns at once.
                    Owner.BeginInvoke(new MethodInvoker(Finish));
                }
                else if (Context != null)
                {
                    // Fallback for a null owner or one without a handle yet: Finish is queued on
                    // the creator's context.
                    Context.Post(s => Finish(), null);
                }
                else
                {
                    // With neither an owner handle nor a context, Finish runs on the worker thread
                    // itself.
                    Finish();
                }
            }
            catch (InvalidOperationException)
            {
                // 所属控件已关闭, 不再回调
            }
        }

        /// <summary>
        /// 界面线程中: 完成或出错事件; 完成事件中的异常交给出错事件
        /// </summary>
        private void Finish()
        {
            // Decided once, before any handler runs. If an error is flagged but no error handler
            // exists, the completion handler runs instead. For example, if threadDoEvent threw and
            // threadErrorEvent is null, threadCompleteEvent runs with IsErrorHappen true and
            // CurrentError set.
            bool failed = IsErrorHappen && threadErrorEvent != null;
            try
            {
                TheadEventHandler handler = failed ? threadErrorEvent : threadCompleteEvent;
                if (handler != null) handler(this);
            }
            catch (Exception e)
            {
                IsErrorHappen = true;
                CurrentError = e;
                // When the error handler itself threw, or there is none, the exception is only
                // logged, so the error handler is never re-entered. Otherwise a completion-handler
                // exception is routed once to threadErrorEvent.
                if (failed || threadErrorEvent == null)
                {
                    SysLog.Write(e);
                    return;
                }
                try
                {
                    threadErrorEvent(this);
                }
                catch (Exception ex)
                {
                    // An exception from the error handler is logged and not rethrown, so it does
                    // not escape into the caller of Finish.
                    SysLog.Write(ex);
                }
            }
        }
    }
}

/*
 * Sends one HTTP POST per call to the server, with each argument as a repeated form field a, and
 * reads back a DataSet with schema. Error tables in the reply become exceptions; otherwise the
 * DataSet goes to the caller, and DataTransfer turns it into a queue in table order, where each
 * _Value table becomes its first Value string and other tables stay as tables. Callers then pop
 * items in the order the server wrote them, choosing Popup or PopupDataTable to match the expected
 * kind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MiveRel.Core
{
    /// <summary>
    /// 与ETS应用服务器的HTTP通讯: POST http://地址/调用名, 参数为表单字段 a=..., 应答为带架构的 DataSet XML
    /// (线路格式见 stubs/EtsServer/Program.cs 顶部)
    /// </summary>
    internal class EtsChannel
    {
        private readonly string BaseUrl;

        /// <summary>
        /// 登录后的会话号(请求头 X-Ets-Session)
        /// </summary>
        internal string SessionId;

        internal EtsChannel(ServiceSite site)
        {
            // A missing or empty protocol means http; anything else is rejected before any
            // request.
            string protocol = (site.Protocol ?? "").Trim();
            if (protocol.Length > 0 && !protocol.Equals("http", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("不支持的通讯协议: " + protocol);
            }
            Address = (site.Address ?? "").Trim();
            BaseUrl = "http://" + Address.TrimEnd('/') + "/";
        }

        /// <summary>
        /// 服务地址
        /// </summary>
        internal string Address { get; private set; }

        /// <summary>
        /// 调用服务器, 服务器报错时抛出 ErrorKeyException / ServerException, 连接失败时抛出 SocketException
        /// </summary>
        internal DataSet Call(string name, string[] args)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseUrl + name);
            request.Method = "POST";
            request.Proxy = null;
            request.ServicePoint.Expect100Continue = false;
            // A new connection per call, no proxy, and no Expect: 100-continue handshake before
            // the body.
            request.KeepAlive = false;
            request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            if (!string.IsNullOrEmpty(SessionId))
            {
                // Sent only once SessionId is set, so calls before login go without a session.
                request.Headers["X-Ets-Session"] = SessionId;
            }
            // Example: args {"x", null, "a b"} give "a=x&a=&a=a+b"; a null array gives an empty
            // body.
            string form = string.Join("&", (args ?? new string[0]).Select(a => "a=" + WebUtility.UrlEncode(a ?? "")));
            byte[] body = Encoding.UTF8.GetBytes(form);

            DataSet ds = new DataSet();
            // Mono 的 HttpWebRequest 在界面线程的同步上下文里同步等待会死锁, 请求期间去掉上下文
            SynchronizationContext context = SynchronizationContext.Current;
            // Restored in finally, so the caller's context comes back even when the request
            // throws.
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    ds.ReadXml(stream, XmlReadMode.ReadSchema);
                    // 服务器送来的行为未修改状态, 本地删除后才能 AcceptChanges
                    ds.AcceptChanges();
                }
            }
            catch (WebException e)
            {
                // 连接被拒绝等网络错误以 SocketException 本身报告
                for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
                {
                    // Throws the first SocketException found down the inner chain; other
                    // WebExceptions, such as HTTP error statuses, rethrow unchanged.
                    if (inner is SocketException) throw inner;
                }
                throw;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }

            DataTable error = ds.Tables["_Error"];
            // Only the first error row counts; an empty _Error table is not treated as an error.
            if (error != null && error.Rows.Count > 0)
            {
                DataRow row = error.Rows[0];
                // Kind "Key" carries a message key plus parameters in row order; any other Kind
                // uses the Message text.
                if ("Key".Equals(row["Kind"] as string))
                {
                    DataTable parameters = ds.Tables["_ErrorParameters"];
                    object[] values = parameters == null ? new object[0]
                        : parameters.Rows.Cast<DataRow>().Select(r => (object)(r["Value"] as string)).ToArray();
                    throw new ErrorKeyException(row["Key"] as string, values);
                }
                throw new ServerException(row["Message"] as string);
            }
            return ds;
        }

        /// <summary>
        /// 值表(_Value0, _Value1...)
        /// </summary>
        internal static bool IsValueTable(DataTable table)
        {
            // Ordinal prefix check, so _Value0 and _Value12 both count.
            return table.TableName.StartsWith("_Value", StringComparison.Ordinal);
        }

        /// <summary>
        /// 应答中的第一个值, 没有时为 null
        /// </summary>
        internal static string FirstValue(DataSet ds)
        {
            DataTable table = ds.Tables["_Value0"];
            // Example: _Value0 with Value "ok" gives "ok"; a missing table, no rows or a
            // non-string Value gives null.
            return table == null || table.Rows.Count == 0 ? null : table.Rows[0]["Value"] as string;
        }
    }

    /// <summary>
    /// 服务器应答: 按顺序排列的值与数据表
    /// </summary>
    public interface IDataTransfer
    {
        /// <summary>
        /// 剩余项数
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 取出下一个值(没有或不是值时为 null)
        /// </summary>
        string Popup();

        /// <summary>
        /// 取出下一个数据表(没有或不是表时为 null)
        /// </summary>
        DataTable PopupDataTable();
    }

    /// <summary>
    /// 服务器应答队列
    /// </summary>
    internal class DataTransfer : IDataTransfer
    {
        /// <summary>
        /// Holds strings, nulls and DataTables in the order of ds.Tables.
        /// </summary>
        private readonly Queue<object> Items = new Queue<object>();

        internal DataTransfer(DataSet ds)
        {
            foreach (DataTable table in ds.Tables)
            {
                if (EtsChannel.IsValueTable(table))
                {
                    // An empty value table still takes a slot as null, so later items keep their
                    // positions.
                    Items.Enqueue(table.Rows.Count == 0 ? null : table.Rows[0]["Value"] as string);
                }
                else
                {
                    Items.Enqueue(table);
                }
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public string Popup()
        {
            // The item is dequeued whatever its kind; a table popped here comes back as null and
            // is gone, so callers must pop in reply order.
            return Items.Count == 0 ? null : Items.Dequeue() as string;
        }

        public DataTable PopupDataTable()
        {
            // Same rule: a value popped here returns null and is consumed.
            return Items.Count == 0 ? null : Items.Dequeue() as DataTable;
        }
    }
}

/*
 * Carries SQL text, stored procedure names and parameters, and operate-log data to the server
 * calls in CdmpSubSystem. It also defines the client's exception types. ErrorKeyException builds
 * its message from a localized error text looked up by key and formatted with its parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MiveRel.Lang;

namespace MiveRel.Core
{
    /// <summary>
    /// 查询语句
    /// </summary>
    public class SqlQueryInfo
    {
        public SqlQueryInfo(string sql)
        {
            Sql = sql;
        }

        public string Sql { get; private set; }
    }

    /// <summary>
    /// 更新: 存储过程(带 $ 参数)或更新语句
    /// </summary>
    public class SqlUpdateInfo
    {
        /// <summary>
        /// 调用存储过程
        /// </summary>
        public SqlUpdateInfo(string procedureName)
        {
            // Both constructors reach here, so Parameters is never null.
            ProcedureName = procedureName;
            Parameters = new SqlUpdateParameters();
        }

        /// <summary>
        /// 在子系统中执行更新语句(服务器只有一个库, 子系统不区分)
        /// </summary>
        public SqlUpdateInfo(string subSystemKey, string sql)
            : this(null)
        {
            // The chained constructor leaves ProcedureName null; ExecuteSql checks Sql first and
            // sends it when it is non-null.
            Sql = sql;
        }

        public string ProcedureName { get; private set; }

        public string Sql { get; private set; }

        /// <summary>
        /// 存储过程参数
        /// </summary>
        public SqlUpdateParameters Parameters { get; private set; }

        /// <summary>
        /// 执行成功后写的操作日志
        /// </summary>
        public OperateLogInfo OperateLog { get; set; }
    }

    /// <summary>
    /// 存储过程参数表
    /// </summary>
    public class SqlUpdateParameters : List<SqlParameter>
    {
        /// <summary>
        /// 加输入参数
        /// </summary>
        public SqlParameter Add(string name, SqlDbType type, object value)
        {
            // Size 0 leaves the length unspecified.
            return Add(name, type, 0, value, ParameterDirection.Input);
        }

        /// <summary>
        /// 加参数
        /// </summary>
        public SqlParameter Add(string name, SqlDbType type, int size, object value, ParameterDirection direction)
        {
            // Give ParameterDirection.ReturnValue to get the procedure's result back in Value
            // after ExecuteSql; such parameters are not sent.
            SqlParameter parameter = new SqlParameter(name, type, size);
            parameter.Value = value;
            parameter.Direction = direction;
            // Resolves to the inherited List<SqlParameter>.Add, as neither overload here takes a
            // single parameter.
            Add(parameter);
            return parameter;
        }
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperateLogType
    {
        Click = 0,
        /// <summary>
        /// Numeric values are fixed, but WriteLog sends the member name, not the number.
        /// </summary>
        ChangePassword_7 = 7
    }

    /// <summary>
    /// 操作日志
    /// </summary>
    public class OperateLogInfo
    {
        public OperateLogInfo(OperateLogType type)
        {
            LogType = type;
        }

        public OperateLogType LogType { get; private set; }

        public string SubSystemKey { get; set; }

        public string FormName { get; set; }

        public string Explain { get; set; }
    }

    /// <summary>
    /// 服务器按错误键报告的错误(文字由 LangHelper.GetError 取得)
    /// </summary>
    public class ErrorKeyException : Exception
    {
        public ErrorKeyException(string errorKey, params object[] parameters)
            : base(errorKey)
        {
            ErrorKey = errorKey;
            // A null params array becomes empty so string.Format in Message does not fail.
            Parameters = parameters ?? new object[0];
        }

        public string ErrorKey { get; private set; }

        public object[] Parameters { get; private set; }

        public override string Message
        {
            // A key with no localized text is used as the format string itself; for example, text
            // "{0} missing" with parameter "x" gives "x missing".
            get { return string.Format(LangHelper.GetError(ErrorKey) ?? ErrorKey, Parameters); }
        }
    }

    /// <summary>
    /// 服务器报告的错误
    /// </summary>
    public class ServerException : Exception
    {
        public ServerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 只是提示(服务器目前只报告错误)
        /// </summary>
        public bool IsWarning { get; private set; }
    }

    /// <summary>
    /// 给用户看的提示
    /// </summary>
    public class PromptException : Exception
    {
        public PromptException(string message)
            : base(message)
        {
        }
    }
}

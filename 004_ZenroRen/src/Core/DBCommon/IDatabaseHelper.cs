/*
 * Abstracts running SQL text or stored procedures for a scalar, a row count or a DataTable, with
 * each query in two forms: on a caller's connection or on a fresh one.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace ZenroRen.Core.DBCommon
{
    /// <summary>
    /// 数据库操作。带连接的方法打开未打开的连接并保持其打开；不带连接的方法使用自身连接串，执行后关闭。
    /// </summary>
    public interface IDatabaseHelper
    {
        DbConnection CreateConnection();
        DbConnection CreateConnection(string connectionString);
        DbParameter CreateParameter(string name, object value, ParameterDirection direction);

        /// <summary>
        /// Returns the first column of the first row, as ADO.NET ExecuteScalar does.
        /// </summary>
        object ExecuteQueryAsSingle(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters);
        object ExecuteQueryAsSingle(string sql, CommandType commandType, List<DbParameter> parameters = null);

        int ExecuteNonQuery(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters = null);
        int ExecuteNonQuery(string sql, CommandType commandType, List<DbParameter> parameters = null);

        DataTable ExecuteQueryAsDataTable(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters);
        /// <summary>
        /// Unlike the other two fresh-connection forms, parameters has no default value here.
        /// </summary>
        DataTable ExecuteQueryAsDataTable(string sql, CommandType commandType, List<DbParameter> parameters);
    }
}

/*
 * Wraps one lazily created SQLite connection that most methods share. OpenConnection builds it
 * from ConnectionString on first use and reopens it whenever it is found closed, and each query or
 * command method calls it before running. Query, QueryReader, IsExist, ExecuteSql and
 * GetObjectSingle each run one statement on that connection, logging and rethrowing any error with
 * its SQL text. The ExecuteSqlTran overloads run a list of SqlLiteTranParam statements in one
 * transaction, either on the shared connection or on a private one opened just for that call.
 * GetData queries through a connection built from the shared one, and disposing the helper
 * disposes the shared connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace dotNetPOS.Libraries.DAL
{
    /// <summary>
    /// SQLite数据库访问
    /// </summary>
    public class SqlLiteHelper : IDisposable
    {
        /// <summary>
        /// Local connection (for transactions)
        /// </summary>
        private SQLiteConnection _localConnection = null;
        /// <summary>
        /// Connection string
        /// </summary>
        private string connectionString;

        /// <summary>
        /// 连接字符
        /// </summary>
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        /// <summary>
        /// 关闭数据库，释放SqlConnection
        /// </summary>
        public void CloseConnection()
        {
            // Only closes the shared connection and keeps the object, so a later OpenConnection
            // reopens the same instance. Nothing happens if no connection has been created yet.
            try
            {
                if (_localConnection != null)
                {
                    if (_localConnection.State != ConnectionState.Closed) { _localConnection.Close(); }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return;
        }

        /// <summary>
        /// Returns false when no connection exists yet and ConnectionString is null or empty, or
        /// when the connection is not Open after the attempt. Errors from Open are logged and
        /// rethrown. ConnectionString is read only when the connection is first created, so
        /// changing it later does not affect an existing connection.
        /// </summary>
        public bool OpenConnection()
        {
            try
            {
                if (_localConnection == null)
                {
                    if (string.IsNullOrEmpty(this.ConnectionString))
                    {
                        return false;
                    }
                    _localConnection = new SQLiteConnection(this.ConnectionString);
                }
                // Only a Closed connection is reopened here. Any other state that is not Open
                // makes the check below return false.
                if (_localConnection.State == ConnectionState.Closed)
                {
                    _localConnection.Open();
                }
                if (_localConnection.State != ConnectionState.Open)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// 执行查询语句，返回DataTable
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="paras">参数列表</param>
        /// <returns>DataTable</returns>
        public DataTable Query(string commandText, SQLiteParameter[] paras = null)
        {
            DataTable resultTable = new DataTable();

            // OpenConnection creates and opens the shared _localConnection first, so the command
            // is bound to it and Fill runs on it.
            this.OpenConnection();
            using (SQLiteCommand cmd = new SQLiteCommand(commandText, _localConnection))
            {
                using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                {
                    try
                    {
                        // Parameters are added only for a non-empty array, so null and empty
                        // arrays both mean the SQL takes no parameters.
                        if (paras != null && paras.Length > 0)
                        {
                            cmd.Parameters.AddRange(paras);
                        }

                        // Fill runs the command and loads every result row into resultTable. A
                        // query that matches nothing returns an empty table rather than null.
                        da.Fill(resultTable);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(commandText, ex);
                        throw ex;
                    }
                }

                return resultTable;
            }
        }

        /// <summary>
        /// Runs a scalar query and turns its result into a yes/no answer. For example, a COUNT that
        /// returns 0 gives false and one that returns 3 gives true.
        /// </summary>
        public bool IsExist(string commandText, SQLiteParameter[] paras = null)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(commandText, _localConnection))
            {
                try
                {
                    if (paras != null && paras.Length > 0)
                    {
                        cmd.Parameters.AddRange(paras);
                    }

                    this.OpenConnection();
                    // The command was created before OpenConnection, when _localConnection may
                    // still have been null, so it is bound to the shared connection here once that
                    // exists.
                    cmd.Connection = _localConnection;

                    object obj = cmd.ExecuteScalar();
                    // No row (null), an SQL NULL (DBNull) or any value whose text is "0" counts as
                    // not existing. Every other value counts as existing.
                    if ((object.Equals(obj, null)) || (object.Equals(obj, DBNull.Value)) || obj.ToString() == "0")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(commandText, ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 执行查询语句，返回SQLiteDataReader
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="paras">参数列表</param>
        /// <returns>SQLiteDataReader</returns>
        public SQLiteDataReader QueryReader(string commandText, SQLiteParameter[] paras = null)
        {
            // Because of CommandBehavior.CloseConnection, closing the returned reader also closes
            // the shared _localConnection. The next OpenConnection call then reopens it.
            using (SQLiteCommand cmd = new SQLiteCommand(commandText, _localConnection))
            {
                try
                {
                    this.OpenConnection();
                    cmd.Connection = _localConnection;

                    // The timeout comes from the global CmdTimeOut setting. Query, IsExist,
                    // ExecuteSql and the transaction methods keep the command's default timeout.
                    cmd.CommandTimeout = dotNetPOS.Libraries.Common.RetailGlobal.CmdTimeOut;

                    if (paras != null && paras.Length > 0)
                    {
                        cmd.Parameters.AddRange(paras);
                    }

                    SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    return dr;
                }
                catch (Exception ex)
                {
                    Logger.Error(commandText, ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="paras">参数列表</param>
        /// <returns>影响的记录数</returns>
        public int ExecuteSql(string commandText, SQLiteParameter[] paras = null)
        {
            // Returns the row count that ExecuteNonQuery reports for the statement. A failure is
            // logged and rethrown, so the caller gets the exception rather than 0.
            int result = 0;
            using (SQLiteCommand cmd = new SQLiteCommand(commandText, _localConnection))
            {
                try
                {
                    if (paras != null && paras.Length > 0)
                    {
                        cmd.Parameters.AddRange(paras);
                    }

                    this.OpenConnection();
                    cmd.Connection = _localConnection;

                    result = cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Logger.Error(commandText, ex);
                    result = 0;
                    throw ex;
                }
            }
            return result;
        }

        /// <summary>
        /// 多条SQL(保证事物,使用当前_localConnection)
        /// </summary>
        /// <param name="cmdList">SQL语句列表</param>
        /// <returns>是否成功(true:成功,false:失败)</returns>
        public bool ExecuteSqlTran(IList<SqlLiteTranParam> cmdList)
        {
            // Runs every statement in list order on the shared connection inside one transaction
            // and commits only after all of them succeed. Returns true on commit. On any failure
            // it rolls back and rethrows, so the caller sees the exception rather than false.
            bool result = false;
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                try
                {
                    this.OpenConnection();

                    cmd.Connection = _localConnection;
                    // One command object is reused for every statement, and the transaction is
                    // attached to it once here.
                    cmd.Transaction = _localConnection.BeginTransaction();

                    foreach (var tranParam in cmdList)
                    {
                        cmd.CommandText = tranParam.sql;
                        if (tranParam.param != null && tranParam.param.Length > 0)
                        {
                            cmd.Parameters.AddRange(tranParam.param);
                        }
                        cmd.ExecuteNonQuery();
                        // Clearing after each statement keeps one entry's parameters from being
                        // sent with the next entry's SQL. For example, in an insert with @id
                        // followed by an update with @id, each statement binds only the @id from
                        // its own entry.
                        cmd.Parameters.Clear();
                    }

                    cmd.Transaction.Commit();
                    result = true;
                }
                catch (Exception ex)
                {
                    // When a statement fails, CommandText holds that statement, because it was set
                    // just before execution.
                    Logger.Error(cmd.CommandText, ex);
                    if (cmd.Transaction != null)
                    {
                        try
                        {
                            // If the rollback itself fails, that SQLite error is logged and thrown
                            // in place of the original exception.
                            cmd.Transaction.Rollback();
                        }
                        catch (SQLiteException ex1)
                        {
                            Logger.Error(ex1);
                            throw ex1;
                        }
                    }
                    result = false;
                    throw ex;
                }
                finally
                {
                }
            }
            return result;
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="cmdList">SQL语句列表</param>
        /// <param name="isUseNewConnection">是否使用新的连接,保证事物处理</param>
        /// <returns>是否成功(true:成功,false:失败)</returns>
        public bool ExecuteSqlTran(IList<SqlLiteTranParam> cmdList, bool isUseNewConnection)
        {
            // With false, this simply calls the shared-connection overload, which throws on
            // failure.
            if (!isUseNewConnection)
                return ExecuteSqlTran(cmdList);

            bool result = false;

            // The private connection is built straight from ConnectionString, so an empty value
            // returns false at once.
            if (string.IsNullOrEmpty(this.ConnectionString))
            {
                return false;
            }

            using (SQLiteConnection tranConn = new SQLiteConnection(this.ConnectionString))
            {
                // Open runs outside the try block, so a failure to open propagates instead of
                // returning false. The private connection keeps this transaction apart from
                // _localConnection and is disposed when the using block ends.
                tranConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(tranConn))
                {
                    try
                    {
                        cmd.Transaction = tranConn.BeginTransaction();

                        foreach (var tranParam in cmdList)
                        {
                            cmd.CommandText = tranParam.sql;
                            if (tranParam.param != null && tranParam.param.Length > 0)
                            {
                                cmd.Parameters.AddRange(tranParam.param);
                            }
                            cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }

                        cmd.Transaction.Commit();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        // On this path a failed statement is logged and rolled back, and the
                        // method returns false instead of throwing. A failed rollback is only
                        // logged.
                        Logger.Error(cmd.CommandText, ex);
                        if (cmd.Transaction != null)
                        {
                            try
                            {
                                cmd.Transaction.Rollback();
                            }
                            catch (SQLiteException ex1)
                            {
                                Logger.Error(ex1);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 执行查询语句，返回查询结果（object）
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="paras">参数列表</param>
        /// <returns>Object</returns>
        public object GetObjectSingle(string commandText, SQLiteParameter[] paras = null)
        {
            // Returns the raw first column of the first row with no conversion: null when the
            // query yields no row and DBNull.Value for an SQL NULL.
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(commandText, _localConnection))
                {

                    cmd.CommandTimeout = dotNetPOS.Libraries.Common.RetailGlobal.CmdTimeOut;

                    if (paras != null && paras.Length > 0)
                    {
                        cmd.Parameters.AddRange(paras);
                    }
                    this.OpenConnection();
                    cmd.Connection = _localConnection;
                    object obj = cmd.ExecuteScalar();
                    return obj;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(commandText, ex);
                throw ex;
            }
        }

        /// <summary>
        /// 使用复制的连接执行查询语句，返回DataTable
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="paras">参数列表</param>
        /// <returns>DataTable</returns>
        public DataTable GetData(string commandText, SQLiteParameter[] paras = null)
        {
            // The shared connection is opened first, and a new SQLiteConnection is then built from
            // it. The query runs on that separate object, which the using block disposes.
            this.OpenConnection();
            using (SQLiteConnection con = new SQLiteConnection(_localConnection))
            {
                try
                {
                    SQLiteCommand cmd = new SQLiteCommand(commandText, con);
                    if (paras != null && paras.Length > 0)
                    {
                        cmd.Parameters.AddRange(paras);
                    }
                    DataTable ret = new DataTable();
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);

                    // Fill opens con itself if it is closed. Only SQLiteException is caught and
                    // logged here; other exceptions pass through unlogged.
                    adapter.Fill(ret);
                    return ret;
                }
                catch (SQLiteException ex)
                {
                    Logger.Error(commandText, ex);
                    throw ex;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Implemented explicitly, so it runs only through a using block or an IDisposable cast. It
        /// disposes the shared connection.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_localConnection != null)
            {
                _localConnection.Dispose();
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds one statement for ExecuteSqlTran together with the parameters bound to it. param may
    /// be null or empty for SQL that takes no parameters.
    /// </summary>
    public class SqlLiteTranParam
    {
        /// <summary>
        /// sql语句
        /// </summary>
        public string sql;
        /// <summary>
        /// 参数
        /// </summary>
        public SQLiteParameter[] param;

        public SqlLiteTranParam() { }

        /// <param name="sql"></param>
        /// <param name="param"></param>
        public SqlLiteTranParam(string sql, SQLiteParameter[] param)
        {
            this.sql = sql;
            this.param = param;
        }
    }
}

/*
 * Runs SQL Server commands through one private CreateCommand, which opens the connection when
 * needed and attaches the parameters. Each query comes in two forms: one takes a caller's
 * connection and leaves it open, the other creates a connection from the stored string inside a
 * using block, so that connection is closed when the call returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace ZenroRen.Core.DBCommon
{
    /// <summary>
    /// SQL Server 数据库操作（System.Data.SqlClient）
    /// </summary>
    public class SqlServerHelper : IDatabaseHelper
    {
        private readonly string connectionString;

        public SqlServerHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DbConnection CreateConnection()
        {
            return new SqlConnection(connectionString);
        }

        public DbConnection CreateConnection(string connectionString)
        {
            // Uses only its argument, which hides the field of the same name.
            return new SqlConnection(connectionString);
        }

        public DbParameter CreateParameter(string name, object value, ParameterDirection direction)
        {
            // A null value becomes DBNull because SqlClient treats a parameter whose Value is null
            // as not supplied.
            SqlParameter parameter = new SqlParameter(name, value ?? DBNull.Value);
            parameter.Direction = direction;
            return parameter;
        }

        public object ExecuteQueryAsSingle(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters)
        {
            using (DbCommand command = CreateCommand(connection, sql, commandType, parameters))
            {
                // Returns null when no row comes back, and DBNull when the first column is NULL.
                return command.ExecuteScalar();
            }
        }

        public object ExecuteQueryAsSingle(string sql, CommandType commandType, List<DbParameter> parameters = null)
        {
            using (DbConnection connection = CreateConnection())
            {
                return ExecuteQueryAsSingle(connection, sql, commandType, parameters);
            }
        }

        public int ExecuteNonQuery(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters = null)
        {
            using (DbCommand command = CreateCommand(connection, sql, commandType, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(string sql, CommandType commandType, List<DbParameter> parameters = null)
        {
            using (DbConnection connection = CreateConnection())
            {
                return ExecuteNonQuery(connection, sql, commandType, parameters);
            }
        }

        public DataTable ExecuteQueryAsDataTable(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters)
        {
            using (DbCommand command = CreateCommand(connection, sql, commandType, parameters))
            using (DbDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                // Load reads every row before the reader is disposed, so the table stays usable
                // after the connection closes.
                table.Load(reader);
                return table;
            }
        }

        public DataTable ExecuteQueryAsDataTable(string sql, CommandType commandType, List<DbParameter> parameters)
        {
            using (DbConnection connection = CreateConnection())
            {
                return ExecuteQueryAsDataTable(connection, sql, commandType, parameters);
            }
        }

        /// <summary>
        /// 未打开的连接在此打开
        /// </summary>
        private static DbCommand CreateCommand(DbConnection connection, string sql, CommandType commandType, List<DbParameter> parameters)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            // No transaction or timeout is set on the command, so it uses the 30-second default
            // and cannot run on a connection with a pending SqlTransaction, where SqlClient
            // requires the command's Transaction to be set.
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.CommandType = commandType;
            if (parameters != null)
            {
                foreach (DbParameter parameter in parameters)
                {
                    // SqlClient rejects a parameter already held by another command's collection,
                    // so build a fresh list for each call.
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }
    }
}

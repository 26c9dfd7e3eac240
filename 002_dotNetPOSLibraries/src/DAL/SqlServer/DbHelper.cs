using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;

namespace dotNetPOS.Libraries.DAL.SqlServer
{
    /// <summary>
    /// SQL Server 数据库辅助类. Holds the connection string that the callers open their own
    /// SqlConnection with; dbConnect builds it from its parts and proves it with a test open.
    /// </summary>
    public class DbHelper : IDisposable
    {
        private SqlConnection _connection = null;

        public DbHelper(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// 连接数据库: builds the connection string as OriginalDBConnection.CreateConnectionString
        /// does (port 1433 left out of Data Source) and opens it. False when the server cannot be
        /// reached.
        /// </summary>
        public bool dbConnect(string serverName, string serverPort, string dbName, string dbUser, string dbPass, string appName)
        {
            ConnectionString = @"Data Source=" + serverName.Trim() + (serverPort.Trim().Equals(@"1433") ? "" : @"," + serverPort.Trim()) +
                @";Initial Catalog=" + dbName.Trim() + @";User ID=" + dbUser.Trim() + @";Password=" + dbPass.Trim() +
                @";Connect Timeout=5" + @";Workstation ID= " + Dns.GetHostName().Trim()
                + @";Application Name=" + appName;
            try
            {
                Close();
                _connection = new SqlConnection(ConnectionString);
                _connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                Close();
                return false;
            }
        }

        private void Close()
        {
            if (_connection != null)
            {
                if (_connection.State != ConnectionState.Closed) _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}

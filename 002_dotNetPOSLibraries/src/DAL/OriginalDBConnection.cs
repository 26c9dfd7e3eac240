/*
 * Keeps one process-wide SQL Server connection open and checks it on a timer.
 * CreateConnectionString builds the connection string from server parameters and opens the shared
 * connection through OpenOriginalConnectionAndCreateNewLogin. ConnectServer reopens the connection
 * if needed and runs a one-row query to confirm the server answers. It updates IsConnected and, on
 * success while RetailGlobal.AppConnectionString is empty, derives that string by renaming the
 * application. The static constructor creates the timer; once StartConnectServerTest enables it,
 * it calls ConnectServer on each tick after a connection string has been assigned. Opening,
 * closing and probing the connection all happen under _connectionLock.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Threading;
using System.Timers;
using dotNetPOS.Libraries.Common;
using System.Net;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.DAL
{
    /// <summary>
    /// 配置该类的原始连接字符串
    /// </summary>
    public static class OriginalDBConnection
    {
        /// <summary>
        /// The connection is reused by every probe. Its ConnectionString stays empty until
        /// OpenOriginalConnectionAndCreateNewLogin assigns it, and the timer checks for that before
        /// probing.
        /// </summary>
        private static SqlConnection _longSqlConnecion = null;
        private static System.Timers.Timer _connectServerTimer = null;
        private static readonly object _connectionLock = new object();
        static OriginalDBConnection()
        {
            _longSqlConnecion = new SqlConnection();
            IsConnected = false;
            DisconnectTime = DateTime.MinValue;
            // The interval comes from the ini file, 5000 ms by default. A non-numeric value makes
            // Convert.ToInt32 throw inside the static constructor, so every later use of the class
            // raises TypeInitializationException.
            string intervalTimer = IniFileHelper.GetLocalSysParam("debug", "ConnectionTestInterval", "5000", RetailGlobal.InitFile);
            int intervalMillisecond = Convert.ToInt32(intervalTimer);
            // A new System.Timers.Timer starts disabled, so nothing probes until
            // StartConnectServerTest sets Enabled.
            _connectServerTimer = new System.Timers.Timer(intervalMillisecond);
            _connectServerTimer.Elapsed += new ElapsedEventHandler(_connectServerTimer_Elapsed);
        }
        private static string _longConnectionString;
        /// <summary>
        /// 原始的连接字符串
        /// </summary>
        public static string LongConnectionString
        {
            get { return _longConnectionString; }
            private set { _longConnectionString = value; }
        }
        private static bool _isConnected;
        public static bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }
        /// <summary>
        /// 网络离线时间
        /// </summary>
        private static DateTime _disconnectTime;
        public static DateTime DisconnectTime
        {
            get { return _disconnectTime; }
            set { _disconnectTime = value; }
        }
        private static void _connectServerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The handler disables the timer while it works, so a probe that takes up to the
            // five-second Connect Timeout does not overlap the next tick. Both branches turn the
            // timer back on.
            _connectServerTimer.Enabled = false;
            // With no connection string there is nothing to test; the timer just keeps ticking.
            if (string.IsNullOrEmpty(_longSqlConnecion.ConnectionString))
            {
                _connectServerTimer.Enabled = true;
            }
            else
            {
                OriginalDBConnection.ConnectServer();
                // Only a failure while DisconnectTime still holds MinValue stamps the time. For
                // example, failures on ticks 1, 2 and 3 keep tick 1's time until some caller sets
                // the value back to MinValue.
                if (!IsConnected && DisconnectTime == DateTime.MinValue)
                {
                    DisconnectTime = DateTime.Now;
                }
                _connectServerTimer.Enabled = true;

            }
        }
        public static void StartConnectServerTest()
        {
            _connectServerTimer.Enabled = true;
        }
        public static void StopConnectServerTest()
        {
            _connectServerTimer.Enabled = false;
        }
        /// <summary>
        /// 去连接服务器
        /// </summary>
        /// <returns></returns>
        public static bool ConnectServer()
        {
            lock (_connectionLock)
            {
                try
                {
                    // Closing first resets a Broken connection, because Open is only valid on a
                    // closed SqlConnection.
                    if (_longSqlConnecion.State != ConnectionState.Open)
                    {
                        _longSqlConnecion.Close();
                        _longSqlConnecion.Open();
                    }
                    using (SqlCommand cmd = _longSqlConnecion.CreateCommand())
                    {
                        // The round trip proves the server is answering even when the connection
                        // object still reports Open.
                        cmd.CommandText = @"SELECT @@SPID";
                        object o = cmd.ExecuteScalar();
                    }
                    // When moving from offline to online, all pools are cleared so pooled
                    // connections made before the outage are not handed out again.
                    if (!IsConnected)
                    {
                        SqlConnection.ClearAllPools();
                    }
                    IsConnected = true;
                    if (IsConnected && string.IsNullOrEmpty(RetailGlobal.AppConnectionString))
                    {
                        string createAppLoginID = RetailGlobal.DbLoginID + "_app";
                        // Replace needs an exact text match. A long string built with a different
                        // appId yields an AppConnectionString identical to LongConnectionString.
                        RetailGlobal.AppConnectionString = LongConnectionString.Replace("Application Name=melrolia", "Application Name=melrolia_app");
                        // dbHelper only receives the derived string if it has no connection string
                        // of its own.
                        if (string.IsNullOrEmpty(RetailGlobal.Bll._dal.dbHelper.ConnectionString))
                        {
                            RetailGlobal.Bll._dal.dbHelper.ConnectionString = RetailGlobal.AppConnectionString;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After a failure, any half-open connection is closed so the next call starts
                    // from Closed. The error is logged and swallowed, so callers only see false.
                    if (_longSqlConnecion.State != ConnectionState.Closed)
                    {
                        _longSqlConnecion.Close();
                    }
                    Logger.Error(ex);
                    IsConnected = false;
                }
                return IsConnected;
            }
        }
        /// <summary>
        /// 去连接服务器  根据连接参数
        /// </summary>
        /// <returns></returns>
        public static bool CreateConnectionString(string serverName, string serverPort,
            string dbName, string dbUser, string dbPass, string appId)
        {
            try
            {
                // Port 1433 is left out of Data Source; any other port is appended as server,port.
                // For example, ("db1", "1500") gives "Data Source=db1,1500". A null argument makes
                // Trim throw, which the catch turns into false.
                if (serverPort.Trim().Equals(@"1433"))
                {
                    // Connect Timeout=5 limits each open attempt, and so each timer probe, to
                    // about five seconds. Workstation ID is the local host name.
                    LongConnectionString = @"Data Source=" + serverName.Trim() +
                        @";Initial Catalog=" + dbName.Trim() + @";User ID=" + dbUser.Trim() + @";Password=" + dbPass.Trim() +
                        @";Connect Timeout=5" + @";Workstation ID= " + Dns.GetHostName().Trim()
                        + @";Application Name=" + appId;
                }
                else
                {
                    LongConnectionString = @"Data Source=" + serverName.Trim() +@"," + serverPort.Trim() +
                        @";Initial Catalog=" + dbName.Trim() + @";User ID=" + dbUser.Trim() + @";Password=" + dbPass.Trim() +
                        @";Connect Timeout=5" + @";Workstation ID= " + Dns.GetHostName().Trim()
                        + @";Application Name=" + appId;
                }
                // The result says whether the shared connection opened; IsConnected is not changed
                // here.
                bool ok = OpenOriginalConnectionAndCreateNewLogin();
                return ok;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// 打开数据库联接
        /// </summary>
        /// <returns></returns>
        private static bool OpenOriginalConnectionAndCreateNewLogin()
        {
            try
            {
                // CreateConnectionString must run first. This exception is caught below and
                // becomes a false result.
                if (string.IsNullOrEmpty(LongConnectionString))
                    throw new Exception("未指定数据库连接参数！");
                if (string.IsNullOrEmpty(RetailGlobal.AppConnectionString))
                {
                    DbCreateNewLogin();
                }
                lock (_connectionLock)
                {
                    // SqlConnection does not allow changing ConnectionString while the connection
                    // is open. Calling CreateConnectionString again while connected therefore
                    // keeps the old server.
                    if (_longSqlConnecion.State != ConnectionState.Open)
                    {
                        _longSqlConnecion.ConnectionString = LongConnectionString;
                        _longSqlConnecion.Open();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                //离线状态 异常
                return false;
            }
            return true;
        }

        /// <summary>
        /// 退出当前数据库的网路连接
        /// </summary>
        public static void Chang2OffLine()
        {
            lock (_connectionLock)
            {
                // Only the connection is closed; the timer keeps running, so a later tick can
                // reconnect if StartConnectServerTest enabled it.
                if (_longSqlConnecion.State != ConnectionState.Closed)
                {
                    _longSqlConnecion.Close();
                }
                IsConnected = false;
            }
        }
        public static bool Change2OnLine()
        {
            try
            {
                // The lock is held across both calls so no timer probe can run between closing and
                // reopening. Monitor locks are reentrant, so the inner locks on the same thread do
                // not block.
                lock (_connectionLock)
                {
                    Chang2OffLine();
                    // ConnectServer catches its own errors, so a failed connect normally shows up
                    // as false rather than as the exception below.
                    IsConnected = ConnectServer();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception("连接数据库失败！\r\n" + ex.Message);
            }
            return IsConnected;
        }

        /// <summary>
        /// 创建新的应用登录名
        /// </summary>
        private static void DbCreateNewLogin()
        {
            // It returns early when no login id is known or the app string already exists. Setting
            // AppConnectionString here also makes ConnectServer skip its own derivation later.
            if (string.IsNullOrEmpty(RetailGlobal.DbLoginID) || !string.IsNullOrEmpty(RetailGlobal.AppConnectionString))
                return;
            using (SqlCommand cmd = _longSqlConnecion.CreateCommand())
            {
                string createAppLoginID = RetailGlobal.DbLoginID + @"_app";
                string createAppPWD = RetailGlobal.DbLoginPWD;
                RetailGlobal.AppConnectionString = LongConnectionString.Replace(@"Application Name=melrolia", @"Application Name=melrolia_app");
            }
        }
    }
}

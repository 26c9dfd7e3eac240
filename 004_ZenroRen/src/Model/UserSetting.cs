using System;
using System.Data.SqlClient;

namespace ZenroRen.Model
{
    /// <summary>
    /// 助手设置（ServiceSetting\UserSetting.bat）
    /// </summary>
    [Serializable]
    public class UserSetting
    {
        public string Account { get; set; }
        public string PassWord { get; set; }
        public bool IsRegister { get; set; }
        /// <summary>
        /// 短信验证码
        /// </summary>
        public string QRCode { get; set; }
        public string ProdectType { get; set; }
        public bool IsHeadquarters { get; set; }

        public string DBIP { get; set; }
        public string DBPort { get; set; }
        public string DBName { get; set; }
        public string DBAccount { get; set; }
        public string DBPassWord { get; set; }

        public string HeadDBIP { get; set; }
        public string HeadDBPort { get; set; }
        public string HeadDBName { get; set; }
        public string HeadDBAccount { get; set; }
        public string HeadDBPassWord { get; set; }

        public string CustNo { get; set; }
        public int Cust_Number { get; set; }
        public string Security { get; set; }
        public string DogNo { get; set; }
        public string DogNoErrorMsg { get; set; }

        public bool DBInitSuccess { get; set; }
        public bool InitSuccess { get; set; }

        private int _SyncInterval = 5 * 60 * 1000;
        /// <summary>
        /// 自动同步间隔（毫秒）
        /// </summary>
        public int SyncInterval { get { return _SyncInterval; } set { _SyncInterval = value; } }

        /// <summary>
        /// 本地数据库连接串
        /// </summary>
        public string GetDBConnectString()
        {
            return BuildConnectString(DBIP, DBPort, DBName, DBAccount, DBPassWord);
        }

        /// <summary>
        /// 总部数据库连接串
        /// </summary>
        public string GetHeadDBConnectString()
        {
            return BuildConnectString(HeadDBIP, HeadDBPort, HeadDBName, HeadDBAccount, HeadDBPassWord);
        }

        private static string BuildConnectString(string ip, string port, string dbName, string account, string passWord)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = string.IsNullOrEmpty(port) ? (ip ?? "") : string.Format("{0},{1}", ip, port);
            builder.InitialCatalog = dbName ?? "";
            builder.UserID = account ?? "";
            builder.Password = passWord ?? "";
            return builder.ConnectionString;
        }
    }
}

/*
 * Always hands back a SqlServerHelper behind IDatabaseHelper, whatever the connection string
 * holds.
 */
namespace ZenroRen.Core.DBCommon
{
    /// <summary>
    /// 数据库操作工厂
    /// </summary>
    public class DBFactory
    {
        public static IDatabaseHelper GetDataBaseHelper(string connectionString)
        {
            return new SqlServerHelper(connectionString);
        }
    }
}

/*
 * Base for data-access classes: each instance holds two DbHelper objects built from RetailGlobal's
 * application and remote connection strings, and two SqlLiteHelper objects bound to item.db and
 * sale.db in the application's startup folder. The constructor opens both file connections
 * straight away, and Dispose or dbClose closes them; the DbHelper objects are not closed here.
 * ConvertCSharpTypeToDbType maps a CLR type to a DbType by its name.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;
using System.IO;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL.SqlServer;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.DAL
{
    public class DalBase : IDisposable
    {
        private DbHelper _dbHelper = new DbHelper(RetailGlobal.AppConnectionString);
        /// <summary>
        /// 是否连接成功
        /// </summary>
        public bool IsConnected { get { return OriginalDBConnection.IsConnected;} }

        public DbHelper dbHelper { get { return _dbHelper; } }

        private DbHelper _dbRemote = new DbHelper(RetailGlobal.RemoteConnectionString);

        public DbHelper dbRemote { get { return _dbRemote; } }

        public void Dispose()
        {
            dbClose();
        }

        #region 属性
        /// <summary>
        /// posItem数据库辅助类50
        /// </summary>
        private SqlLiteHelper _dbPosItem = new SqlLiteHelper();
        /// <summary>
        /// posItem数据库辅助类50
        /// </summary>
        public SqlLiteHelper dbPosItem { get { return _dbPosItem; } }
        /// <summary>
        /// posSale数据库辅助类150
        /// </summary>
        private SqlLiteHelper _dbPosSale = new SqlLiteHelper();
        /// <summary>
        /// posSale数据库辅助类150
        /// </summary>
        public SqlLiteHelper dbPosSale { get { return _dbPosSale; } }

        private string _dbPosItemFileName = System.Windows.Forms.Application.StartupPath + "\\item.db";

        private string _dbPosSaleFileName = System.Windows.Forms.Application.StartupPath + "\\sale.db";

        #endregion 属性

        #region 构造函数

        public DalBase()
        {
            // Field initializers have already run at this point, so both file names are set before
            // the connection strings are built and opened.
            _dbPosItem.ConnectionString = "Data Source=" + _dbPosItemFileName + ";Emulator=True;Encoding=UTF8;";
            // NewDatabase is True only when sale.db does not exist yet; the connection string for
            // item.db carries no such setting.
            bool _new = !File.Exists(_dbPosSaleFileName);
            _dbPosSale.ConnectionString = "Data Source=" + _dbPosSaleFileName + ";NewDatabase=" + _new.ToString() + ";Emulator=True;Encoding=UTF8;";
            _dbPosSale.OpenConnection();
            _dbPosItem.OpenConnection();
        }

        /// <summary>
        /// 关闭数据连接
        /// </summary>
        public void dbClose()
        {
            _dbPosItem.CloseConnection();
            _dbPosSale.CloseConnection();
        }

        #endregion 构造函数

       

        public static DbType ConvertCSharpTypeToDbType(Type csharpType)
        {
            // Matches on the lower-cased CLR type name; for example, typeof(long).Name is Int64,
            // which gives int64 and DbType.Int64. Any name not listed, such as String or
            // Nullable`1, falls through to AnsiString.
            switch (csharpType.Name.ToString().ToLower())
            {
                case "int32": return DbType.Int32;
                case "int": return DbType.Int32;
                case "int64": return DbType.Int64;
                case "guid": return DbType.Guid;
                case "decimal": return DbType.Decimal;
                case "float": return DbType.Single;
                case "double": return DbType.Double;
                case "date": return DbType.DateTime;
                case "datetime": return DbType.DateTime;
                case "boolean": return DbType.Boolean;
                case "byte": return DbType.Byte;
                default: return DbType.AnsiString;
            }
        }
    }
}

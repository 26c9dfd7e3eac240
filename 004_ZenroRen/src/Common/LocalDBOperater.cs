/*
 * Sets up a local database operator, with a list of four default table names that is filled on
 * first read and a constructor that gets a database helper for a connection string.
 */
using System.Collections.Generic;
using ZenroRen.Core.DBCommon;

namespace ZenroRen.Common
{
    /// <summary>
    /// 初始化本地数据库表，在初始化中判断
    /// </summary>
    public partial class LocalDBOperater
    {
        private List<string> _TableNameList;
        /// <summary>
        /// 数据库增删表的名称
        /// </summary>
        public List<string> TableNameList
        {
            get
            {
                // A list assigned through the setter is kept, but setting it to null brings back
                // the four defaults on the next read.
                if (_TableNameList == null)
                {
                    _TableNameList = new List<string>() { "t_sys_customer", "t_bd_supcust_info", "T_pm_sheet_master_saas", "T_pm_sheet_detail_saas" };
                }
                return _TableNameList;
            }
            set { _TableNameList = value; }
        }


        /// <summary>
        /// 初始化本地数据库操作器
        /// </summary>
        /// <param name="connectionString">本地数据库连接</param>
        public LocalDBOperater(string connectionString)
        {
            // DBFactory picks the helper from the connection string alone.
            this.DBHelper = DBFactory.GetDataBaseHelper(connectionString);
          
        }
    }
}

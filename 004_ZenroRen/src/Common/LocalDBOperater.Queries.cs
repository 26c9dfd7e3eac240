/*
 * Runs the client program's database work against a local database and, for branch installs, a
 * headquarters database. The connection checks send a trivial query and turn any exception into a
 * failed ResponseInfo with a readable message. Customer registration data lives in one row of
 * t_evmetor_customer: it is read into UserSetting, written back after registration, or copied from
 * the headquarters row into a branch database. Suppliers are listed and their link rows upserted.
 * Orders and details from the last seven days that are not yet sent are selected, then marked sent
 * by Flow_id from the upload response. DBHelper must be assigned before any method runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Data;
using ZenroRen.Core.DBCommon;
using ZenroRen.Model.Common;
using ZenroRen.Model.Client;
using System.Data.SqlClient;
using System.Data.Common;
using ZenroRen.Core.Utils;

using ZenroRen.Tools;
using ZenroRen.Model;
using ZenroRen.Core.Encryption;

namespace ZenroRen.Common
{
    /// <summary>
    /// 本地数据库操作类
    /// </summary>
    public partial class LocalDBOperater
    {
        /// <summary>
        /// Every query in this class goes through this helper. Calls that pass no connection or
        /// connection string use whatever connection the helper supplies by default. The two
        /// connection checks and InitBranchEVMETORSetting build their own connections from the
        /// UserSetting connection strings.
        /// </summary>
        public IDatabaseHelper DBHelper { get; set; }

        #region 连接检查

        /// <summary>
        /// 检查数据库连接是否正常(连接本地库和总部库)
        /// </summary>
        /// <param name="userSetting">用户设置信息</param>
        /// <returns></returns>
        public ResponseInfo CheckDBConnect(UserSetting userSetting)
        {
            // The local database is checked first, and a local failure is returned at once, so the
            // headquarters database is never tried in that case.
            ResponseInfo response = CheckLocalDBConnect(userSetting);
            if (!response.Success)
            {
                return response;
            }

            // A headquarters install has no separate head database to reach, so the local result
            // is the whole answer; a branch must reach both databases.
            if (userSetting.IsHeadquarters)
            {
                return response;
            }
            else
            {
                return CheckHeadDBConnect(userSetting);
            }
        }

        /// <summary>
        ///  检查客户端数据库连接
        /// </summary>
        /// <returns></returns>
        public ResponseInfo CheckLocalDBConnect(UserSetting userSetting)
        {
            // The response starts as successful and only the catch below turns it into a failure,
            // so reaching the query without an exception is what counts as a good connection.
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };

            try
            {
                // The connection string is built from the user's settings rather than the helper
                // default, so the probe tests exactly the server, port and database the user
                // entered; the using block disposes the connection on both return paths.
                using (DbConnection conn = DBHelper.CreateConnection(userSetting.GetDBConnectString()))
                {
                    // The returned value is ignored. sysobjects exists in every SQL Server
                    // database, so the query can only fail on network, login or database-name
                    // problems.
                    DBHelper.ExecuteQueryAsSingle(conn, "SELECT top 1 [name] from [sysobjects]", CommandType.Text, null);
                    return response;
                }
            }
            catch (Exception)
            {
                // Every kind of exception gives the same message, built from the configured IP,
                // port and database name; the exception's own text is not kept.
                response.Success = false;
                response.Message = string.Format(
                    "连接失败，无法打开数据库IP为“{0}”端口为“{1}”所请求的数据库“{2}”，登陆失败，请确认网络连接是否畅通，数据库设置是否正确。",
                    userSetting.DBIP, userSetting.DBPort, userSetting.DBName);
                return response;
            }
        }

        /// <summary>
        /// 检查总部库连接是否正常
        /// </summary>
        /// <param name="userSetting">用户设置信息</param>
        /// <returns></returns>
        public ResponseInfo CheckHeadDBConnect(UserSetting userSetting)
        {
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };

            try
            {
                // This mirrors the local check but uses the head connection string, so a branch
                // can only pass CheckDBConnect when both servers accept a login.
                using (DbConnection conn = DBHelper.CreateConnection(userSetting.GetHeadDBConnectString()))
                {
                    DBHelper.ExecuteQueryAsSingle(conn, "SELECT top 1 [name] from [sysobjects]", CommandType.Text, null);
                    return response;
                }
            }
            catch (Exception)
            {
                response.Success = false;
                // The head failure message also names the head login account, because a wrong head
                // account is one way this can fail.
                response.Message = string.Format(
                    "连接失败，无法打开总部库IP为“{0}”端口为“{1}”所请求的数据库“{2}”，用户“{3}”登陆失败，请确认网络连接是否畅通，数据库设置是否正确。",
                    userSetting.HeadDBIP, userSetting.HeadDBPort, userSetting.HeadDBName, userSetting.HeadDBAccount);
                return response;
            }
        }

        /// <summary>
        ///  获得总部库IP
        /// </summary>
        /// <param name="userSetting"></param>
        /// <returns></returns>
        public ResponseInfo GetHeadDBIP(UserSetting userSetting)
        {
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };

            // The head IP is read from a table in the local database, so the local connection must
            // work first. Its response, with its Success and Message, becomes the one returned.
            response = CheckLocalDBConnect(userSetting);
            if (!response.Success)
            {
                return response;
            }

            try
            {
                // By default the value comes from the t_sys_system row whose key, trimmed and
                // upper-cased on both sides, equals pos_sav_database, so case and padding in the
                // stored key do not matter.
                string sql = "select sys_var_value from t_sys_system where ( upper ( ltrim ( rtrim ( sys_var_id ) ) ) =upper ( ltrim ( rtrim ( 'pos_sav_database' ) ) ) ) ";
                //万U获取总部库ip
                if (userSetting.ProdectType == ProjectType.ISSCYMS3ProgrameCode ||
                    userSetting.ProdectType == ProjectType.ISSRESTV6ProgrameCode ||
                    userSetting.ProdectType == ProjectType.ISSKYV6ProgrameCode ||
                    userSetting.ProdectType == ProjectType.ISSFOODV6ProgrameCode)
                {
                    // For the four listed product types the head server name is stored in
                    // cybr_sys_company instead, and later it is taken whole, with no parsing.
                    sql = @"SELECT vch_servername FROM cybr_sys_company";
                }

                object obj = DBHelper.ExecuteQueryAsSingle(sql, CommandType.Text, null);
                // A null result means the query produced no value, which is reported as the head
                // IP not being set.
                if (obj == null)
                {
                    response.Success = false;
                    response.Message = string.Format("获得总部库IP失败，本地数据库中未设置总部库IP。");
                    return response;
                }

                // A database NULL comes back as DBNull rather than null; its ToString is an empty
                // string, which the IsNullOrEmpty checks below reject.
                string mainPOSIP = obj.ToString();

                if (userSetting.ProdectType == ProjectType.ISSCYMS3ProgrameCode ||
                    userSetting.ProdectType == ProjectType.ISSRESTV6ProgrameCode ||
                    userSetting.ProdectType == ProjectType.ISSKYV6ProgrameCode ||
                    userSetting.ProdectType == ProjectType.ISSFOODV6ProgrameCode)
                {
                    // For these product types any non-empty value is accepted as the server name
                    // and returned unchanged in Data.
                    if (string.IsNullOrEmpty(mainPOSIP))
                    {
                        response.Success = false;
                        response.Message = string.Format("获得总部库IP失败，本地数据库中总部库IP设置格式不正确。");
                        return response;
                    }

                    response.Data = mainPOSIP;
                }
                else
                {
                    if (string.IsNullOrEmpty(mainPOSIP) || !mainPOSIP.Contains("/"))
                    {
                        response.Success = false;
                        response.Message = string.Format("获得总部库IP失败，本地数据库中总部库IP设置格式不正确。");
                        return response;
                    }

                    string dbaIP = mainPOSIP.Split('/')[0];
                    if (dbaIP.Contains(","))
                    {
                        dbaIP = dbaIP.Split(',')[0];
                    }

                    response.Data = dbaIP;
                }
            }
            catch (Exception ex)
            {
                // A failing query is reported with the exception text, and Data stays unset.
                response.Success = false;
                response.Message = string.Format("获得总部库IP失败，原因{0}", ex.Message);
            }

            return response;
        }

        #endregion

        #region 客户基础设置

        /// <summary>
        /// 获取本地WIFI数据库中的Cust_no和Security，填入用户设置后返回
        /// </summary>
        public UserSetting GetEVMETORCustomerSetting(UserSetting item)
        {
            // Only the first row is read, with no ORDER BY. InitBranchEVMETORSetting deletes all
            // rows before inserting, which keeps this table at one row.
            string sql = "select top 1 Cust_no,Security,Cust_Number,IsInitSuccess from t_evmetor_customer";
            DataTable dt = DBHelper.ExecuteQueryAsDataTable(sql, CommandType.Text, null);
            // The passed setting object is reset and then filled in place. An empty table
            // therefore returns it with blank codes, Cust_Number 0 and InitSuccess false.
            item.CustNo = "";
            item.Cust_Number = 0;
            item.Security = "";
            item.InitSuccess = false;
            if (dt.Rows.Count > 0)
            {
                // The fields are checked in order and the first missing one stops the rest. For
                // example, a row with Cust_no set but Security blank leaves Cust_Number at 0 and
                // InitSuccess false, even if those columns hold values.
                if (dt.Rows[0]["Cust_no"] != DBNull.Value && !string.IsNullOrEmpty(dt.Rows[0]["Cust_no"].ToString().Trim()))
                {
                    item.CustNo = dt.Rows[0]["Cust_no"].ToString().Trim();
                }
                else
                {
                    return item;
                }
                if (dt.Rows[0]["Security"] != DBNull.Value && !string.IsNullOrEmpty(dt.Rows[0]["Security"].ToString().Trim()))
                {
                    item.Security = dt.Rows[0]["Security"].ToString().Trim();
                }
                else
                {
                    return item;
                }
                if (dt.Rows[0]["Cust_Number"] != DBNull.Value)
                {
                    // This is a direct unboxing cast, so the column must come back as an int. Any
                    // other type throws, and nothing in this method catches it.
                    item.Cust_Number = (int)dt.Rows[0]["Cust_Number"];
                }
                else
                {
                    return item;
                }
                // InitSuccess becomes true only when the column's text, trimmed, is exactly "1";
                // any other value leaves it false.
                if (dt.Rows[0]["IsInitSuccess"] != DBNull.Value && dt.Rows[0]["IsInitSuccess"].ToString().Trim() == "1")
                {
                    item.InitSuccess = true;
                }
            }
            return item;
        }

        /// <summary>
        /// 回写本地WIFI数据库中的客户配置
        /// </summary>
        /// <param name="customer">客户信息</param>
        /// <param name="response">接口返回结果</param>
        /// <returns></returns>
        public ResponseInfo SetEVMETORCustomerSetting(Customer customer, ResponseInfo response,bool IsInitSuccess)
        {
            try
            {
                // The UPDATE has no WHERE clause, so it rewrites every row and depends on the
                // table holding a single row. When the table is empty nothing is written and no
                // error is raised.
                string sql = "UPDATE t_evmetor_customer set Security = @Security,Cust_Number = @Cust_Number,Account=@Account,IsInitSuccess=@IsInitSuccess";
                DBHelper.ExecuteNonQuery(sql, CommandType.Text, new List<DbParameter>()
                {
                    DBHelper.CreateParameter("@Security",customer.Security,ParameterDirection.Input),
                    DBHelper.CreateParameter("@Cust_Number",customer.Cust_Number,ParameterDirection.Input),
                    DBHelper.CreateParameter("@Account",customer.Account,ParameterDirection.Input),
                    DBHelper.CreateParameter("@IsInitSuccess",IsInitSuccess,ParameterDirection.Input)
                });
            }
            catch (Exception ex)
            {
                // The caller's response object is changed only on failure and returned. On success
                // it comes back as passed in, so its earlier Success and Message are kept.
                response.Success = false;
                response.Message = "数据库异常，回写本地客户配置表失败，原因：" + ex.Message;
            }
            return response;
        }
        #endregion

        #region 品牌商基本信息配置

        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <param name="Setting"></param>
        /// <returns></returns>
        public ResponseInfo GetCustomerInfo(UserSetting Setting)
        {
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };

            // Account, password and product fields come from the settings, so without them no
            // customer can be built.
            if (Setting == null)
            {
                response.Success = false;
                response.Message = "用户设置信息缺失，初始化失败。";
                return response;
            }
            try
            {
                // Company name, address, contact, phone, fax and email come from the first row of
                // t_sys_customer; an empty table means the company has not been set up in system
                // settings.
                string sql = "select top 1 * from t_sys_customer";
                DataTable dt = DBHelper.ExecuteQueryAsDataTable(sql, CommandType.Text, null);
                if (dt.Rows.Count == 0)
                {
                    response.Success = false;
                    response.Message = "获取客户信息失败，请在系统设置中维护公司信息。";
                    return response;
                }

                sql = "select top 1 Cust_no from t_evmetor_customer";
                // The customer id is read separately from the registration table. If this yields
                // null, the ToString call below throws and the catch reports the generic failure.
                var Cust_no = DBHelper.ExecuteQueryAsSingle(sql, CommandType.Text, null);

                DataRow dr = dt.Rows[0];
                // Company columns that are NULL become empty strings. Account, product, dongle,
                // security and register fields are copied from the settings, and the password is
                // passed through EVMETORSecurity.Md5Encrypt instead of being sent as entered.
                Customer customer = new Customer()
                {
                    CustomerGID = Cust_no.ToString(),
                    CustName = dr["Name"] == DBNull.Value ? "" : dr["Name"].ToString(),
                    Address = dr["address"] == DBNull.Value ? "" : dr["address"].ToString(),
                    Contacts = dr["man"] == DBNull.Value ? "" : dr["man"].ToString(),
                    Tel = dr["tel"] == DBNull.Value ? "" : dr["tel"].ToString(),
                    Fax = dr["fax"] == DBNull.Value ? "" : dr["fax"].ToString(),
                    Email = dr["Email"] == DBNull.Value ? "" : dr["Email"].ToString(),
                    Account = Setting.Account,
                    PassWord = EVMETORSecurity.Md5Encrypt(Setting.PassWord),
                    Product = Setting.ProdectType,
                    Dog_no = Setting.DogNo,
                    DogNoErrorMsg = Setting.DogNoErrorMsg,
                    Security = Setting.Security,
                    Db_name = Setting.DBName,
                    IsRegister = Setting.IsRegister,
                    QRCode = Setting.QRCode
                };
                // Data carries the customer as a JSON string rather than the object.
                response.Data = JsonHelper.SerializeObject(customer);
            }
            catch (Exception)
            {
                // Any exception, including the null customer id case, gives this fixed message
                // without the exception text.
                response.Success = false;
                response.Message = "获取客户信息失败。";
                return response;
            }

            return response;
        }
        #endregion

        #region 分店库Siss设置方法

        /// <summary>
        /// 获取总部库siss设置库 更新本地Siss设置库
        /// </summary>
        /// <param name="item">用户配置</param>
        /// <returns></returns>
        public ResponseInfo InitBranchEVMETORSetting(UserSetting item)
        {
            // The response starts as a failure and only the last step sets Success, so each early
            // return is a failure carrying its own message.
            ResponseInfo response = new ResponseInfo() { Success = false };
            string sql = string.Empty;
            Customer headItem = new Customer();
            try
            {
                using (var headConn = DBHelper.CreateConnection(item.GetHeadDBConnectString()))
                {
                    #region 总部数据库连接
                    // The branch copies its registration from the first row of the headquarters
                    // table. The checks below require customer number, security code, account and
                    // a finished headquarters init before anything local is changed.
                    sql = @"SELECT top 1 Cust_no,Account,Cust_Number,Security,IsInitSuccess FROM t_evmetor_customer";
                    DataTable headDataTable = DBHelper.ExecuteQueryAsDataTable(headConn, sql, CommandType.Text, null);
                    if (headDataTable.Rows.Count == 0)
                    {
                        // Each failed check closes the head connection before returning. The using
                        // block would also dispose it.
                        if (headConn != null && headConn.State == ConnectionState.Open)
                        {
                            headConn.Close();
                        }
                        response.Message = string.Format("总部数据库中客户信息不存在，请确认总部数据库已通过助手初始化成功。");
                        return response;
                    }
                    if (headDataTable.Rows[0]["Cust_no"] == DBNull.Value || string.IsNullOrEmpty(headDataTable.Rows[0]["Cust_no"].ToString()))
                    {
                        if (headConn != null && headConn.State == ConnectionState.Open)
                        {
                            headConn.Close();
                        }
                        response.Message = string.Format("总部数据库中客户编号为空，请确认总部数据库已通过助手初始化成功。");
                        return response;
                    }
                    if (headDataTable.Rows[0]["Security"] == DBNull.Value || string.IsNullOrEmpty(headDataTable.Rows[0]["Security"].ToString()))
                    {
                        if (headConn != null && headConn.State == ConnectionState.Open)
                        {
                            headConn.Close();
                        }
                        response.Message = string.Format("总部数据库中安全码为空，请确认总部数据库已通过助手初始化成功。");
                        return response;
                    }
                    if (headDataTable.Rows[0]["Account"] == DBNull.Value || string.IsNullOrEmpty(headDataTable.Rows[0]["Account"].ToString()))
                    {
                        if (headConn != null && headConn.State == ConnectionState.Open)
                        {
                            headConn.Close();
                        }
                        response.Message = string.Format("总部数据库中登陆账号为空，请确认总部数据库已通过助手初始化成功。");
                        return response;
                    }
                    // The head must hold IsInitSuccess as text "1", meaning the headquarters
                    // database finished its own initialization before any branch can copy from it.
                    if (headDataTable.Rows[0]["IsInitSuccess"] == DBNull.Value || string.IsNullOrEmpty(headDataTable.Rows[0]["IsInitSuccess"].ToString()) || headDataTable.Rows[0]["IsInitSuccess"].ToString() != "1")
                    {
                        if (headConn != null && headConn.State == ConnectionState.Open)
                        {
                            headConn.Close();
                        }
                        response.Message = string.Format("总部数据库未通过助手初始化成功。");
                        return response;
                    }
                    headItem.Cust_no = headDataTable.Rows[0]["Cust_no"].ToString().Trim();
                    headItem.Security = headDataTable.Rows[0]["Security"].ToString().Trim();
                    // Cust_Number is not checked above. A NULL or non-int value makes this cast
                    // throw, which ends in the catch below with the exception text.
                    headItem.Cust_Number = (int)headDataTable.Rows[0]["Cust_Number"];
                    headItem.Account = headDataTable.Rows[0]["Account"].ToString().Trim();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                response.Message = string.Format("从总部数据库获取客户信息失败，原因:{0}", ex.Message);
                return response;
            }

            object result;
            try
            {
                //如果本地库升级为总部库，返回失败
                sql = "select top 1 IsInitSuccess from t_evmetor_customer where VersionType=0";
                result = DBHelper.ExecuteQueryAsSingle(sql, CommandType.Text, null);
                if (result != null && result.ToString() == "1")
                {
                    response.Message = string.Format("本地库已成功初始化为总部版本,不可再初始化为分店版本。");
                    return response;
                }

                // Every local row is deleted so the insert below leaves exactly one. If the insert
                // throws, the table stays empty and the catch reports the failure.
                sql = "delete from t_evmetor_customer";
                DBHelper.ExecuteNonQuery(sql, CommandType.Text, null);


                // New branch row is written with IsInitSuccess '0' and VersionType 1.
                // SetBranchEVMETORSetting later sets the flag to '1' once registration succeeds.
                sql = @"INSERT INTO t_evmetor_customer (Cust_no,Account,Cust_Number,Security,IsInitSuccess,VersionType) 
                                                    VALUES(@Cust_no,@Account,@Cust_Number,@Security,'0',1)";

                DBHelper.ExecuteNonQuery(sql, CommandType.Text, new List<DbParameter>()
                {
                    DBHelper.CreateParameter("@Cust_no",headItem.Cust_no,ParameterDirection.Input),
                    DBHelper.CreateParameter("@Account",headItem.Account,ParameterDirection.Input),
                    DBHelper.CreateParameter("@Cust_Number",headItem.Cust_Number,ParameterDirection.Input),
                    DBHelper.CreateParameter("@Security",headItem.Security,ParameterDirection.Input),
                });
                // The caller's settings are updated to match the row just written, so later steps
                // use the copied customer number, account and security code.
                item.CustNo = headItem.Cust_no;
                item.Cust_Number = headItem.Cust_Number;
                item.Account = headItem.Account;
                item.Security = headItem.Security;
            }
            catch (Exception ex)
            {
                response.Message = string.Format("数据库执行异常，从总部数据库同步客户信息失败。原因：{0}", ex.Message);
                return response;
            }


            response.Success = true;
            return response;
        }

        /// <summary>
        ///  更新本地库Siss设置为初始化成功
        /// </summary>
        /// <param name="item"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public ResponseInfo SetBranchEVMETORSetting(UserSetting item, ResponseInfo response)
        {
            try
            {
                // This runs after InitBranchEVMETORSetting has written the branch row with the
                // flag at '0'. The UPDATE has no WHERE clause and marks every row.
                string sql = "UPDATE t_evmetor_customer set IsInitSuccess = '1'";
                DBHelper.ExecuteNonQuery(sql, CommandType.Text, null);
            }
            catch (Exception ex)
            {
                // As with SetEVMETORCustomerSetting, the caller's response is changed only on
                // failure and is otherwise returned as it came in.
                response.Success = false;
                response.Message = "数据库异常，回写本地客户配置表失败，原因：" + ex.Message;
            }
            return response;
        }
        #endregion

        #region 供应商上报设置

        /// <summary>
        ///  获取供应商列表
        /// </summary>
        /// <param name="UserSettingInfo"></param>
        /// <returns></returns>
        public List<Supplier> GetSupplier(UserSetting UserSettingInfo,bool IsSync)
        {
            // Both queries keep supplier rows flagged 's' and leave out the codes '0' and
            // 'special'. They differ only in the sale_way filter.
            List<Supplier> supplierList = new List<Supplier>();
            // With IsSync, an inner join keeps only suppliers already linked in
            // t_evmetor_supplier; otherwise a left join lists every supplier, and the link
            // columns come back as blanks.
            string sql = string.Format(@"select evmetor.Cust_no,evmetor.AttentionQRCode,s.sale_way,s.supcust_no,sup_name,s.sup_man,s.sup_addr,s.sup_tel,mobile,s.sup_fax,s.sup_email 
                                 from t_bd_supcust_info s 
                                 {0} join t_evmetor_supplier evmetor on s.supcust_no = evmetor.Supcust_no
                                 where supcust_flag='s' and s.sale_way!='C' and s.sale_way!='D' and s.sale_way!='E' AND s.supcust_no not in('0','special')",IsSync?"":"left");
            // POS9 keeps suppliers whose sale_way is A or C. Other products drop C, D and E, which
            // also drops rows whose sale_way is NULL, because a comparison with NULL is not true.
            if (UserSettingInfo.ProdectType == ProjectType.POS9ProgrameCode)
            {
                sql = string.Format(@"select evmetor.Cust_no,evmetor.AttentionQRCode,s.sale_way,s.supcust_no,sup_name,s.sup_man,s.sup_addr,s.sup_tel,mobile,s.sup_fax,s.sup_email 
                                 from t_bd_supcust_info s 
                                 {0} join t_evmetor_supplier evmetor on s.supcust_no = evmetor.Supcust_no
                                 where  supcust_flag='s' and (s.sale_way='A' or s.sale_way='C') and s.supcust_no not in('0','special')", IsSync ? "" : "left");
            }
            // Query errors are not caught here and reach the caller.
            DataTable dt = DBHelper.ExecuteQueryAsDataTable(sql, CommandType.Text, null);
            foreach (DataRow dr in dt.Rows)
            {
                // Each row becomes a Supplier, with NULL columns turned into empty strings and
                // text trimmed. With the left join, suppliers that have no link row get an empty
                // CustNo and AttentionQRCode.
                Supplier supplier = new Supplier()
                {
                    CustNo = dr["Cust_no"] == DBNull.Value ? "" : dr["Cust_no"].ToString().Trim(),
                    AttentionQRCode = dr["AttentionQRCode"] == DBNull.Value ? "" : dr["AttentionQRCode"].ToString().Trim(),
                    Relation_no = dr["supcust_no"] == DBNull.Value ? "" : dr["supcust_no"].ToString().Trim(),
                    Cust_name = dr["sup_name"] == DBNull.Value ? "" : dr["sup_name"].ToString().Trim(),
                    Contacts = dr["sup_man"] == DBNull.Value ? "" : dr["sup_man"].ToString().Trim(),
                    Address = dr["sup_addr"] == DBNull.Value ? "" : dr["sup_addr"].ToString().Trim(),
                    Tel = dr["sup_tel"] == DBNull.Value ? "" : dr["sup_tel"].ToString().Trim(),
                    Phone = dr["mobile"] == DBNull.Value ? "" : dr["mobile"].ToString().Trim(),
                    Fax = dr["sup_fax"] == DBNull.Value ? "" : dr["sup_fax"].ToString().Trim(),
                    Email = dr["sup_email"] == DBNull.Value ? "" : dr["sup_email"].ToString().Trim(),
                    SaleWay = dr["sale_way"] == DBNull.Value ? "" : dr["sale_way"].ToString().Trim()
                };
                supplierList.Add(supplier);
            }
            return supplierList;
        }

        /// <summary>
        /// 保存供应商Siss信息
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public ResponseInfo SaveSuppliyerEvmetorInfo(List<Supplier> list)
        {
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };

            string sql = string.Empty;
            object result = null;
            // One connection from the helper's default is opened once and shared by every lookup
            // and write in the loop.
            using (DbConnection dbConnection = DBHelper.CreateConnection())
            {
                try
                {
                    dbConnection.Open();
                    foreach (var item in list)
                    {
                        // A lookup by supplier code decides, for each item, whether its link row
                        // is inserted or updated.
                        sql = "SELECT Supcust_no FROM t_evmetor_supplier where Supcust_no=@Supcust_no";
                        result = DBHelper.ExecuteQueryAsSingle(dbConnection, sql, CommandType.Text, new List<DbParameter>()
                        {
                            DBHelper.CreateParameter("Supcust_no",item.Relation_no,ParameterDirection.Input)
                        });

                        // A null result means no link row yet. The INSERT is also guarded by IF
                        // NOT EXISTS, so a row that appears between the two statements is not
                        // duplicated.
                        if (result == null)
                        {
                            sql = @"IF NOT EXISTS(SELECT Supcust_no FROM t_evmetor_supplier where Supcust_no=@Supcust_no) 
                                  INSERT INTO t_evmetor_supplier(Cust_no,Supcust_no,AttentionQRCode) VALUES(@Cust_no,@Supcust_no,@AttentionQRCode)";
                            // A null or empty QR code is stored as an empty string in both
                            // branches.
                            DBHelper.ExecuteNonQuery(dbConnection, sql, CommandType.Text, new List<DbParameter>()
                            {
                               DBHelper.CreateParameter("@Cust_no",item.CustNo,ParameterDirection.Input),
                               DBHelper.CreateParameter("@Supcust_no",item.Relation_no,ParameterDirection.Input),
                               DBHelper.CreateParameter("@AttentionQRCode",string.IsNullOrEmpty(item.AttentionQRCode)?"":item.AttentionQRCode,ParameterDirection.Input)
                            });

                        }
                        else
                        {
                            // An existing link row keeps its supplier code; only the customer id
                            // and QR code are overwritten.
                            sql = "UPDATE t_evmetor_supplier SET Cust_no=@Cust_no,AttentionQRCode=@AttentionQRCode WHERE Supcust_no=@Supcust_no";
                            DBHelper.ExecuteNonQuery(dbConnection, sql, CommandType.Text, new List<DbParameter>()
                            {
                               DBHelper.CreateParameter("@Supcust_no",item.Relation_no,ParameterDirection.Input),
                               DBHelper.CreateParameter("@Cust_no",item.CustNo,ParameterDirection.Input),
                               DBHelper.CreateParameter("@AttentionQRCode",string.IsNullOrEmpty(item.AttentionQRCode)?"":item.AttentionQRCode,ParameterDirection.Input)
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The first failing item stops the loop. Earlier items stay written because
                    // nothing wraps the loop in a transaction. The message wording shows this runs
                    // after the upload has already succeeded.
                    response.Success = false;
                    response.Message = "上传成功，更新本地供应商信息失败，错误详细：" + ex.Message;
                }
                finally
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                }
            }

            return response;
        }
        #endregion

        #region 定单上报设置

        /// <summary>
        /// 获得最近一周未上传的定单列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetOrder()
        {
            // Empty GID and Cust_no columns are added to the result, Sheet_no and Saas_status are
            // trimmed, and Update_time is renamed Up_date.
            string sql = @"select '' as GID,'' as Cust_no, m.Flow_id,ltrim(rtrim(m.Sheet_no)) as Sheet_no,m.Voucher_no,m.Trans_no,m.Branch_no,m.Supcust_no,
                                 m.Work_date,m.Valid_date,m.Sheet_amt,m.Order_status,ltrim(rtrim(m.Saas_status)) as Saas_status,[Update_time] as Up_date,Status_date,Address,Memo
                                 FROM T_pm_sheet_master_saas m  where Com_flag!='1' and Status_date> @UpDate";

            // The cutoff is midnight seven days before today. Called at any time on the 10th, it
            // keeps masters whose Status_date is after 00:00 on the 3rd. Rows with a NULL Com_flag
            // are also left out, because the != comparison with NULL is not true.
            return DBHelper.ExecuteQueryAsDataTable(sql, CommandType.Text, new List<DbParameter>()
            {
               DBHelper.CreateParameter("@UpDate",DateTime.Now.Date.AddDays(-7),ParameterDirection.Input)
            });
        }
        /// <summary>
        /// 上传成功 更新定单可否上传
        /// </summary>
        /// <param name="responseData"></param>
        /// <returns></returns>
        public ResponseInfo UpdateOrderComFlag(string responseData)
        {
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };

            OrderResponse itemData = new OrderResponse();
            try
            {
                // If the response text cannot be parsed, nothing is marked and the method returns
                // at once.
                itemData = JsonHelper.DeserializeJsonToObject<OrderResponse>(responseData);
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Message = string.Format("解析定单同步返回值失败，原因：{0}", ex.Message);
                return response;
            }

            // Masters and details are marked independently, so the detail list is processed even
            // when the master update failed. Both failure messages are added together into one
            // response.
            ResponseInfo order = UpdateOrderComFlag(itemData.OrderList, "Order");
            ResponseInfo orderDetail = UpdateOrderComFlag(itemData.OrderDetailList, "OrderDetail");

            if (!order.Success)
            {
                response.Success = false;
                response.Message += order.Message;
            }
            if (!orderDetail.Success)
            {
                response.Success = false;
                response.Message += orderDetail.Message;
            }
            return response;
        }
        /// <summary>
        /// The type argument selects the detail table only for "OrderDetail"; any other value
        /// updates the master table.
        /// </summary>
        public ResponseInfo UpdateOrderComFlag(List<SyncItemState> syncItemStateList, string type)
        {
            ResponseInfo response = new ResponseInfo()
            {
                Success = true,
                Message = string.Empty
            };
            string tableName = "T_pm_sheet_master_saas";
            if (type == "OrderDetail")
            {
                tableName = "T_pm_sheet_detail_saas";
            }
            // Only one of two fixed table names is formatted into the SQL; the Flow_id value goes
            // in as a parameter.
            string sql = string.Format("UPDATE {0} SET Com_flag='1' WHERE Flow_id=@Flow_id", tableName);
            using (DbConnection dbConnection = DBHelper.CreateConnection())
            {
                try
                {
                    // An empty list opens no connection and succeeds. A null list throws here
                    // inside the try and is reported as a failure.
                    if (syncItemStateList.Count > 0)
                    {
                        dbConnection.Open();
                        // One UPDATE runs per item. A failure stops the loop at that item, and
                        // rows already marked stay marked.
                        foreach (var item in syncItemStateList)
                        {
                            DBHelper.ExecuteNonQuery(dbConnection, sql, CommandType.Text, new List<DbParameter>()
                            {
                               DBHelper.CreateParameter("@Flow_id",item.FlowID,ParameterDirection.Input)
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    response.Success = false;
                    // Only the raw exception text is returned, with no prefix saying which table
                    // failed.
                    response.Message = ex.Message;
                }
                finally
                {
                    if (dbConnection != null && dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// 获取定单详情
        /// </summary>
        /// <returns></returns>
        public DataTable GetOrderDetail()
        {
            // Details are taken only when they are unsent and their Sheet_no belongs to an unsent
            // master inside the same seven-day window as GetOrder.
            string sql = @"SELECT '' as GID,'' as Cust_no, Flow_id,ltrim(rtrim(Sheet_no)) as Sheet_no,ltrim(rtrim(Item_no)) as Item_no,
                                 Item_clsno,Item_name,Item_brand,Unit_no,Item_size,Product_area,Order_qty,Real_qty,Large_qty,orgi_price,valid_price,
                                 Gift_num,Sub_amt,Tax from T_pm_sheet_detail_saas where Com_flag!='1'
                                 and Sheet_no in (select Sheet_no FROM T_pm_sheet_master_saas m  where Com_flag!='1' and Status_date > @UpDate)";
            // The cutoff is worked out again here. A GetOrder call before midnight and a
            // GetOrderDetail call after it therefore use windows one day apart.
            return DBHelper.ExecuteQueryAsDataTable(sql, CommandType.Text, new List<DbParameter>()
            {
               DBHelper.CreateParameter("@UpDate",DateTime.Now.Date.AddDays(-7),ParameterDirection.Input)
            });
        }
        #endregion

        #region 高并发写入设置

        /// <summary>
        ///  获得SPID
        /// </summary>
        /// <returns></returns>
        public object GetSPID()
        {
            // @@spid returns the SQL Server session id of the connection the helper uses for this
            // query, returned as the untyped value the helper gives back.
            string sql = "select @@spid as ID";
            return DBHelper.ExecuteQueryAsSingle(sql, CommandType.Text, null);
        }

        #endregion
    }
}

/*
 * Connects the POS to a remote card-account database on SQL Server and to a local card reader.
 * Init reads settings from RetailGlobal.SysParm and the local INI file and creates the DbHelper.
 * It then calls OctdbConnect, which connects and, once per instance, loads further card settings
 * through a stored procedure. Finally InitOctCard picks a reader implementation from those
 * settings. The remaining public methods each open their own SqlConnection from
 * _octdbRemote.ConnectionString and call one stored procedure. GetOctManage also leaves its
 * results in the rtn_* fields for the caller to read through the matching properties.
 */
using System;
using System.Data;
using dotNetPOS.Libraries.DAL.SqlServer;
using System.Data.SqlClient;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Devices;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices {
    public class OctCard : IDisposable {
        /// <summary>
        /// Holds the reader chosen by InitOctCard. It stays null when no branch there matches, and
        /// also for the reader types that store their reader in RetailGlobal.CardReadWirter
        /// instead.
        /// </summary>
        private IReadWriter _devReadWirter = null;
        private string _oct_enable = null;
        /// <summary>
        /// Starts as "0" and keeps that value unless a row loaded by OctdbConnect replaces it.
        /// </summary>
        private string _oct_vipno_visible = "0";
        /// <summary>
        /// Same rule as the field above: "0" until a loaded settings row sets it.
        /// </summary>
        private string _oct_vip_acc = "0";
        private string _oct_db_ip = null;
        private string _oct_db_port = null;
        private string _oct_db_name = null;
        private string _oct_db_user = null;
        private string _oct_db_pass = null;
        private string _oct_user = null;
        private string _oct_pass = null;
        private string _oct_sav_ictype = null;
        private string _oct_vip_viptype = null;
        private string _oct_vip_baud = null;
        private string _oct_vip_com = null;
        private string _oct_vip_card_type = null;
        private string _oct_sav_card_type = null;
        private string _oct_vipcard_header = null;
        private string _oct_vipcard_footer = null;
        /// <summary>
        /// Filled only from the database settings rows, so it stays null if OctdbConnect never
        /// loads them. InitOctCard passes it to most readers.
        /// </summary>
        private string _oct_m1_pass = null;
        /// <summary>
        /// Becomes true only after dbConnect succeeds. It is reset to false at the start of each
        /// OctdbConnect and again when the settings table cannot be read.
        /// </summary>
        private bool _db_connect = false;
        /// <summary>
        /// Once-only guard for loading settings from the database. Setting Ib_have_get_card_type
        /// back to false makes the next OctdbConnect reload them.
        /// </summary>
        private bool ib_have_get_card_type = false;
        

        /// <summary>
        /// Created in Init. Every query method reads its ConnectionString, so Init must run before
        /// any of them.
        /// </summary>
        private DbHelper _octdbRemote = null;
        /// <summary>
        /// Keeps the last settings table returned by GetOctSysvar(); it is null if that call
        /// failed.
        /// </summary>
        private DataTable Sysdt = null;

        /// <summary>
        /// The accessors below only pass values through. A value set here is overwritten when Init
        /// or a settings load runs afterwards. Changed database settings take effect only on the
        /// next OctdbConnect.
        /// </summary>
        public IReadWriter octCardReadWirter { set { _devReadWirter = value; } get { return _devReadWirter; } }
        public string oct_db_ip { set { _oct_db_ip = value; } get { return _oct_db_ip; } }
        public string oct_db_name { set { _oct_db_name = value; } get { return _oct_db_name; } }
        public string oct_db_pass { set { _oct_db_pass = value; } get { return _oct_db_pass; } }
        public string oct_db_port { set { _oct_db_port = value; } get { return _oct_db_port; } }
        public string oct_db_user { set { _oct_db_user = value; } get { return _oct_db_user; } }
        public string oct_enable { set { _oct_enable = value; } get { return _oct_enable; } }
        public string oct_pass { set { _oct_pass = value; } get { return _oct_pass; } }
        public string oct_sav_ictype { set { _oct_sav_ictype = value; } get { return _oct_sav_ictype; } }
        public string oct_user { set { _oct_user = value; } get { return _oct_user; } }
        public string oct_vip_viptype { set { _oct_vip_viptype = value; } get { return _oct_vip_viptype; } }
        public string oct_vip_baud { set { _oct_vip_baud = value; } get { return _oct_vip_baud; } }
        public string oct_vip_com { set { _oct_vip_com = value; } get { return _oct_vip_com; } }
        public string oct_vip_card_type { set { _oct_vip_card_type = value; } get { return _oct_vip_card_type; } }
        public string oct_sav_card_type { set { _oct_sav_card_type = value; } get { return _oct_sav_card_type; } }
        public string oct_vipcard_header { set { _oct_vipcard_header = value; } get { return _oct_vipcard_header; } }
        public string oct_vipcard_footer { set { _oct_vipcard_footer = value; } get { return _oct_vipcard_footer; } }
        public string oct_m1_pass { set { _oct_m1_pass = value; } get { return _oct_m1_pass; } }
        public string oct_vipno_visible { set { _oct_vipno_visible = value; } get { return _oct_vipno_visible; } }
        public string oct_vip_acc { set { _oct_vip_acc = value; } get { return _oct_vip_acc; } } 
        public bool db_connect { set { _db_connect = value; } get { return _db_connect; } }
        public bool Ib_have_get_card_type { set { ib_have_get_card_type = value; } get { return ib_have_get_card_type; } }


        #region GetOctSettleStatement
        /// <summary>
        /// These results are written by GetOctManage only when its procedure returns a row.
        /// Otherwise they keep the values from the previous call.
        /// </summary>
        private string rtn_code = null;
        private string rtn_msg = null;
        private decimal rtn_remain_num = 0;
        private decimal rtn_remain_amount = 0;
        /// <summary>
        /// Starts as the construction time and changes only when a procedure row carries a non-null
        /// end date.
        /// </summary>
        private DateTime rtn_end_date = DateTime.Now;
        private string rtn_card_status = null;

        public string retcode { set { rtn_code = value; } get { return rtn_code; } }
        public string rtnmsg { set { rtn_msg = value; } get { return rtn_msg; } }
        public decimal rtnremainnum { set { rtn_remain_num = value; } get { return rtn_remain_num; } }
        public decimal rtnremainamount { set { rtn_remain_amount = value; } get { return rtn_remain_amount; } }
        public DateTime rtnenddate { set { rtn_end_date = value; } get { return rtn_end_date; } }
        public string rtncardstatus { set { rtn_card_status = value; } get { return rtn_card_status; } }
        #endregion


        /// <summary>
        /// Always returns true and always sets RetailGlobal.IsOctInit, even when the database
        /// connection fails. The result of OctdbConnect is not checked, and InitOctCard runs either
        /// way.
        /// </summary>
        public bool Init() {

            _oct_enable = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_enable", "0");
            _oct_db_ip = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_db_ip", "");
            _oct_db_port = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_db_port", "");
            // An empty port falls back to 1433, the SQL Server default port.
            if (string.IsNullOrEmpty(_oct_db_port)) _oct_db_port = "1433";
            _oct_db_name = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_db_name", "");
            _oct_db_user = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_db_user", "");
            _oct_db_pass = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_db_pass", "");
            _oct_user = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_user", "");
            _oct_pass = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_pass", "");
            _oct_sav_ictype = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_sav_ictype", "");
            _oct_vip_viptype = Gfunc.GetDicValue(RetailGlobal.SysParm, "oct_vip_viptype", "");
            // The baud rate and port come from the [vip] section of the local INI file. Every
            // other setting here comes from the shared system-parameter dictionary.
            _oct_vip_baud = IniFileHelper.GetLocalSysParam("vip", "oct_vip_baud", "9600", RetailGlobal.InitFile);
            _oct_vip_com = IniFileHelper.GetLocalSysParam("vip", "oct_vip_com", "NONE", RetailGlobal.InitFile);

            _octdbRemote = new DbHelper(string.Empty);
            // OctdbConnect must run before InitOctCard because the reader password used there is
            // loaded from the database rows.
            OctdbConnect();           
            InitOctCard();

            RetailGlobal.IsOctInit = true;
            return true;
        }

        /// <summary>
        /// Returns false when the feature is disabled (oct_enable is not "1") or the connection
        /// fails. It returns true on a successful connect even if the settings table could not be
        /// read; in that case only db_connect shows the failure.
        /// </summary>
        public bool OctdbConnect() {
            string errMsg = "";
            _db_connect = false;
            if (_oct_enable == "1") {
                // The last argument is built as "oct_sav_" followed by the configured operator id.
                _db_connect = _octdbRemote.dbConnect(_oct_db_ip, _oct_db_port, _oct_db_name, _oct_db_user, _oct_db_pass, "oct_sav_" + _oct_user);
                if (!_db_connect) {
                    errMsg = "不能连接到一卡通数据库【" + _oct_db_name + "】，不能使用一卡通！";
                    return false;
                } else {
                    //数据库连接成功后再从数据表当中读取配置信息
                    if (!ib_have_get_card_type) {
                        Sysdt = GetOctSysvar();
                        if (Sysdt != null) {
                            // Each row is compared with the seven known setting ids, and rows with
                            // any other id are ignored. If an id appears more than once, the last
                            // row wins.
                            foreach (DataRow dr in Sysdt.Rows) {
                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_vip_card_type") {
                                    _oct_vip_card_type = dr["rtn_sys_value"].ToString().Trim();
                                }

                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_sav_card_type") {
                                    _oct_sav_card_type = dr["rtn_sys_value"].ToString().Trim();
                                }
                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_vipcard_header") {
                                    _oct_vipcard_header = dr["rtn_sys_value"].ToString().Trim();
                                }

                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_vipcard_footer") {
                                    _oct_vipcard_footer = dr["rtn_sys_value"].ToString().Trim();
                                }
                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_m1_pass") {
                                    _oct_m1_pass = dr["rtn_sys_value"].ToString().Trim();
                                }
                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_vipno_visible") {
                                    _oct_vipno_visible = dr["rtn_sys_value"].ToString().Trim();
                                }

                                if (dr["rtn_sys_id"].ToString().Trim() == "oct_vip_acc") {
                                    _oct_vip_acc = dr["rtn_sys_value"].ToString().Trim();
                                }                               
                            }
                            // Only an empty value from the database lands here, because the field
                            // starts as "0". Example: a row with an empty value for
                            // oct_vipno_visible ends up as "1".
                            if (_oct_vipno_visible == "") {
                                _oct_vipno_visible = "1";
                            }
                            ib_have_get_card_type = true;
                        } else {
                            // A null table means the settings query threw. The connection is then
                            // reported as down, and the once-flag stays false so the next connect
                            // retries.
                            _db_connect = false;
                        }
                    }
                }
            } else {
                errMsg = "后台没有启用一卡通！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Disposes the DbHelper but keeps the reference. Later queries still read its
        /// ConnectionString.
        /// </summary>
        public bool OctdbDisConnect() {
            if (_octdbRemote != null) {
                _octdbRemote.Dispose();
            }
            return true;
        }

        /// <summary>
        /// 经办
        /// </summary>
        /// <param name="type"></param>
        /// <param name="branch_no"></param>
        /// <param name="flow_no"></param>
        /// <param name="card_id"></param>
        /// <param name="consume_num"></param>
        /// <param name="consume_amt"></param>
        /// <param name="sav_amt"></param>
        /// <param name="card_pass"></param>
        /// <returns></returns>
        public bool GetOctManage(string type, string branch_no, string flow_no, string card_id, decimal consume_num, decimal consume_amt, decimal sav_amt, string card_pass) {
            try {
                string rcode = "";
                string rmsg = "";
                // Each call opens its own connection, which the using block closes even when an
                // exception is thrown.
                using (SqlConnection conn = new SqlConnection(_octdbRemote.ConnectionString)) {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "pr_vip_oct_manage";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter param;
                    param = new SqlParameter("as_type", SqlDbType.VarChar, 1); param.Value = type; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_branch_no", SqlDbType.VarChar, 6); param.Value = branch_no; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_flow_no", SqlDbType.VarChar, 16); param.Value = flow_no; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_card_id", SqlDbType.VarChar, 20); param.Value = card_id; cmd.Parameters.Add(param);
                    param = new SqlParameter("adec_consume_num", SqlDbType.Decimal, 16); param.Value = consume_num; cmd.Parameters.Add(param);
                    param = new SqlParameter("adec_consume_amt", SqlDbType.Decimal, 16); param.Value = consume_amt; cmd.Parameters.Add(param);
                    param = new SqlParameter("adec_sav_amt", SqlDbType.Decimal, 16); param.Value = sav_amt; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_card_pass", SqlDbType.VarChar, 20); param.Value = card_pass; cmd.Parameters.Add(param);

                    // The operator id and password always come from the loaded settings, not from
                    // the caller.
                    param = new SqlParameter("as_oct_oper_id", SqlDbType.VarChar, 4); param.Value = _oct_user; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_oct_oper_pw", SqlDbType.VarChar, 20); param.Value = _oct_pass; cmd.Parameters.Add(param);
                    
                    if (conn.State == ConnectionState.Closed) { conn.Open(); }
                    SqlDataReader dr = null;
                    object o = null;
                    dr = cmd.ExecuteReader();
                    if (dr != null) {
                        // Only the first row is read. Null columns become "" or 0, except the end
                        // date, which keeps its previous value.
                        if (dr.Read()) {
                            o = dr["rtn_code"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rcode = ""; else rcode = o.ToString().Trim();
                            rtn_code = rcode;

                            o = dr["rtn_msg"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rmsg = ""; else rmsg = o.ToString().Trim();
                            rtn_msg = rmsg;

                            o = dr["rtn_remain_num"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rtn_remain_num = 0; else rtn_remain_num = Convert.ToDecimal(o);
                            o = dr["rtn_remain_amount"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rtn_remain_amount = 0; else rtn_remain_amount = Convert.ToDecimal(o);
                            o = dr["rtn_end_date"]; if (!(object.Equals(o, null) || object.Equals(o, DBNull.Value))) rtn_end_date = Convert.ToDateTime(o);
                            o = dr["rtn_card_status"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rtn_card_status = ""; else rtn_card_status = o.ToString().Trim();
                        }
                        dr.Close();
                    }
                }
                // Only the code "n" counts as failure. If no row comes back, rcode stays "" and
                // the call returns true, while the rtn_* fields still hold the previous result.
                if (rcode == "n") {
                    return false;
                }
                return true;
            } catch (Exception exp) {
                Logger.Error(exp);
                return false;
            } finally { };
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns></returns>
        public DataTable GetOctSysvar() {
            try {
                using (SqlConnection conn = new SqlConnection(_octdbRemote.ConnectionString)) {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "pr_oct_get_sysvar";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlDataReader dr = null;
                    DataTable dt = new DataTable();
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    if (dr != null) {
                        dt.Load(dr);
                        dr.Close();
                    }
                    return dt;
                }
            } catch (Exception exp) {
                Logger.Error(exp);
                return null;
            } finally { }
        }
        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="sysvarid"></param>
        /// <returns></returns>
        public string GetOctSysvar(string sysvarid) {
            try {
                using (SqlConnection conn = new SqlConnection(_octdbRemote.ConnectionString)) {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "pr_oct_sg_sysvar";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter param;
                    param = new SqlParameter("as_type", SqlDbType.VarChar, 1); param.Value = "1"; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_sys_var_id", SqlDbType.VarChar, 40); param.Value = sysvarid; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_sys_var_value", SqlDbType.VarChar, 255); param.Value = ""; cmd.Parameters.Add(param);

                    SqlDataReader dr = null;
                    object o = null;
                    string rvalue = "";
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    if (dr != null) {
                        if (dr.Read()) {
                            o = dr["rtn_value"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rvalue = ""; else rvalue = o.ToString().Trim();
                        }
                        dr.Close();
                    }
                    return rvalue;
                }
            } catch (Exception exp) {
                Logger.Error(exp);
                return "";
            } finally { }
        }
        /// <summary>
        /// 更改参数设置
        /// </summary>
        /// <param name="sysvarid"></param>
        /// <param name="sysvarvaule"></param>
        /// <returns></returns>
        public bool SetOctSysvar(string sysvarid, string sysvarvaule) {
            try {
                using (SqlConnection conn = new SqlConnection(_octdbRemote.ConnectionString)) {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "pr_oct_sg_sysvar";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter param;
                    param = new SqlParameter("as_type", SqlDbType.VarChar, 1); param.Value = "2"; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_sys_var_id", SqlDbType.VarChar, 40); param.Value = sysvarid; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_sys_var_value", SqlDbType.VarChar, 255); param.Value = sysvarvaule; cmd.Parameters.Add(param);

                    SqlDataReader dr = null;
                    object o = null;
                    string rcode = "";
                    string rmsg = "";
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    if (dr != null) {
                        if (dr.Read()) {
                            // A row whose code is null counts as a failure ("n"). If no row comes
                            // back at all, rcode stays "" and the call reports success.
                            o = dr["rtn_code"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rcode = "n"; else rcode = o.ToString().Trim();
                            o = dr["rtn_msg"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) rmsg = ""; else rmsg = o.ToString().Trim();
                        }
                        dr.Close();
                    }

                    if (rcode == "n") {
                        if (rmsg == "") { rmsg = "设置参数失败"; }
                        return false;
                    }

                    return true;
                }
            } catch (Exception exp) {
                Logger.Error(exp);
                return false;
            } finally { }
        }

        /// <summary>
        /// Only the database helper is released here; the card reader objects are left untouched.
        /// </summary>
        public void Dispose() {
            OctdbDisConnect();
        }


        /// <summary>
        /// Picks the reader class by exact, case-sensitive comparison of the configured reader
        /// type. Some branches also check the card type setting. The port setting must start with
        /// "COM" or "USB"; any other value, including the INI default "NONE", leaves no reader. The
        /// baud rate passed to each reader is fixed per branch.
        /// </summary>
        public void InitOctCard() {
            // Clearing the field first means a combination that matches no branch leaves
            // octCardReadWirter null instead of keeping an older reader.
            _devReadWirter = null;            
            string password, m1pass, vipcomm;
            string octviptype = _oct_vip_viptype;
            string octsavictype = _oct_sav_ictype;
            vipcomm = _oct_vip_com;
            if (vipcomm.StartsWith("COM")) {

                if ((octviptype.Equals("明华RF-35LT") || octviptype.Equals("明华RF-35LT(明泰-MRF35)")) && octsavictype.Equals("M1")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_X86_MW_RF35LT_M1();
                    _devReadWirter.Init(vipcomm, 9600, m1pass);
                }

                else if (octviptype.Equals("明华澳汉X3-U110LM") && octsavictype.Equals("M1")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new X3_U110LM_M1();
                    _devReadWirter.Init(vipcomm, 38400, m1pass);
                }
                else if (octviptype.Equals("明华澳汉") && octsavictype.Equals("SLE4442")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_X86_MW_AOHAN_SLE4442();
                    _devReadWirter.Init(vipcomm, 9600, m1pass);
                }
                else if (octviptype.Equals("明华澳汉(SRD-U100)") && octsavictype.Equals("SLE4442")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_SRD_U100_SLE4442();
                    _devReadWirter.Init(vipcomm, 9600, m1pass);
                }


                else if (octviptype.Equals("诚希")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_SURE_32WC();
                    // This reader receives RetailGlobal.VipIcCardType as its third argument
                    // instead of a password.
                    _devReadWirter.Init(vipcomm, 9600, RetailGlobal.VipIcCardType);
                }
                else if (octviptype.Equals("桑达(KB63RFID)")) {
                    // This branch and the next store the reader in RetailGlobal.CardReadWirter, so
                    // octCardReadWirter stays null for them.
                    RetailGlobal.CardReadWirter = new KB63RFID_M1();
                    RetailGlobal.CardReadWirter.Init(vipcomm, 19200, "");
                }
                else if (octviptype.Equals("德卡D3")) {
                    m1pass = _oct_m1_pass;
                    RetailGlobal.CardReadWirter = new D3_M1();
                    // The "COM" prefix is removed, so for example "COM3" is passed as "3".
                    RetailGlobal.CardReadWirter.Init(vipcomm.ToUpper().Replace("COM", ""), 115200, m1pass);
                }
                else if (octviptype.Equals("龙飞(RF-01)")) {
                    // Here the password comes from the system parameter "M1", not from the loaded
                    // database settings.
                    m1pass = Gfunc.GetDicValue(RetailGlobal.SysParm, "M1", "");
                    _devReadWirter = new RW_X86_LF_M1();
                    _devReadWirter.Init(vipcomm.ToUpper().Replace("COM", ""), 115200, m1pass);
                }
                
            }

            else if (vipcomm.StartsWith("USB")) {

                if ((octviptype.Equals("明华RF-35LT") || octviptype.Equals("明华RF-35LT(明泰-MRF35)")) && octsavictype.Equals("M1")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_X86_MW_RF35LT_M1_USB();
                    _devReadWirter.Init("COM1", 9600, m1pass);
                }
                else if (octviptype.Equals("明泰(URF-35H-MEM)") && octsavictype.Equals("M1")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new URF_35H_MEM_MT_M1();
                    _devReadWirter.Init(vipcomm, 9600, m1pass);
                }
                else if (octviptype.Equals("明华澳汉X3-U110LM") && octsavictype.Equals("M1")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new X3_U110LM_M1();
                    _devReadWirter.Init(vipcomm, 38400, m1pass);
                }

                else if (octviptype.Equals("明华澳汉(SRD-U100)") && octsavictype.Equals("SLE4442")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_SRD_U100_SLE4442();
                    _devReadWirter.Init(vipcomm, 9600, m1pass);
                }

                else if (octviptype.Equals("诚希")) {
                    m1pass = _oct_m1_pass;
                    _devReadWirter = new RW_SURE_32WC();
                    _devReadWirter.Init(vipcomm, 9600, RetailGlobal.VipIcCardType);
                }
                else if (octviptype.Equals("明华澳汉RF-EYE-U010-WH") && octsavictype.Equals("M1")) {
                    m1pass = _oct_m1_pass;
                    // When vip_m1_pass is exactly "1" after trimming, the password-aware variant
                    // is used; an empty or any other value gives the plain class.
                    String str_vdata = Gfunc.GetDicValue(RetailGlobal.SysParm, "vip_m1_pass", "0");
                    if (string.IsNullOrEmpty(str_vdata)) {
                        _devReadWirter = new RF_EYE_U010_WH();
                    } else {
                        if (str_vdata.Trim() == "1") {
                            _devReadWirter = new RF_EYE_U010_WH_M1_Pass();
                        } else {
                            _devReadWirter = new RF_EYE_U010_WH();
                        }
                    }
                    _devReadWirter.Init("COM1", 9600, m1pass);
                }
                else if (octviptype.Equals("桑达(KB63RFID)")) {
                    RetailGlobal.CardReadWirter = new KB63RFID_M1();
                    RetailGlobal.CardReadWirter.Init("COM1", 19200, "");
                }
                else if (octviptype.Equals("德卡D3")) {
                    m1pass = _oct_m1_pass;
                    RetailGlobal.CardReadWirter = new D3_M1();
                    RetailGlobal.CardReadWirter.Init("100", 115200, m1pass);
                }
                else if (octviptype.Equals("龙飞(RF-01)")) {
                    m1pass = Gfunc.GetDicValue(RetailGlobal.SysParm, "M1", "");
                    _devReadWirter = new RW_X86_LF_M1();
                    _devReadWirter.Init("USB", 115200, m1pass);
                }
                
            }            
        }

        /// <summary>
        /// 一卡通会员查询
        /// </summary>
        /// <param name="type">1-读电子发票专用  4-读其他会员卡专用</param>
        /// <param name="card_id"></param>
        /// <returns></returns>
        public t_rm_vip_info GetOctVip(string type, string card_id) {
            t_rm_vip_info vipinfo = null;
            try {
                using (SqlConnection conn = new SqlConnection(_octdbRemote.ConnectionString)) {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "pr_vip_oct_accinfo";
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter param;
                    param = new SqlParameter("as_type", SqlDbType.VarChar, 1); param.Value = type; cmd.Parameters.Add(param);
                    param = new SqlParameter("as_card_id", SqlDbType.VarChar, 20); param.Value = card_id; cmd.Parameters.Add(param);

                    if (conn.State == ConnectionState.Closed) { conn.Open(); }
                    SqlDataReader dr = null;
                    object o = null;
                    dr = cmd.ExecuteReader();
                    if (dr != null) {
                        if (dr.Read()) {
                            vipinfo = new t_rm_vip_info();
                            vipinfo.card_id = dr["card_id"].ToString().Trim();
                            vipinfo.card_flowno = dr["card_flowno"].ToString().Trim();
                            vipinfo.card_type = dr["card_type"].ToString().Trim();
                            vipinfo.type_name = dr["type_name"].ToString().Trim();

                            o = dr["acc_num"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) vipinfo.acc_num = 0; else vipinfo.acc_num = Convert.ToDecimal(o);
                            o = dr["dec_num"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) vipinfo.dec_num = 0; else vipinfo.dec_num = Convert.ToDecimal(o);
                            o = dr["use_num"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) vipinfo.use_num = 0; else vipinfo.use_num = Convert.ToInt32(o);

                            o = dr["vip_name"]; if (object.Equals(o, null) || object.Equals(o, DBNull.Value)) vipinfo.vip_name = ""; else vipinfo.vip_name = o.ToString().Trim();
                            vipinfo.bth_flag = dr["bth_flag"].ToString().Trim();
                            o = dr["birthday"];
                            if (!(object.Equals(o, null) || object.Equals(o, DBNull.Value))) {
                                vipinfo.birthday = Convert.ToDateTime(o);
                                // The stored month and day are treated as lunar values. They are
                                // converted only for years 1901–2100, which
                                // ChineseLunisolarCalendar can represent; any other lunar-flagged
                                // date is kept as stored.
                                if ((vipinfo.bth_flag == "农历") && ((vipinfo.birthday.Year >= 1901) && (vipinfo.birthday.Year <= 2100))) {
                                    System.Globalization.ChineseLunisolarCalendar ccal = new System.Globalization.ChineseLunisolarCalendar();
                                    int lmonth = vipinfo.birthday.Month;
                                    int leapmonth = ccal.GetLeapMonth(vipinfo.birthday.Year);
                                    // ChineseLunisolarCalendar numbers the leap month as a month
                                    // of its own. Example: if GetLeapMonth returns 7, a stored
                                    // month 8 becomes month 9, and a stored month 6 stays 6.
                                    if (leapmonth > 0 && lmonth >= leapmonth) lmonth++;
                                    // The day is clamped to the length of that lunar month.
                                    // Example: a stored day 30 in a 29-day month becomes 29, so
                                    // ToDateTime does not throw.
                                    int lday = Math.Min(vipinfo.birthday.Day, ccal.GetDaysInMonth(vipinfo.birthday.Year, lmonth));
                                    DateTime vdt = ccal.ToDateTime(vipinfo.birthday.Year, lmonth, lday, vipinfo.birthday.Hour, vipinfo.birthday.Minute, vipinfo.birthday.Second, vipinfo.birthday.Millisecond);
                                    vipinfo.birthday = vdt;
                                }
                            }

                            o = dr["vip_start_date"];
                            if (!(object.Equals(o, null) || object.Equals(o, DBNull.Value)))
                            {
                                vipinfo.vip_start_date = Convert.ToDateTime(o);
                            }
                            else {
                                // A missing start date becomes the current time; the end date
                                // below is handled the same way.
                                vipinfo.vip_start_date = Convert.ToDateTime(DateTime.Now);
                            }

                            o = dr["vip_end_date"];
                            if (!(object.Equals(o, null) || object.Equals(o, DBNull.Value)))
                            {
                                vipinfo.vip_end_date = Convert.ToDateTime(o);
                            }
                            else {
                                vipinfo.vip_end_date = Convert.ToDateTime(DateTime.Now);
                            }

                            // The card status column is copied into sale_way.
                            vipinfo.sale_way = dr["card_status"].ToString().Trim();
                        }
                        dr.Close();
                    }
                }
            } catch (Exception exp) {
                Logger.Error(exp);
                vipinfo = null;
            } finally { }
            return vipinfo;
        }
    }

}

/*
 * Prepares two local SQLite database files for the point-of-sale client, one holding item and
 * reference data and one holding sales, through a separate SqlLiteHelper per file. The constructor
 * records whether each file existed and builds both connection strings. CreateItemDb and
 * CreateSaleDb then build the full schema, but only when their file was missing at that moment.
 * UpdateItemDb and UpdateSaleDb bring existing files up to date by adding missing columns and
 * indexes, running each change on its own and ignoring any that fail. CloseLocalDB closes both
 * connections.
 */
using System;
using System.Data;

namespace dotNetPOS.Libraries.DAL
{
    /// <summary>
    /// Keeps per-file state side by side (helper, file name, "was new" flag, connection string), so
    /// every item-side method works only with the item fields and every sale-side method only with
    /// the sale fields.
    /// </summary>
    public class CreateLocalDBDal
    {
        /// <summary>
        /// Runs every statement against the item file, including the column checks IsExistColumn
        /// makes for the "item" flag.
        /// </summary>
        private SqlLiteHelper _posItemHelper = null;
        /// <summary>
        /// Runs every statement against the sales file, and also answers IsExistColumn for any flag
        /// other than "item".
        /// </summary>
        private SqlLiteHelper _posSaleHelper = null;
        /// <summary>
        /// Used for the existence check in the constructor and named in the error message thrown by
        /// CreateItemDb, so the user knows which file to delete.
        /// </summary>
        private string _posItemFileName = string.Empty;
        /// <summary>
        /// Used for the existence check in the constructor and named in the error message thrown by
        /// CreateSaleDb.
        /// </summary>
        private string _posSaleFileName = string.Empty;
        /// <summary>
        /// True when the item file did not exist at construction; CreateItemDb does nothing unless
        /// this is true, and nothing here ever resets it.
        /// </summary>
        private bool _isNewPosItem = false;
        /// <summary>
        /// True when the sales file did not exist at construction; it is the only gate for
        /// CreateSaleDb.
        /// </summary>
        private bool _isNewPosSale = false;
        /// <summary>
        /// Built once in the constructor and handed to the item helper there.
        /// </summary>
        private string _dbItemConnectionString = string.Empty;
        private string _dbSaleConnectionString = string.Empty;

        /// <summary>
        /// The setter only replaces this field. The constructor is the only place here that passes
        /// a connection string to a helper, so setting this afterwards does not change the helper's
        /// connection string.
        /// </summary>
        public string DbItemConnectionString
        {
            get { return _dbItemConnectionString; }
            set { _dbItemConnectionString = value; }
        }

        /// <summary>
        /// As with the item string, the setter only replaces this field and does not pass the new
        /// value to the sale helper.
        /// </summary>
        public string DbSaleConnectionString
        {
            get { return _dbSaleConnectionString; }
            set { _dbSaleConnectionString = value; }
        }

        /// <summary>
        /// Makes no connection and creates no tables; it only takes a snapshot of whether each file
        /// exists and prepares the helpers. Call CreateItemDb/CreateSaleDb and then the Update
        /// methods to build or upgrade the schema.
        /// </summary>
        public CreateLocalDBDal(string itemFileName, string saleFilName)
        {
            _posItemFileName = itemFileName;
            _posSaleFileName = saleFilName;
            // The check runs only here. If the file is created by anything between construction
            // and CreateItemDb, the flag is out of date and CreateItemDb will still run its
            // statements. Those statements use "if not exists", so they leave existing tables
            // untouched.
            _isNewPosItem = !System.IO.File.Exists(_posItemFileName);
            _isNewPosSale = !System.IO.File.Exists(_posSaleFileName);

            // bool.ToString gives "True" or "False", so for a missing file "pos_item.db" the
            // result starts "Data Source=pos_item.db;NewDatabase=True;" and then has the fixed
            // Emulator, Encoding and Cache Size parts. An existing file gives "NewDatabase=False"
            // instead.
            _dbItemConnectionString = "Data Source=" + _posItemFileName + ";NewDatabase=" + _isNewPosItem.ToString() + ";Emulator=True;Encoding=UTF8;Cache Size=8000;";
            _dbSaleConnectionString = "Data Source=" + _posSaleFileName + ";NewDatabase=" + _isNewPosSale.ToString() + ";Emulator=True;Encoding=UTF8;Cache Size=8000;";
            // Each file gets its own helper, so the two databases keep separate connections and
            // never share statements.
            _posItemHelper = new SqlLiteHelper();
            _posItemHelper.ConnectionString = _dbItemConnectionString;
            _posSaleHelper = new SqlLiteHelper();
            _posSaleHelper.ConnectionString = _dbSaleConnectionString;
        }

        /// <summary>
        /// 创建商品本地库
        /// </summary>
        public void CreateItemDb()
        {
            // An item file that already existed is left to UpdateItemDb; this method never changes
            // the schema of such a file.
            if (!_isNewPosItem)
                return;
            // Holds the statement being run. Each statement replaces the previous one, so on
            // failure ex.Message describes the last statement tried.
            string sql = string.Empty;
            try
            {
                // The connection must be open before the first ExecuteSql. This call is inside the
                // try, so a SQLiteException from opening is also turned into the "delete the file"
                // message below.
                _posItemHelper.OpenConnection();

                // Every create uses "if not exists", so running the method again on a partly built
                // file skips the tables already there and creates only the rest.
                sql = @"create table  if not exists  t_sys_error_info(
                               flow_id int, 
                               error_no varchar(20),
                               error_info varchar(255),
                               constraint pk_t_sys_error_info primary key(flow_id))";
                _posItemHelper.ExecuteSql(sql);

                // The key is the pair (pay_way, pay_flag), so one payment code can appear once per
                // flag value. Rows that leave out pay_flag get '0' and rate 1.00 from the
                // defaults.
                sql = @"create table  if not exists t_bd_payment_info (
                                pay_way varchar(3),
                                pay_flag char(1) default('0'),
                                pay_name varchar(20),
                                rate numeric(10,4) default(1.00),
                                other_flag varchar(3),
                                pay_memo varchar(255),
                                constraint pk_t_bd_payment_info primary key(pay_way,pay_flag) )";
                _posItemHelper.ExecuteSql(sql);

                // discount_rate defaults to 1.00 and num1 to 0.00 for cashiers inserted without
                // those columns.
                sql = @"create table  if not exists t_rm_cashier (
                                cashier_id varchar(4),
                                cashier_name varchar(10),
                                cashier_pw varchar(10),
                                cashier_grant varchar(40),
                                cashier_status varchar(4),
                                discount_rate numeric(4,2) default(1.00),
                                num1 numeric(16,4) default(0.00),
                                branch_no varchar(6),
                                constraint pk_t_rm_cashier primary key(cashier_id) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_rm_counter (
                                counter_id varchar(4),
                                counter_name varchar(10),
                                sale_status varchar(4),
                                memo varchar(255),
                                constraint pk_t_rm_counter primary key(counter_id) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_rm_saleman (
                                sale_id varchar(4),
                                sale_name varchar(10),
                                sale_status char(4),
                                constraint pk_t_rm_saleman primary key(sale_id) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_rm_function (
                                func_id	varchar(4),
                                func_name varchar(20),
                                func_udname varchar(20),
                                pos_key	varchar(10),
                                flag	char(1),
                                type	char(1),
                                memo	varchar(255),
                                constraint pk_t_rm_function primary key(func_id) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_sys_system (
                                sys_var_id varchar(20),
                                sys_var_value varchar(40),
                                constraint pk_t_sys_system primary key(sys_var_id) )";
                _posItemHelper.ExecuteSql(sql);

                // Keyed on (type_no, code_id), so one code_id can be used again under different
                // type_no groups.
                sql = @"create table  if not exists t_bd_base_code (
                                type_no	varchar(2),
                                code_id	varchar(4),
                                code_name varchar(30),
                                english_name varchar(30),
                                code_type varchar(20),
                                memo varchar(255),
                                constraint pk_t_bd_base_code primary key(type_no,code_id) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_bd_branch_info (
                                branch_no varchar(6),
                                branch_name varchar(30),
                                property char(1),
                                trade_type char(1),
                                constraint pk_t_bd_branch_info primary key(branch_no) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_rm_item_dept (
                                dept_no varchar(8),
                                dept_name varchar(10),
                                constraint pk_t_rm_item_dept primary key(dept_no) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_bd_item_cls (
                                item_clsno varchar(12),
                                item_clsname varchar(20),
                                item_flag char(1),
                                cls_parent varchar(6),
                                display_flag char(1),
                                constraint pk_t_bd_item_cls primary key(item_clsno) )";
                _posItemHelper.ExecuteSql(sql);

                // This table declares no primary key, so duplicate item_no rows are allowed here.
                // UpdateItemDb later tries to add a unique index on item_no, and that only
                // succeeds while item_no is unique.
                sql = @"create table  if not exists t_bd_item_info (
                                item_no varchar(20),
                                item_subno varchar(15),
                                item_name varchar(40),
                                item_subname varchar(20),
                                unit_no varchar(4),
                                item_size varchar(20),
                                price      numeric(16,4) default(0),
                                sale_price numeric(16,4) default(0),
                                vip_price  numeric(16,4) default(0),
                                vip_price1 numeric(16,4) default(0),
                                vip_price2 numeric(16,4) default(0),
                                base_price numeric(16,4) default(0),
                                sale_min_price numeric(16,4) default(0),
                                en_dis char(1),
                                change_price char(1),
                                combine_sta char(1),
                                num3 int default(0),
                                item_clsno varchar(12),
                                main_supcust varchar(8),
                                item_counter varchar(20),
                                item_brand varchar(6),
                                status char(1),
                                item_stock char(1),
                                item_rem varchar(10),
                                branch_sale char(1) default('1'),
                                other1 varchar(100)
                                )";
                _posItemHelper.ExecuteSql(sql);

                // The composite key (item_no, item_barcode) lets one item carry several barcodes
                // but stops the same pair being stored twice.
                sql = @"create table  if not exists t_bd_item_barcode (
                                item_no varchar(20),
                                item_barcode varchar(30),
                                constraint pk_t_bd_item_barcode primary key(item_no,item_barcode) )";
                _posItemHelper.ExecuteSql(sql);

                // Keyed on (comb_item_no, item_no), so each component item appears at most once
                // within a given combined item.
                sql = @"create table  if not exists t_bd_item_combsplit (
                                comb_item_no varchar(20),
                                item_no varchar(20),
                                item_qty numeric(16,4),
                                memo varchar(255),
                                other1 varchar(40),
                                other2 varchar(40),
                                other3 varchar(40),
                                constraint pk_t_bd_item_combsplit primary key(comb_item_no,item_no) )";
                _posItemHelper.ExecuteSql(sql);

                // Created before the three indexes below, because an index can only be created on
                // a table that already exists.
                sql = @"create table if not exists t_rm_spec_price (
                                flow_no numeric(16,0),
                                item_no varchar(20),
                                special_type varchar(2), 
                                sort_no varchar(5), 
                                old_price numeric(16,4),
                                spe_price numeric(16,4),
                                discount numeric(5,4),
                                sale_qty numeric(16,4),
                                limited_qty numeric(16,4),
                                sold_qty numeric(16,4),
                                start_date datetime,
                                end_date datetime,
                                begin_time char(8),
                                end_time char(8),   
                                week char(7),
                                gift_item varchar(1000),
                                gift_qty varchar(300),
                                gift_amt varchar(400),
                                gift_startdate datetime,
                                gift_enddate datetime,
                                other1 varchar(20),
                                other3 varchar(20),
                                branch_no char(6),
                                item_clsno char(12),
                                constraint pk_t_rm_spec_price primary key(flow_no) )";
                _posItemHelper.ExecuteSql(sql);

                // Covers lookups by item and special type; UpdateItemDb adds idx_spec_price_4,
                // which also includes the date columns.
                sql = @"create index   if not exists idx_spec_price_1 on t_rm_spec_price(item_no  ASC, special_type  ASC)";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create index  if not exists idx_spec_price_2 on t_rm_spec_price(start_date ASC)";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create index  if not exists idx_spec_price_3 on t_rm_spec_price(end_date ASC)";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_rm_vip_type (
                                type_id varchar(2),
                                sale_way char(1),
                                discount numeric(5,4),
                                type_name varchar(30),
                                saving_flag char(1),
                                price_type char(1),
                                constraint pk_t_rm_vip_type primary key(type_id) )";
                _posItemHelper.ExecuteSql(sql);

                // Keyed on (type_id, item_clsno), giving at most one discount per member type and
                // item class.
                sql = @"create table  if not exists t_rm_vip_type_dis (
                                type_id varchar(2),
                                item_clsno varchar(18),
                                discount numeric(5,4),
                                constraint pk_t_rm_vip_type_dis primary key(type_id,item_clsno) )";
                _posItemHelper.ExecuteSql(sql);

                // Keyed on (vip_type, acc_num), so each member type can hold several rows that
                // differ by acc_num, each with its own acc_disc.
                sql = @"create table  if not exists t_rm_vip_discount (
                                vip_type varchar(2),
                                acc_num  numeric(15,2),
                                acc_disc numeric(5,4),
                                constraint pk_t_rm_vip_discount primary key(vip_type,acc_num) )";
                _posItemHelper.ExecuteSql(sql);

                sql = @"create table  if not exists t_rm_vip_info (
                                card_id varchar(20),
                                card_type varchar(2),
                                vip_name varchar(40),
                                vip_tel varchar(16),
                                card_status char(1),
                                vip_start_date datetime,
                                vip_end_date datetime,
                                use_num int,
                                birthday datetime,
                                social_id varchar(18),
                                residual_amt varchar(20),
                                consum_amt numeric(16,4),
                                mobile varchar(20),
                                acc_num numeric(10,2),
                                dec_num numeric(10,2),
                                bth_flag varchar(10),
                                constraint pk_t_rm_vip_info primary key(card_id) )";
                _posItemHelper.ExecuteSql(sql);

                // The key is dev_name, so a device name can be stored only once. The type text
                // "integer identity" is taken as written by SQLite, which gets the column's
                // affinity from it.
                sql = @"create table  if not exists t_sys_pos_printer (
                                flowid        integer identity,
                                dev_name      varchar(60) not null,
                                dev_std       smallint    not null,
                                port_type     varchar(3)  not null,
                                baudrate      numeric(8)  null,
                                parity        char(1)  null,
                                databit       smallint null,
                                stopbit       smallint null,
                                flag_dtr      smallint null,
                                flag_rts      smallint null,
                                printer_hz    char(1)  null,
                                printer_type  integer  null,
                                printer_delay integer  null,
                                printer_init  varchar(40) null,
                                printer_big   varchar(40) null,
                                printer_cut   varchar(40) null,
                                constraint PK_T_SYS_POS_PRINTER primary key (dev_name))";
                _posItemHelper.ExecuteSql(sql);

                // Like the printer table, keyed on dev_name. disp_light is the only column here
                // with a default (0).
                sql = @"create table  if not exists t_sys_pos_display (
                                flowid integer identity,
                                dev_name varchar(60) not null,
                                dev_std smallint  not null,
                                port_type varchar(3) not null,
                                baudrate numeric(8) null,
                                parity char(1) null,
                                databit smallint null,
                                stopbit smallint null,
                                flag_dtr smallint null,
                                flag_rts smallint null,
                                disp_lines smallint null,
                                disp_lang varchar(4) null,
                                disp_length smallint null,
                                init_cmd varchar(30) null,
                                disp_cmd_10 varchar(30) null,
                                disp_cmd_11 varchar(30) null,
                                disp_cmd_12 varchar(30) null,
                                disp_cmd_20 varchar(30) null,
                                disp_cmd_21 varchar(30) null,
                                disp_cmd_22 varchar(30) null,
                                disp_light smallint default(0),
                                disp_black varchar(40) null,
                                disp_price varchar(40) null,
                                disp_total varchar(40) null,
                                disp_paid varchar(40) null,
                                disp_chge varchar(40) null,
                                func_sound smallint null,
                                sound_cmd1 varchar(40) null,
                                sound_cmd2 varchar(40) null,
                                sound_cmd3 varchar(40) null,
                                constraint PK_T_SYS_POS_DISPLAY primary key (dev_name)
                                )";
                _posItemHelper.ExecuteSql(sql);

                // Keyed on item_no, so each item can have at most one plu_key entry.
                sql = @"create table  if not exists t_sys_plukey (
                                item_no varchar(20),
                                item_name varchar(50) null,
                                plu_key varchar(1) null,
                                memo varchar(50) null,
                                constraint pk_t_sys_plukey primary key(item_no)
                                )";
                _posItemHelper.ExecuteSql(sql);

                //建立数据断点表
                sql = @"create table if not exists t_sys_cm_breakpoint(
                                pos_id	varchar(4),
                                com_table varchar(20),
                                bk_flag numeric(18,0),
                                update_date datetime,
                                constraint pk_t_sys_cm_breakpoint primary key(pos_id,com_table))";
                // The same breakpoint table is also created by UpdateItemDb, so files that existed
                // before it was added to this method still receive it.
                _posItemHelper.ExecuteSql(sql);
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // Only SQLiteException is caught. Any other exception type leaves the method
                // unchanged, without logging and without the delete-file hint.
                Logger.Error(ex);
                // The message tells the user to exit and delete the item file. Once it is deleted,
                // the next construction sees the file as new and CreateItemDb rebuilds the whole
                // schema.
                throw new Exception("本地资料库创建表失败！\r\n" + ex.Message + "\r\n请退出程序删除文件：" + _posItemFileName + "后再试！");
            }
        }

        /// <summary>
        /// Runs on every item file, new or old, whatever _isNewPosItem says. On a new file it
        /// should come after CreateItemDb, because each ALTER for a table that does not exist fails
        /// and is dropped without any trace.
        /// </summary>
        public void UpdateItemDb()
        {
            // Statements are collected first and run later in list order. The column checks
            // therefore see the schema as it was before any change in this call.
            System.Collections.Generic.List<string> updateData = new System.Collections.Generic.List<string>();
            // For example, on an older file whose t_bd_item_info has no card_discount column,
            // IsExistColumn finds no matching row, returns false, and the ALTER is queued. A
            // second call finds the column and queues nothing.
            if (!IsExistColumn("item", "t_bd_item_info", "card_discount"))
                updateData.Add("alter table t_bd_item_info add card_discount varchar(1) null");

            // CreateItemDb already creates other1, so this check only queues the ALTER for files
            // built without it.
            if (!IsExistColumn("item", "t_bd_item_info", "other1"))
                updateData.Add("alter table t_bd_item_info add other1 varchar(100) null");

            if (!IsExistColumn("item", "t_bd_item_info", "other2"))
                updateData.Add("alter table t_bd_item_info add other2 varchar(256) null");

            // Queued with no check, since "if not exists" makes it repeatable. If t_bd_item_info
            // holds duplicate item_no values, creating the unique index fails, and the loop below
            // swallows that failure.
            updateData.Add("create unique index if not exists PK_t_bd_item_info_index_01 on t_bd_item_info(item_no)");
            if (!IsExistColumn("item", "t_bd_payment_info", "other_flag"))
                updateData.Add("alter table t_bd_payment_info add other_flag varchar(3) null");

            if (!IsExistColumn("item", "t_bd_payment_info", "is_opdrawer"))
                updateData.Add("alter table t_bd_payment_info add is_opdrawer char(1) null");

            if (!IsExistColumn("item", "t_bd_payment_info", "sort"))
                updateData.Add("alter table t_bd_payment_info add sort integer null");
            //更新特价商品表
            if (!IsExistColumn("item", "t_rm_spec_price", "oper_date"))
                updateData.Add("alter table t_rm_spec_price add oper_date datetime null");

            // old_price1 and new_price1 are added as nullable columns, so existing promotion rows
            // read as NULL for them.
            if (!IsExistColumn("item", "t_rm_spec_price", "old_price1"))
                updateData.Add("alter table t_rm_spec_price add old_price1 numeric(16,4) null");

            if (!IsExistColumn("item", "t_rm_spec_price", "new_price1"))
                updateData.Add("alter table t_rm_spec_price add new_price1 numeric(16,4) null");
            if (!IsExistColumn("item", "t_rm_spec_price", "cls_brand_list"))
                updateData.Add("alter table t_rm_spec_price  add cls_brand_list varchar(255)");

            // discount2 is checked and added separately on t_rm_vip_type_dis and on t_rm_vip_type,
            // because each table has its own column list.
            if (!IsExistColumn("item", "t_rm_vip_type_dis", "discount2"))
                updateData.Add("alter table t_rm_vip_type_dis add discount2 numeric(5,4) ");

            if (!IsExistColumn("item", "t_rm_vip_type", "discount2"))
                updateData.Add("alter table t_rm_vip_type add discount2 numeric(5,4) ");

            if (!IsExistColumn("item", "t_rm_vip_type", "acc_pay"))
                updateData.Add("alter table t_rm_vip_type add acc_pay varchar(1) ");

            if (!IsExistColumn("item", "t_rm_vip_type", "acc_pay_amt"))
                updateData.Add("alter table t_rm_vip_type add acc_pay_amt numeric(16,4) ");

            if (!IsExistColumn("item", "t_rm_vip_type", "acc_pay_dec"))
                updateData.Add("alter table t_rm_vip_type add acc_pay_dec numeric(16,4) ");

            // The three member-info columns are checked one by one, so a file that has some of
            // them only receives the ones it lacks.
            if (!IsExistColumn("item", "t_rm_vip_info", "card_flowno"))
                updateData.Add("alter table t_rm_vip_info add card_flowno varchar(20) ");

            if (!IsExistColumn("item", "t_rm_vip_info", "vip_add"))
                updateData.Add("alter table t_rm_vip_info add vip_add varchar(40) ");

            if (!IsExistColumn("item", "t_rm_vip_info", "vip_email"))
                updateData.Add("alter table t_rm_vip_info add vip_email varchar(30) ");

            // Adding func_type is conditional, but the two updates that follow are queued every
            // time. If the column cannot be added, both updates fail and are ignored.
            if (!IsExistColumn("item", "t_rm_function", "func_type"))
                updateData.Add("alter table t_rm_function add func_type char(1) null");
            // Every call resets all rows to '0' and then marks the listed func_id values as '1'.
            // The reset must come first, or it would overwrite the marks, and any other func_type
            // values stored in the table are lost on each run.
            updateData.Add("update t_rm_function set func_type = '0'");
            updateData.Add("update t_rm_function set func_type = '1' where func_id in ('cdt','cek','csc','exp','fkf','hkd','jfp','rmb','spay','usd','wxz','ylk','YZF','zfb','gwq')");
            //修改索引
            updateData.Add("create index if not exists t_bd_item_info_index_2 on t_bd_item_info(item_subno)");
            // All of these index statements use "if not exists", so they are queued on every call
            // and do nothing when the index is already there.
            updateData.Add("create index if not exists t_bd_item_info_index_3 on t_bd_item_info(item_no,item_clsno)");
            updateData.Add("create index if not exists t_bd_item_info_index_4 on t_bd_item_info(item_name,item_clsno)");
            updateData.Add("create index if not exists t_bd_item_barcode_index_1 on t_bd_item_barcode(item_barcode)");
            updateData.Add("create index if not exists t_rm_vip_info_index_1 on t_rm_vip_info(vip_tel)");
            updateData.Add("create index if not exists t_rm_vip_info_index_2 on t_rm_vip_info(mobile)");
            updateData.Add("create index if not exists idx_spec_price_4 on t_rm_spec_price(item_no,special_type,start_date,end_date)");
            updateData.Add("PRAGMA synchronous=OFF;PRAGMA cache_size=8000;");
            // The column checks above have already opened this connection through IsExistColumn;
            // it is opened again here before any statement in the list runs.
            _posItemHelper.OpenConnection();

            //建立数据断点表
            string saleSql = @"create table if not exists t_sys_cm_breakpoint(
                                pos_id	varchar(4),
                                com_table varchar(20),
                                bk_flag numeric(18,0),
                                update_date datetime,
                                constraint pk_t_sys_cm_breakpoint primary key(pos_id,com_table))";
            // Even though the variable is named saleSql, the statement runs on the item
            // connection. Any exception is ignored, so a file that cannot get this table keeps
            // working without it.
            try
            {
                _posItemHelper.ExecuteSql(saleSql); 
            }
            catch { }
            // Each statement has its own try, so one failing ALTER or index does not stop the
            // later ones. Nothing is logged and nothing is reported back, so failures leave no
            // trace.
            foreach (string str in updateData)
            {
                try
                {
                    _posItemHelper.ExecuteSql(str);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Like CreateItemDb, it only builds tables when the sales file was missing at
        /// construction; an existing file is left to UpdateSaleDb.
        /// </summary>
        public void CreateSaleDb()
        {
            if (!_isNewPosSale)
                return;
            string sql = string.Empty;
            try
            {
                // Opened inside the try, so a SQLiteException from opening is also reported with
                // the delete-file message.
                _posSaleHelper.OpenConnection();
                // flow_id is the key, so each line of the current sale needs a distinct flow_id.
                // Defaults fill prices, quantity and amounts with 0, spec_flag and posid with '',
                // item_flag with '1' and pro_flag with '0'.
                sql = @"create table  if not exists t_cur_saleflow(
                                flow_id int,
                                flow_no varchar(18),
                                branch_no varchar(6),
                                item_no varchar(20),
                                source_price numeric(15,4) default(0),
                                sale_price numeric(15,4) default(0),
                                sale_qnty numeric(15,4) default(0),
                                sale_money numeric(15,2) default(0),
                                sell_way char(1),
                                oper_id varchar(6),
                                sale_man varchar(4),
                                counter_no varchar(4),
                                oper_date datetime,
                                shift_no varchar(9),
                                spec_flag varchar(4) default(''),
                                pref_amt numeric(12,2) default(0),
                                in_price numeric(15,4) default(0),
                                posid varchar(4) default(''),
                                item_name varchar(60),
                                item_flag varchar(1) default('1'),
                                measure_type varchar(1),
                                combine_sta varchar(1),
                                item_subno varchar(30),
                                item_clsno varchar(6),
                                item_brand varchar(4),
                                item_status varchar(1),
                                item_stock varchar(1),
                                vip_price numeric(15,2),
                                allowdiscount varchar(1),
                                allowchgprice varchar(1),
                                pro_flag char(1) default ('0'),
                                specpriceflowno numeric(16),
                                dec_acc numeric(12,2) default(0),                                
                                constraint pk_t_cur_saleflow primary key(flow_id) )";
                _posSaleHelper.ExecuteSql(sql);

                // coin_rate defaults to 1, and the amount columns convert_amt and chg_amt default
                // to 0 when left out of an insert.
                sql = @"create table  if not exists t_cur_payflow(
                                flow_id int,
                                flow_no varchar(18),
                                sale_amount numeric(16,2) default(0),
                                branch_no varchar(6),
                                pay_way varchar(3),
                                sell_way char(1),
                                card_no varchar(20),
                                vip_no varchar(20),
                                coin_no varchar(3),
                                coin_rate numeric(5,4) default(1),
                                pay_amount numeric(16,2) default(0),
                                oper_date datetime,
                                oper_id varchar(6),
                                counter_no varchar(4),
                                sale_man varchar(4),
                                memo varchar(40),
                                voucher_no varchar(14),
                                shift_no varchar(9),
                                posid varchar(4),
                                pay_name varchar(40),
                                convert_amt numeric(15,2) default(0),
                                chg_amt numeric(15,2) default(0),
                                constraint pk_t_cur_payflow primary key(flow_id) )";
                _posSaleHelper.ExecuteSql(sql);
 
                // Keyed on flow_no, so only one header row can be stored per held bill number.
                sql = @"create table if not exists  t_rm_hungbill(
                                flow_no varchar(20),
                                counter_no varchar(20),
                                sale_man varchar(20),
                                vip_mode char(1),
                                vip_cardid varchar(20),
                                vip_saleway char(1),
                                vip_discount numeric(5,4) default(0),
                                constraint pk_t_rm_hungbill primary key(flow_no))";
                _posSaleHelper.ExecuteSql(sql);

                // Repeats the current sale-line layout and adds vip_price1 and vip_price2. Its key
                // is (flow_no, flow_id), so line ids restart under each held bill, and the
                // constraint takes the name pk_t_cur_saleflow.
                sql = @"create table  if not exists t_rm_hungflow(
                                flow_id int,
                                flow_no varchar(18),
                                branch_no varchar(6),
                                item_no varchar(20),
                                source_price numeric(15,4) default(0),
                                sale_price numeric(15,4) default(0),
                                sale_qnty numeric(15,4) default(0),
                                sale_money numeric(15,2) default(0),
                                sell_way char(1),
                                oper_id varchar(6),
                                sale_man varchar(4),
                                counter_no varchar(4),
                                oper_date datetime,
                                shift_no varchar(9),
                                spec_flag varchar(4) default(''),
                                pref_amt numeric(12,2) default(0),
                                in_price numeric(15,4) default(0),
                                posid varchar(4) default(''),
                                item_name varchar(60),
                                item_flag varchar(1) default('1'),
                                measure_type varchar(1),
                                combine_sta varchar(1),
                                item_subno varchar(30),
                                item_clsno varchar(6),
                                item_brand varchar(4),
                                item_status varchar(1),
                                item_stock varchar(1),
                                vip_price numeric(15,2),
                                allowdiscount varchar(1),
                                allowchgprice varchar(1),
                                pro_flag char(1) default ('0'),
                                specpriceflowno numeric(16),
                                dec_acc numeric(12,2) default(0),
                                vip_price1 numeric(15,2),
                                vip_price2 numeric(15,2),                                
                                constraint pk_t_cur_saleflow primary key(flow_no,flow_id) )";
                _posSaleHelper.ExecuteSql(sql);

                // Keyed on com_no, not flow_id, so the same flow_id can appear on many rows across
                // different sales. paysum_flag defaults to '0'.
                sql = @"create table if not exists  t_rm_saleflow(
                                com_no int identity,
                                flow_id int,
                                flow_no varchar(18),
                                branch_no varchar(6),
                                item_no varchar(20),
                                source_price numeric(15,4) default(0),
                                sale_price numeric(15,4) default(0),
                                sale_qnty numeric(15,4) default(0),
                                sale_money numeric(15,2) default(0),
                                sell_way char(1),
                                oper_id varchar(6),
                                sale_man varchar(4),
                                counter_no varchar(4),
                                oper_date datetime,
                                shift_no varchar(9),
                                spec_flag varchar(4) default(''),
                                pref_amt numeric(12,2) default(0),
                                in_price numeric(15,4) default(0),
                                posid varchar(4),
                                paysum_flag char(1) default('0'),
                                spec_sheet_no varchar(14),
                                     constraint pk_t_rm_saleflow primary key(com_no) )";
                _posSaleHelper.ExecuteSql(sql);

                // Keyed on com_no like t_rm_saleflow, so payment rows are told apart by com_no,
                // not by flow_id.
                sql = @"create table  if not exists t_rm_payflow(
                                com_no int identity,
                                flow_id int,
                                flow_no varchar(14),
                                sale_amount numeric(15,2) default(0),
                                branch_no varchar(6),
                                pay_way varchar(3),
                                sell_way char(1),
                                card_no varchar(20),
                                vip_no varchar(20),
                                coin_no varchar(3),
                                coin_rate numeric(5,4) default(1),
                                pay_amount numeric(15,2) default(0),
                                oper_date datetime,   
                                oper_id varchar(6),
                                counter_no varchar(4),
                                sale_man varchar(4),
                                memo varchar(40),
                                voucher_no varchar(14),
                                shift_no varchar(9),
                                posid varchar(4),
                                constraint pk_t_rm_payflow primary key(com_no) )";
                _posSaleHelper.ExecuteSql(sql);

                sql = @"create table if not exists  t_rm_operator_log(
                                flow_no int identity,
                                oper_date datetime,
                                sheet_no varchar(18),
                                item_no varchar(20),
                                cashier_no varchar(4),
                                oper_type varchar(3),
                                money numeric(16,4),
                                memo varchar(255),
                                shift varchar(9),
                                other1 varchar(20),
                                num1 numeric(16,4),
                                process char(1),
                                com_flag char(1),
                                constraint pk_t_rm_operator_log primary key(flow_no) )";
                _posSaleHelper.ExecuteSql(sql);

                // Already includes StackTrace, ClientIp and ClientName, so UpdateSaleDb's checks
                // for them only matter for older files. com_flag defaults to '0'.
                sql = @"create table  if not exists t_rm_log (
                                flow_id	int identity,
                                shift_no varchar(9),
                                cashier_id varchar(4),
                                cashier_name varchar(20),
                                oper_date datetime,
                                cash_no varchar(2),
                                flow_no varchar(18),
                                record_type varchar(10),
                                record_descrip varchar(128),
                                other1 varchar(20),
                                com_flag char(1) default('0'),
                                StackTrace nvarchar(2000),
                                ClientIp varchar(20),
                                ClientName varchar(30),
                                constraint pk_t_rm_log primary key(flow_id))";
                _posSaleHelper.ExecuteSql(sql);

                // Keyed on (oper_date, cashier_id), so there is one counter row per cashier per
                // oper_date value; oper_date is stored as text here.
                sql = @"create table  if not exists t_rm_opendrawer_number (
                                oper_date varchar(10),
                                cashier_id varchar(6),
                                number int,
                                constraint pk_t_rm_opendrawer_number primary key(oper_date, cashier_id))";
                _posSaleHelper.ExecuteSql(sql);

                // sale_way defaults to 'A'. flow_no, branch_no, cust_name and item_no are declared
                // NOT NULL, so inserts that leave them out fail.
                sql = @"CREATE TABLE if not exists  t_rm_salecust_info(
                                flow_id numeric identity,
                                flow_no char(14) NOT NULL,
	                            branch_no char(6) NOT NULL,
	                            cust_name varchar(30) NOT NULL,
	                            cust_man varchar(18),
	                            cust_addr varchar(40) ,
	                            cust_tel varchar(18),
	                            cust_other1 varchar(30),
	                            cust_other2 varchar(30),
	                            cust_other3 varchar(30),
	                            item_no char(20) NOT NULL,
	                            sale_qty numeric(16,4),
	                            sale_price numeric(16,4),
	                            sale_way char(1) NOT NULL DEFAULT ('A'),
	                            oper_date datetime,
                                CONSTRAINT PK_T_RM_SALECUST_INFO PRIMARY KEY (flow_id))";
                _posSaleHelper.ExecuteSql(sql);
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // As in CreateItemDb, only SQLiteException is logged and wrapped; any other
                // exception passes through untouched.
                Logger.Error(ex);
                // The message names the sales file. Deleting it makes the next construction treat
                // the file as new, so CreateSaleDb rebuilds every table.
                throw new Exception("本地销售库创建表失败！\r\n" + ex.Message + "\r\n请退出程序删除文件：" + _posSaleFileName + "后再试！");
            }
        }

        /// <summary>
        /// 修改销售本地库表
        /// </summary>
        public void UpdateSaleDb()
        {
            // Same pattern as UpdateItemDb: missing columns are queued first and run afterwards,
            // each on its own, with failures swallowed. No index or data updates are queued here.
            System.Collections.Generic.List<string> sqliteList = new System.Collections.Generic.List<string>();
            // t_rm_saleflow and t_cur_saleflow get the same five columns, but each table is
            // checked on its own, so one can be upgraded while the other already has them.
            if (!IsExistColumn("sale", "t_rm_saleflow", "pr_spec_sheet_no"))
                sqliteList.Add("alter table t_rm_saleflow add pr_spec_sheet_no varchar(14)");

            if (!IsExistColumn("sale", "t_rm_saleflow", "pr_spec_pref_amt"))
                sqliteList.Add("alter table t_rm_saleflow add pr_spec_pref_amt numeric(16,4)");

            if (!IsExistColumn("sale", "t_rm_saleflow", "ot_spec_sheet_no"))
                sqliteList.Add("alter table t_rm_saleflow add ot_spec_sheet_no varchar(14)");

            if (!IsExistColumn("sale", "t_rm_saleflow", "ot_spec_pref_amt"))
                sqliteList.Add("alter table t_rm_saleflow add ot_spec_pref_amt numeric(16,4)");
            // Added here with the spelling item_no_Fresh; t_rm_hungflow below uses item_no_fresh.
            if (!IsExistColumn("sale", "t_rm_saleflow", "item_no_Fresh"))
                sqliteList.Add("alter table t_rm_saleflow add item_no_Fresh char(20)");

            if (!IsExistColumn("sale", "t_cur_saleflow", "pr_spec_sheet_no"))
                sqliteList.Add("alter table t_cur_saleflow add pr_spec_sheet_no varchar(14)");

            if (!IsExistColumn("sale", "t_cur_saleflow", "pr_spec_pref_amt"))
                sqliteList.Add("alter table t_cur_saleflow add pr_spec_pref_amt numeric(16,4)");

            if (!IsExistColumn("sale", "t_cur_saleflow", "ot_spec_sheet_no"))
                sqliteList.Add("alter table t_cur_saleflow add ot_spec_sheet_no varchar(14)");

            if (!IsExistColumn("sale", "t_cur_saleflow", "ot_spec_pref_amt"))
                sqliteList.Add("alter table t_cur_saleflow add ot_spec_pref_amt numeric(16,4)");
            if (!IsExistColumn("sale", "t_cur_saleflow", "item_no_Fresh"))
                sqliteList.Add("alter table t_cur_saleflow add item_no_Fresh char(20)");
            // CreateSaleDb already includes this column, so on new files the check finds it and
            // nothing is queued.
            if (!IsExistColumn("sale", "t_rm_log", "StackTrace"))
                sqliteList.Add("alter table t_rm_log add StackTrace nvarchar(2000)");

            if (!IsExistColumn("sale", "t_rm_log", "ClientIp"))
                sqliteList.Add("alter table t_rm_log add ClientIp varchar(20)");

            if (!IsExistColumn("sale", "t_rm_log", "ClientName"))
                sqliteList.Add("alter table t_rm_log add ClientName varchar(30)");
            //挂单表
            if (!IsExistColumn("sale", "t_rm_hungflow", "vip_price1"))
                sqliteList.Add("alter table t_rm_hungflow add vip_price1 numeric(15,2)");

            // t_rm_hungflow is created with vip_price1 and vip_price2, so these two ALTERs are
            // only queued for files built without them.
            if (!IsExistColumn("sale", "t_rm_hungflow", "vip_price2"))
                sqliteList.Add("alter table t_rm_hungflow add vip_price2 numeric(15,2)");

            if (!IsExistColumn("sale", "t_rm_hungflow", "card_discount"))
                sqliteList.Add("alter table t_rm_hungflow add card_discount varchar(1)");

            // IsExistColumn matches names without regard to case, because DataTable.Select
            // compares strings case-insensitively unless CaseSensitive is set. Either spelling of
            // the name is therefore found.
            if (!IsExistColumn("sale", "t_rm_hungflow", "item_no_fresh"))
                sqliteList.Add("alter table t_rm_hungflow add item_no_fresh varchar(20)");
            // The checks above have already opened this connection; it is opened again before the
            // queued ALTERs run.
            _posSaleHelper.OpenConnection();
            // A failed ALTER is ignored, so the rest of the list still runs. The method gives no
            // sign of which changes were applied.
            foreach (string str in sqliteList)
            {
                try
                {
                    _posSaleHelper.ExecuteSql(str);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 是否存在该列
        /// </summary>
        private bool IsExistColumn(string dbFlag, string tableName, string columnName)
        {
            string sql = string.Format("PRAGMA table_info({0})", tableName);
            DataTable dataTable = null;
            // Only the exact string "item" selects the item file; "sale" and any other non-null
            // value use the sales file. A null flag throws before any query runs.
            if (dbFlag.Equals("item"))
            {
                // Opens the chosen helper before querying, because callers may check columns
                // before anything else has opened the connection.
                _posItemHelper.OpenConnection();
                dataTable = _posItemHelper.GetData(sql);
            }
            else
            {
                _posSaleHelper.OpenConnection();
                dataTable = _posSaleHelper.GetData(sql);
            }

            DataRow[] dataRows = dataTable.Select(string.Format("name='{0}'", columnName));
            // True only when at least one row matched. For example, checking "sort" on a freshly
            // created t_bd_payment_info matches nothing, since that table has no such column, so
            // the result is false.
            return (dataRows == null || dataRows.Length < 1) ? false : true;
        }

        /// <summary>
        /// Closes both helpers, item first and then sales, with no check of whether either was
        /// opened.
        /// </summary>
        public void CloseLocalDB()
        {
            _posItemHelper.CloseConnection();
            _posSaleHelper.CloseConnection();
        }
    }
}

/*
 * Brings a SQL Server database to the state the sheet exchange needs and reports the outcome in a
 * ResponseInfo instead of throwing. Everything runs in a fixed order on one connection: snapshot
 * tables if absent, product views, intermediate tables, the headquarters customer row, table
 * checks, column repair and checks, and then triggers. One StringBuilder and one result variable
 * are reused from step to step, and the response's Success flag carries state forward: a failed
 * check flips it, which ends the column verification and skips the trigger step. The installed
 * triggers are what later fill the two snapshot tables, always with Com_flag '0'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using ZenroRen.Model;

namespace ZenroRen.Common
{
    public partial class LocalDBOperater
    {
        /// <summary>
        /// Prepares the local database for exchanging sheets with the supplier platform. It creates
        /// the two snapshot tables, the product-specific views and triggers, and the intermediate
        /// tables, and checks that the required tables and columns exist. The outcome is reported
        /// in the returned ResponseInfo rather than thrown.
        /// </summary>
        public ResponseInfo InitDB(UserSetting userSetting)
        {
            // The result starts out as success. Only a missing table, a missing column or an
            // exception flips it to false. Later steps read Success to decide whether to go on.
            ResponseInfo response = new ResponseInfo() { Success = true, Message = string.Empty };
            // The using block disposes the connection even if an exception escapes the catch
            // below.
            using (DbConnection connection = DBHelper.CreateConnection())
            {
                // No transaction wraps these steps, so whatever ran before a failure stays in the
                // database. Because each snapshot table is created only when absent, an index
                // statement that throws after its CREATE TABLE succeeded is not retried on later
                // runs, since those runs find the table and skip the whole block. The views, the
                // trigger drop-and-create pairs and the IF NOT EXISTS statements are repeated on
                // every run.
                try
                {
                    // Every statement below runs on this one open connection, except the two
                    // headquarters statements, which call DBHelper overloads that take no
                    // connection.
                    connection.Open();

                    // Stays empty unless one of the t_pm_sheet_master product branches near the
                    // end assigns it.
                    string triggerSql = string.Empty;

                    // Starts empty, so the first existence query needs no clearing. It holds the
                    // text for the table checks, the intermediate tables and the headquarters
                    // statements. The views and triggers are passed as string literals and never
                    // go through it.
                    StringBuilder sqlCommand = new StringBuilder();
                    // In sysobjects, xtype 'U' means a user table. TOP 1 only tests whether the
                    // table exists.
                    sqlCommand.Append("select top 1 name from sysobjects where name='T_pm_sheet_master_saas' and xtype='U'");

                    // A null result means no matching row, so the table is missing.
                    object result = DBHelper.ExecuteQueryAsSingle(connection, sqlCommand.ToString(), CommandType.Text, null);
                    // The table is created only when it is absent. An existing table is never
                    // altered or rebuilt here, so changes to this CREATE text do not reach
                    // databases that already have the table.
                    if (result == null)
                    {
                        #region 创建货宝销售单表
                        // The same builder is reused for each statement. It is cleared first so
                        // the next statement does not run with leftover SQL in front of it.
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // The master snapshot table. Flow_id is an identity clustered key, so rows
                        // are kept in insert order and the triggers never supply it. Com_flag
                        // defaults to '0', and the triggers also write '0' explicitly. Sheet_no is
                        // not unique at the table level. The voucher triggers guard against
                        // duplicates themselves by checking for an existing sheet_no.
                        sqlCommand.Append(@"CREATE TABLE [T_pm_sheet_master_saas] (
	                                            [Flow_id] [numeric](14, 0) IDENTITY (1, 1) NOT NULL ,
	                                            [Cust_no] [varchar](32) NULL,
	                                            [Sheet_no] [varchar] (30) COLLATE Chinese_PRC_CI_AS NOT NULL ,
	                                            [Voucher_no] [varchar] (30) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Trans_no] [char] (2) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Branch_no] [char] (6) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Supcust_no] [varchar] (20) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Work_date] [datetime] NULL ,
	                                            [Valid_date] [datetime] NULL ,
	                                            [Sheet_amt] [numeric](16, 4) NULL ,
                                                [Address] [varchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Memo] [varchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Order_status] [char] (1) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Saas_status] [char] (1) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Update_time] [datetime] NULL ,
	                                            [Status_date] [datetime] NULL ,
	                                            [Com_flag] [char] (1) COLLATE Chinese_PRC_CI_AS NULL CONSTRAINT [DF__T_pm_shee__Com_f__0E508D33] DEFAULT ('0'),
	                                            CONSTRAINT [PK__T_pm_sheet_maste__0D5C68FA] PRIMARY KEY  CLUSTERED 
	                                            (
		                                            [Flow_id]
	                                            )  ON [PRIMARY] 
                                            ) ON [PRIMARY]");
                        // Runs the CREATE TABLE. The index statements below depend on the table
                        // already existing.
                        DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                        //添加索引
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // Indexes Sheet_no, which the voucher triggers use in their existence
                        // check and which links master rows to detail rows.
                        sqlCommand.Append(@"CREATE  INDEX [i_pm_sheet_master_SheetNo] ON [dbo].[T_pm_sheet_master_saas]([Sheet_no]) ON [PRIMARY]");
                        // Builds the Sheet_no index. It runs only in the same branch that created
                        // the table, so a table that already existed keeps whatever indexes it
                        // had.
                        DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                        // Without this clear, the Com_flag index text would be appended to the
                        // Sheet_no statement, and the combined text would run the first CREATE
                        // INDEX again and fail on the duplicate index name.
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // Indexes Com_flag, which marks rows as not yet transferred ('0') or
                        // transferred ('1').
                        sqlCommand.Append(@"CREATE  INDEX [i_pm_sheet_master_ComFlag] ON [dbo].[T_pm_sheet_master_saas]([Com_flag]) ON [PRIMARY]");
                        // Builds the Com_flag index. After this the master block ends, and the
                        // shared result variable is reused for the detail table check.
                        DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);
                        #endregion
                    }

                    // Clears the builder before the existence check for the detail table.
                    sqlCommand.Remove(0, sqlCommand.Length);
                    // Same existence test as for the master table. Only a user table (xtype 'U')
                    // with this exact name counts, so a view of the same name would not stop the
                    // CREATE TABLE below.
                    sqlCommand.Append("select top 1 name from sysobjects where name='T_pm_sheet_detail_saas' and xtype='U'");

                    // As with the master table, a null result means the detail table is missing.
                    result = DBHelper.ExecuteQueryAsSingle(connection, sqlCommand.ToString(), CommandType.Text, null);
                    // The detail table is created only when it is absent. Existing copies are left
                    // untouched.
                    if (result == null)
                    {
                        #region 货宝销售单详细表
                        // Clears the builder before the CREATE TABLE text for the detail table.
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // The detail snapshot table, one row per item line. Unlike the master
                        // table, Com_flag has no default, so every insert must supply it; all the
                        // shown triggers pass '0' or a value they copied. Sheet_no ties each line
                        // to its master row but is nullable and has no foreign key.
                        sqlCommand.Append(@"CREATE TABLE [T_pm_sheet_detail_saas] (
	                                            [Flow_id] [numeric](14, 0) IDENTITY (1, 1) NOT NULL ,
	                                            [Cust_no] [varchar](32) NULL,
	                                            [Sheet_no] [varchar] (30) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Item_no] [char] (20) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Item_clsno] [varchar] (12) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Item_name] [varchar] (40) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Item_brand] [varchar] (20) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Unit_no] [varchar] (20) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Item_size] [varchar] (20) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Product_area] [varchar] (20) COLLATE Chinese_PRC_CI_AS NULL ,
	                                            [Order_qty] [numeric](16, 4) NULL ,
	                                            [Real_qty] [numeric](16, 4) NULL ,
	                                            [Large_qty] [numeric](16, 4) NULL ,
	                                            [orgi_price] [numeric](16, 4) NULL ,
	                                            [valid_price] [numeric](16, 4) NULL ,
	                                            [Gift_num] [numeric](16, 4) NULL ,
	                                            [Sub_amt] [numeric](16, 4) NULL ,
	                                            [Tax] [numeric](16, 4) NULL ,
	                                            [Com_flag] [char] (1) COLLATE Chinese_PRC_CI_AS NULL ,
	                                             PRIMARY KEY  CLUSTERED 
	                                            (
		                                            [Flow_id]
	                                            )  ON [PRIMARY] 
                                            ) ON [PRIMARY]");
                        // Runs the CREATE TABLE for the detail table before its indexes are built.
                        DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                        //添加索引
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // Indexes Sheet_no so detail lines can be fetched by sheet.
                        sqlCommand.Append(@"CREATE  INDEX [i_pm_sheet_detail_SheetNo] ON [dbo].[T_pm_sheet_detail_saas]([Sheet_no]) ON [PRIMARY]");
                        // Builds the detail Sheet_no index. Like the master indexes, it exists
                        // only on databases where this run created the table.
                        DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                        // Clears the builder before the second index.
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // Indexes Com_flag so untransferred lines can be found.
                        sqlCommand.Append(@"CREATE  INDEX [i_pm_sheet_detail_ComFlag] ON [dbo].[T_pm_sheet_detail_saas]([Com_flag]) ON [PRIMARY]");
                        // Builds the detail Com_flag index, the last statement of the detail
                        // block. Every path then goes on to the product-specific view step.
                        DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                        #endregion
                    }

                    // Four product types get the customer and supplier views built from their own
                    // back-office tables. All other products skip view creation and rely on the
                    // later column checks instead.
                    if(userSetting.ProdectType==Tools.ProjectType.ISSCYMS3ProgrameCode)
                    {
                        #region 创建手机端所需视图

                        //订单的收货人和电话
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_sys_customer' and xtype='v')drop view t_sys_customer", CommandType.Text);              
                        // The view is dropped just above and recreated on every run, so its
                        // definition always matches this text. Columns the source table lacks are
                        // filled with a single space rather than NULL.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_sys_customer AS 
		                                        select
		                                        name = vch_company,
		                                        man = vch_principal,
		                                        address=vch_address,
		                                        zip = ' ',
		                                        email=vch_email,
		                                        tel =vch_tel,
		                                        fax =' ',
		                                        acct_back =' ',
		                                        acct_no =' ',
		                                        tax_no =' '
		                                        from cybr_sys_company
                                               ", CommandType.Text);

                        //供应商视图
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_bd_supcust_info' and xtype='v') drop view t_bd_supcust_info", CommandType.Text);
                        // Maps providers into the t_bd_supcust_info shape. With Is_Distributed =
                        // '2' only the t_stbr_provider half returns rows; with any other value
                        // only the t_st_provider half does. If t_sys_system has no Is_Distributed
                        // row, neither half returns anything and the view is empty.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_bd_supcust_info AS 
	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from t_stbr_provider where exists(select 1 from t_sys_system where  sys_var_value='2' and sys_var_id='Is_Distributed' )
                                            union all
	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from t_st_provider where exists(select 1 from t_sys_system where  sys_var_value<>'2' and sys_var_id='Is_Distributed' )
                                                ", CommandType.Text);


                        #endregion
                    }
                    else if (userSetting.ProdectType == Tools.ProjectType.ISSRESTV6ProgrameCode)
                    {
                        #region 创建手机端所需视图

                        //订单的收货人和电话
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_sys_customer' and xtype='v')drop view t_sys_customer", CommandType.Text);              
                        // Same customer view as the first product branch, recreated for this
                        // product.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_sys_customer AS 
		                                        select
		                                        name = vch_company,
		                                        man = vch_principal,
		                                        address=vch_address,
		                                        zip = ' ',
		                                        email=vch_email,
		                                        tel =vch_tel,
		                                        fax =' ',
		                                        acct_back =' ',
		                                        acct_no =' ',
		                                        tax_no =' '
		                                        from cybr_sys_company
                                               ", CommandType.Text);

                        //供应商视图
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_bd_supcust_info' and xtype='v') drop view t_bd_supcust_info", CommandType.Text);
                        // This product reads providers from cybr_st_provider in all three halves.
                        // Only Is_Distributed values '3', '2' and '0' are matched; any other
                        // value, or no row at all, leaves the view empty. If the settings table
                        // held more than one matching Is_Distributed row, the same providers would
                        // appear more than once because the halves are UNION ALL.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_bd_supcust_info AS 
	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from cybr_st_provider WHERE exists(select 1 from t_sys_system where  sys_var_value='3' and sys_var_id='Is_Distributed' ) ---配送中心
                                            UNION ALL
	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from cybr_st_provider WHERE exists(select 1 from t_sys_system where  sys_var_value='2' and sys_var_id='Is_Distributed' ) ---分店
                                            UNION ALL
   	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from cybr_st_provider WHERE exists(select 1 from t_sys_system where  sys_var_value='0' and sys_var_id='Is_Distributed' ) ---单店
                                                ", CommandType.Text);
                        #endregion
                    }
                    else if (userSetting.ProdectType == Tools.ProjectType.ISSKYV6ProgrameCode)
                    {
                        #region 创建手机端所需视图

                        //订单的收货人和电话
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_sys_customer' and xtype='v')drop view t_sys_customer", CommandType.Text);              
                        // Same customer view, recreated for this product.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_sys_customer AS 
		                                    select
		                                    name = vch_company,
		                                    man = vch_principal,
		                                    address=vch_address,
		                                    zip = ' ',
		                                    email=vch_email,
		                                    tel =vch_tel,
		                                    fax =' ',
		                                    acct_back =' ',
		                                    acct_no =' ',
		                                    tax_no =' '
		                                    from cybr_sys_company
                                            ", CommandType.Text);

                        //供应商视图
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_bd_supcust_info' and xtype='v') drop view t_bd_supcust_info", CommandType.Text);
                        // Same two-source supplier view as the first product: '2' selects
                        // t_stbr_provider, any other value selects t_st_provider.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_bd_supcust_info AS 
	                                        select 
	                                        supcust_no= ch_providerno ,
	                                        supcust_flag ='s',
	                                        sup_name =vch_providername , 
	                                        sup_man =vch_linkman,
	                                        sup_addr =vch_address  ,
	                                        zip =' ',
	                                        sup_email = ' ',
	                                        sup_tel = vch_linktel,
	                                        mobile =vch_linktel,
	                                        sup_fax =vch_fax,  
	                                        sale_way ='A'  
	                                        from t_stbr_provider where exists(select 1 from t_sys_system where  sys_var_value='2' and sys_var_id='Is_Distributed' )
                                        union all
	                                        select 
	                                        supcust_no= ch_providerno ,
	                                        supcust_flag ='s',
	                                        sup_name =vch_providername , 
	                                        sup_man =vch_linkman,
	                                        sup_addr =vch_address  ,
	                                        zip =' ',
	                                        sup_email = ' ',
	                                        sup_tel = vch_linktel,
	                                        mobile =vch_linktel,
	                                        sup_fax =vch_fax,  
	                                        sale_way ='A'  
	                                        from t_st_provider where exists(select 1 from t_sys_system where  sys_var_value<>'2' and sys_var_id='Is_Distributed' )
                                            ", CommandType.Text);
                        #endregion
                    }
                    else if (userSetting.ProdectType == Tools.ProjectType.ISSFOODV6ProgrameCode)
                    {
                        #region 创建手机端所需视图

                        //订单的收货人和电话
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_sys_customer' and xtype='v')drop view t_sys_customer", CommandType.Text);              
                        // Same customer view, recreated for this product.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_sys_customer AS 
		                                        select
		                                        name = vch_company,
		                                        man = vch_principal,
		                                        address=vch_address,
		                                        zip = ' ',
		                                        email=vch_email,
		                                        tel =vch_tel,
		                                        fax =' ',
		                                        acct_back =' ',
		                                        acct_no =' ',
		                                        tax_no =' '
		                                        from cybr_sys_company
                                               ", CommandType.Text);

                        //供应商视图
                        DBHelper.ExecuteNonQuery(connection, @"if exists(select 1 from sysobjects where name='t_bd_supcust_info' and xtype='v') drop view t_bd_supcust_info", CommandType.Text);
                        // Same two-source supplier view as the first product.
                        DBHelper.ExecuteNonQuery(connection, @"CREATE VIEW t_bd_supcust_info AS 
	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from t_stbr_provider where exists(select 1 from t_sys_system where  sys_var_value='2' and sys_var_id='Is_Distributed' )
                                            union all
	                                            select 
	                                            supcust_no= ch_providerno ,
	                                            supcust_flag ='s',
	                                            sup_name =vch_providername , 
	                                            sup_man =vch_linkman,
	                                            sup_addr =vch_address  ,
	                                            zip =' ',
	                                            sup_email = ' ',
	                                            sup_tel = vch_linktel,
	                                            mobile =vch_linktel,
	                                            sup_fax =vch_fax,  
	                                            sale_way ='A'  
	                                            from t_st_provider where exists(select 1 from t_sys_system where  sys_var_value<>'2' and sys_var_id='Is_Distributed' )
                                                ", CommandType.Text);
                        #endregion
                    }

                    #region 创建SISS中间库表

                    // From here on the steps run for every product type.
                    sqlCommand.Remove(0, sqlCommand.Length);
                    // The IF NOT EXISTS guard makes this safe to run on every start. An existing
                    // table keeps its rows and its structure. IsInitSuccess defaults to '0', and
                    // VersionType stays NULL unless an insert sets it.
                    sqlCommand.Append(@"IF NOT EXISTS(SELECT id FROM sysobjects where xtype='U' AND name ='t_evmetor_customer')
                                          CREATE TABLE t_evmetor_customer(Cust_no varchar(32) NOT NULL,Account varchar(32), Security varchar(32),Cust_Number int, IsInitSuccess Char(1) not null DEFAULT '0',VersionType int)");
                    // Creates the customer intermediate table if it is absent.
                    DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                    // Clears the builder before the supplier table statement.
                    sqlCommand.Remove(0, sqlCommand.Length);
                    // Same guard pattern for the supplier table. Supcust_no is a fixed-width
                    // char(20), so shorter codes are stored padded with spaces.
                    sqlCommand.Append(@"IF NOT EXISTS(SELECT id FROM sysobjects where xtype='U' AND name ='t_evmetor_supplier')
                                          CREATE TABLE t_evmetor_supplier (Cust_no varchar (32) NOT NULL,Supcust_no Char(20) not null,AttentionQRCode varchar(200))");
                    // Creates the supplier intermediate table if it is absent.
                    DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);

                    //连锁总部账号：清除VersionType=1的记录，无记录时生成t_evmetor_customer的Cust_no
                    if (userSetting.IsHeadquarters)
                    {
                        // Clears the builder before the headquarters statements.
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // Removes every VersionType=1 row on each headquarters start. Rows with
                        // VersionType 0 or NULL are kept.
                        sqlCommand.Append(@"DELETE FROM t_evmetor_customer WHERE VersionType=1");
                        // This overload takes no connection, so the delete runs through DBHelper's
                        // own connection handling rather than the one opened above.
                        DBHelper.ExecuteNonQuery(sqlCommand.ToString(), CommandType.Text);

                        // The order matters here. The delete runs before the emptiness check, so a
                        // table holding only VersionType=1 rows counts as empty and gets a fresh
                        // VersionType 0 row. For example, one VersionType=1 row is deleted, the
                        // SELECT returns null, and a new GUID is inserted. A row with VersionType
                        // NULL survives the delete, so nothing is inserted.
                        sqlCommand.Remove(0, sqlCommand.Length);
                        // Checks whether any customer row survives the delete.
                        sqlCommand.Append(@"SELECT TOP 1 Cust_no FROM t_evmetor_customer");
                        // Also uses DBHelper's connection-less overload.
                        object queryResult = DBHelper.ExecuteQueryAsSingle(sqlCommand.ToString(), CommandType.Text);
                        // A new customer number is generated only when the table is empty, so an
                        // existing Cust_no is never replaced.
                        if (queryResult == null)
                        {
                            // Creates a fresh identifier to use as the headquarters Cust_no.
                            string cust_no = Core.Utils.Utils.GetGUID();
                            // Clears the builder before building the insert.
                            sqlCommand.Remove(0, sqlCommand.Length);
                            // The SQL repeats the emptiness check, so at most one row is inserted
                            // even if another row appeared after the C# check. The GUID is
                            // concatenated into the text; it comes from GetGUID, not from user
                            // input. VersionType 0 keeps the row out of the VersionType=1 delete
                            // on the next start.
                            sqlCommand.Append(@"IF NOT EXISTS(SELECT Cust_no FROM t_evmetor_customer) 
                                  INSERT INTO t_evmetor_customer(Cust_no,VersionType) VALUES('" + cust_no + @"',0)");
                            // Runs the insert on the connection opened above.
                            DBHelper.ExecuteNonQuery(connection, sqlCommand.ToString(), CommandType.Text);
                        }
                    }

                    #endregion

                    #region 检查数据表是否存在
                    // A template whose {0} is filled with each table name. Views (xtype 'V') count
                    // as present too, so the views created above satisfy entries in TableNameList.
                    StringBuilder tableSql = new StringBuilder("select ID from sysobjects where(xtype='U' or xtype='V') AND name ='{0}' ");
                    // Each entry in TableNameList is checked in list order.
                    foreach (string table in TableNameList)
                    {
                        // The name is formatted straight into the SQL, so entries in TableNameList
                        // must not contain quotes.
                        result = DBHelper.ExecuteQueryAsSingle(connection, string.Format(tableSql.ToString(), table), CommandType.Text, null);
                        // A null result means the name is neither a table nor a view.
                        if (result == null)
                        {
                            // Marks the run as failed; this is what stops the later steps.
                            response.Success = false;
                            // The message names only the first missing table.
                            response.Message = string.Format("数据表“{0}”不存在，请确认配置的数据库参数是否正确，初始化数据库失败。", table);
                            // Stops at the first missing table. The column steps below still run
                            // where they apply, but the trigger step is skipped because Success is
                            // now false.
                            break;
                        }
                    }
                    #endregion

                    #region 检查数据表中字段是否存在

                    // A shared map from table name to its expected columns. A null list for a
                    // table means "no column requirements".
                    Dictionary<string, List<ColumnInfo>> tableColumnList = DBSqlConstant.TableColumnList;

                    // Column maintenance applies only to products outside the four ISS types that
                    // got views above. For those four, no columns are added or checked.
                    if (userSetting.ProdectType != Tools.ProjectType.ISSCYMS3ProgrameCode
                        && userSetting.ProdectType != Tools.ProjectType.ISSRESTV6ProgrameCode
                        && userSetting.ProdectType != Tools.ProjectType.ISSKYV6ProgrameCode
                        && userSetting.ProdectType != Tools.ProjectType.ISSFOODV6ProgrameCode)
                    {
                        // First pass: adds every missing column. It runs even when the table check
                        // above has already failed.
                        foreach (string tableName in tableColumnList.Keys)
                        {
                            // Tables whose column list is null are skipped.
                            if (DBSqlConstant.TableColumnList[tableName] != null)
                            {
                                // Checks each expected column of the current table.
                                foreach (ColumnInfo columninfo in tableColumnList[tableName])
                                {
                                    // Reuses tableSql as scratch space. The existence template
                                    // built earlier is no longer needed after the table loop.
                                    tableSql.Remove(0, tableSql.Length);
                                    // syscolumns is keyed by object id, so object_id resolves the
                                    // table name. If the table does not exist, object_id returns
                                    // NULL, no row matches, and the column counts as missing.
                                    tableSql.AppendFormat("select id from syscolumns where id=object_id('{0}') and name='{1}'", tableName, columninfo.Name);

                                    // A null result means the column is missing.
                                    object idResult = DBHelper.ExecuteQueryAsSingle(connection, tableSql.ToString(), CommandType.Text, null);
                                    // Only missing columns are added, so running this on every
                                    // start adds nothing twice.
                                    if (idResult == null)
                                    {
                                        //修改表，增加字段
                                        DBHelper.ExecuteNonQuery(connection, string.Format("alter table {0} add {1} [{2}]{3} {4};", tableName, columninfo.Name, columninfo.Type, columninfo.GetLength(), columninfo.NullValue), CommandType.Text);
                                    }
                                }
                            }
                        }

                        // Second pass: confirms that every expected column now exists, for example
                        // that none of the ALTER statements above silently failed.
                        foreach (string tableName in tableColumnList.Keys)
                        {
                            // Stops once any earlier check has failed, including the table check.
                            if (!response.Success)
                            {
                                // Leaves the outer loop once Success is false.
                                break;
                            }

                            // Tables whose column list is null are skipped, as in the first pass.
                            if (DBSqlConstant.TableColumnList[tableName] != null)
                            {
                                // Rechecks each expected column of the current table.
                                foreach (ColumnInfo columninfo in tableColumnList[tableName])
                                {
                                    // Clears the scratch builder before the lookup.
                                    tableSql.Remove(0, tableSql.Length);
                                    // Same lookup as the first pass.
                                    tableSql.AppendFormat("select id from syscolumns where id=object_id('{0}') and name='{1}'", tableName, columninfo.Name);

                                    // A null result here means the column is still missing after
                                    // the first pass.
                                    object idResult = DBHelper.ExecuteQueryAsSingle(connection, tableSql.ToString(), CommandType.Text, null);
                                    // A column that is still missing marks the run as failed.
                                    if (idResult == null)
                                    {
                                        // Marks the run as failed, which also skips the trigger
                                        // step.
                                        response.Success = false;
                                        // The message names the first table and column found
                                        // missing.
                                        response.Message = string.Format("中间表“{0}”中字段“{1}”不存在，初始化数据库失败。", tableName, columninfo.Name);
                                        // This only ends the inner loop. The check at the top of
                                        // the outer loop ends the outer one.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region 创建SISS中间库最新快照触发器

                    // Triggers are installed only when every check passed. A failed check leaves
                    // the existing triggers as they were.
                    if (response.Success)
                    {
                        // Triggers for the first ISS product. Each trigger is dropped and
                        // recreated on every run because CREATE TRIGGER fails when the name
                        // already exists.
                        if (userSetting.ProdectType == Tools.ProjectType.ISSCYMS3ProgrameCode)
                        {
                            #region 创建原材料出库单快照触发器 2.1.3
                            // Drops any existing trigger with this name, whichever table it is on.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_stock_master_saas')) drop trigger tru_t_st_stock_master_saas", CommandType.Text);
                            // Fires on updates that touch ch_state and acts only when some
                            // inserted row has ch_state 'Y'. It writes one master row as a PO with
                            // an empty voucher_no and an amount summed from the detail lines. Then
                            // it writes one detail line per item with tax 0.17. If the branch is
                            // empty or '0000', the address comes from cybr_sys_company and the
                            // branch is stored as '总部'. The header variables are filled by a
                            // single assignment SELECT over inserted, so with several rows updated
                            // at once they hold values from one of them. Nothing stops the same
                            // sheet being written again if ch_state is updated to 'Y' a second
                            // time.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_stock_master_saas on t_st_stock_master
with encryption
for update 
as
begin
	-- select * from t_st_stock_master update t_st_stock_master set ch_state='Y',dt_audit=getdate() where ch_stockno='S161202-0001'
	-- select * from t_st_stock_detail
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

    if not exists( select  1 from inserted  where ch_state = 'Y')
       return 
    
    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
	select @sheet_no = a.ch_stockno,@voucher_no = '',@trans_no = 'PO'
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_require
		   --,@sheet_amt = a.sheet_amt
		   ,@memo = a.vch_memo,@order_status = case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date = a.dt_audit
	  from inserted a
	 where a.ch_state = 'Y'
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'
	   
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
	
	select @sheet_amt =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@sheet_no 
 
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	 -- select * from t_bd_item_info  t_stbr_material where ch_materialno='0110001'
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select sheet_no=a.ch_stockno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
					,item_brand='其它品牌',unit_no=isnull(u.vch_material_unitname,c.ch_material_unitno),item_size=c.vch_spec
					,product_area='',order_qty=b.num_num_stock,real_qty=b.num_num_stock,large_qty=b.num_num_stock
					,orgi_price=b.num_price,valid_price=b.num_price,send_qty=0
					,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
				  from inserted a, t_st_stock_detail b left join t_stbr_material_unit u 
					on b.ch_unitno=u.ch_material_unitno, t_stbr_material c
				 where b.ch_materialno = c.ch_materialno
				   and a.ch_stockno = b.ch_stockno
				   and a.ch_state = 'Y'
				   and a.ch_stockno = @sheet_no
				 --  and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
							real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
		
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end
", CommandType.Text);
                            #endregion

                            #region 创建原材料采购单快照触发器 2.1.9
                            // Drops the old voucher trigger before recreating it.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_voucher_master_saas')) drop trigger tru_t_st_voucher_master_saas", CommandType.Text);
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_voucher_master_saas on t_st_voucher_master
with encryption
for update  
as
begin
	-- select * from t_st_chain_master where ch_sheetno like '%1203%'
	-- select * from t_st_voucher_master where ch_voucherno like '%1203%' 
	-- update t_st_voucher_master set ch_state='Y',dt_audit=getdate() where ch_voucherno='E161205-0002'
	
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@order_no     varchar(30),        --引用单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@work_date1      datetime,        --业务时间
			@valid_dte1      datetime,        --有效期
			@sheet_amt1      numeric(16,4),   --单据金额
			@memo1           varchar(255),    --备注
			@order_status1   char(1),         --订单状态
			@saas_status1    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date1    datetime,        --操作时间 
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4),   --税率
			@chain			char(1)

    if not exists( select  1 from inserted  where ch_state = 'Y' AND ch_type in ('E','I','B'))
       return 

    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
    
    if exists(select 1 from t_sys_system where  sys_var_value='1' and sys_var_id='Is_Distributed') set @chain='1' else set @chain='2'
    
	select @sheet_no = a.ch_voucherno,@voucher_no = ch_STOCKNO
			,@trans_no = case when ch_type='B' then 'RO' else 'PI' end
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_audit
		   ,@sheet_amt = a.num_sheetamt
		   ,@memo = a.vch_memo,@order_status =  '0'  ,
		   @status_date = a.dt_audit,@com_flag =   '0'   
	  from inserted a
	 where a.ch_state = 'Y' AND ch_type in ('E','I','B')
	 
	 -- 如果反审核后再审核不管
	 if exists(select 1 from t_pm_sheet_master_saas where sheet_no= @sheet_no) return 
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO' begin
	   select @saas_status = '4'
	   select @order_no = ch_STOCKNO from t_st_voucher_master where ch_voucherno = @voucher_no
	   if @order_no>'' set @voucher_no=@order_no
	end
	
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address =  '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
---------------
	IF @trans_no = 'PI' and @voucher_no>'' begin
		select  @work_date1 = a.dt_audit,
		   @valid_dte1 =dt_require 
		   ,@memo1 = a.vch_memo,@order_status1 = '0',--case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date1 = a.dt_audit
		from t_st_stock_master a
		where ch_stockno=@voucher_no 
	
		select @sheet_amt1 =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@voucher_no 
 
		insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@voucher_no,'','PO',@branch_no,@supcust_no,@work_date1,@valid_dte1,
				@sheet_amt1,@memo1,@order_status1,@saas_status,@status_date1,@com_flag,@address)
	end
	-----------------	
	
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@valid_dte,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	-- select * from t_stbr_material where ch_materialno='0101003'  @chain
	-- select * from t_st_voucher_detail where ch_voucherno>= 'E161203-0008'
	-- 直拨入库时，总部t_st_voucher_detail.ch_unitno是null ??
	begin		
		declare cur_online cursor for
			select sheet_no=a.ch_voucherno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
				,item_brand='其它品牌'
				,unit_no=isnull((select u.vch_material_unitname from t_stbr_material_unit u where u.ch_material_unitno = 
					case when @chain='1' then c.ch_material_stock_unitno else b.ch_unitno end),c.ch_material_unitno)
				,item_size=c.vch_spec
				,product_area='',order_qty= case when substring(a.ch_voucherno,1,1)='I' THEN B.NUM_NUM_STOCK ELSE b.num_apply END
				,real_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,large_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,orgi_price=b.num_price_stock,valid_price=b.num_price_stock
				,send_qty=b.num_num_present/(case when substring(a.ch_voucherno,1,1)='I' 
					THEN (case when c.ch_material_stock_unitno<>b.ch_presentunit then c.num_send_rate else 1 end )
					when b.ch_unitno<>b.ch_presentunit then b.num_unit_rate else 1 end)
				,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
			  from inserted a, t_st_voucher_detail b, t_stbr_material c  
			 where b.ch_materialno = c.ch_materialno
			   and a.ch_voucherno = b.ch_voucherno
			   and a.ch_state = 'Y'
			   and a.ch_voucherno = @sheet_no
			   
		open cur_online
		fetch cur_online into
			@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
			 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
		while @@FETCH_STATUS = 0
			begin
				if @work_date is null select @work_date = GETDATE()
				
				if @voucher_no>'' and @trans_no = 'PI' begin
					select @orgi_price=num_price from t_st_stock_detail
					where ch_stockno = @voucher_no and ch_materialno= @item_no
					--select * from t_st_stock_detail where ch_stockno = 'F161203-0001'
				end
					
				insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
						real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
					 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
				if @@error != 0 goto myerror
				
				fetch cur_online into
					@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
					 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			end
		close cur_online
		deallocate cur_online
	end 
					
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end
", CommandType.Text);
                            #endregion

                            #region 创建原材料连锁入库验收单快照触发器 2.1.11
                            // Drops the old headquarters voucher trigger before recreating it.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_hq_st_voucher_master_saas')) drop trigger tru_t_hq_st_voucher_master_saas", CommandType.Text);
                            // Same logic as the voucher trigger, but it handles only type 'I'
                            // vouchers. The branch must exist in t_hq_branch_info with ch_regflag
                            // 'Y' and IsAndroid not 'X'. Otherwise the update is ignored.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_hq_st_voucher_master_saas on t_hq_st_voucher_master
with encryption
for update  
as
begin
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@order_no     varchar(30),        --引用单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@work_date1      datetime,        --业务时间
			@valid_dte1      datetime,        --有效期
			@sheet_amt1      numeric(16,4),   --单据金额
			@memo1           varchar(255),    --备注
			@order_status1   char(1),         --订单状态
			@saas_status1    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date1    datetime,        --操作时间 
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4),   --税率
			@chain			char(1)

    if not exists( select  1 from inserted i where ch_state = 'Y' AND ch_type in ('I')  
			and exists(select 1 from t_hq_branch_info branch where branch.ch_branchno=i.ch_branchno AND ch_regflag='Y' and IsAndroid<>'X'))
    return 

    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
    
    if exists(select 1 from t_sys_system where  sys_var_value='1' and sys_var_id='Is_Distributed') set @chain='1' else set @chain='2'
    
	select @sheet_no = a.ch_voucherno,@voucher_no = ch_STOCKNO
			,@trans_no = case when ch_type='B' then 'RO' else 'PI' end
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_audit
		   ,@sheet_amt = a.num_sheetamt
		   ,@memo = a.vch_memo,@order_status =  '0'  ,
		   @status_date = a.dt_audit,@com_flag =   '0'   
	  from inserted a
	 where a.ch_state = 'Y' AND ch_type in ('I')
	 
	 -- 如果反审核后再审核不管
	 if exists(select 1 from t_pm_sheet_master_saas where sheet_no= @sheet_no) return 
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO' begin
	   select @saas_status = '4'
	   select @order_no = ch_STOCKNO from t_hq_st_voucher_master where ch_voucherno = @voucher_no
	   if @order_no>'' set @voucher_no=@order_no
	end
	
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address =  '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
---------------
	IF @trans_no = 'PI' and @voucher_no>'' begin
		select  @work_date1 = a.dt_audit,
		   @valid_dte1 =dt_require 
		   ,@memo1 = a.vch_memo,@order_status1 = '0',--case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date1 = a.dt_audit
		from t_st_stock_master a
		where ch_stockno=@voucher_no 
	
		select @sheet_amt1 =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@voucher_no 
 
		insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@voucher_no,'','PO',@branch_no,@supcust_no,@work_date1,@valid_dte1,
				@sheet_amt1,@memo1,@order_status1,@saas_status,@status_date1,@com_flag,@address)
	end
	-----------------	
	
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@valid_dte,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	-- select * from t_stbr_material where ch_materialno='0101003'  @chain
	-- select * from t_st_voucher_detail where ch_voucherno>= 'E161203-0008'
	-- 直拨入库时，总部t_st_voucher_detail.ch_unitno是null ??
	begin		
		declare cur_online cursor for
			select sheet_no=a.ch_voucherno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
				,item_brand='其它品牌'
				,unit_no=isnull((select u.vch_material_unitname from t_stbr_material_unit u where u.ch_material_unitno = 
					case when @chain='1' then c.ch_material_stock_unitno else b.ch_unitno end),c.ch_material_unitno)
				,item_size=c.vch_spec
				,product_area='',order_qty= case when substring(a.ch_voucherno,1,1)='I' THEN B.NUM_NUM_STOCK ELSE b.num_apply END
				,real_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,large_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,orgi_price=b.num_price_stock,valid_price=b.num_price_stock
				,send_qty=b.num_num_present/(case when substring(a.ch_voucherno,1,1)='I' 
					THEN (case when c.ch_material_stock_unitno<>b.ch_presentunit then c.num_send_rate else 1 end )
					when b.ch_unitno<>b.ch_presentunit then b.num_unit_rate else 1 end)
				,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
			  from inserted a, t_hq_st_voucher_detail b, t_stbr_material c  
			 where b.ch_materialno = c.ch_materialno
			   and a.ch_voucherno = b.ch_voucherno
			   and a.ch_state = 'Y'
			   and a.ch_voucherno = @sheet_no
			   
		open cur_online
		fetch cur_online into
			@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
			 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
		while @@FETCH_STATUS = 0
			begin
				if @work_date is null select @work_date = GETDATE()
				
				if @voucher_no>'' and @trans_no = 'PI' begin
					select @orgi_price=num_price from t_st_stock_detail
					where ch_stockno = @voucher_no and ch_materialno= @item_no
					--select * from t_st_stock_detail where ch_stockno = 'F161203-0001'
				end
					
				insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
						real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
					 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
				if @@error != 0 goto myerror
				
				fetch cur_online into
					@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
					 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			end
		close cur_online
		deallocate cur_online
	end 
					
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end", CommandType.Text);
                            #endregion
                        }
                        else if (userSetting.ProdectType == Tools.ProjectType.ISSRESTV6ProgrameCode)
                        {
                            #region 创建原材料出库单快照触发器 2.1.3
                            // Drops the old stock trigger before recreating it for this product.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_stock_master_saas')) drop trigger tru_t_st_stock_master_saas", CommandType.Text);
                            // Same stock-sheet logic as the first product, but reads the cybr_
                            // tables of this product. The unit name is looked up from the
                            // material's own unit, not the detail line's unit.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_stock_master_saas on cybr_st_stock_master
with encryption
for update 
as
begin
	-- select * from cybr_st_stock_master update cybr_st_stock_master set ch_state='Y',dt_audit=getdate() where ch_stockno='S161202-0001'
	-- select * from cybr_st_stock_detail
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

    if not exists( select  1 from inserted  where ch_state = 'Y')
       return 
    
    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
	select @sheet_no = a.ch_stockno,@voucher_no = '',@trans_no = 'PO'
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_require
		   --,@sheet_amt = a.sheet_amt
		   ,@memo = a.vch_memo,@order_status = case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date = a.dt_audit
	  from inserted a
	 where a.ch_state = 'Y'
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'
	   
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
	
	select @sheet_amt =sum(b.num_amount) from cybr_st_stock_detail b where  ch_stockno=@sheet_no 
 
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	 -- select * from t_bd_item_info  cybr_stbr_material where ch_materialno='0110001'
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select sheet_no=a.ch_stockno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
					,item_brand='其它品牌',unit_no=isnull(
					(SELECT u.vch_material_unitname FROM cybr_stbr_material_unit u WHERE u.ch_material_unitno = c.ch_material_unitno) ,c.ch_material_unitno),
					item_size=c.vch_spec
					,product_area='',order_qty=b.num_num_stock,real_qty=b.num_num_stock,large_qty=b.num_num_stock
					,orgi_price=b.num_price,valid_price=b.num_price,send_qty=0
					,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
				  from inserted a, cybr_st_stock_detail b , cybr_stbr_material c
				 where b.ch_materialno = c.ch_materialno
				   and a.ch_stockno = b.ch_stockno
				   and a.ch_state = 'Y'
				   and a.ch_stockno = @sheet_no
				 --  and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
							real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
		
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end
", CommandType.Text);
                            #endregion

                            #region 创建原材料采购单快照触发器 2.1.9
                            // Drops the old voucher trigger before recreating it for this product.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_voucher_master_saas')) drop trigger tru_t_st_voucher_master_saas", CommandType.Text);
                            // Handles only types E and B; the embedded note says this product has
                            // no direct transfer. The unit name always uses the material's stock
                            // unit, and the gift divisor comes from the detail line's
                            // num_unit_rate.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_voucher_master_saas on cybr_st_voucher_master
with encryption
for update  
as
begin
	-- select * from t_st_chain_master where ch_sheetno like '%1203%'
	-- select * from cybr_st_voucher_master where ch_voucherno like '%1203%' 
	-- update cybr_st_voucher_master set ch_state='Y',dt_audit=getdate() where ch_voucherno='E161205-0002'
	
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@order_no     varchar(30),        --引用单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@work_date1      datetime,        --业务时间
			@valid_dte1      datetime,        --有效期
			@sheet_amt1      numeric(16,4),   --单据金额
			@memo1           varchar(255),    --备注
			@order_status1   char(1),         --订单状态
			@saas_status1    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date1    datetime,        --操作时间 
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4),   --税率
			@chain			char(1)

    if not exists( select  1 from inserted  where ch_state = 'Y' AND ch_type in ('E','B')) ----食通天6.5没有直拨，去掉I
       return 

    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
    
    if exists(select 1 from t_sys_system where  sys_var_value='1' and sys_var_id='Is_Distributed') set @chain='1' else set @chain='2'
    
	select @sheet_no = a.ch_voucherno,@voucher_no = ch_STOCKNO
			,@trans_no = case when ch_type='B' then 'RO' else 'PI' end
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_audit
		   ,@sheet_amt = a.num_sheetamt
		   ,@memo = a.vch_memo,@order_status =  '0'  ,
		   @status_date = a.dt_audit,@com_flag =   '0'   
	  from inserted a
	 where a.ch_state = 'Y' AND ch_type in ('E','B')
	 
	 -- 如果反审核后再审核不管
	 if exists(select 1 from t_pm_sheet_master_saas where sheet_no= @sheet_no) return 
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO' begin
	   select @saas_status = '4'
	   select @order_no = ch_STOCKNO from cybr_st_voucher_master where ch_voucherno = @voucher_no
	   if @order_no>'' set @voucher_no=@order_no
	end
	
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address =  '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
---------------
	IF @trans_no = 'PI' and @voucher_no>'' begin
		select  @work_date1 = a.dt_audit,
		   @valid_dte1 =dt_require 
		   ,@memo1 = a.vch_memo,@order_status1 = '0',--case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date1 = a.dt_audit
		from cybr_st_stock_master a
		where ch_stockno=@voucher_no 
	
		select @sheet_amt1 =sum(b.num_amount) from cybr_st_stock_detail b where  ch_stockno=@voucher_no 
 
		insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@voucher_no,'','PO',@branch_no,@supcust_no,@work_date1,@valid_dte1,
				@sheet_amt1,@memo1,@order_status1,@saas_status,@status_date1,@com_flag,@address)
	end
	-----------------	
	
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@valid_dte,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	-- select * from t_stbr_material where ch_materialno='0101003'  @chain
	-- select * from t_st_voucher_detail where ch_voucherno>= 'E161203-0008'
	-- 直拨入库时，总部t_st_voucher_detail.ch_unitno是null ??
	begin		
		declare cur_online cursor for
			select sheet_no=a.ch_voucherno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
				,item_brand='其它品牌'
				,unit_no=isnull((select u.vch_material_unitname from cybr_stbr_material_unit u where u.ch_material_unitno = 
					 c.ch_material_stock_unitno ),c.ch_material_unitno)
				,item_size=c.vch_spec
				,product_area='',order_qty= case when substring(a.ch_voucherno,1,1)='I' THEN B.NUM_NUM_STOCK ELSE b.num_apply END
				,real_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,large_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,orgi_price=b.num_price_stock,valid_price=b.num_price_stock
				,send_qty=b.num_num_present/(case when c.ch_material_stock_unitno<>b.ch_presentunit then b.num_unit_rate else 1 end)
				,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
			  from inserted a, cybr_st_voucher_detail b, cybr_stbr_material c  
			 where b.ch_materialno = c.ch_materialno
			   and a.ch_voucherno = b.ch_voucherno
			   and a.ch_state = 'Y'
			   and a.ch_voucherno = @sheet_no
			   
		open cur_online
		fetch cur_online into
			@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
			 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
		while @@FETCH_STATUS = 0
			begin
				if @work_date is null select @work_date = GETDATE()
				
				if @voucher_no>'' and @trans_no = 'PI' begin
					select @orgi_price=num_price from cybr_st_stock_detail
					where ch_stockno = @voucher_no and ch_materialno= @item_no
					--select * from t_st_stock_detail where ch_stockno = 'F161203-0001'
				end
					
				insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
						real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
					 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
				if @@error != 0 goto myerror
				
				fetch cur_online into
					@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
					 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			end
		close cur_online
		deallocate cur_online
	end 
					
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end
", CommandType.Text);
                            #endregion
                        }
                        else if (userSetting.ProdectType == Tools.ProjectType.ISSKYV6ProgrameCode)
                        {
                            #region 创建原材料出库单快照触发器 2.1.3
                            // Drops the old stock trigger before recreating it for this product.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_stock_master_saas')) drop trigger tru_t_st_stock_master_saas", CommandType.Text);
                            // Identical in logic to the first product's stock trigger.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_stock_master_saas on t_st_stock_master
with encryption
for update 
as
begin
	-- select * from t_st_stock_master update t_st_stock_master set ch_state='Y',dt_audit=getdate() where ch_stockno='S161202-0001'
	-- select * from t_st_stock_detail
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

    if not exists( select  1 from inserted  where ch_state = 'Y')
       return 
    
    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
	select @sheet_no = a.ch_stockno,@voucher_no = '',@trans_no = 'PO'
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_require
		   --,@sheet_amt = a.sheet_amt
		   ,@memo = a.vch_memo,@order_status = case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date = a.dt_audit
	  from inserted a
	 where a.ch_state = 'Y'
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'
	   
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
	
	select @sheet_amt =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@sheet_no 
 
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	 -- select * from t_bd_item_info  t_stbr_material where ch_materialno='0110001'
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select sheet_no=a.ch_stockno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
					,item_brand='其它品牌',unit_no=isnull(u.vch_material_unitname,c.ch_material_unitno),item_size=c.vch_spec
					,product_area='',order_qty=b.num_num_stock,real_qty=b.num_num_stock,large_qty=b.num_num_stock
					,orgi_price=b.num_price,valid_price=b.num_price,send_qty=0
					,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
				  from inserted a, t_st_stock_detail b left join t_stbr_material_unit u 
					on b.ch_unitno=u.ch_material_unitno, t_stbr_material c
				 where b.ch_materialno = c.ch_materialno
				   and a.ch_stockno = b.ch_stockno
				   and a.ch_state = 'Y'
				   and a.ch_stockno = @sheet_no
				 --  and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
							real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
		
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end 
", CommandType.Text);
                            #endregion

                            #region 创建原材料采购单快照触发器 2.1.9
                            // Drops the old voucher trigger before recreating it for this product.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_voucher_master_saas')) drop trigger tru_t_st_voucher_master_saas", CommandType.Text);
                            // Like the first product's voucher trigger, except that the unit name
                            // always uses the stock unit. The gift divisor is the material's
                            // num_send_rate whenever the gift unit differs from the stock unit.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_voucher_master_saas on t_st_voucher_master
with encryption
for update  
as
begin
	-- select * from t_st_chain_master where ch_sheetno like '%1203%'
	-- select * from t_st_voucher_master where ch_voucherno like '%1203%' 
	-- update t_st_voucher_master set ch_state='Y',dt_audit=getdate() where ch_voucherno='E161205-0002'
	
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@order_no     varchar(30),        --引用单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@work_date1      datetime,        --业务时间
			@valid_dte1      datetime,        --有效期
			@sheet_amt1      numeric(16,4),   --单据金额
			@memo1           varchar(255),    --备注
			@order_status1   char(1),         --订单状态
			@saas_status1    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date1    datetime,        --操作时间 
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4),   --税率
			@chain			char(1)

    if not exists( select  1 from inserted  where ch_state = 'Y' AND ch_type in ('E','I','B'))
       return 

    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
    
    if exists(select 1 from t_sys_system where  sys_var_value='1' and sys_var_id='Is_Distributed') set @chain='1' else set @chain='2'
    
	select @sheet_no = a.ch_voucherno,@voucher_no = ch_STOCKNO
			,@trans_no = case when ch_type='B' then 'RO' else 'PI' end
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_audit
		   ,@sheet_amt = a.num_sheetamt
		   ,@memo = a.vch_memo,@order_status =  '0'  ,
		   @status_date = a.dt_audit,@com_flag =   '0'   
	  from inserted a
	 where a.ch_state = 'Y' AND ch_type in ('E','I','B')
	 
	 -- 如果反审核后再审核不管
	 if exists(select 1 from t_pm_sheet_master_saas where sheet_no= @sheet_no) return 
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO' begin
	   select @saas_status = '4'
	   select @order_no = ch_STOCKNO from t_st_voucher_master where ch_voucherno = @voucher_no
	   if @order_no>'' set @voucher_no=@order_no
	end
	
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address =  '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
---------------
	IF @trans_no = 'PI' and @voucher_no>'' begin
		select  @work_date1 = a.dt_audit,
		   @valid_dte1 =dt_require 
		   ,@memo1 = a.vch_memo,@order_status1 = '0',--case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date1 = a.dt_audit
		from t_st_stock_master a
		where ch_stockno=@voucher_no 
	
		select @sheet_amt1 =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@voucher_no 
 
		insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@voucher_no,'','PO',@branch_no,@supcust_no,@work_date1,@valid_dte1,
				@sheet_amt1,@memo1,@order_status1,@saas_status,@status_date1,@com_flag,@address)
	end
	-----------------	
	
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@valid_dte,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	-- select * from t_stbr_material where ch_materialno='0101003'  @chain
	-- select * from t_st_voucher_detail where ch_voucherno>= 'E161203-0008'
	-- 直拨入库时，总部t_st_voucher_detail.ch_unitno是null ??
	begin		
		declare cur_online cursor for
			select sheet_no=a.ch_voucherno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
				,item_brand='其它品牌'
				,unit_no=isnull((select u.vch_material_unitname from t_stbr_material_unit u where u.ch_material_unitno = 
					 c.ch_material_stock_unitno),c.ch_material_unitno)
				,item_size=c.vch_spec
				,product_area='',order_qty= case when substring(a.ch_voucherno,1,1)='I' THEN B.NUM_NUM_STOCK ELSE b.num_apply END
				,real_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,large_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,orgi_price=b.num_price_stock,valid_price=b.num_price_stock
				,send_qty=b.num_num_present/(case when c.ch_material_stock_unitno<>b.ch_presentunit then c.num_send_rate else 1 end )
				,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
			  from inserted a, t_st_voucher_detail b, t_stbr_material c  
			 where b.ch_materialno = c.ch_materialno
			   and a.ch_voucherno = b.ch_voucherno
			   and a.ch_state = 'Y'
			   and a.ch_voucherno = @sheet_no
			   
		open cur_online
		fetch cur_online into
			@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
			 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
		while @@FETCH_STATUS = 0
			begin
				if @work_date is null select @work_date = GETDATE()
				
				if @voucher_no>'' and @trans_no = 'PI' begin
					select @orgi_price=num_price from t_st_stock_detail
					where ch_stockno = @voucher_no and ch_materialno= @item_no
					--select * from t_st_stock_detail where ch_stockno = 'F161203-0001'
				end
					
				insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
						real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
					 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
				if @@error != 0 goto myerror
				
				fetch cur_online into
					@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
					 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			end
		close cur_online
		deallocate cur_online
	end 
					
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end 
", CommandType.Text);
                            #endregion
                        }
                        else if (userSetting.ProdectType == Tools.ProjectType.ISSFOODV6ProgrameCode)
                        {
                            #region 创建原材料出库单快照触发器 2.1.3
                            // Drops the old stock trigger before recreating it for this product.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_stock_master_saas')) drop trigger tru_t_st_stock_master_saas", CommandType.Text);
                            // Identical in logic to the first product's stock trigger.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_stock_master_saas on t_st_stock_master
with encryption
for update 
as
begin
	-- select * from t_st_stock_master update t_st_stock_master set ch_state='Y',dt_audit=getdate() where ch_stockno='S161202-0001'
	-- select * from t_st_stock_detail
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

    if not exists( select  1 from inserted  where ch_state = 'Y')
       return 
    
    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
	select @sheet_no = a.ch_stockno,@voucher_no = '',@trans_no = 'PO'
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_require
		   --,@sheet_amt = a.sheet_amt
		   ,@memo = a.vch_memo,@order_status = case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date = a.dt_audit
	  from inserted a
	 where a.ch_state = 'Y'
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'
	   
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
	
	select @sheet_amt =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@sheet_no 
 
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	 -- select * from t_bd_item_info  t_stbr_material where ch_materialno='0110001'
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select sheet_no=a.ch_stockno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
					,item_brand='其它品牌',unit_no=isnull(u.vch_material_unitname,c.ch_material_unitno),item_size=c.vch_spec
					,product_area='',order_qty=b.num_num_stock,real_qty=b.num_num_stock,large_qty=b.num_num_stock
					,orgi_price=b.num_price,valid_price=b.num_price,send_qty=0
					,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
				  from inserted a, t_st_stock_detail b left join t_stbr_material_unit u 
					on b.ch_unitno=u.ch_material_unitno, t_stbr_material c
				 where b.ch_materialno = c.ch_materialno
				   and a.ch_stockno = b.ch_stockno
				   and a.ch_state = 'Y'
				   and a.ch_stockno = @sheet_no
				 --  and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
							real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
		
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end
", CommandType.Text);
                            #endregion

                            #region 创建原材料采购单快照触发器 2.1.9
                            // Drops the old voucher trigger before recreating it for this product.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tru_t_st_voucher_master_saas')) drop trigger tru_t_st_voucher_master_saas", CommandType.Text);
                            // Same as the previous product's voucher trigger.
                            DBHelper.ExecuteNonQuery(connection, @"create trigger tru_t_st_voucher_master_saas on t_st_voucher_master
with encryption
for update  
as
begin
	-- select * from t_st_chain_master where ch_sheetno like '%1203%'
	-- select * from t_st_voucher_master where ch_voucherno like '%1203%' 
	-- update t_st_voucher_master set ch_state='Y',dt_audit=getdate() where ch_voucherno='E161205-0002'
	
	if not UPDATE(ch_state) return
	
	declare @sheet_no       varchar(30),        --业务系统单号
			@order_no     varchar(30),        --引用单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@work_date1      datetime,        --业务时间
			@valid_dte1      datetime,        --有效期
			@sheet_amt1      numeric(16,4),   --单据金额
			@memo1           varchar(255),    --备注
			@order_status1   char(1),         --订单状态
			@saas_status1    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date1    datetime,        --操作时间 
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4),   --税率
			@chain			char(1)

    if not exists( select  1 from inserted  where ch_state = 'Y' AND ch_type in ('E','I','B'))
       return 

    if not exists(select 1 from sysobjects where xtype='u' and name='t_pm_sheet_master_saas') return
    
    
    if exists(select 1 from t_sys_system where  sys_var_value='1' and sys_var_id='Is_Distributed') set @chain='1' else set @chain='2'
    
	select @sheet_no = a.ch_voucherno,@voucher_no = ch_STOCKNO
			,@trans_no = case when ch_type='B' then 'RO' else 'PI' end
			,@branch_no = a.ch_branchno,@supcust_no = a.ch_providerno,
		   @work_date = a.dt_audit,
		   @valid_dte =dt_audit
		   ,@sheet_amt = a.num_sheetamt
		   ,@memo = a.vch_memo,@order_status =  '0'  ,
		   @status_date = a.dt_audit,@com_flag =   '0'   
	  from inserted a
	 where a.ch_state = 'Y' AND ch_type in ('E','I','B')
	 
	 -- 如果反审核后再审核不管
	 if exists(select 1 from t_pm_sheet_master_saas where sheet_no= @sheet_no) return 
	 
	-- if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO' begin
	   select @saas_status = '4'
	   select @order_no = ch_STOCKNO from t_st_voucher_master where ch_voucherno = @voucher_no
	   if @order_no>'' set @voucher_no=@order_no
	end
	
	IF ISNULL(@branch_no,'')='' OR @branch_no='0000' BEGIN
		select @address =  '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from cybr_sys_company branch --where branch.ch_branchno=@branch_no
		
		set @branch_no='总部'
	end ELSE BEGIN
		select @address = '['+branch.vch_company+'] '+ISNULL(branch.vch_address,'') 
		from t_hq_branch_info branch where branch.ch_branchno=@branch_no
	END	
---------------
	IF @trans_no = 'PI' and @voucher_no>'' begin
		select  @work_date1 = a.dt_audit,
		   @valid_dte1 =dt_require 
		   ,@memo1 = a.vch_memo,@order_status1 = '0',--case when a.ch_deal='Y' then '1' else '0' end,
		   @status_date1 = a.dt_audit
		from t_st_stock_master a
		where ch_stockno=@voucher_no 
	
		select @sheet_amt1 =sum(b.num_amount) from t_st_stock_detail b where  ch_stockno=@voucher_no 
 
		insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@voucher_no,'','PO',@branch_no,@supcust_no,@work_date1,@valid_dte1,
				@sheet_amt1,@memo1,@order_status1,@saas_status,@status_date1,@com_flag,@address)
	end
	-----------------	
	
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@valid_dte,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
				
	if @@error != 0 goto myerror
	-- select * from t_stbr_material where ch_materialno='0101003'  @chain
	-- select * from t_st_voucher_detail where ch_voucherno>= 'E161203-0008'
	-- 直拨入库时，总部t_st_voucher_detail.ch_unitno是null ??
	begin		
		declare cur_online cursor for
			select sheet_no=a.ch_voucherno,item_no=b.ch_materialno,item_clsno=c.ch_material_seriesno,item_name=c.vch_materialname
				,item_brand='其它品牌'
				,unit_no=isnull((select u.vch_material_unitname from t_stbr_material_unit u where u.ch_material_unitno = 
					 c.ch_material_stock_unitno),c.ch_material_unitno)
				,item_size=c.vch_spec
				,product_area='',order_qty= case when substring(a.ch_voucherno,1,1)='I' THEN B.NUM_NUM_STOCK ELSE b.num_apply END
				,real_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,large_qty=case when substring(a.ch_voucherno,1,1)='I' THEN b.num_num_fetch else b.num_num_stock end
				,orgi_price=b.num_price_stock,valid_price=b.num_price_stock
				,send_qty=b.num_num_present/(case when c.ch_material_stock_unitno<>b.ch_presentunit then c.num_send_rate else 1 end )
				,sub_amt=b.num_amount,tax=0.17,com_flag='0' 
			  from inserted a, t_st_voucher_detail b, t_stbr_material c  
			 where b.ch_materialno = c.ch_materialno
			   and a.ch_voucherno = b.ch_voucherno
			   and a.ch_state = 'Y'
			   and a.ch_voucherno = @sheet_no
			   
		open cur_online
		fetch cur_online into
			@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
			 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
		while @@FETCH_STATUS = 0
			begin
				if @work_date is null select @work_date = GETDATE()
				
				if @voucher_no>'' and @trans_no = 'PI' begin
					select @orgi_price=num_price from t_st_stock_detail
					where ch_stockno = @voucher_no and ch_materialno= @item_no
					--select * from t_st_stock_detail where ch_stockno = 'F161203-0001'
				end
					
				insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
						real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
					 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
				if @@error != 0 goto myerror
				
				fetch cur_online into
					@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
					 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			end
		close cur_online
		deallocate cur_online
	end 
					
	return
	
	myerror:
	  --close cur_online
	  --deallocate cur_online
	  --rollback tran
	  return
end
", CommandType.Text);
                            #endregion
                        }
                        else
                        {
                            #region 创建销售单快照触发器
                            // The remaining products share one trigger name on t_pm_sheet_master.
                            // Only the SQL differs, and it is installed once after this chain. If
                            // no branch matches, triggerSql is still empty when it is executed.
                            if (userSetting.ProdectType == Tools.ProjectType.POS95ProgrameCode)
                            {
                                // Fires when approve_flag is updated and reads the row with
                                // approve_flag '1'. Only PO, PI and RO sheets with a non-empty
                                // sheet_no are copied. A sheet without a voucher_no copies its
                                // lines directly. A PI or RO with a voucher_no also copies its
                                // lines. A PI additionally re-copies its referenced order, with
                                // status '3' and the current time. Lines with both real_qty and
                                // num2 equal to zero are skipped. The memo comes from other1, and
                                // the gift quantity from num2. On an insert error it closes the
                                // cursor and rolls back the whole update.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@address        varchar(255),    --发货地址
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1)          --传输标志  0未传  1已传
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
		   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.other1,@order_status = a.order_status,
		   @status_date = a.work_date,@com_flag = a.com_flag
	  from inserted a
	 where a.approve_flag = '1'

	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
    IF (LEN(ISNULL(@sheet_no,'')) = 0) return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'

	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
	   
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.num2,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.num2 <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
		begin
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.num2,b.sub_amt,b.tax,a.com_flag 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.num2 <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
								
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end				
							
			IF @trans_no = 'PI'			
			BEGIN 
				SET @sheet_no = ''	
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
				   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.other1,@order_status = a.order_status,
				   @status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a
				where a.sheet_no = @voucher_no
				and a.approve_flag = '1'

				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
			
				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
					insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
								sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
						 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
								@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
					if @@error != 0 goto myerror
				END
			END			
		end
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end
";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.POS8ProgrameCode)
                            {
                                // Same text and rules as the previous product.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@address        varchar(255),    --发货地址
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1)          --传输标志  0未传  1已传
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
		   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.other1,@order_status = a.order_status,
		   @status_date = a.work_date,@com_flag = a.com_flag
	  from inserted a
	 where a.approve_flag = '1'

	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
    IF (LEN(ISNULL(@sheet_no,'')) = 0) return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'

	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
	   
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.num2,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.num2 <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
		begin
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.num2,b.sub_amt,b.tax,a.com_flag 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.num2 <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
								
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end			
						
			IF @trans_no = 'PI'
			BEGIN
				SET @sheet_no = ''
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
				   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.other1,@order_status = a.order_status,
				   @status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a			 
				where a.sheet_no = @voucher_no
					and a.approve_flag = '1'			
				
				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
					insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
								sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
						 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
								@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
					if @@error != 0 goto myerror
				END
			END				
		end
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end ";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.STOREV8ProgrameCode)
                            {
                                // Same rules, but the platform status is computed in the SELECT
                                // from trans_no: PI is '3', RO is '4' and anything else is '0'.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@address        varchar(255),    --发货地址
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1)          --传输标志  0未传  1已传
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,
		   @branch_no = a.branch_no,@supcust_no = a.supcust_no,@work_date = a.work_date,
		   @valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.other1,
		   @order_status = a.order_status,@status_date = a.work_date,@com_flag = a.com_flag,
		   @saas_status = (case a.trans_no when 'PI' then '3' when 'RO' then '4' else '0' end )
	  from inserted a
	 where a.approve_flag = '1'

	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
    IF (LEN(ISNULL(@sheet_no,'')) = 0) return

	select @com_flag = '0'
	
	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
	   
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.num2,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.num2 <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
		begin
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.num2,b.sub_amt,b.tax,a.com_flag 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.num2 <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
								
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end			
						
			IF @trans_no = 'PI'
			BEGIN
				SET @sheet_no = ''
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
				   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.other1,@order_status = a.order_status,
				   @status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a			 
				where a.sheet_no = @voucher_no
					and a.approve_flag = '1'			
				
				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
					insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
								sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
						 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
								@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
					if @@error != 0 goto myerror
				END
			END				
		end
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.POS9ProgrameCode)
                            {
                                // Same rules, but the memo comes from memo and the gift quantity
                                // from send_qty. Lines are skipped when both real_qty and send_qty
                                // are zero.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@address        varchar(255),    --发货地址
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1)          --传输标志  0未传  1已传
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
		   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
		   @status_date = a.work_date,@com_flag = a.com_flag
	  from inserted a
	 where a.approve_flag = '1'

	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
    IF (LEN(ISNULL(@sheet_no,'')) = 0) return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'

	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
	   
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
		begin
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.send_qty <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
								
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end				
						
			IF @trans_no = 'PI'			
			BEGIN 
				SET @sheet_no = ''
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
					@work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
					@status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a
				where a.sheet_no = @voucher_no
				and a.approve_flag = '1'

				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
				insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
							sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
					 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
							@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
				if @@error != 0 goto myerror
				END
			END
		end
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end
";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.ISSZMBALV3ProgrameCode)
                            {
                                // Same text and rules as the previous product.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@address        varchar(255),    --发货地址
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1)          --传输标志  0未传  1已传
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率

	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
		   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
		   @status_date = a.work_date,@com_flag = a.com_flag
	  from inserted a
	 where a.approve_flag = '1'

	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
    IF (LEN(ISNULL(@sheet_no,'')) = 0) return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'

	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
	   
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
		begin
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.send_qty <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
								
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end				
						
			IF @trans_no = 'PI'			
			BEGIN 
				SET @sheet_no = ''
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
					@work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
					@status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a
				where a.sheet_no = @voucher_no
				and a.approve_flag = '1'

				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
				insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
							sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
					 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
							@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
				if @@error != 0 goto myerror
				END
			END
		end
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end
";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.ESHOP4ProgrameCode)
                            {
                                // Returns early unless some row has approve_flag '1'. It has no
                                // empty sheet_no check. The brand name comes from t_bd_item_brand.
                                // When a referenced sheet exists, each line's order_qty is
                                // replaced by real_qty from that sheet, or 0 if that value is
                                // NULL. The valid-date CASE reads @trans_no inside the same SELECT
                                // that assigns it; a variable's value is not settled while the
                                // statement that sets it is still running, so the pay_date or
                                // valid_date choice cannot be relied on.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update 
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1),          --传输标志  0未传  1已传
			@address        varchar(220),
			@approve_flag   varchar(1)
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4)    --税率
         
   -- RAISERROR('kais',16,1)
    if not exists( select  1 from inserted  where approve_flag = '1')
       return 
    
	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
		   @work_date = a.work_date,@valid_dte =(case when @trans_no = 'PO' then a.valid_date else a.pay_date end),@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
		   @status_date = a.work_date,@com_flag = a.com_flag
	  from inserted a
	 where a.approve_flag = '1'
	 
	-- declare @test varchar(120)
	--set @test = '@sheet_no='+@sheet_no
 --    RAISERROR(@test,16,1)
	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'
	   
	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@memo,@order_status,@saas_status,@status_date,@com_flag,@address)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.item_brandname AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_item_brand AS p on p.item_brand= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
	
		begin
		
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.item_brandname AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_item_brand AS p  on p.item_brand= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.send_qty <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
							
							select top 1 @order_qty =isnull(real_qty,0) from t_pm_sheet_detail where sheet_no =@voucher_no  and item_no =@item_no
								
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end	
		  IF @trans_no = 'PI'			
			BEGIN 
				SET @sheet_no = ''
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
					@work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
					@status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a
				where a.sheet_no = @voucher_no
				and a.approve_flag = '1'

				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
				insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
							sheet_amt,memo,order_status,saas_status,status_date,com_flag,[address])
					 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
							@sheet_amt,@memo,@order_status,@saas_status,GETDATE(),@com_flag,@address)
				if @@error != 0 goto myerror
				END
			END	
		end
		
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end
";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.ESHOP5ProgrameCode || userSetting.ProdectType == Tools.ProjectType.EWEIGHT5ProgrameCode || userSetting.ProdectType == Tools.ProjectType.EBEAUTY5ProgrameCode)
                            {
                                // Same rules, but direct copies trim the item name with
                                // substring(...,0,21). A start of 0 counts one position before the
                                // first character, so at most the first 20 characters are kept: a
                                // 25-character name is stored as its first 20. The
                                // referenced-sheet path keeps the full name and takes the brand
                                // from t_bd_base_code.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
		with encryption
		for update
		as
		begin
			if not UPDATE(approve_flag) return
			declare @sheet_no       varchar(30),        --业务系统单号
					@voucher_no     varchar(30),        --引用单号
					@trans_no       char(2),         --业务类型
					@branch_no      char(6),         --业务系统机构号
					@supcust_no     varchar(20),     --业务系统供应商编号
					@work_date      datetime,        --业务时间
					@valid_dte      datetime,        --有效期
					@sheet_amt      numeric(16,4),   --单据金额
					@memo           varchar(255),    --备注
					@order_status   char(1),         --订单状态
					@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
					@status_date    datetime,        --操作时间
					@com_flag       char(1),          --传输标志  0未传  1已传
					@address        varchar(255)
			declare @item_no        char(20),        --货号
					@item_clsno     varchar(12),     --类别
					@item_name      varchar(40),     --品名
					@item_brand     varchar(30),     --品牌
					@unit_no        varchar(30),     --单位
					@item_size      varchar(30),     --规格
					@product_area   varchar(30),     --产地
					@order_qty      numeric(16,4),   --订单数量
					@real_qty       numeric(16,4),   --实际数量
					@large_qty      numeric(16,4),   --大单位数量
					@orgi_price     numeric(16,4),   --订单价格
					@valid_price    numeric(16,4),   --实际价格
					@gift_num       numeric(16,4),   --赠送数量
					@sub_amt        numeric(16,4),   --金额
					@tax            numeric(16,4)    --税率

			select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
					@work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
					@status_date = a.work_date,@com_flag = a.com_flag
				from inserted a
				where a.approve_flag = '1'

			if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
			IF (LEN(ISNULL(@sheet_no,'')) = 0) return

			select @saas_status = '0'
			select @com_flag = '0'
	
			IF @trans_no = 'PI'
				select @saas_status = '3'
			ELSE if @trans_no = 'RO'
				select @saas_status = '4'
	   
			select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

			insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
						sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
					values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
						@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
			if @@error != 0 goto myerror
			if @voucher_no is null or @voucher_no = ''
			begin
				declare cur_online cursor for
					select a.sheet_no,b.item_no,c.item_clsno,substring(isnull(c.item_name,''),0,21),p.item_brandname AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
							b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
						from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						LEFT OUTER JOIN t_bd_item_brand AS p on p.item_brand= c.item_brand
						where b.item_no = c.item_no
						and a.sheet_no = b.sheet_no
						and a.approve_flag = '1'
						and a.sheet_no = @sheet_no
						and (b.real_qty <> 0 or b.send_qty <> 0)  
				open cur_online
				fetch cur_online into @sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
				
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
							values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror					
					fetch cur_online into @sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
							@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
				close cur_online
				deallocate cur_online
			end 
			else
			begin
				if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
							from inserted a, t_pm_sheet_detail b, t_bd_item_info c
							LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
							where b.item_no = c.item_no
							and a.sheet_no = b.sheet_no
							and a.approve_flag = '1'
							and a.sheet_no = @sheet_no
							and (b.real_qty <> 0 or b.send_qty <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
						
							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
									values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
						end
					close cur_online
					deallocate cur_online
				end				
					
				IF @trans_no = 'PI'			
				BEGIN 
					SET @sheet_no = ''
					select @saas_status = '3'
					select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
						@work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
						@status_date = a.work_date,@com_flag = a.com_flag
					from t_pm_sheet_master a
					where a.sheet_no = @voucher_no
					and a.approve_flag = '1'

					select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

					IF LEN(ISNULL(@sheet_no,'')) > 0
					BEGIN
						insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
									sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
								values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
									@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
						if @@error != 0 goto myerror
					END
				END
			end
			return
			myerror:
				close cur_online
				deallocate cur_online
				rollback tran
				return
		end";
                            }
                            else if (userSetting.ProdectType == Tools.ProjectType.YYTV3ProgrameCode || userSetting.ProdectType == Tools.ProjectType.YYTV2017ProgrameCode)
                            {
                                // Same rules. For a PI or RO with a referenced sheet, order_qty is
                                // taken from the matching line of that sheet, matched on item and
                                // barcode with NULL treated as ''. If no line matches, the
                                // previous value is kept.
                                triggerSql = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
with encryption
for update
as
begin
	if not UPDATE(approve_flag) return
	declare @sheet_no       varchar(30),        --业务系统单号
			@voucher_no     varchar(30),        --引用单号
			@trans_no       char(2),         --业务类型
			@branch_no      char(6),         --业务系统机构号
			@supcust_no     varchar(20),     --业务系统供应商编号
			@work_date      datetime,        --业务时间
			@valid_dte      datetime,        --有效期
			@sheet_amt      numeric(16,4),   --单据金额
			@address        varchar(255),    --发货地址
			@memo           varchar(255),    --备注
			@order_status   char(1),         --订单状态
			@saas_status    char(1),         --平台状态  0待审核  1已审核  2已发货  3已入库  4已终止
			@status_date    datetime,        --操作时间
			@com_flag       char(1)          --传输标志  0未传  1已传
	declare @item_no        char(20),        --货号
			@item_clsno     varchar(12),     --类别
			@item_name      varchar(40),     --品名
			@item_brand     varchar(30),     --品牌
			@unit_no        varchar(30),     --单位
			@item_size      varchar(30),     --规格
			@product_area   varchar(30),     --产地
			@order_qty      numeric(16,4),   --订单数量
			@real_qty       numeric(16,4),   --实际数量
			@large_qty      numeric(16,4),   --大单位数量
			@orgi_price     numeric(16,4),   --订单价格
			@valid_price    numeric(16,4),   --实际价格
			@gift_num       numeric(16,4),   --赠送数量
			@sub_amt        numeric(16,4),   --金额
			@tax            numeric(16,4),    --税率
            @item_barcode   varchar(30)       --barcode

	select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
		   @work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
		   @status_date = a.work_date,@com_flag = a.com_flag
	  from inserted a
	 where a.approve_flag = '1'

	if not (@trans_no = 'PO' or @trans_no = 'PI' or @trans_no = 'RO') return
    IF (LEN(ISNULL(@sheet_no,'')) = 0) return

	select @saas_status = '0'
	select @com_flag = '0'
	
	IF @trans_no = 'PI'
	   select @saas_status = '3'
	ELSE if @trans_no = 'RO'
	   select @saas_status = '4'

	select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no
	   
	insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
				sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
		 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
				@sheet_amt,@address,@memo,@order_status,@saas_status,@status_date,@com_flag)
	if @@error != 0 goto myerror
	if @voucher_no is null or @voucher_no = ''
		begin
			declare cur_online cursor for
				select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
						b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag 
				  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
				  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
				 where b.item_no = c.item_no
				   and a.sheet_no = b.sheet_no
				   and a.approve_flag = '1'
				   and a.sheet_no = @sheet_no
				   and (b.real_qty <> 0 or b.send_qty <> 0)  
			open cur_online
			fetch cur_online into
				@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
				 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
			while @@FETCH_STATUS = 0
				begin
					if @work_date is null
						select @work_date = GETDATE()
						
					insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
								real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,com_flag)
						 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
					if @@error != 0 goto myerror
					
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag
				end
			close cur_online
			deallocate cur_online
		end 
	else
		begin
			if @trans_no = 'PI' or @trans_no = 'RO'
				begin
					declare cur_online cursor for
						select a.sheet_no,b.item_no,c.item_clsno,c.item_name,p.code_name AS item_brand,c.unit_no,c.item_size,c.product_area,b.order_qty,
								b.real_qty,b.large_qty,b.orgi_price,b.valid_price,b.send_qty,b.sub_amt,b.tax,a.com_flag,isnull(b.item_barcode,'') 
						  from inserted a, t_pm_sheet_detail b, t_bd_item_info c
						  LEFT OUTER JOIN t_bd_base_code AS p ON p.type_no = 'PP' AND p.code_id= c.item_brand
						 where b.item_no = c.item_no
						   and a.sheet_no = b.sheet_no
						   and a.approve_flag = '1'
						   and a.sheet_no = @sheet_no
						   and (b.real_qty <> 0 or b.send_qty <> 0)  
					open cur_online
					fetch cur_online into
						@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
						 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag,@item_barcode 
					while @@FETCH_STATUS = 0
						begin
							if @work_date is null
								select @work_date = GETDATE()
                                --order_qty取原订单，订购数real_qty
								select @order_qty = real_qty from t_pm_sheet_detail where sheet_no = @voucher_no AND item_no = @item_no and isnull(item_barcode,'') = @item_barcode

							insert into t_pm_sheet_detail_saas(sheet_no,item_no,item_clsno,item_name,item_brand,unit_no,item_size,product_area,order_qty,
										real_qty,large_qty,orgi_price,valid_price,gift_num,sub_amt,tax,Com_flag)
								 values(@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
										@real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag)
							if @@error != 0 goto myerror
							
							fetch cur_online into
								@sheet_no,@item_no,@item_clsno,@item_name,@item_brand,@unit_no,@item_size,@product_area,@order_qty,
								 @real_qty,@large_qty,@orgi_price,@valid_price,@gift_num,@sub_amt,@tax,@com_flag,@item_barcode 
						end
					close cur_online
					deallocate cur_online
				end				
						
			IF @trans_no = 'PI'			
			BEGIN 
				SET @sheet_no = ''
				select @saas_status = '3'
				select @sheet_no = a.sheet_no,@voucher_no = a.voucher_no,@trans_no = a.trans_no,@branch_no = a.branch_no,@supcust_no = a.supcust_no,
					@work_date = a.work_date,@valid_dte = a.valid_date,@sheet_amt = a.sheet_amt,@memo = a.memo,@order_status = a.order_status,
					@status_date = a.work_date,@com_flag = a.com_flag
				from t_pm_sheet_master a
				where a.sheet_no = @voucher_no
				and a.approve_flag = '1'

				select @address = '['+branch.branch_name+'] '+ISNULL(branch.[address],'') from T_bd_branch_info branch where branch.branch_no=@branch_no

				IF LEN(ISNULL(@sheet_no,'')) > 0
				BEGIN
				insert into t_pm_sheet_master_saas(sheet_no,voucher_no,trans_no,branch_no,supcust_no,work_date,valid_date,
							sheet_amt,[address],memo,order_status,saas_status,status_date,com_flag)
					 values(@sheet_no,@voucher_no,@trans_no,@branch_no,@supcust_no,@work_date,@valid_dte,
							@sheet_amt,@address,@memo,@order_status,@saas_status,GETDATE(),@com_flag)
				if @@error != 0 goto myerror
				END
			END
		end
	return
	myerror:
	  close cur_online
	  deallocate cur_online
	  rollback tran
	  return
end";
                            }

                            // The drop runs before the create so that the new definition replaces
                            // the old one.
                            DBHelper.ExecuteNonQuery(connection, @"if exists (select 1 from sysobjects where id = OBJECT_ID('tr_pm_sheet_master_online')) drop trigger tr_pm_sheet_master_online", CommandType.Text);
                            // Executes whichever trigger text was chosen above.
                            DBHelper.ExecuteNonQuery(connection, triggerSql, CommandType.Text);
                            #endregion
                        }
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception, including one from ALTER TABLE or CREATE TRIGGER, is turned
                    // into a failed response. Statements already executed are not undone.
                    response.Success = false;
                    // Overwrites any message a failed check set earlier, so the caller sees only
                    // the exception text. The catch swallows the exception, and only its Message
                    // reaches the caller, not its type or stack.
                    response.Message = @"初始化数据库失败，请确认配置的数据库参数是否正确。错误详细：" + ex.Message;
                }
                finally
                {
                    // Closes explicitly; disposal by the using block would also close it.
                    if (connection.State == ConnectionState.Open)
                    {
                        // If Open itself threw, the state is not Open, so this close is skipped
                        // and the using block still disposes the connection.
                        connection.Close();
                    }
                }
            }

            // Success is true only when no check failed and nothing threw.
            return response;
        }
    }
}

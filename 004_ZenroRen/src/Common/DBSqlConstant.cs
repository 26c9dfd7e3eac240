/*
 * Holds the SQL text this program runs against SQL Server: a connection probe, DDL for a header
 * mirror table and a line mirror table, UPDATE triggers for several back-office schemas, and
 * views. Each trigger copies a newly approved or audited purchase order, receipt or return into
 * the mirror tables, writing one header row and then its line rows, with the header transfer flag
 * set to '0'. The mirror tables must exist first. The t_pm_sheet_master triggers insert into them
 * unconditionally, while the stock and voucher triggers return early when t_pm_sheet_master_saas
 * is missing. Constants that create the same trigger or view name on the same table cannot
 * coexist, because CREATE fails on a duplicate name.
 */
using System.Collections.Generic;
using System.Linq;
using ZenroRen.Model;

namespace ZenroRen.Common
{
    public partial class DBSqlConstant
    {
        /// <summary>
        /// Public static map from a string key to a list of ColumnInfo. It has no initializer, so
        /// it stays null until something assigns it. As a static field it is shared by every caller
        /// in the process, and nothing here guards it with a lock.
        /// </summary>
        public static Dictionary<string, List<ColumnInfo>> _TableColumnList;
        /// <summary>
        /// Reads at most one row from the sysobjects catalog, which every SQL Server database has.
        /// A successful run therefore only shows that the server accepted a query on this
        /// connection. It does not depend on any table this program creates.
        /// </summary>
        public const string IsConnectionSQL = "SELECT top 1 [name] from [sysobjects]";

        /// <summary>
        /// Header mirror table that the triggers below fill. Flow_id is an identity column starting
        /// at 1 and stepping by 1, and it is the clustered primary key, so each insert gets a new
        /// row even when the same Sheet_no is written twice; nothing here makes Sheet_no unique.
        /// The triggers never supply Cust_no or Update_time, so those stay NULL. Com_flag falls
        /// back to its '0' default only when an insert leaves it out, and every trigger here passes
        /// it explicitly.
        /// </summary>
        public const string DBTableSQL1 = @"CREATE TABLE [T_pm_sheet_master_saas] (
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
                                            ) ON [PRIMARY]";

        /// <summary>
        /// Line mirror table. Rows link to their header only through Sheet_no; there is no foreign
        /// key, so a line can exist with no matching header. Flow_id is again an identity clustered
        /// key. Com_flag has no default, so it holds whatever the trigger passes. For the
        /// t_pm_sheet_master triggers that is the com_flag read from the approved source row, not
        /// the '0' written to the header.
        /// </summary>
        public const string DBTableSQL2 = @"CREATE TABLE [T_pm_sheet_detail_saas] (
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
                                            ) ON [PRIMARY]";


        public const string POS8Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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

        public const string POS9Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
        public const string zm9Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
        public const string eshop4Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
        /// <summary>
        /// Follows the POS flow, with memo from the memo column and the gift quantity and line
        /// filter on send_qty, but its two cursors differ. The no-reference cursor takes the brand
        /// from t_bd_item_brand and cuts the name with substring(isnull(item_name,''),0,21). A
        /// start of 0 counts one position before the first character, so at most 20 characters
        /// survive: a 25-character name keeps its first 20, and a NULL name becomes ''. The PI/RO
        /// cursor keeps the full name and looks the brand up in t_bd_base_code with type 'PP'. In
        /// both cursors the LEFT JOIN leaves the brand NULL when nothing matches.
        /// </summary>
        public const string eshop5Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
        public const string yytv3Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
        public const string isscyms3StockTrigger = @"create trigger tru_t_st_stock_master_saas on t_st_stock_master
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
";
        public const string isscyms3VoucherTrigger = @"create trigger tru_t_st_voucher_master_saas on t_st_voucher_master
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
";
        public const string isscyms3VoucherSaasTrigger = @"create trigger tru_t_hq_st_voucher_master_saas on t_hq_st_voucher_master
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
end";
        /// <summary>
        /// Presents cybr_sys_company under the column names of t_sys_customer, one customer row per
        /// company row. Columns with no source (zip, fax, acct_back, acct_no, tax_no) are filled
        /// with a single space rather than NULL, so readers always get a non-null string for them.
        /// </summary>
        public const string isscyms3View1 = @"CREATE VIEW t_sys_customer AS 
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
                                                ";
        /// <summary>
        /// Exposes suppliers under the t_bd_supcust_info column names, each flagged 's' with
        /// sale_way 'A'. The source table depends on the Is_Distributed setting in t_sys_system:
        /// value '2' reads t_stbr_provider, and any other value reads t_st_provider. If the setting
        /// row is missing, both EXISTS tests fail and the view is empty. If several setting rows
        /// hold different values, both halves can return rows and UNION ALL keeps the duplicates.
        /// sup_tel and mobile both come from vch_linktel, and sup_email is a single space.
        /// </summary>
        public const string isscyms3View2 = @"CREATE VIEW t_bd_supcust_info AS 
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
                                                                                        ";
        /// <summary>
        /// Stock-order trigger for the cybr_-prefixed schema. It follows isscyms3StockTrigger but
        /// reads cybr_st_stock_master and cybr_st_stock_detail and looks branch addresses up in
        /// cybr_hq_branch_info. The unit name comes from cybr_stbr_material_unit through the
        /// material's own ch_material_unitno rather than the line's unit, and falls back to the raw
        /// code when no name exists. Lines use num_num_stock for ordered, real and large quantity
        /// and num_price for both prices. They also carry send_qty 0 into the gift column, the
        /// brand text '其它品牌', an empty product_area and a constant 0.17 in tax.
        /// </summary>
        public const string issrestv6StockTrigger = @"create trigger tru_t_st_stock_master_saas on cybr_st_stock_master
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
";
        /// <summary>
        /// Voucher trigger for the cybr_ schema that reads only types E and B. The unit name always
        /// comes from the material's stock unit. The gift quantity divides num_num_present by the
        /// line's num_unit_rate when the material's stock unit differs from the present unit, and
        /// by 1 otherwise, so 12 presented at a rate of 6 gives 2. Quantities depend on the voucher
        /// number's first character. 'I' takes NUM_NUM_STOCK as ordered and num_num_fetch as real
        /// and large. Any other character takes num_apply as ordered and num_num_stock as real and
        /// large.
        /// </summary>
        public const string issrestv6VoucherTrigger = @"create trigger tru_t_st_voucher_master_saas on cybr_st_voucher_master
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
";
        /// <summary>
        /// Same projection of cybr_sys_company as isscyms3View1: each company row maps to one
        /// t_sys_customer row, with vch_principal as man and the unsourced columns set to a single
        /// space. CREATE VIEW fails when t_sys_customer already exists, so only one of the
        /// identical customer-view constants can be applied to a database.
        /// </summary>
        public const string issrestv6View1 = @"CREATE VIEW t_sys_customer AS 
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
                                                ";
        /// <summary>
        /// All three branches read the same cybr_st_provider table, each gated on a different
        /// Is_Distributed value: '3', '2' or '0'. With a single setting row, at most one branch
        /// returns rows, so each supplier is listed once. Any other value, such as '1', or a
        /// missing setting row leaves the view empty. If several setting rows match different
        /// branches, UNION ALL repeats every supplier once per matching branch.
        /// </summary>
        public const string issrestv6View2 = @"CREATE VIEW t_bd_supcust_info AS 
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
                                                ";
        public const string isskyv6StockTrigger = @"create trigger tru_t_st_stock_master_saas on t_st_stock_master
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
";
        /// <summary>
        /// Same flow as isscyms3VoucherTrigger, with two differences in the lines. The unit name
        /// always comes from the material's stock unit. The gift quantity divides num_num_present
        /// by the material's num_send_rate when the stock unit differs from the present unit, and
        /// by 1 otherwise, so 24 presented at rate 12 gives 2. The main header writes the audit
        /// date into both work_date and valid_date. For PI with a referenced order, each line's
        /// orgi_price is overwritten with that order's num_price for the same material. When no
        /// such line exists, the voucher's num_price_stock stays.
        /// </summary>
        public const string isskyv6VoucherTrigger = @"create trigger tru_t_st_voucher_master_saas on t_st_voucher_master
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
";
        /// <summary>
        /// Same customer view as the other t_sys_customer constants: a one-to-one mapping of
        /// cybr_sys_company rows. vch_address, vch_email and vch_tel pass through unchanged, and
        /// every column without a source is a single space.
        /// </summary>
        public const string isskyv6View1 = @"CREATE VIEW t_sys_customer AS 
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
                                            ";
        /// <summary>
        /// Same supplier view as isscyms3View2. Is_Distributed '2' selects t_stbr_provider, and any
        /// other stored value selects t_st_provider. When no Is_Distributed row exists, the view
        /// returns nothing. Every row is flagged as a supplier with 's' and carries sale_way 'A'.
        /// </summary>
        public const string isskyv6View2 = @"CREATE VIEW t_bd_supcust_info AS 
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
                                            ";
        public const string issfoodv6StockTrigger = @"create trigger tru_t_st_stock_master_saas on t_st_stock_master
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
";
        /// <summary>
        /// Identical to isskyv6VoucherTrigger. For a PI with a stock reference, the extra header
        /// uses the order's number as sheet_no, '' as voucher_no and 'PO' as trans_no, together
        /// with the order's dt_audit, dt_require and vch_memo, order_status '0' and the sum of its
        /// detail num_amount. For RO, a reference X that is itself a voucher whose stock number is
        /// Y becomes Y. If that lookup finds no row or an empty number, X stays.
        /// </summary>
        public const string issfoodv6VoucherTrigger = @"create trigger tru_t_st_voucher_master_saas on t_st_voucher_master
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
";
        /// <summary>
        /// Customer view over cybr_sys_company, the same as the other t_sys_customer constants.
        /// Each company row becomes one customer row, and the unsourced columns are a single space
        /// so they are never NULL.
        /// </summary>
        public const string issfoodv6View1 = @"CREATE VIEW t_sys_customer AS 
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
                                                ";
        /// <summary>
        /// Supplier view with the same two-way switch on Is_Distributed as isskyv6View2: value '2'
        /// reads t_stbr_provider and any other value reads t_st_provider. sup_tel and mobile share
        /// vch_linktel, and zip and sup_email are single spaces.
        /// </summary>
        public const string issfoodv6View2 = @"CREATE VIEW t_bd_supcust_info AS 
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
                                                ";
        public const string storev8Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
        public const string isszmbalv3Trigger = @"create trigger tr_pm_sheet_master_online on t_pm_sheet_master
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
}

using System;
using System.Collections.Generic;
namespace dotNetPOS.Libraries.Models
{
	// **********************************************************************
	// 物件名稱: t_pm_sheet_master
	// 功能描述: 订单主表对象
	//            
	// **********************************************************************

	public class t_pm_sheet_master:ICloneable
	{
		/// <summary>
		/// Never initialised here, so detailList is null until a caller assigns a list, and code
		/// reading it must allow for null.
		/// </summary>
		private List<t_pm_sheet_detail> _detailList;
	
	#region 成员变量
	
		private string _sheet_no;     //单号
		
		private string _trans_no;     //交易业务号
		
		private string _db_no;     //订货协议编号
		
		private string _branch_no;     //分店编号 forecast
		
		private string _d_branch_no;     //代配分店
		
		private string _voucher_no;     //凭证号码
		
		private string _supcust_no;     //供应商客户编号
		
		/// <summary>
		/// A new sheet gets these non-null defaults: coin_no "RMB", sale_way "A", direct_flag,
		/// com_flag and mp_flag "0", and first_cx and rebate_flag "1". All other codes start null.
		/// </summary>
		private string _coin_no = "RMB";     //币种编号
		
		private string _pay_way;     //付款方式
		
		private Nullable<DateTime> _pay_date;     //预计付款日期
		
		private string _dept_flag;     //对账标志
		
		/// <summary>
		/// Codes include two-character values such as "1A", so compare the whole string; testing
		/// only the first character would treat "1A" as "1".
		/// </summary>
		private string _approve_flag;     //数据单状态 1:录入，2.审核 3.作废 4.订货 5.上传 6.下载  1A.offline 2A.online 3A.npos
		
		private Nullable<DateTime> _oper_date;     //录入日期
		
		private Nullable<DateTime> _work_date;     //工作日期
		
		private Nullable<DateTime> _valid_date;     //订单日期
		
		/// <summary>
		/// order_amt and sheet_amt start null, and lifted sums with them yield null, e.g. 10 + null
		/// is null.
		/// </summary>
		private Nullable<decimal> _order_amt;     //订单总金额
		
		private string _order_status;     //订单状态 0.D版 1.N版
		
		private string _order_man;     //订单人
		
		private string _oper_id;     //  操作员
		
		private string _confirm_man;     //确认人
		
		private string _dept_id;     //  部门
		
		private string _sale_way = "A";     //出售方式  A.零售 B.批发
		
		private string _reverse_flag;     //冲销标志
		
		private string _reverse_sheet;     //冲销单编号
		
		private string _direct_flag = "0";     
		
		private string _trans_flag;     //交货标志
		
		private string _acct_flag;     //结算标志
		
		private string _other1;     //未用
		
		private string _other2;     //保留2 = 备用单号1
		
		private string _other3;     //保留1 = 备用单号2
		
		private Nullable<decimal> _sheet_amt;     //交货总金额
		
		private string _branch_flag;     //分店订货标志(FORECAST)
		
		private string _com_flag = "0";     //下发标志(V4新增)：0:未下发 1:下发
		
		/// <summary>
		/// Per the field notes, num1 counts delivery sheets already generated and num2 holds the
		/// tax type. Both start null, not 0.
		/// </summary>
		private Nullable<decimal> _num1;     //保留数值1 = 已经生成交货单数
		
		private Nullable<decimal> _num2;     //保留数值2=税种
		
		private string _relate_sheet_no;     //相关单号
		
		private string _first_cx = "1";     //前台促销标志
		
		private string _rebate_flag = "1";     //配送返点标志
		
		private string _mp_flag = "0";     //会员返点相关单据
		
		/// <summary>
		/// Starts false and nothing in this class sets it, so code building a new sheet must mark
		/// it.
		/// </summary>
		private bool _isNew = false; //是否是新的记录
		#endregion
		
	#region 外部属性

		public string sheet_no
		{
			get{ return _sheet_no; }
			set { _sheet_no = value; }
		}

		public string trans_no
		{
			get{ return _trans_no; }
			set { _trans_no = value; }
		}

		public string db_no
		{
			get{ return _db_no; }
			set { _db_no = value; }
		}

		/// <summary>
		/// 分店编号 forecast
		/// </summary>	
		public string branch_no
		{
			get{ return _branch_no; }
			set { _branch_no = value; }
		}

		/// <summary>
		/// 代配分店
		/// </summary>	
		public string d_branch_no
		{
			get{ return _d_branch_no; }
			set { _d_branch_no = value; }
		}

		public string voucher_no
		{
			get{ return _voucher_no; }
			set { _voucher_no = value; }
		}

		public string supcust_no
		{
			get{ return _supcust_no; }
			set { _supcust_no = value; }
		}

		public string coin_no
		{
			get{ return _coin_no; }
			set { _coin_no = value; }
		}

		public string pay_way
		{
			get{ return _pay_way; }
			set { _pay_way = value; }
		}

		public Nullable<DateTime> pay_date
		{
			get{ return _pay_date; }
			set { _pay_date = value; }
		}

		public string dept_flag
		{
			get{ return _dept_flag; }
			set { _dept_flag = value; }
		}

		/// <summary>
		/// 数据单状态 1:录入，2.审核 3.作废 4.订货 5.上传 6.下载  1A.offline 2A.online 3A.npos
		/// </summary>	
		public string approve_flag
		{
			get{ return _approve_flag; }
			set { _approve_flag = value; }
		}

		/// <summary>
		/// 录入日期
		/// </summary>	
		public Nullable<DateTime> oper_date
		{
			get{ return _oper_date; }
			set { _oper_date = value; }
		}

		public Nullable<DateTime> work_date
		{
			get{ return _work_date; }
			set { _work_date = value; }
		}

		/// <summary>
		/// 订单日期
		/// </summary>	
		public Nullable<DateTime> valid_date
		{
			get{ return _valid_date; }
			set { _valid_date = value; }
		}

		/// <summary>
		/// 订单总金额
		/// </summary>	
		public Nullable<decimal> order_amt
		{
			get{ return _order_amt; }
			set { _order_amt = value; }
		}

		/// <summary>
		/// 订单状态 0.D版 1.N版
		/// </summary>	
		public string order_status
		{
			get{ return _order_status; }
			set { _order_status = value; }
		}

		/// <summary>
		/// 订单人
		/// </summary>	
		public string order_man
		{
			get{ return _order_man; }
			set { _order_man = value; }
		}

		/// <summary>
		/// 操作员
		/// </summary>	
		public string oper_id
		{
			get{ return _oper_id; }
			set { _oper_id = value; }
		}

		/// <summary>
		/// 确认人
		/// </summary>	
		public string confirm_man
		{
			get{ return _confirm_man; }
			set { _confirm_man = value; }
		}

		/// <summary>
		/// 部门
		/// </summary>	
		public string dept_id
		{
			get{ return _dept_id; }
			set { _dept_id = value; }
		}

		/// <summary>
		/// 出售方式 A.零售 B.批发
		/// </summary>	
		public string sale_way
		{
			get{ return _sale_way; }
			set { _sale_way = value; }
		}

		/// <summary>
		/// 冲销标志
		/// </summary>	
		public string reverse_flag
		{
			get{ return _reverse_flag; }
			set { _reverse_flag = value; }
		}

		/// <summary>
		/// 冲销单编号
		/// </summary>	
		public string reverse_sheet
		{
			get{ return _reverse_sheet; }
			set { _reverse_sheet = value; }
		}

		public string direct_flag
		{
			get{ return _direct_flag; }
			set { _direct_flag = value; }
		}

		/// <summary>
		/// 交货标志
		/// </summary>	
		public string trans_flag
		{
			get{ return _trans_flag; }
			set { _trans_flag = value; }
		}

		/// <summary>
		/// 结算标志
		/// </summary>	
		public string acct_flag
		{
			get{ return _acct_flag; }
			set { _acct_flag = value; }
		}

		public string other1
		{
			get{ return _other1; }
			set { _other1 = value; }
		}

		/// <summary>
		/// 保留2 = 备用单号1
		/// </summary>	
		public string other2
		{
			get{ return _other2; }
			set { _other2 = value; }
		}

		/// <summary>
		/// 保留1 = 备用单号2
		/// </summary>	
		public string other3
		{
			get{ return _other3; }
			set { _other3 = value; }
		}

		/// <summary>
		/// 交货总金额
		/// </summary>	
		public Nullable<decimal> sheet_amt
		{
			get{ return _sheet_amt; }
			set { _sheet_amt = value; }
		}

		/// <summary>
		/// 分店订货标志(FORECAST)
		/// </summary>	
		public string branch_flag
		{
			get{ return _branch_flag; }
			set { _branch_flag = value; }
		}

		/// <summary>
		/// 下发标志(V4新增)：0:未下发 1:下发
		/// </summary>	
		public string com_flag
		{
			get{ return _com_flag; }
			set { _com_flag = value; }
		}

		/// <summary>
		/// 保留数值1
		/// </summary>	
		public Nullable<decimal> num1
		{
			get{ return _num1; }
			set { _num1 = value; }
		}

		/// <summary>
		/// 保留数值2
		/// </summary>	
		public Nullable<decimal> num2
		{
			get{ return _num2; }
			set { _num2 = value; }
		}

		/// <summary>
		/// 相关单号
		/// </summary>	
		public string relate_sheet_no
		{
			get{ return _relate_sheet_no; }
			set { _relate_sheet_no = value; }
		}

		/// <summary>
		/// 前台促销标志
		/// </summary>	
		public string first_cx
		{
			get{ return _first_cx; }
			set { _first_cx = value; }
		}

		/// <summary>
		/// 配送返点标志
		/// </summary>	
		public string rebate_flag
		{
			get{ return _rebate_flag; }
			set { _rebate_flag = value; }
		}

		/// <summary>
		/// 会员返点相关单据
		/// </summary>	
		public string mp_flag
		{
			get{ return _mp_flag; }
			set { _mp_flag = value; }
		}
		
		/// <summary>
		/// 是否是新的记录
		/// </summary>	
		public bool IsNew
		{
			get{ return _isNew ; }
			set { _isNew  = value; }
		}
		#endregion
		#region 克隆方法
		/// <summary>
		/// 对象克隆方法
		/// </summary>
		/// <returns>克隆后的对象</returns>
		public object Clone()
		{
			// This is a shallow copy, so the clone gets the same detailList reference and both
			// sheets share one list and the same detail objects. Adding or editing a line through
			// either shows in both; clone the list and each detail to separate them.
			return this.MemberwiseClone();
		}

		#endregion

        /// <summary>
        /// Holds the lines of this sheet. The setter stores the given list itself, not a copy, so
        /// later changes made through the caller's reference show here.
        /// </summary>
        public List<t_pm_sheet_detail> detailList
        {
            get { return _detailList; }
            set { _detailList = value; }
        }

        
	}
}

/*
 * Represents one line of an order sheet. The sheet number and item number tie it to a header, and
 * the line also holds quantities, prices, an amount, tax and several reserved slots. Properties
 * store and return values without checking, so no total is derived here. Most numbers are nullable
 * and start null, while route_qty and yh_qty start at 0 and stop_flag at "0". Clone gives a
 * shallow copy that shares nothing mutable, and IsNew is left for callers to set.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	// **********************************************************************
	// 物件名稱: t_pm_sheet_detail
	// 功能描述: 订单明细表对象
	//            
	// **********************************************************************

	public class t_pm_sheet_detail:ICloneable
	{
	
	#region 成员变量
	
		/// <summary>
		/// Plain decimal, not nullable, so a line whose sequence number is never assigned reads 0.
		/// </summary>
		private decimal _flow_id;     //序号
		
		private string _sheet_no;     //单号
		
		private string _item_no;     //品号
		
		private Nullable<decimal> _order_qty;     //订购量 (数据)
		
		private Nullable<decimal> _real_qty;     //实际数量 (零售)
		
		private Nullable<decimal> _large_qty;     //大量
		
		private Nullable<decimal> _orgi_price;     //单价 (数据)
		
		private Nullable<decimal> _valid_price;     //售价 (零售)
		
		/// <summary>
		/// Not computed from quantity and price here. For example, real_qty 3 and valid_price 2.5
		/// leave sub_amt null until a caller assigns 7.5.
		/// </summary>
		private Nullable<decimal> _sub_amt;     //小计
		
		private Nullable<decimal> _tax;     //税金
		
		private Nullable<DateTime> _valid_date;     //有效日期
		
		private string _other1;     //未用
		
		private string _other2;     //未用
		
		/// <summary>
		/// Kept as a string even though it carries a count, so any numeric use of it needs parsing
		/// first.
		/// </summary>
		private string _other3;     //保留3″ = “已打印数量
		
		private Nullable<decimal> _num1;     //保留数值1(送货单)：0″ = “未清 1″ = “销退单: 增加所属原销售单号
		
		private Nullable<decimal> _num2;     //预付单：数量，保留数值2″ = “配件动态BOM单号 订单：订数可售 详情请看DYNAMIC_BOM表
		
		private Nullable<decimal> _num3;     //保留数值3
		
		private string _dh_branch_no;     //订货分店编号
		
		/// <summary>
		/// Starts at 0 rather than null, like yh_qty. A null Nullable&lt;decimal&gt; plus any value
		/// stays null, so these two counters can be added to on a fresh line without a null check.
		/// </summary>
		private Nullable<decimal> _route_qty = new Nullable<decimal>(0);     //交货数量
		
		private Nullable<decimal> _yh_qty = new Nullable<decimal>(0);     //已耗数量=销量+长短溢+赠品
		
		private string _stop_flag = "0";     //终止配送标志
		private bool _isNew = false; //是否是新的记录
		#endregion
	#region 外部属性

		public decimal flow_id
		{
			get{ return _flow_id; }
			set { _flow_id = value; }
		}

		public string sheet_no
		{
			get{ return _sheet_no; }
			set { _sheet_no = value; }
		}

		public string item_no
		{
			get{ return _item_no; }
			set { _item_no = value; }
		}

		/// <summary>
		/// 订购量 (数据)
		/// </summary>	
		public Nullable<decimal> order_qty
		{
			get{ return _order_qty; }
			set { _order_qty = value; }
		}

		/// <summary>
		/// 实际数量 (零售)
		/// </summary>	
		public Nullable<decimal> real_qty
		{
			get{ return _real_qty; }
			set { _real_qty = value; }
		}

		/// <summary>
		/// 大量
		/// </summary>	
		public Nullable<decimal> large_qty
		{
			get{ return _large_qty; }
			set { _large_qty = value; }
		}

		/// <summary>
		/// 单价 (数据)
		/// </summary>	
		public Nullable<decimal> orgi_price
		{
			get{ return _orgi_price; }
			set { _orgi_price = value; }
		}

		/// <summary>
		/// 售价 (零售)
		/// </summary>	
		public Nullable<decimal> valid_price
		{
			get{ return _valid_price; }
			set { _valid_price = value; }
		}

		public Nullable<decimal> sub_amt
		{
			get{ return _sub_amt; }
			set { _sub_amt = value; }
		}

		public Nullable<decimal> tax
		{
			get{ return _tax; }
			set { _tax = value; }
		}

		public Nullable<DateTime> valid_date
		{
			get{ return _valid_date; }
			set { _valid_date = value; }
		}

		public string other1
		{
			get{ return _other1; }
			set { _other1 = value; }
		}

		public string other2
		{
			get{ return _other2; }
			set { _other2 = value; }
		}

		public string other3
		{
			get{ return _other3; }
			set { _other3 = value; }
		}

		public Nullable<decimal> num1
		{
			get{ return _num1; }
			set { _num1 = value; }
		}

		public Nullable<decimal> num2
		{
			get{ return _num2; }
			set { _num2 = value; }
		}

		public Nullable<decimal> num3
		{
			get{ return _num3; }
			set { _num3 = value; }
		}

		/// <summary>
		/// 订货分店编号
		/// </summary>	
		public string dh_branch_no
		{
			get{ return _dh_branch_no; }
			set { _dh_branch_no = value; }
		}

		/// <summary>
		/// 交货数量
		/// </summary>	
		public Nullable<decimal> route_qty
		{
			get{ return _route_qty; }
			set { _route_qty = value; }
		}

		/// <summary>
		/// 已耗数量
		/// </summary>	
		public Nullable<decimal> yh_qty
		{
			get{ return _yh_qty; }
			set { _yh_qty = value; }
		}

		/// <summary>
		/// 终止配送标志
		/// </summary>	
		public string stop_flag
		{
			get{ return _stop_flag; }
			set { _stop_flag = value; }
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
			// Shallow copy via MemberwiseClone. All fields are strings, decimals, dates or a bool,
			// so edits to the copy do not reach the original.
			return this.MemberwiseClone();
		}

		#endregion
	}
}

/*
 * Describes one item's prices at one branch: the branch and item numbers, four nullable prices and
 * two string flags, each behind a plain get/set property. No field has an initial value, so every
 * price is null, not 0, until assigned, and callers must check HasValue before doing arithmetic
 * with it.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	// **********************************************************************
	// 物件名稱: t_pc_branch_price
	// 功能描述: 门市售价对象
	//            
	// **********************************************************************

	public class t_pc_branch_price
	{
	
	#region 成员变量
	
		private string _branch_no;     //分店/仓库编号
		
		private string _item_no;     //商品编号
		
		/// <summary>
		/// Nullable, so a price that is missing stays distinct from a price of zero. The same holds
		/// for base_price, sale_price and vip_price.
		/// </summary>
		private Nullable<decimal> _price;     //参考价(分店价格)
		
		private Nullable<decimal> _base_price;     //基本价
		
		private Nullable<decimal> _sale_price;     //门市价
		
		private Nullable<decimal> _vip_price;     //vip价
		
		private string _com_flag;     //下发标志(V4新增)：0:未下发 1:下发
		
		/// <summary>
		/// Stored as a string code, and any value is accepted.
		/// </summary>
		private string _branch_sale;     //分店可售 0:否 1:是
	
		#endregion
	#region 外部属性

		public string branch_no
		{
			get{ return _branch_no; }
			set { _branch_no = value; }
		}

		public string item_no
		{
			get{ return _item_no; }
			set { _item_no = value; }
		}

		public Nullable<decimal> price
		{
			get{ return _price; }
			set { _price = value; }
		}

		public Nullable<decimal> base_price
		{
			get{ return _base_price; }
			set { _base_price = value; }
		}

		public Nullable<decimal> sale_price
		{
			get{ return _sale_price; }
			set { _sale_price = value; }
		}

		public Nullable<decimal> vip_price
		{
			get{ return _vip_price; }
			set { _vip_price = value; }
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
		/// 分店可售 0:否 1:是
		/// </summary>	
		public string branch_sale
		{
			get{ return _branch_sale; }
			set { _branch_sale = value; }
		}

		#endregion
	}
}

/*
 * Carries one sale-flow line as a serializable, cloneable record of strings and numbers, with
 * pass-through properties and no checks. A new instance starts with flow_id 0, sale_price 0 and
 * sale_qnty 1, and every string starts null. Clone returns a shallow member copy, which is
 * independent of the original because no field holds a mutable reference.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	/// <summary>
	/// Serializable, so formatters that honour SerializableAttribute write all private fields of
	/// the line.
	/// </summary>
	[Serializable()] 
	public class t_mp_saleflow:ICloneable
	{
		private int _flow_id = 0;
		private string _flow_no;
		private string _item_no;
		private decimal _sale_price = 0;
		/// <summary>
		/// Defaults to 1 while the price defaults to 0, so a bare new instance reads as one unit at
		/// zero price.
		/// </summary>
		private decimal _sale_qnty = 1;
		private string _sheet_flag;
		private string _busi_sheet_no;
		private string _barcode;
		private string _oper_id;
		private string _orderman;
		private string _ordertel;
		private string _pay_type;
		private string _deal_type;
		private string _send_address;
		private string _ver;
		private string _card_id;
		private string _paystatus;

		public int flow_id 
		{
			get{ return _flow_id ; }
			set{ _flow_id  = value; }
		}

		public string flow_no 
		{
			get{ return _flow_no ; }
			set{ _flow_no  = value; }
		}

		public string item_no 
		{
			get{ return _item_no ; }
			set{ _item_no  = value; }
		}

		public decimal sale_price 
		{
			get{ return _sale_price ; }
			set{ _sale_price  = value; }
		}

		public decimal sale_qnty 
		{
			get{ return _sale_qnty ; }
			set{ _sale_qnty  = value; }
		}

		public string sheet_flag 
		{
			get{ return _sheet_flag ; }
			set{ _sheet_flag  = value; }
		}

		public string busi_sheet_no 
		{
			get{ return _busi_sheet_no ; }
			set{ _busi_sheet_no  = value; }
		}

		public string barcode 
		{
			get{ return _barcode ; }
			set{ _barcode  = value; }
		}

		public string oper_id 
		{
			get{ return _oper_id ; }
			set{ _oper_id  = value; }
		}

		public string orderman 
		{
			get{ return _orderman ; }
			set{ _orderman  = value; }
		}

		public string ordertel 
		{
			get{ return _ordertel ; }
			set{ _ordertel  = value; }
		}

		public string pay_type 
		{
			get{ return _pay_type ; }
			set{ _pay_type  = value; }
		}

		public string deal_type 
		{
			get{ return _deal_type ; }
			set{ _deal_type  = value; }
		}

		public string send_address 
		{
			get{ return _send_address ; }
			set{ _send_address  = value; }
		}

		public string ver 
		{
			get{ return _ver ; }
			set{ _ver  = value; }
		}

		public string card_id 
		{
			get{ return _card_id ; }
			set{ _card_id  = value; }
		}

		public string paystatus
		{
			get{ return _paystatus ; }
			set{ _paystatus  = value; }
		}
		#region 克隆方法
		/// <summary>
		/// 对象克隆方法
		/// </summary>
		/// <returns>克隆后的对象</returns>
		public object Clone()
		{
			// Returns object, so callers cast the result back to t_mp_saleflow. The copy
			// duplicates every field value.
			return this.MemberwiseClone();
		}

		#endregion
	}
}

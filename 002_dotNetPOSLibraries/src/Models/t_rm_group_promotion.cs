/*
 * Records one item's entry in a group promotion: item and sort numbers, special price, quantity,
 * sheet number, date, a processed flag and a flow number, all through plain properties.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	[Serializable()] 
	public class t_rm_group_promotion
	{
		private string _item_no;
		private string _sort_no;
		private decimal _spe_price;
		private decimal _sale_qty;
		private string _sheet_no;
		/// <summary>
		/// Non-nullable DateTime, so a date that is never set reads DateTime.MinValue rather than
		/// null.
		/// </summary>
		private DateTime _oper_date;
		/// <summary>
		/// Starts false, and only callers change it.
		/// </summary>
		private bool _is_dispose = false;
		private decimal _flow_no = 0;

		public string item_no 
		{
			get{ return _item_no ; }
			set{ _item_no  = value; }
		}

		public string sort_no 
		{
			get{ return _sort_no ; }
			set{ _sort_no  = value; }
		}

		public decimal spe_price 
		{
			get{ return _spe_price ; }
			set{ _spe_price  = value; }
		}

		public decimal sale_qty 
		{
			get{ return _sale_qty ; }
			set{ _sale_qty  = value; }
		}

		public string sheet_no 
		{
			get{ return _sheet_no ; }
			set{ _sheet_no  = value; }
		}

		public DateTime oper_date 
		{
			get{ return _oper_date ; }
			set{ _oper_date  = value; }
		}

		public bool is_dispose
		{
			get{ return _is_dispose ; }
			set{ _is_dispose  = value; }
		}

		public decimal flow_no 
		{
			get{ return _flow_no ; }
			set{ _flow_no  = value; }
		}
	}
}

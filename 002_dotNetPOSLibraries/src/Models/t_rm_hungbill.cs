/*
 * Stores the state of a held bill: flow number, sale person, counter, VIP mode, card, sale way,
 * discount and total. Every field has an initial value, so a new instance carries preset codes
 * instead of nulls.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	[Serializable()] 
	public class t_rm_hungbill
	{
		private string _flow_no = "";
		/// <summary>
		/// sale_man and counter_no both start as "9999". The VIP fields start as "0", "" and "1".
		/// These are the values a held bill reports when the caller assigns nothing.
		/// </summary>
		private string _sale_man = "9999";
		private string _counter_no = "9999";
		private string _vip_mode = "0";
		private string _vip_cardid = "";
		private string _vip_saleway = "1";
		/// <summary>
		/// Starts at 1, not 0, while total_amt starts at 0.
		/// </summary>
		private decimal _vip_discount = 1;
        private decimal _total_amt = 0;

		public string Flow_no 
		{
			get{ return _flow_no ; }
			set{ _flow_no  = value; }
		}

		public string Sale_man 
		{
			get{ return _sale_man ; }
			set{ _sale_man  = value; }
		}

		public string Counter_no 
		{
			get{ return _counter_no ; }
			set{ _counter_no  = value; }
		}

		public string Vip_mode 
		{
			get{ return _vip_mode ; }
			set{ _vip_mode  = value; }
		}

		public string Vip_cardid 
		{
			get{ return _vip_cardid ; }
			set{ _vip_cardid  = value; }
		}

		public string Vip_saleway 
		{
			get{ return _vip_saleway ; }
			set{ _vip_saleway  = value; }
		}

		public decimal Vip_discount 
		{
			get{ return _vip_discount ; }
			set{ _vip_discount  = value; }
		}

        public decimal Total_amt
        {
            get { return _total_amt; }
            set { _total_amt = value; }
        }
	}
}

/*
 * Represents one gift certificate: its number, class code and name, face value, status and type.
 * Every string starts as string.Empty and gift_money at 0, so a new instance has no null members
 * until a caller assigns null.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	[Serializable()] 
	public class t_rm_gift_certificate
	{
		private string _giftcert_no = string.Empty;
		private string _gift_cls = string.Empty;
		private string _gift_cls_name = string.Empty;
		/// <summary>
		/// Non-nullable decimal, so a missing amount cannot be told apart from 0.
		/// </summary>
		private decimal _gift_money = 0;
		private string _status = string.Empty;
		private string _gift_type = string.Empty;

		public string giftcert_no 
		{
			get{ return _giftcert_no ; }
			set{ _giftcert_no  = value; }
		}

		public string gift_cls 
		{
			get{ return _gift_cls ; }
			set{ _gift_cls  = value; }
		}

		public string gift_cls_name 
		{
			get{ return _gift_cls_name ; }
			set{ _gift_cls_name  = value; }
		}

		public decimal gift_money 
		{
			get{ return _gift_money ; }
			set{ _gift_money  = value; }
		}

		public string status 
		{
			get{ return _status ; }
			set{ _status  = value; }
		}

		public string gift_type 
		{
			get{ return _gift_type ; }
			set{ _gift_type  = value; }
		}
	}
}

/*
 * Holds one cashier record: identifier, name, password string, grant and status codes, a nullable
 * discount rate, two numeric and two text reserve slots, and a branch number. It is a serializable
 * property bag with no logic. Every field starts null and is returned exactly as stored.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	/// <summary>
	/// Serializable, so all private fields, the password string among them, are included when an
	/// instance is serialized.
	/// </summary>
	[Serializable()] 
	public class t_rm_cashier
	{
		private string _cashier_id;
		private string _cashier_name;
		private string _cashier_pw;
		private string _cashier_grant;
		private string _cashier_status;
		/// <summary>
		/// Nullable, so a cashier with no rate set reads null rather than 0.
		/// </summary>
		private Nullable<decimal> _discount_rate;
		private Nullable<decimal> _num1;
		private Nullable<decimal> _num2;
		private string _other1;
		private string _other2;
		private string _branch_no;

		public string Cashier_id 
		{
			get{ return _cashier_id ; }
			set{ _cashier_id  = value; }
		}

		public string Cashier_name 
		{
			get{ return _cashier_name ; }
			set{ _cashier_name  = value; }
		}

		public string Cashier_pw 
		{
			get{ return _cashier_pw ; }
			set{ _cashier_pw  = value; }
		}

		public string Cashier_grant 
		{
			get{ return _cashier_grant ; }
			set{ _cashier_grant  = value; }
		}

		public string Cashier_status 
		{
			get{ return _cashier_status ; }
			set{ _cashier_status  = value; }
		}

		public Nullable<decimal> Discount_rate 
		{
			get{ return _discount_rate ; }
			set{ _discount_rate  = value; }
		}

		public Nullable<decimal> Num1 
		{
			get{ return _num1 ; }
			set{ _num1  = value; }
		}

		public Nullable<decimal> Num2 
		{
			get{ return _num2 ; }
			set{ _num2  = value; }
		}

		public string Other1 
		{
			get{ return _other1 ; }
			set{ _other1  = value; }
		}

		public string Other2 
		{
			get{ return _other2 ; }
			set{ _other2  = value; }
		}

		public string Branch_no
		{
			get{ return _branch_no ; }
			set{ _branch_no  = value; }
		}
	}
}

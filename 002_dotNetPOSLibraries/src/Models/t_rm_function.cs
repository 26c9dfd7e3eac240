/*
 * Describes one POS function entry: ids, display names, key binding, flags, memo and two
 * single-character type codes. isClick is an in-memory toggle that starts false. The class is
 * serializable with plain properties, and its strings start null.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	[Serializable()] 
	public class t_rm_function
	{
		private string _func_id;
		private string _func_name;
		private string _pos_key;
		/// <summary>
		/// char fields default to '\0', so an unset type or func_type holds the null character, not
		/// a space or a digit.
		/// </summary>
		private char _type;
		private string _func_udname;
		private string _flag;
		private string _memo;
		private string _other1;
		private bool _isClick = false;

		private char _func_type;

		public string func_id 
		{
			get{ return _func_id ; }
			set{ _func_id  = value; }
		}

		public string func_name 
		{
			get{ return _func_name ; }
			set{ _func_name  = value; }
		}

		public string pos_key 
		{
			get{ return _pos_key ; }
			set{ _pos_key  = value; }
		}

		public char type 
		{
			get{ return _type ; }
			set{ _type  = value; }
		}

		public string func_udname 
		{
			get{ return _func_udname ; }
			set{ _func_udname  = value; }
		}

		public string flag 
		{
			get{ return _flag ; }
			set{ _flag  = value; }
		}

		public string memo 
		{
			get{ return _memo ; }
			set{ _memo  = value; }
		}

		public string other1 
		{
			get{ return _other1 ; }
			set{ _other1  = value; }
		}

        public bool isClick
        {
            get { return _isClick; }
            set { _isClick = value; }
        }

        public char func_type
        {
            get { return _func_type; }
            set { _func_type = value; }
        }
	}
}

/*
 * Serializable single-member record with the same string and date pattern as VIP_Info, minus the
 * business number, flow number and update time, and with an extra curr_num decimal. Strings start
 * as string.Empty and birthday and creation date start null. Unlike VIP_Info, vip_end_date is a
 * non-nullable DateTime, so copying between the two types needs a rule for a null end date. All
 * members are plain get/set pairs with no validation.
 */
using System;

namespace dotNetPOS.VipOnline.Model
{
	/// <summary>
	/// VIP_Info_Single
	/// </summary>
	[Serializable]
    public class VIP_Info_Single
	{
		#region Model
		private string _vip_id = string.Empty;
		private string _card_id = string.Empty;
		private string _vip_name = string.Empty;
		private string _vip_typeid = string.Empty;
		private string _vip_status = string.Empty;
		private string _vip_pass = string.Empty;
		private DateTime? _birthday;
		private string _vip_sex = string.Empty;
		private string _mobilephone = string.Empty;
		private string _email = string.Empty;
		private string _weixinid = string.Empty;
		private string _address = string.Empty;
		private string _sfz = string.Empty;
		private DateTime? _oper_date;
		/// <summary>
		/// A non-nullable DateTime defaults to DateTime.MinValue, so an unset end date reads as
		/// that earliest date, not as absent.
		/// </summary>
		private DateTime _vip_end_date;
		/// <summary>
		/// curr_num and valid_num are both described as points and both start at 0; nothing here
		/// ties one to the other.
		/// </summary>
		private decimal _curr_num;
		private decimal _valid_num;
		private decimal _valid_amt;
		/// <summary>
		/// 会员卡号
		/// </summary>
		public string vip_id
		{
			set{ _vip_id=value;}
			get{return _vip_id;}
		}
		/// <summary>
		/// 实体卡号
		/// </summary>
		public string card_id
		{
			set{ _card_id=value;}
			get{return _card_id;}
		}
		/// <summary>
		/// 姓名
		/// </summary>
		public string vip_name
		{
			set{ _vip_name=value;}
			get{return _vip_name;}
		}
		/// <summary>
		/// 会员卡种
		/// </summary>
		public string vip_typeid
		{
			set{ _vip_typeid=value;}
			get{return _vip_typeid;}
		}
		/// <summary>
		/// 会员卡状态:1.新卡(未启用)  2.普通卡(已启用)  8.换卡(以前用过)  9.挂失
		/// </summary>
		public string vip_status
		{
			set{ _vip_status=value;}
			get{return _vip_status;}
		}
		/// <summary>
		/// 卡密码
		/// </summary>
		public string vip_pass
		{
			set{ _vip_pass=value;}
			get{return _vip_pass;}
		}
		/// <summary>
		/// 生日
		/// </summary>
		public DateTime? birthday
		{
			set{ _birthday=value;}
			get{return _birthday;}
		}
		/// <summary>
		/// 性别
		/// </summary>
		public string vip_sex
		{
			set{ _vip_sex=value;}
			get{return _vip_sex;}
		}
		/// <summary>
		/// 手机
		/// </summary>
		public string mobilephone
		{
			set{ _mobilephone=value;}
			get{return _mobilephone;}
		}
		public string email
		{
			set{ _email=value;}
			get{return _email;}
		}
		public string weixinid
		{
			set{ _weixinid=value;}
			get{return _weixinid;}
		}
		public string address
		{
			set{ _address=value;}
			get{return _address;}
		}
		/// <summary>
		/// 身份证
		/// </summary>
		public string sfz
		{
			set{ _sfz=value;}
			get{return _sfz;}
		}
		/// <summary>
		/// 创建日期
		/// </summary>
		public DateTime? oper_date
		{
			set{ _oper_date=value;}
			get{return _oper_date;}
		}
		/// <summary>
		/// 有效期
		/// </summary>
		public DateTime vip_end_date
		{
			// Assigning a VIP_Info end date here needs an explicit choice when that value is null,
			// because this property cannot hold null.
			set{ _vip_end_date=value;}
			get{return _vip_end_date;}
		}
		/// <summary>
		/// 积分
		/// </summary>
		public decimal curr_num
		{
			// Decimal with a 0 default; an unset value equals a real zero.
			set{ _curr_num=value;}
			get{return _curr_num;}
		}
		/// <summary>
		/// 积分
		/// </summary>
		public decimal valid_num
		{
			set{ _valid_num=value;}
			get{return _valid_num;}
		}
		/// <summary>
		/// 余额
		/// </summary>
		public decimal valid_amt
		{
			set{ _valid_amt=value;}
			get{return _valid_amt;}
		}
		#endregion Model

	}
}

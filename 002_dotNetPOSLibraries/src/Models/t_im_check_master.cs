/*
 * Holds one stocktake sheet header as a plain mutable record. Each private field is read and
 * written through a same-named public property with no validation, so any string is stored exactly
 * as given, including null or a code outside the listed values. Most fields start null. The three
 * decimal amounts start at 0 and com_flag at "0", so a freshly built object reports those values
 * before anything is assigned. IsNew is a marker that callers maintain, since the class never
 * changes it on its own, and Clone copies every field into a new instance.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	// **********************************************************************
	// 物件名稱: t_im_check_master
	// 功能描述: 盘点单对象
	//            
	// **********************************************************************

	public class t_im_check_master
	{
	
	#region 成员变量
	
		private string _sheet_no;     //盘点单号
		
		private string _check_no;     //以盘点的基准产生的盘点期数号码
		
		private string _trans_no;     //交易业务号
		
		private string _branch_no;     //分店/仓库编号
		
		/// <summary>
		/// 范围：0＝全部品号、1＝部分
		/// </summary>	
		private string _oper_range;     
		
		/// <summary>
		/// 重盘处理：0＝不重新计算、1＝重新计算
		/// </summary>	
		private string _dup_process;     
		
		private string _oper_id;     //录入人
		
		/// <summary>
		/// Nullable, so an entry date that was never set reads as null rather than
		/// DateTime.MinValue.
		/// </summary>
		private Nullable<DateTime> _oper_date;     //录入日期
		
		private string _confirm_man;     //确认人
		
		private Nullable<DateTime> _work_date;     //工作日期
		
		/// <summary>
		/// 1.录入 2. 审核 3.作废
		/// </summary>	
		private string _approve_flag;     
		
		private string _dept_id;     //操作员部门
		
		/// <summary>
		/// 0:盘点 1:抽盘 2:自编 3:日结
		/// </summary>	
		private string _check_cls;     
		
		private string _meno;     //备注
		
		private string _other1;     //未用
		
		/// <summary>
		/// Held as a plain string, so the class neither parses nor checks the time value it
		/// carries.
		/// </summary>
		private string _other2;     //保留2 = 计算时间
		
		/// <summary>
		/// Starts at 0 rather than null, as do other4 and sheet_amt. Adding to a null
		/// Nullable&lt;decimal&gt; yields null, so this start value lets a fresh sheet accumulate
		/// amounts without a null check.
		/// </summary>
		private Nullable<decimal> _other3 = new Nullable<decimal>(0);     //保留3 = 上次盘点耗用
		
		private Nullable<decimal> _other4 = new Nullable<decimal>(0);     //保留4 = 上次盘点入库
		
		private Nullable<decimal> _sheet_amt = new Nullable<decimal>(0);     //金额
		
		private string _branch_flag;     //0:总部自行处理 1:分店自行处理 2:分店和总部共同处理
		
		/// <summary>
		/// Initialised to "0", so a new object carries the not-sent code instead of null until a
		/// caller changes it.
		/// </summary>
		private string _com_flag = "0";     //下发标志(V4新增)：0:未下发 1:下发
		
		private bool _isNew = false; //是否是新的记录
		#endregion
		
	#region 外部属性

		public string sheet_no
		{
			get{ return _sheet_no; }
			set { _sheet_no = value; }
		}

		public string check_no
		{
			get{ return _check_no; }
			set { _check_no = value; }
		}

		public string trans_no
		{
			get{ return _trans_no; }
			set { _trans_no = value; }
		}

		public string branch_no
		{
			get{ return _branch_no; }
			set { _branch_no = value; }
		}

		/// <summary>
		/// 范围：0＝全部品号、1＝部分
		/// </summary>	
		public string oper_range
		{
			get{ return _oper_range; }
			set { _oper_range = value; }
		}

		/// <summary>
		/// 重盘处理：0＝不重新计算、1＝重新计算
		/// </summary>	
		public string dup_process
		{
			get{ return _dup_process; }
			set { _dup_process = value; }
		}

		public string oper_id
		{
			get{ return _oper_id; }
			set { _oper_id = value; }
		}

		public Nullable<DateTime> oper_date
		{
			get{ return _oper_date; }
			set { _oper_date = value; }
		}

		public string confirm_man
		{
			get{ return _confirm_man; }
			set { _confirm_man = value; }
		}

		public Nullable<DateTime> work_date
		{
			get{ return _work_date; }
			set { _work_date = value; }
		}

		/// <summary>
		/// 1.录入 2. 审核 3.作废
		/// </summary>	
		public string approve_flag
		{
			get{ return _approve_flag; }
			set { _approve_flag = value; }
		}

		public string dept_id
		{
			get{ return _dept_id; }
			set { _dept_id = value; }
		}

		/// <summary>
		/// 0:盘点 1:抽盘 2:自编 3:日结
		/// </summary>	
		public string check_cls
		{
			get{ return _check_cls; }
			set { _check_cls = value; }
		}

		public string meno
		{
			get{ return _meno; }
			set { _meno = value; }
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

		public Nullable<decimal> other3
		{
			get{ return _other3; }
			set { _other3 = value; }
		}

		public Nullable<decimal> other4
		{
			get{ return _other4; }
			set { _other4 = value; }
		}

		public Nullable<decimal> sheet_amt
		{
			get{ return _sheet_amt; }
			set { _sheet_amt = value; }
		}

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
			// MemberwiseClone makes a shallow copy. Every field is a string, a bool or a Nullable
			// value type, so the copy shares no mutable state, and setting a property on one
			// object leaves the other unchanged. The class is not declared ICloneable, so this
			// method is reached only through the concrete type.
			return this.MemberwiseClone();
		}

		#endregion
	}
}

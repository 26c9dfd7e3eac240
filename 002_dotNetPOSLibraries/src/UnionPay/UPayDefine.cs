using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay
{
	/// <summary>
	/// 工行及邮储卡 的数据结构定义
	/// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct ICBCData
	{
			/// <summary>
			/// Sequential layout means field order decides the marshalled layout. Reordering these
			/// members changes what each position carries.
			/// </summary>
			public char[] transtype; //交易类型	
			public char[] cardno; //银行卡号		
			public char[] amount; //交易金额		
			public char[] tip; //附加金额（小费）
			public char[] misbatchno; //原批次号		
			public char[] mistraceno; //原POS凭证号	
			public char[] transtime; //原交易日期				
			public char[] transdate; //交易日期		
			public char[] expdate; //卡有效期	
			public char[] track2; //二磁道信息	
			public char[] track3; //三磁道信息	
			public char[] referno;		//参考号			
			public char[] authno; //原授权号		
			public char[] returncode;	//银行返回码		
			public char[] terminalid; //终端号		
			public char[] merchantid;		//商户号			
			public char[] installmenttimes;//分期付款期数
			public char[] tc;				//TC
			public char[] oldauthdate;	//原授权日期
			public char[] merchantnameeng;	//系统商户名(英文)
		
			public char[] merchantnamechs;	//系统商户名(中文)
			public char[] terminaltraceno;	//终端凭证号
			public char[] terminalbatchno;	//终端批次号
			public char[] iccardid;	//IC卡号
			public char[] cardtype;	//卡类型
		
			public char[] transname;	//交易名称
			public char[] deviceinitflag;	//机具初始化标志
			public char[] message;	//Message
			public char[] remark;	//Remark
			
			public char[] foreigncardtraceno;	//境外卡对账信息
			public char[] ttotal;	//Ttotal
			public char[] platid;	//主管平台名称
			public char[] operid;	//收银员号
	};
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct DDBankInParms 
	{	
		/// <summary>
		/// All members are ANSI strings in sequential order, so their order must match the native
		/// structure. The amount travels as text, not as a number.
		/// </summary>
		public string posid;
		public string operid;
		public string trans;
		public string amount;
		public string old_date;
		public string old_reference;
		public string old_trace;
		public string trk2;
		public string trk3;	
		public string lrc;
	}
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct DDBankOutParms 
	{	
		/// <summary>
		/// The result comes back as strings, so amount must be parsed before any arithmetic.
		/// </summary>
		public string resp_code ;		//返回码
		public string bank_code;		//商户名称
		public string card_no;			//卡号
		public string expr;				//卡有效期
		public string trace;			//POS凭证号
		public string amount;			//付款金额
		public string resp_chin;		//返回信息
		public string lrc;			
	}
}

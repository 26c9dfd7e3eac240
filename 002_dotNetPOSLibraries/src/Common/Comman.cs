namespace dotNetPOS.Libraries.Common
{
		/// <summary>
		/// 基本POS权限定义
		/// </summary>
		public enum PosGrant
		{
			/// <summary>
			/// Each grant has an explicit number. Renumbering one changes which permission any
			/// saved or compared numeric value refers to, so new grants go after 40.
			/// </summary>
			Return          = 1,					//退货
			Present         = 2,					//赠品
			Discount        = 3,					//单项折扣
			DiscountAll     = 4,					//整单折扣
			CashInOut       = 5,					//进出钱
			DeleteAll       = 6,					//整单作废
			CashCount       = 7,					//盘点钱箱
			HangUp          = 8,					//挂单
			DeleteRow       = 9,					//删除单行
			ChangePrice     = 10,					//改变价格
			BillQuery       = 11,					//流水明细查询
			OpenDraw        = 12,					//开钱箱
			PosSetting      = 13,					//Pos设置
			PosSysAdmin     = 14,					//系统数据管理权限
			ItemUpload      = 15,					//新增商品上传
            InfoQuery       = 16,					//查询变价同步促销价备份
			ChgStockNo      = 17,                   //修改虚拟仓号
            RePrint         = 18,                   //再次打印上一单
			DecSaleQnty     = 19,	                //小数数量销售
            Exchange		= 20 ,					//积分兑换权限
			DecAccumPoints  = 21,                   //扣减累积积分权限
			StockQuery      = 22,                   //门店库存查询权限
			VipQuery        = 23,					//会员卡信息查询权限
			LostNetwork		= 24,					//网络掉线 
			MPimport        = 25 ,                  //SaleUpload资料导入
			PosYH      		= 26 ,                  //优惠券使用权限
			PosPI     		= 27,                   //溢余处理权限
			ChangeNum	    = 28,                   //整理商品数量  
			WddImport       = 29,                   //WDD资料导入权限
			PriceAll       	= 30,                   //以价换量权限
			PdjSaleflow     = 31,                   //导入频打机流水权限
			OrdIn       	= 32,                   //订单拣货权限
			OrdReturn       = 33,                   //订单整单退货权限
			Study       	= 34,                   //红外学习遥控器集码权限
			Plukeys         = 35,                   //串口数据关键字证书下载权限
			PaywayJFP       = 36,                   //联付卡扣款权限
			PaywayRMB       = 37,                   //人民币付款权限
			HungDel         = 38,                   //允许作废挂单
			ColumnSet       = 39,                   //设置表格列标题
			PosShowPrice    = 40                    //显示及设置商品零售价
		}



		/// <summary>
		/// 基本POS功能性状定义
		/// </summary>
		public enum PosOpState
		{
			/// <summary>
			/// PLU is 0, so default(PosOpState) and a freshly zeroed field are both the item-entry
			/// state.
			/// </summary>
			PLU             = 0,					//商品输入(也是初始状态)
			PAY             = 1,					//结帐支付
			CHG             = 2,					//付款找零
			LOOK            = 3,					//价格查询
			CMD             = 99					//命令状态
		}
        /// <summary>
        /// 促销功能操作状态定义
        /// </summary>
		public enum PromoteState
		{
			/// <summary>
			/// PLU is 0 here too, so an unset PromoteState is item entry.
			/// </summary>
			PLU             = 0,					//商品输入(也是初始状态)
			NUM             = 1,					//数量输入
			CAN             = 2,					//优惠券号码输入
			
        }
        
        /// <summary>
        /// 银行卡付款状态定义
        /// </summary>
        public enum SavPayState
        {
            /// <summary>
            /// PayAmt is 0, so an unset SavPayState means payment, not cancel or refund.
            /// </summary>
            PayAmt          = 0,//付款状态
            PayCancel       = 1,//付款取消状态
            BackAmt         = 2 //退款状态
        }

        /// <summary>
        /// 销售/退货状态
        /// </summary>
        public enum PosSaleWay
        {
            /// <summary>
            /// The values are the char codes 'A' (65) and 'B' (66). Casting a member to char gives
            /// its letter directly, and casting 'B' back gives Return.
            /// </summary>
            Sale            = 'A',
            Return          = 'B'
        }
		
        /// <summary>
		/// Summary description for SheetType.
		/// </summary>
		public enum SheetType
		{
			/// <summary>
			/// Only PX is numbered, so the rest follow on: RO is 2, PD 3, YH 4, PI 5. Inserting a
			/// member shifts every later value, and default(SheetType) is 0, which names no member.
			/// </summary>
			PX = 1, 
			RO, 
			PD, 
			YH, 
			PI		//溢余
		}
		

		/// <summary>
		/// Summary description for MobilePayMent.
		/// </summary>
		public enum MobilePayMent
		{
			/// <summary>
			/// ZFB is 1 and WXZ 2. Zero is not a member, so an unset value matches neither.
			/// </summary>
			ZFB = 1 , 
			WXZ  , 
		}
		
		/// <summary>
		/// Summary description for MobilePayType.
		/// </summary>
		public enum MobilePayType
		{
			/// <summary>
			/// TOT is 1 and SavCardAdd 2, and zero names neither.
			/// </summary>
			TOT = 1, 
			SavCardAdd , //储值卡充值
		}

		public enum TextAlign
		{
			/// <summary>
			/// Numbering starts at 1 here, while AlignmentPositions in BarcodeLib starts with
			/// CENTER at 0. Casting between the two does not line up.
			/// </summary>
			Left = 1,
			Center = 2,
			Right = 3
		}



		/// <summary>
		/// Eight shorts in this order with sequential layout give 16 bytes, matching the Win32
		/// SYSTEMTIME structure. Reordering or resizing a field breaks that match.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		public struct SystemTime
		{
			public short wYear;
			public short wMonth;
			public short wDayOfWeek;
			public short wDay;
			public short wHour;
			public short wMinute;
			public short wSecond;
			public short wMilliseconds;
		}



		public enum SearchCodeFlag { Supply = 3 }
}

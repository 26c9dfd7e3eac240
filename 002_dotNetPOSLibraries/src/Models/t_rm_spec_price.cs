using System;


namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// Table "t_rm_spec_price" Row.<br />
    /// sertialize object for all connect mode
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class t_rm_spec_price
    {
        // Methods

        #region t_rm_spec_price() : Constructor


        #endregion

        #region Fields

        // ***** Field *****
        /// <summary>流水号 :decimal(0,0), not null</summary>
        private decimal _flow_no;
        /// <summary>商品小类代码 :varchar(50), null</summary>
        private string _item_clsno;
        /// <summary>商品代码 :char(20), not null</summary>
        private string _item_no;
        /// <summary>类型 :char(12), not null</summary>
        private string _special_type;
        /// <summary>序列号 :char(12), null</summary>
        private string _sort_no;
        /// <summary>原价格 :decimal(12,2), null</summary>
        private decimal? _old_price;
        /// <summary>特价 :decimal(12,4), null</summary>
        private decimal? _spe_price;
        /// <summary>折扣率 :decimal(4,2), null</summary>
        private decimal? _discount;
        /// <summary>特价数量 :decimal(0,0), null</summary>
        private decimal? _sale_qty;
        /// <summary>上限量 :decimal(0,0), null</summary>
        private decimal? _limited_qty;
        /// <summary>已销量 :decimal(0,0), null</summary>
        private decimal? _sold_qty;
        /// <summary>生效日期 :datetime(18,0), null</summary>
        private DateTime? _start_date;
        /// <summary>失效日期 :datetime(18,0), null</summary>
        private DateTime? _end_date;
        /// <summary>开始时间 :char(5), null</summary>
        private string _begin_time;
        /// <summary>结束时间 :char(5), null</summary>
        private string _end_time;
        /// <summary>开始周 :char(10), null</summary>
        private string _week;
        /// <summary>其他用途 :varchar(254), null</summary>
        private string _other3;
        /// <summary>赠品或优惠券号 :varchar(254), null</summary>
        private string _gift_item;
        /// <summary>赠品数量 :varchar(254), null</summary>
        private string _gift_qty;
        /// <summary>赠品金额 :varchar(254), null</summary>
        private string _gift_amt;
        /// <summary>赠送开始日期 :datetime(18,0), null</summary>
        private DateTime? _gift_startdate;
        /// <summary>赠送失效日期 :datetime(18,0), null</summary>
        private DateTime? _gift_enddate;
        /// <summary>门店编码 :char(10), null</summary>
        private string _branch_no;
        /// <summary>业务日期 :datetime(18,0), null</summary>
        private DateTime? _oper_date;
        /// <summary>原价 :decimal(12,2), null</summary>
        private decimal? _old_price1;
        /// <summary>新价 :decimal(12,2), null</summary>
        private decimal? _new_price1;

        #endregion

        #region Property

        // ***** Property *****
        /// <summary>流水号 decimal(0,0) not null primary</summary>
        public decimal flow_no { get { return _flow_no; } set { _flow_no = value; } }
        /// <summary>商品小类代码 varchar(50) null primary</summary>
        public string item_clsno { get { return _item_clsno; } set { _item_clsno = value; } }
        /// <summary>商品代码 char(20) not null primary</summary>
        public string item_no { get { return _item_no; } set { _item_no = value; } }
        /// <summary>类型(固定 价格/份量) char(12) not null primary</summary>
        public string special_type { get { return _special_type; } set { _special_type = value; } }
        /// <summary>序列号 char(12) null primary</summary>
        public string sort_no { get { return _sort_no; } set { _sort_no = value; } }
        /// <summary>原价格 decimal(12,2) null</summary>
        public decimal? old_price { get { return _old_price; } set { _old_price = value; } }
        /// <summary>特价 decimal(12,4) null</summary>
        public decimal? spe_price { get { return _spe_price; } set { _spe_price = value; } }
        /// <summary>折扣率 decimal(4,2) null</summary>
        public decimal? discount { get { return _discount; } set { _discount = value; } }
        /// <summary>特价数量 decimal(0,0) null</summary>
        public decimal? sale_qty { get { return _sale_qty; } set { _sale_qty = value; } }
        /// <summary>上限量 decimal(0,0) null</summary>
        public decimal? limited_qty { get { return _limited_qty; } set { _limited_qty = value; } }
        /// <summary>已销量 decimal(0,0) null</summary>
        public decimal? sold_qty { get { return _sold_qty; } set { _sold_qty = value; } }
        /// <summary>生效日期 datetime(18,0) null</summary>
        public DateTime? start_date { get { return _start_date; } set { _start_date = value; } }
        /// <summary>失效日期 datetime(18,0) null</summary>
        public DateTime? end_date { get { return _end_date; } set { _end_date = value; } }
        /// <summary>开始时间  00:00 char(5) null</summary>
        public string begin_time { get { return _begin_time; } set { _begin_time = value; } }
        /// <summary>结束时间  20:00 char(5) null</summary>
        public string end_time { get { return _end_time; } set { _end_time = value; } }
        /// <summary>开始周 1-7 char(10) null</summary>
        public string week { get { return _week; } set { _week = value; } }
        /// <summary>其他用途 起始于不同类要求 varchar(254) null</summary>
        public string other3 { get { return _other3; } set { _other3 = value; } }
        /// <summary>赠品或优惠券号用   逗号隔开 varchar(254) null</summary>
        public string gift_item { get { return _gift_item; } set { _gift_item = value; } }
        /// <summary>赠品数量 不限则为-1 varchar(254) null</summary>
        public string gift_qty { get { return _gift_qty; } set { _gift_qty = value; } }
        /// <summary>赠品金额 不限则为-1 varchar(254) null</summary>
        public string gift_amt { get { return _gift_amt; } set { _gift_amt = value; } }
        /// <summary>赠送开始日期 datetime(18,0) null</summary>
        public DateTime? gift_startdate { get { return _gift_startdate; } set { _gift_startdate = value; } }
        /// <summary>赠送失效日期 datetime(18,0) null</summary>
        public DateTime? gift_enddate { get { return _gift_enddate; } set { _gift_enddate = value; } }
        /// <summary>门店编码 char(10) null</summary>
        public string branch_no { get { return _branch_no; } set { _branch_no = value; } }
        /// <summary>业务日期 datetime(18,0) null</summary>
        public DateTime? oper_date { get { return _oper_date; } set { _oper_date = value; } }
        /// <summary>原价 decimal(12,2) null</summary>
        public decimal? old_price1 { get { return _old_price1; } set { _old_price1 = value; } }
        /// <summary>新价 decimal(12,2) null, added from version 4.0</summary>
        public decimal? new_price1 { get { return _new_price1; } set { _new_price1 = value; } }
        /// <summary>品牌范围 varchar(254) null</summary>
        private string _cls_brand_list = string.Empty;
        /// <summary>
        /// Unlike the other nullable columns in this class, this one starts empty, not null.
        /// </summary>
        public string cls_brand_list
        {
            get { return _cls_brand_list; }
            // Defaults to an empty string rather than null, which here means no brand range.
            set { _cls_brand_list = value; }
        }


        #endregion

    }
}

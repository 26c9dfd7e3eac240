using System;


namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// Table "t_rm_saleflow" Row.<br />
    /// sertialize object for all connect mode
    /// </summary>
    [Serializable]
    public class t_rm_saleflow : ICloneable
    {
        // Methods

        #region t_rm_saleflow() : Constructor


        #endregion

        #region Fields

        // ***** Field *****
        // ***** Field *****
        /// <summary>流水号ID :int(4), not null</summary>
        private int _flow_id = 0;
        /// <summary>零售单号 :char(20), null</summary>
        private string _flow_no;
        /// <summary>门店编码 :char(10), not null</summary>
        private string _branch_no;
        /// <summary>商品代码 :char(20), null</summary>
        private string _item_no;
        /// <summary>商品原价 :decimal(12,4), not null</summary>
        private decimal _source_price = 0;
        /// <summary>销售实价 :decimal(12,4), not null</summary>
        private decimal _sale_price = 0;
        /// <summary>销售数量 :decimal(12,4), not null</summary>
        private decimal _sale_qnty = 1;
        /// <summary>销售实收金额 :decimal(12,2), not null</summary>
        private decimal _sale_money = 0;
        /// <summary>销售方式 :char(1), not null</summary>
        private char _sell_way = 'A';
        /// <summary>操作员 :varchar(50), null</summary>
        private string _oper_id;
        /// <summary>营业员 :char(20), not null</summary>
        private string _sale_man;
        /// <summary>收款机号 :char(4), not null</summary>
        private string _counter_no;
        /// <summary>业务日期 :datetime(8,3), not null</summary>
        private DateTime _oper_date;
        /// <summary>班次号 :char(6), not null</summary>
        private string _shift_no = "";
        /// <summary>特价标志 :char(1), not null</summary>
        private string _spec_flag = "";
        /// <summary>优惠金额 :decimal(9,2), not null</summary>
        private decimal _pref_amt = 0;
        /// <summary>特价单号 :char(20), not null</summary>
        private string _spec_sheet_no = "";
        /// <summary>参考进价(除税) :decimal(12,4), not null</summary>
        private decimal _in_price = 0;
        /// <summary>POS机编码 :char(2), null</summary>
        private string _posid;
        /// <summary>折扣 :用于保存一些经过运算的百分比折扣信息, null</summary>
        private string _card_discount;

        /// <summary>RmPromotionFlow表的PRICEFLOWNO</summary>
        private string _pr_spec_sheet_no = string.Empty;

        /// <summary>RmPromotionFlow表的单个商品优惠金额</summary>

        private decimal _pr_spec_pref_amt = 0;

        /// <summary>RmPromotionOther表的FLOWNO</summary>
        private string _ot_spec_sheet_no = string.Empty;

        /// <summary>RmPromotionOther表的单个商品优惠金额</summary>
        private decimal _ot_spec_pref_amt = 0;

        /// <summary>
        /// Starts empty rather than null, matching the other promotion and spec keys on this line.
        /// </summary>
        private string _item_no_Fresh = string.Empty;

        /// <summary>规格 :varchar(20), null</summary>
        private string _item_size = "";
        /// <summary>单位 :char(10), null</summary>
        private string _unit_no = "";
        /// <summary>商品名 :varchar(50), null</summary>
        private string _item_name = "";
        /// <summary>描述 :varchar(254), null</summary>
        private string _item_memo = "";
        /// <summary>商品标志 :char(1), not null</summary>
        private string _item_flag = "1";
        /// <summary>商品计量类型 :char(1), not null</summary>
        private string _measure_type = "0";
        /// <summary>商品组合标志 :char(1), not null</summary>
        private string _combine_sta = "0";
        /// <summary>商品小类代码 :varchar(50), null</summary>
        private string _item_subno = "";
        /// <summary>商品类别分类 :varchar(50), null</summary>
        private string _item_clsno = "";
        /// <summary>VIP交易价（第一价格） :decimal(12,4), not null</summary>
        private decimal _vip_price = 0;
        /// <summary>VIP交易价（第二价格） :decimal(12,4), not null</summary>
        private decimal _vip_price1 = 0;
        /// <summary>VIP交易价（第三价格） :decimal(12,4), not null</summary>
        private decimal _vip_price2 = 0;
        /// <summary>商品状态 :char(1), not null</summary>
        private string _item_status = "1";
        /// <summary>零售权 :char(1), not null</summary>
        private string _branch_sale = "1";
        /// <summary>库存控制 :char(1), not null</summary>
        private string _item_stock = "0";
        /// <summary>禁止折扣 :char(1), not null</summary>
        private string _allowDiscount = "0";
        /// <summary>禁止改价 :char(1), not null</summary>
        private string _allowChgPrice = "0";
        /// <summary>商品品牌代码 :char(12), not null</summary>
        private string _item_brand = "";

        /// <summary>SpecPriceFlowNo是从1开始连续的，每行商品不一样，形成一个ID，最后更改每行单价时要使用这个ID :decimal(4,2), not null</summary>
        private decimal _specPriceFlowNo = new decimal(0);
        /// <summary>促销标志 :char(1), not null</summary>
        private string _pro_flag = "0";
        /// <summary>单笔折扣金额(SaleQuantity为1时的折扣) :decimal(12,2), not null</summary>
        private decimal _dec_acc = new decimal(0);
        /// <summary>库存数量 :decimal(12,4), not null</summary>
        private decimal _source_qnty = new decimal(0);





        /// <summary>是否VIP交易 创建交易时赋值为false，核销VIP卡时修改为true </summary>
        private bool _isVipSale = false;

        /// <summary>如果是vip交易，则记录原来的特价标志</summary>
        private string _old_spec_flag = string.Empty;
        /// <summary>如果是vip交易，则记录原标准价</summary>
        private decimal _old_sale_price = new decimal(0);
        /// <summary>SpecPriceFlowNo是从1开始连续的，每行商品不一样，形成一个ID，最后更改每行单价时要使用这个ID :decimal(4,2), not null</summary>
        private decimal _old_SpecPriceFlowNo = new decimal(0);
        /// <summary>标记是否创建了生鲜交易，是否允许增加生鲜交易</summary>
        private bool _isFreshItem18 = false;
        /// <summary>出库单 正负值</summary>
        private decimal _flow_dec_num = new decimal(0);
        /// <summary>是否是文付都交易</summary>
        private bool _isWDDInput = false;

        /// <summary>
        /// These fields have no initialiser. item_picture starts null and the is_spec_* and
        /// is_saleprice/is_mpi_flow flags start false.
        /// </summary>
        private string _item_picture;
        private bool _is_spec_dm;
        private bool _is_spec_ps;
        private bool _is_spec_pe;
        private bool _is_spec_pv;
        private bool _is_saleprice;
        private bool _is_mpi_flow;


        #endregion

        #region Property

        // ***** Property *****
        // ***** Property *****
        /// <summary>流水号ID int(4) not null</summary>
        public int flow_id
        {
            get { return _flow_id; }
            set { _flow_id = value; }
        }
        /// <summary>零售单号 char(20) null</summary>
        public string flow_no
        {
            // Null until the sale number is assigned, unlike spec_sheet_no and shift_no, which
            // start as "".
            get { return _flow_no; }
            set { _flow_no = value; }
        }
        /// <summary>门店编码 char(10) not null</summary>
        public string branch_no
        {
            get { return _branch_no; }
            set { _branch_no = value; }
        }
        /// <summary>商品代码 char(20) null</summary>
        public string item_no
        {
            get { return _item_no; }
            set { _item_no = value; }
        }
        /// <summary>商品原价 decimal(12,4) not null</summary>
        public decimal source_price
        {
            get { return _source_price; }
            set { _source_price = value; }
        }
        /// <summary>销售实价 decimal(12,4) not null</summary>
        public decimal sale_price
        {
            // Compare it with source_price (the original price) to see a price change. pref_amt,
            // pr_spec_pref_amt and ot_spec_pref_amt each hold a separate discount amount.
            get { return _sale_price; }
            set { _sale_price = value; }
        }
        /// <summary>销售数量 decimal(12,4) not null</summary>
        public decimal sale_qnty
        {
            // Defaults to 1, so a new line counts as one unit before any quantity is entered. The
            // column keeps 4 decimal places for fractional quantities.
            get { return _sale_qnty; }
            set { _sale_qnty = value; }
        }
        /// <summary>销售实收金额 decimal(12,2) not null</summary>
        public decimal sale_money
        {
            // Stored with 2 decimal places while prices and quantities keep 4. Price × quantity
            // must be rounded before it goes here; for example, 3.3333 × 1.5000 = 4.99995 does not
            // fit as is.
            get { return _sale_money; }
            set { _sale_money = value; }
        }
        /// <summary>销售方式 char(1) not null</summary>
        public char sell_way
        {
            // A single char that defaults to 'A'. The column is char(1), so a value is always
            // exactly one character.
            get { return _sell_way; }
            set { _sell_way = value; }
        }
        /// <summary>操作员 varchar(50) null</summary>
        public string oper_id
        {
            get { return _oper_id; }
            set { _oper_id = value; }
        }
        /// <summary>营业员 char(20) not null</summary>
        public string sale_man
        {
            get { return _sale_man; }
            set { _sale_man = value; }
        }
        /// <summary>收款机号 char(4) not null</summary>
        public string counter_no
        {
            get { return _counter_no; }
            set { _counter_no = value; }
        }
        /// <summary>业务日期 datetime(8,3) not null</summary>
        public DateTime oper_date
        {
            // Not nullable, so an unset value is DateTime.MinValue. That is outside SQL Server's
            // datetime range and makes the insert fail unless the field is set first.
            get { return _oper_date; }
            set { _oper_date = value; }
        }
        /// <summary>班次号 char(6) not null</summary>
        public string shift_no
        {
            get { return _shift_no; }
            set { _shift_no = value; }
        }
        /// <summary>特价标志 char(1) not null</summary>
        public string spec_flag
        {
            // Defaults to "" rather than null, so code can compare it without a null check.
            get { return _spec_flag; }
            set { _spec_flag = value; }
        }
        /// <summary>优惠金额 decimal(9,2) not null</summary>
        public decimal pref_amt
        {
            // Stored as decimal(9,2), which is narrower than sale_money's (12,2). Very large
            // discounts can overflow the column even when the sale amount fits.
            get { return _pref_amt; }
            set { _pref_amt = value; }
        }
        /// <summary>特价单号 char(20) not null</summary>
        public string spec_sheet_no
        {
            get { return _spec_sheet_no; }
            set { _spec_sheet_no = value; }
        }
        /// <summary>参考进价(除税) decimal(12,4) not null</summary>
        public decimal in_price
        {
            get { return _in_price; }
            set { _in_price = value; }
        }
        /// <summary>POS机编码  (需要对POS机进行注册设置) char(2) null</summary>
        public string posid
        {
            get { return _posid; }
            set { _posid = value; }
        }
        /// <summary>折扣 用于保存一些经过运算的百分比折扣信息 varchar(20) null</summary>
        public string card_discount
        {
            get { return _card_discount; }
            set { _card_discount = value; }
        }

        /// <summary>时间点 :datetime(8,3), not null</summary>
        private DateTime _uptime;
        /// <summary>时间点 datetime(8,3) not null</summary>
        public DateTime uptime
        {
            // Not nullable, so it defaults to DateTime.MinValue just like oper_date.
            get { return _uptime; }
            set { _uptime = value; }
        }


        /// <summary>RmPromotionFlow表的PRICEFLOWNO</summary>
        public string pr_spec_sheet_no
        {
            get { return _pr_spec_sheet_no; }
            set { _pr_spec_sheet_no = value; }
        }

        /// <summary>RmPromotionFlow表的单个商品优惠金额 decimal(9,2) not null</summary>
        public decimal pr_spec_pref_amt
        {
            // This is the discount from the RmPromotionFlow promotion. It is kept apart from
            // pref_amt and ot_spec_pref_amt so each source can be reversed on its own.
            get { return _pr_spec_pref_amt; }
            set { _pr_spec_pref_amt = value; }
        }

        /// <summary>RmPromotionOther表的FLOWNO</summary>
        public string ot_spec_sheet_no
        {
            get { return _ot_spec_sheet_no; }
            set { _ot_spec_sheet_no = value; }
        }

        /// <summary>RmPromotionOther表的单个商品优惠金额 decimal(9,2) not null</summary>
        public decimal ot_spec_pref_amt
        {
            get { return _ot_spec_pref_amt; }
            set { _ot_spec_pref_amt = value; }
        }

        public string item_no_Fresh
        {
            get { return _item_no_Fresh; }
            set { _item_no_Fresh = value; }
        }

        /// <summary>规格 varchar(20) null</summary>
        public string item_size
        {
            get { return _item_size; }
            set { _item_size = value; }
        }
        /// <summary>单位 char(10) null</summary>
        public string unit_no
        {
            get { return _unit_no; }
            set { _unit_no = value; }
        }
        /// <summary>商品名 varchar(50) null</summary>
        public string item_name
        {
            get { return _item_name; }
            set { _item_name = value; }
        }
        /// <summary>描述 varchar(254) null</summary>
        public string item_memo
        {
            get { return _item_memo; }
            set { _item_memo = value; }
        }
        /// <summary>商品标志 1 : 正常，9：促销（必须设置为特价品） 其他：作废 char(1) not null</summary>
        public string item_flag
        {
            // Per the column note, "9" marks a promotion item that must also be set up as a
            // special-price item. Values other than 1 and 9 are void.
            get { return _item_flag; }
            set { _item_flag = value; }
        }
        /// <summary>商品计量类型 0、非计量 1、称重商品 2、面值商品 3、重量商品 4、面值重量 char(1) not null</summary>
        public string measure_type
        {
            // This is a code string, not a number. Compare it against "0" to "4" as strings.
            get { return _measure_type; }
            set { _measure_type = value; }
        }
        /// <summary>商品组合标志 0、单件商品 1、组合商品A 2、组合商品B char(1) not null</summary>
        public string combine_sta
        {
            get { return _combine_sta; }
            set { _combine_sta = value; }
        }
        /// <summary>商品小类代码 varchar(50) null</summary>
        public string item_subno
        {
            get { return _item_subno; }
            set { _item_subno = value; }
        }
        /// <summary>商品类别分类 varchar(50) null</summary>
        public string item_clsno
        {
            get { return _item_clsno; }
            set { _item_clsno = value; }
        }
        /// <summary>VIP交易价（第一价格） decimal(6,2) not null</summary>
        public decimal vip_price
        {
            get { return _vip_price; }
            set { _vip_price = value; }
        }
        /// <summary>VIP交易价（第二价格） decimal(6,2) not null</summary>
        public decimal vip_price1
        {
            get { return _vip_price1; }
            set { _vip_price1 = value; }
        }
        /// <summary>VIP交易价（第三价格） decimal(6,2) not null</summary>
        public decimal vip_price2
        {
            get { return _vip_price2; }
            set { _vip_price2 = value; }
        }
        /// <summary>商品状态 1 : 启用 2 : 暂时禁用 3 : 永久禁用 char(1) not null</summary>
        public string item_status
        {
            get { return _item_status; }
            set { _item_status = value; }
        }
        /// <summary>零售权. 1、有零售权 0：无零售权 char(1) not null</summary>
        public string branch_sale
        {
            get { return _branch_sale; }
            set { _branch_sale = value; }
        }
        /// <summary>库存控制. 1: 管理库存 0 : 不要管理库存 char(1) not null</summary>
        public string item_stock
        {
            get { return _item_stock; }
            set { _item_stock = value; }
        }
        /// <summary>禁止折扣. 1: 禁止 0 : 允许(适用于指定卡类) char(1) not null</summary>
        public string allowDiscount
        {
            // Despite the name, "1" means discount is forbidden and the "0" default means allowed.
            // Don't read it as a true/false "allow" flag.
            get { return _allowDiscount; }
            set { _allowDiscount = value; }
        }
        /// <summary>禁止改价. 1: 禁止 0 : 允许（受价格等级影响） char(1) not null</summary>
        public string allowChgPrice
        {
            // Inverted just like allowDiscount: "1" forbids price changes and the default "0"
            // allows them.
            get { return _allowChgPrice; }
            set { _allowChgPrice = value; }
        }
        /// <summary>商品品牌代码 char(12) not null</summary>
        public string item_brand
        {
            get { return _item_brand; }
            set { _item_brand = value; }
        }

        /// <summary>SpecPriceFlowNo是从1开始连续的，每行商品不一样，形成一个ID，最后更改每行单价时要使用这个ID</summary>
        public decimal SpecPriceFlowNo { get => _specPriceFlowNo; set => _specPriceFlowNo = value; }

        /// <summary>0 否 -1 否（不符合促销单） 1 是</summary>
        public string pro_flag
        {
            // This is a string with three states: "0", "-1" (does not meet the promotion sheet)
            // and "1". Check all three, not just "1" against everything else.
            get { return _pro_flag; }
            set { _pro_flag = value; }
        }
        /// <summary>单笔折扣金额(SaleQuantity为1时的折扣) decimal(8,2) not null</summary>
        public decimal dec_acc
        {
            // This is the discount for a quantity of 1, per the column note. The total line
            // discount is therefore a separate value from this field.
            get { return _dec_acc; }
            set { _dec_acc = value; }
        }
        /// <summary>库存数量(根据ItemStock和BranchSale从库存表中获取) decimal(12,4) not null</summary>
        public decimal source_qnty
        {
            get { return _source_qnty; }
            set { _source_qnty = value; }
        }





        /// <summary>是否VIP交易 创建交易时赋值为false，核销VIP卡时修改为true </summary>
        public bool IsVipSale
        {
            // Starts false when the line is created. Per its note, it is switched to true when a
            // VIP card is applied.
            get { return _isVipSale; }
            set { _isVipSale = value; }
        }


        /// <summary>如果是vip交易，则记录原来的特价标志</summary>
        public string old_spec_flag { get => _old_spec_flag; set => _old_spec_flag = value; }

        /// <summary>如果是vip交易，则记录原标准价</summary>
        public decimal old_sale_price
        {
            get { return _old_sale_price; }
            set { _old_sale_price = value; }
        }

        /// <summary>如果是vip交易，则记录原生鲜单号</summary>
        public decimal old_SpecPriceFlowNo
        {
            get { return _old_SpecPriceFlowNo; }
            set { _old_SpecPriceFlowNo = value; }
        }

        /// <summary>标记是否创建了生鲜交易，是否允许增加生鲜交易</summary>
        public bool isFreshItem18
        {
            get { return _isFreshItem18; }
            set { _isFreshItem18 = value; }
        }

        /// <summary>出库单 正负值 保证了零售退货的时候，也是退回到相同的通道数量中记录</summary>
        public decimal flow_dec_num
        {
            // The sign records the direction of stock movement, so a return goes back against the
            // same channel quantities.
            get { return _flow_dec_num; }
            set { _flow_dec_num = value; }
        }

        /// <summary>是否是文付都交易</summary>
        public bool isWDDInput
        {
            get { return _isWDDInput; }
            set { _isWDDInput = value; }
        }

        #endregion

        public object Clone()
        {
            // This is a shallow copy. It still gives an independent line, because every field is a
            // value type (decimal, bool, char, DateTime) or an immutable string. If you add a
            // mutable reference field, both copies will share it.
            return base.MemberwiseClone();
        }

        /// <summary>
        /// These flags all default to false, and their meaning is set by the code that uses them.
        /// </summary>
        public string item_picture { get => _item_picture; set => _item_picture = value; }
        public bool is_spec_dm { get => _is_spec_dm; set => _is_spec_dm = value; }
        public bool is_spec_ps { get => _is_spec_ps; set => _is_spec_ps = value; }
        public bool is_spec_pe { get => _is_spec_pe; set => _is_spec_pe = value; }
        public bool is_spec_pv { get => _is_spec_pv; set => _is_spec_pv = value; }
        public bool is_saleprice { get => _is_saleprice; set => _is_saleprice = value; }
        public bool is_mpi_flow { get => _is_mpi_flow; set => _is_mpi_flow = value; }
    }
}

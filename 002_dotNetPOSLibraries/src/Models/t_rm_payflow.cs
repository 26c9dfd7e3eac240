/*
 * Holds one sale or payment flow row as a mutable data object, and each property hands its value
 * straight to a backing field without checks. Field initializers supply the starting state: sale
 * and pay amounts of 0, a coin_rate of 1, a sell_way of 'A', empty strings for most text fields
 * and false for both flags. Fields with no initializer, namely flow_id, flow_no, pay_name,
 * pay_wsh, convert_amt, chg_amt and the two dates, start at 0, null or DateTime.MinValue. Property
 * names are lower-case copies of the field names, apart from DiscountAmountZFB and IsPayByYLK.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    [Serializable]
    /// <summary>
    /// t_rm_payflow:销售及付款流水表对象模型
    /// </summary>
    public class t_rm_payflow
    {
        /// <summary>
        /// Does no work; the starting state comes entirely from the field initializers below.
        /// </summary>
        public t_rm_payflow()
        {
            
        }
        #region property

        private decimal _flow_id;
        private string _flow_no;
        private decimal _sale_amount = 0;
        private string _branch_no = "";
        private string _pay_way = "";
        /// <summary>
        /// sell_way is a single char here, while t_rm_salecust_info keeps its sale_way as a string
        /// with the same default "A", so code copying between the two must convert.
        /// </summary>
        private char _sell_way = 'A';
        private string _card_no = "";
        private string _vip_no = "";
        private string _coin_no = "";
        /// <summary>
        /// Defaults to 1 rather than 0, unlike the other decimal fields.
        /// </summary>
        private decimal _coin_rate =1;
        private decimal _pay_amount =0;
        private string _oper_id = "";
        private string _counter_no = "";
        private string _sale_man = "";
        private string _memo = "";
        private string _voucher_no = "";
        private string _shift_no = "";
        private string _posid = "";
        /// <summary>
        /// Neither date has an initializer, so both read DateTime.MinValue until they are assigned.
        /// </summary>
        private DateTime _oper_date;
        private DateTime _uptime;
        /// <summary>
        /// These four have no initializer. pay_name and pay_wsh start as null, not empty like the
        /// other strings, and convert_amt and chg_amt start at 0.
        /// </summary>
        private string _pay_name;
        private decimal _convert_amt;
        private decimal _chg_amt;
        private string _pay_wsh;
        private bool _isFlowNoGift = false;
         
        /// <summary>
        /// Both amounts start at 0 explicitly and, like every setter in the class, accept negative
        /// values unchanged.
        /// </summary>
        private decimal _discountAmountZFB = 0;

        private decimal _specPriceFlowNo = 0;
        private bool _isPayByYLK = false;

        public decimal flow_id
        {
            set { _flow_id = value; }
            get { return _flow_id; }
        }
        public string flow_no
        {
            set { _flow_no = value; }
            get { return _flow_no; }
        }
        public decimal sale_amount
        {
            set { _sale_amount = value; }
            get { return _sale_amount; }
        }
        public string branch_no
        {
            set { _branch_no = value; }
            get { return _branch_no; }
        }
        public string pay_way
        {
            set { _pay_way = value; }
            get { return _pay_way; }
        }
        /// <summary>
        /// The property type is char, so null cannot be stored, and an unset row reads 'A'.
        /// </summary>
        public char sell_way
        {
            set { _sell_way = value; }
            get { return _sell_way; }
        }
        public string card_no
        {
            set { _card_no = value; }
            get { return _card_no; }
        }
        public string vip_no
        {
            set { _vip_no = value; }
            get { return _vip_no; }
        }
        public string coin_no
        {
            set { _coin_no = value; }
            get { return _coin_no; }
        }
        public decimal coin_rate
        {
            set { _coin_rate = value; }
            get { return _coin_rate; }
        }
        public decimal pay_amount
        {
            set { _pay_amount = value; }
            get { return _pay_amount; }
        }
        public DateTime oper_date
        {
            set { _oper_date = value; }
            get { return _oper_date; }
        }
        public string oper_id
        {
            set { _oper_id = value; }
            get { return _oper_id; }
        }
        public string counter_no
        {
            set { _counter_no = value; }
            get { return _counter_no; }
        }
        public string sale_man
        {
            set { _sale_man = value; }
            get { return _sale_man; }
        }
        public string memo
        {
            set { _memo = value; }
            get { return _memo; }
        }
        public string voucher_no
        {
            set { _voucher_no = value; }
            get { return _voucher_no; }
        }
        public string shift_no
        {
            set { _shift_no = value; }
            get { return _shift_no; }
        }
        public string posid
        {
            set { _posid = value; }
            get { return _posid; }
        }
        public DateTime uptime
        {
            set { _uptime = value; }
            get { return _uptime; }
        }
        public string pay_name
        {
            set { _pay_name = value; }
            get { return _pay_name; }
        }
        public decimal convert_amt
        {
            set { _convert_amt = value; }
            get { return _convert_amt; }
        }
        public decimal chg_amt
        {
            set { _chg_amt = value; }
            get { return _chg_amt; }
        }
        public string pay_wsh
        {
            set { _pay_wsh = value; }
            get { return _pay_wsh; }
        }
        /// <summary>
        /// 是否使用小票号付款，用于赠送
        /// </summary>
        public bool isFlowNoGift
        {
            set { _isFlowNoGift = value; }
            get { return _isFlowNoGift; }
        }
        /// <summary>
        /// 支付宝单品优惠合计金额
        /// </summary>
        public decimal DiscountAmountZFB {
            get => _discountAmountZFB;
            set => _discountAmountZFB = value;
        }

        /// <summary>
        /// 特价减免合计金额
        /// </summary>
        public decimal specPriceFlowNo{
            get => _specPriceFlowNo;
            set => _specPriceFlowNo = value;
        }

        /// <summary>
        /// Uses PascalCase like DiscountAmountZFB, so code or mappings that match property names
        /// case-sensitively must use these exact spellings.
        /// </summary>
        public bool IsPayByYLK {
            get => _isPayByYLK;
            set => _isPayByYLK = value;
        }

        #endregion
    }
}

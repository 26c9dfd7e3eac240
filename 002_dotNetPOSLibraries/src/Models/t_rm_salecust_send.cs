using System;


namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// Table "t_rm_salecust_send" Row.<br />
    /// sertialize object for all connect mode
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable]
    public class t_rm_salecust_send
    {
        // Methods

        #region t_rm_salecust_send() : Constructor


        #endregion

        #region Fields

        // ***** Field *****
        /// <summary>挂帐单号 :char(20), null</summary>
        private string _flow_no;
        /// <summary>门店编码 :char(10), not null</summary>
        private string _branch_no;
        /// <summary>顾客姓名 :varchar(50), null</summary>
        private string _cust_name;
        /// <summary>顾客身份证 :varchar(50), null</summary>
        private string _cust_man;
        /// <summary>顾客地址 :varchar(120), null</summary>
        private string _cust_addr;
        /// <summary>顾客电话 :varchar(60), null</summary>
        private string _cust_tel;
        /// <summary>备注一 :varchar(254), null</summary>
        private string _cust_other1;
        /// <summary>备注二 :varchar(254), null</summary>
        private string _cust_other2;
        /// <summary>备注三 :varchar(254), null</summary>
        private string _cust_other3;
        /// <summary>找回金额 :decimal(12,2), null</summary>
        private decimal? _take_change;
        /// <summary>送货员代号 :char(20), null</summary>
        private string _send_oper;
        /// <summary>销售金额 :decimal(12,2), null</summary>
        private decimal? _sale_amt;
        /// <summary>付款方式 :char(10), not null</summary>
        private string _pay_flag = "0";
        /// <summary>操作员 :varchar(50), null</summary>
        private string _oper_id;
        /// <summary>业务日期 :datetime(8,3), null</summary>
        private DateTime? _oper_date;
        /// <summary>挂账时间 :datetime(8,3), null</summary>
        private DateTime? _real_date;
        /// <summary>是否已经保存</summary>
        private bool _isNew = false;

        #endregion

        #region Property

        // ***** Property *****
        /// <summary>挂帐单号 char(20) null</summary>
        public string flow_no
        {
            // Null until a credit sale number is assigned. Other records in this file use an empty
            // string as their unset value, so check for both null and empty.
            get { return _flow_no; }
            set { _flow_no = value; }
        }
        /// <summary>门店编码 char(10) not null</summary>
        public string branch_no
        {
            // Not null in the table, yet nothing here sets it. Fill it in before saving or the
            // insert will fail.
            get { return _branch_no; }
            set { _branch_no = value; }
        }
        /// <summary>顾客姓名 varchar(50) null</summary>
        public string cust_name
        {
            get { return _cust_name; }
            set { _cust_name = value; }
        }
        /// <summary>顾客身份证 varchar(50) null</summary>
        public string cust_man
        {
            get { return _cust_man; }
            set { _cust_man = value; }
        }
        /// <summary>顾客地址 varchar(120) null</summary>
        public string cust_addr
        {
            get { return _cust_addr; }
            set { _cust_addr = value; }
        }
        /// <summary>顾客电话 varchar(60) null</summary>
        public string cust_tel
        {
            get { return _cust_tel; }
            set { _cust_tel = value; }
        }
        /// <summary>备注一 varchar(254) null</summary>
        public string cust_other1
        {
            // The three free-text remark columns each hold up to 254 characters. Nothing here
            // enforces that length.
            get { return _cust_other1; }
            set { _cust_other1 = value; }
        }
        /// <summary>备注二 varchar(254) null</summary>
        public string cust_other2
        {
            get { return _cust_other2; }
            set { _cust_other2 = value; }
        }
        /// <summary>备注三 varchar(254) null</summary>
        public string cust_other3
        {
            get { return _cust_other3; }
            set { _cust_other3 = value; }
        }
        /// <summary>找回金额 decimal(12,2) null</summary>
        public decimal? take_change
        {
            // Nullable, so "not entered" (null) stays separate from a real zero change. Use
            // GetValueOrDefault() when adding it up.
            get { return _take_change; }
            set { _take_change = value; }
        }
        /// <summary>送货员代号 char(20) null</summary>
        public string send_oper
        {
            get { return _send_oper; }
            set { _send_oper = value; }
        }
        /// <summary>销售金额 decimal(12,2) null</summary>
        public decimal? sale_amt
        {
            // Nullable like take_change. Null means no amount was recorded, not a zero sale.
            get { return _sale_amt; }
            set { _sale_amt = value; }
        }
        /// <summary>付款方式 char(10) not null</summary>
        public string pay_flag
        {
            // Starts as "0" so this not-null column always has a value, even when the payment
            // method is never chosen.
            get { return _pay_flag; }
            set { _pay_flag = value; }
        }
        /// <summary>操作员 varchar(50) null</summary>
        public string oper_id
        {
            get { return _oper_id; }
            set { _oper_id = value; }
        }
        /// <summary>业务日期 datetime(8,3) null</summary>
        public DateTime? oper_date
        {
            get { return _oper_date; }
            set { _oper_date = value; }
        }
        /// <summary>挂账时间 datetime(8,3) null</summary>
        public DateTime? real_date
        {
            get { return _real_date; }
            set { _real_date = value; }
        }
        /// <summary>是否已经保存</summary>
        public bool IsNew
        {
            // Defaults to false and is only an in-memory flag with no column behind it. Nothing in
            // this class updates it, so the saving code must set it.
            get { return _isNew; }
            set { _isNew = value; }
        }


        #endregion

    }
}

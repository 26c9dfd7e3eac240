/*
 * Holds one special-price rule row as a serializable property bag. A row covers the target item,
 * class and brand codes, the branch, a discount amount, the promotion type, quantity counters and
 * an optional gift item. Values are only stored and returned; no price or limit is worked out
 * here.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	/// <summary>
	/// t_rm_spec_price_pl:Model实体类
	/// 2012/4/20 14:15:19
	/// 可续型
	/// </summary>
	[Serializable]
	public class t_rm_spec_price_pl	
	{
        #region Model
        /// <summary>
        /// Declared as decimal, so code that needs an integer sequence number must convert it.
        /// </summary>
        private decimal _flow_no = 0;
        /// <summary>
        /// _item_no and _begin_date have no initializer and start null, unlike the other strings,
        /// which start empty.
        /// </summary>
        private string _item_no;
        private string _gift_cls_name= string.Empty;
        private string _gift_cls_no= string.Empty;
        private decimal _face_amount= 0;
        private string _cls_brand_list= string.Empty;
        private string _branch_no= string.Empty;
        private string _other1= string.Empty;
        /// <summary>
        /// The start date is kept as text, so nothing here parses or validates it.
        /// </summary>
        private string _begin_date;
        private string _other2= string.Empty;
        /// <summary>
        /// Per its summary this holds the discount rate, but as text, so any arithmetic needs
        /// parsing first.
        /// </summary>
        private string _other3= string.Empty;
        /// <summary>
        /// Holds the type as a digit string, from the codes listed on the property.
        /// </summary>
        private string _special_type = string.Empty;
        private string _special_type_name = string.Empty;
        /// <summary>
        /// The price before the special. The special price itself is not stored in this class.
        /// </summary>
        private decimal _old_price = 0;
        /// <summary>
        /// The three counts are independent. A remaining allowance is not derived here; with
        /// limited_qty 5 and sold_qty 3, the 2 still available has to be worked out elsewhere.
        /// </summary>
        private decimal _sale_qty = 0;
        private decimal _limited_qty = 0;
        private decimal _sold_qty = 0;
        private string _gift_item = string.Empty;//赠品货号
        /// <summary>
        /// DateTime.Now is read when the object is constructed, so a new row carries its local
        /// creation time unless it is overwritten.
        /// </summary>
        private DateTime _oper_date = DateTime.Now;
        /// <summary>
        /// Paired with the PascalCase property MasterSpecMemo, unlike the lower-case names
        /// elsewhere. Serializers that use property names emit it in that form.
        /// </summary>
        private string _masterSpecMemo = string.Empty;

        /// <summary>
        /// 内部流水号
        /// </summary>
        public decimal flow_no
        {
            set { _flow_no = value; }
            get { return _flow_no; }
        }
        /// <summary>
        /// 货号
        /// </summary>
        public string item_no
        {
            set { _item_no = value; }
            get { return _item_no; }
        }
        /// <summary>
        /// 类别名字
        /// </summary>
        public string gift_cls_name
        {
            set { _gift_cls_name = value; }
            get { return _gift_cls_name; }
        }
        /// <summary>
        /// 类别编码
        /// </summary>
        public string gift_cls_no
        {
            set { _gift_cls_no = value; }
            get { return _gift_cls_no; }
        }
        /// <summary>
        /// 减免金额
        /// </summary>
        public decimal face_amount
        {
            set { _face_amount = value; }
            get { return _face_amount; }
        }
        /// <summary>
        /// 品牌编码
        /// </summary>
        public string cls_brand_list
        {
            set { _cls_brand_list = value; }
            get { return _cls_brand_list; }
        }
        /// <summary>
        /// 分公司编码
        /// </summary>
        public string branch_no
        {
            set { _branch_no = value; }
            get { return _branch_no; }
        }
        /// <summary>
        /// 备用
        /// </summary>
        public string other1
        {
            set { _other1 = value; }
            get { return _other1; }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string begin_date
        {
            set { _begin_date = value; }
            get { return _begin_date; }
        }
        /// <summary>
        /// 备用
        /// </summary>
        public string other2
        {
            set { _other2 = value; }
            get { return _other2; }
        }
        /// <summary>
        /// 特价扣率 
        /// </summary>
        public string other3
        {
            set { _other3 = value; }
            get { return _other3; }
        }
        /// <summary>
        /// 特价状态类型 1: 抽奖 2:劵 3:捐款 4:玩偶
        /// </summary>
        public string special_type
        {
            set { _special_type = value; }
            get { return _special_type; }
        }
        /// <summary>
        /// 特价状态描述
        /// </summary>
        public string special_type_name
        {
            set { _special_type_name = value; }
            get { return _special_type_name; }
        }
        /// <summary>
        /// 原售价
        /// </summary>
        public decimal old_price
        {
            set { _old_price = value; }
            get { return _old_price; }
        }
        /// <summary>
        /// 礼品劵限购数量
        /// </summary>
        public decimal sale_qty
        {
            set { _sale_qty = value; }
            get { return _sale_qty; }
        }
        /// <summary>
        /// 可购买数
        /// </summary>
        public decimal limited_qty
        {
            set { _limited_qty = value; }
            get { return _limited_qty; }
        }
        /// <summary>
        /// 已购买数
        /// </summary>
        public decimal sold_qty
        {
            set { _sold_qty = value; }
            get { return _sold_qty; }
        }
        /// <summary>
        /// 赠品
        /// </summary>
        public string gift_item
        {
            set { _gift_item = value; }
            get { return _gift_item; }
        }
        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime oper_date
        {
            set { _oper_date = value; }
            get { return _oper_date; }
        }
        /// <summary>
        /// 所属特价主单备注
        /// </summary>
        public string MasterSpecMemo
        {
            get { return _masterSpecMemo; }
            set { _masterSpecMemo = value; }
        }
        #endregion Model
    }
}

/*
 * Holds one takeout order and its item lines as plain property bags, with TkOrdItem rows collected
 * in TakeOutOrder.items. TakOrderService reads order_no, shop_id and business_type from an order
 * to build its receive and cancel requests. Three static properties hold per-platform default
 * store codes that every order in the process shares; all other values belong to each instance. No
 * member computes or validates anything.
 */
using System;
using System.Collections.Generic;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 外卖单交易接口
    /// </summary>
    public class TakeOutOrder
    {
        /// <summary>
        /// The constructor sets this to String.Empty, as it does for most string fields, so a fresh
        /// order has no null there.
        /// </summary>
        private string _bill_no;
        /// <summary>
        /// 外卖单号-公司发往餐饮
        /// </summary>
        public string bill_no
        {
            get { return this._bill_no; }
            set { this._bill_no = value; }
        }

        /// <summary>
        /// The constructor does not set this, so a new order holds DateTime.MinValue until a date
        /// is assigned.
        /// </summary>
        private DateTime _oper_date;
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime oper_date
        {
            get { return this._oper_date; }
            set { this._oper_date = value; }
        }

        private string _mobile;
        /// <summary>
        /// 联系人手机号
        /// </summary>
        public string mobile
        {
            get { return this._mobile; }
            set { this._mobile = value; }
        }

        private string _contact;
        /// <summary>
        /// 联系人
        /// </summary>
        public string contact
        {
            get { return this._contact; }
            set { this._contact = value; }
        }

        private string _address;
        /// <summary>
        /// 送货地址
        /// </summary>
        public string address
        {
            get { return this._address; }
            set { this._address = value; }
        }

        private string _card_id;
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string card_id
        {
            get { return this._card_id; }
            set { this._card_id = value; }
        }

        /// <summary>
        /// A bool defaults to false and the constructor leaves it unchanged, so a fresh order
        /// already holds false.
        /// </summary>
        private bool _valid_bill;
        /// <summary>
        /// 是否有效,恒传false
        /// </summary>
        public bool valid_bill
        {
            get { return this._valid_bill; }
            set { this._valid_bill = value; }
        }

        /// <summary>
        /// Also starts false. Nothing here links it to pay_way or pay_mode; each field is set on
        /// its own.
        /// </summary>
        private bool _paid_bill;
        /// <summary>
        /// 是否付款,true表示顾客付款至金蝶平台
        /// </summary>
        public bool paid_bill
        {
            get { return this._paid_bill; }
            set { this._paid_bill = value; }
        }

        /// <summary>
        /// Stored exactly as given and starts at 0. Nothing in either class sums the item lines
        /// into it.
        /// </summary>
        private decimal _sale_amt;
        /// <summary>
        /// 外卖单金额(含配送费)
        /// </summary>
        public decimal sale_amt
        {
            get { return this._sale_amt; }
            set { this._sale_amt = value; }
        }

        /// <summary>
        /// TakOrderService copies this into OrderId for both the receive and the cancel command.
        /// </summary>
        private string _order_no;
        /// <summary>
        /// 第三方外卖单号
        /// </summary>
        public string order_no
        {
            get { return this._order_no; }
            set { this._order_no = value; }
        }

        /// <summary>
        /// TakOrderService copies this into ShopId for both commands.
        /// </summary>
        private string _shop_id;
        /// <summary>
        /// 第三方外卖店铺Id
        /// 餐饮该字段对应门店编码
        /// </summary>
        public string shop_id
        {
            get { return this._shop_id; }
            set { this._shop_id = value; }
        }

        /// <summary>
        /// Starts as an empty list so rows can be added at once. The setter can still replace it
        /// with null.
        /// </summary>
        private List<TkOrdItem> _items;
        /// <summary>
        /// 商品明细
        /// </summary>
        public List<TkOrdItem> items
        {
            get { return this._items; }
            set { this._items = value; }
        }

        //以下冗余字段
        #region 以下冗余字段

        private static string _shop_id_mt;
        /// <summary>
        /// 美团配送默认的门店编码
        /// </summary>
        public static string shop_id_mt
        {
            get { return TakeOutOrder._shop_id_mt; }
            set { TakeOutOrder._shop_id_mt = value; }
        }

        private static string _shop_id_elm;
        /// <summary>
        /// 饿了么配送默认的门店编码
        /// </summary>
        public static string shop_id_elm
        {
            get { return TakeOutOrder._shop_id_elm; }
            set { TakeOutOrder._shop_id_elm = value; }
        }

        private static string _shop_id_bd;
        /// <summary>
        /// 百度配送默认的门店编码
        /// </summary>
        public static string shop_id_bd
        {
            get { return TakeOutOrder._shop_id_bd; }
            set { TakeOutOrder._shop_id_bd = value; }
        }

        /// <summary>
        /// These static fields are shared by all orders in the process. The type initializer
        /// empties them once, and any later assignment through a static setter changes the value
        /// every order sees.
        /// </summary>
        static TakeOutOrder()
        {
            _shop_id_mt = String.Empty;
            _shop_id_elm = String.Empty;
            _shop_id_bd = String.Empty;
        }

        private string _pay_way;
        /// <summary>
        /// 付款方式
        /// </summary>
        public string pay_way
        {
            get { return _pay_way; }
            set { _pay_way = value; }
        }

        private string _business_type;
        /// <summary>
        /// 签到返回
        /// 营业类型（1：正常 ;2:自动结算 ;3:超时结算)
        /// </summary>
        public string business_type
        {
            // Copied into BusinessType of each TakOrderService request. It is kept as string
            // digits, per the codes in the summary.
            get { return _business_type; }
            set { _business_type = value; }
        }

        private string _pay_mode;
        /// <summary>
        /// 付款类型: 1-现金, 2-刷卡
        /// </summary>
        public string pay_mode
        {
            // Holds the code as a string, so "1" and "2" are text values, not numbers.
            get { return _pay_mode; }
            set { _pay_mode = value; }
        }
        #endregion

        /// <summary>
        /// Every instance string field is set to String.Empty and items to a new list. oper_date,
        /// sale_amt and the two flags keep their defaults: DateTime.MinValue, 0 and false.
        /// </summary>
        public TakeOutOrder()
        {
            this._bill_no = String.Empty;
            this._mobile = String.Empty;
            this._contact = String.Empty;
            this._address = String.Empty;
            this._card_id = String.Empty;
            this._pay_mode = String.Empty;
            this._pay_way = String.Empty;
            this._business_type = String.Empty;
            this._order_no = String.Empty;
            this._shop_id = String.Empty;
            this._items = new List<TkOrdItem>();
        }
    }

    /// <summary>
    /// 外卖单交易接口
    /// 明细表
    /// </summary>
    public class TkOrdItem
    {
        /// <summary>
        /// Each row repeats the order number. Nothing copies it from the parent TakeOutOrder, so
        /// the row must be given its own value.
        /// </summary>
        private string _bill_no;
        /// <summary>
        /// 外卖单号-公司发往餐饮
        /// </summary>
        public string bill_no
        {
            get { return this._bill_no; }
            set { this._bill_no = value; }
        }

        private string _item_no;
        /// <summary>
        /// 商品编码
        /// </summary>
        public string item_no
        {
            get { return this._item_no; }
            set { this._item_no = value; }
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned, unlike bill_no and
        /// item_no.
        /// </summary>
        private string _item_name;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string item_name
        {
            get { return this._item_name; }
            set { this._item_name = value; }
        }

        /// <summary>
        /// Decimal allows fractional quantities such as 0.5; it starts at 0.
        /// </summary>
        private decimal _sale_qty;
        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal sale_qty
        {
            get { return this._sale_qty; }
            set { this._sale_qty = value; }
        }

        /// <summary>
        /// Starts at 0. Neither class multiplies it by sale_qty; the line total is not stored
        /// anywhere here.
        /// </summary>
        private decimal _sale_price;
        /// <summary>
        /// 计划销售价
        /// </summary>
        public decimal sale_price
        {
            get { return this._sale_price; }
            set { this._sale_price = value; }
        }

        /// <summary>
        /// Only bill_no and item_no get String.Empty; item_name stays null.
        /// </summary>
        public TkOrdItem()
        {
            this._bill_no = String.Empty;
            this._item_no = String.Empty;
        }
    }
}

/*
 * Holds one customer-and-item sale row as a mutable data object, with each property reading and
 * writing its backing field directly. Initializers give most text fields an empty string, along
 * with a sale_qty of 1, a sale_price of 0 and a sale_way of "A". flow_no and item_no start as
 * null, and oper_date starts at DateTime.MinValue. Unlike the other three models, this class
 * carries no [Serializable] attribute.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// t_rm_salecust_info:联消售货客户表（新版超市专用）对象模型
    /// </summary>
    public class t_rm_salecust_info
    {
        /// <summary>
        /// Adds nothing to the field initializers, so a new row already counts one unit at a price
        /// of 0.
        /// </summary>
        public t_rm_salecust_info()
        {
        }
        #region property

        /// <summary>
        /// flow_no and item_no have no initializer, so they stay null, not empty, until set, and
        /// need null checks before any string operations.
        /// </summary>
        private string _flow_no;
        private string _branch_no = "";
        private string _cust_name = "";
        private string _cust_man = "";
        private string _cust_addr = "";
        private string _cust_tel = "";
        private string _cust_other1 = "";
        private string _cust_other2 = "";
        private string _cust_other3 = "";
        private string _item_no;
        /// <summary>
        /// Defaults to 1 while sale_price defaults to 0, so a new row's quantity times price is 1 ×
        /// 0 = 0 until a price is set.
        /// </summary>
        private decimal _sale_qty = 1;
        private decimal _sale_price =0;
        private string _sale_way = "A";
        private DateTime _oper_date;

        public string flow_no
        {
            set { _flow_no = value; }
            get { return _flow_no; }
        }
        public string branch_no
        {
            set { _branch_no = value; }
            get { return _branch_no; }
        }
        public string cust_name
        {
            set { _cust_name = value; }
            get { return _cust_name; }
        }
        public string cust_man
        {
            set { _cust_man = value; }
            get { return _cust_man; }
        }
        public string cust_addr
        {
            set { _cust_addr = value; }
            get { return _cust_addr; }
        }
        public string cust_tel
        {
            set { _cust_tel = value; }
            get { return _cust_tel; }
        }
        public string cust_other1
        {
            set { _cust_other1 = value; }
            get { return _cust_other1; }
        }
        public string cust_other2
        {
            set { _cust_other2 = value; }
            get { return _cust_other2; }
        }
        public string cust_other3
        {
            set { _cust_other3 = value; }
            get { return _cust_other3; }
        }
        public string item_no
        {
            set { _item_no = value; }
            get { return _item_no; }
        }
        public decimal sale_qty
        {
            set { _sale_qty = value; }
            get { return _sale_qty; }
        }
        public decimal sale_price
        {
            set { _sale_price = value; }
            get { return _sale_price; }
        }
        public string sale_way
        {
            set { _sale_way = value; }
            get { return _sale_way; }
        }
        public DateTime oper_date
        {
            set { _oper_date = value; }
            get { return _oper_date; }
        }
        #endregion
    }
}

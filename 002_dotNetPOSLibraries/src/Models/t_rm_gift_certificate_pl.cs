/*
 * Carries one gift certificate record as a serializable property bag. It holds the number, type,
 * face value and selling price, the validity dates and a status code. It also keeps a sheet
 * number, operator and date for each movement step. Every string field starts as String.Empty and
 * every decimal at 0. The properties only store and return values, with no checks or derived data.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
	/// <summary>
	/// t_rm_gift_certificate_pl:Model实体类
	/// 2012/4/20 14:15:05
	/// 可续型
	/// </summary>
	[Serializable]
	public class t_rm_gift_certificate_pl	
	{
        #region Model
        /// <summary>
        /// Because of [Serializable], formatter-based serialization writes these private fields by
        /// name. Renaming a field changes the serialized form, and data written earlier would no
        /// longer map to it.
        /// </summary>
        private string _giftcert_no = string.Empty;
        private string _gift_type = string.Empty;
        private string _oper_id = string.Empty;
        /// <summary>
        /// DateTime fields have no initializer, so any date never assigned reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _oper_date;
        /// <summary>
        /// Holds the status code as a string, for example "3" for sold per the property summary.
        /// Comparisons need string values, not numbers.
        /// </summary>
        private string _status = string.Empty;
        /// <summary>
        /// Face value and selling price are separate fields. A certificate sold below face keeps
        /// both, for example gift_money 100 with sale_price 95.
        /// </summary>
        private decimal _gift_money = 0;
        /// <summary>
        /// begin_date and end_date are stored independently. Nothing here checks that the start
        /// comes before the end, or compares either date with the current time.
        /// </summary>
        private DateTime _begin_date;
        private DateTime _end_date;
        /// <summary>
        /// The qi, qo and qs groups each record a sheet number, an operator and a date for one
        /// step. Each value is set on its own, so a group can be partly filled.
        /// </summary>
        private string _qi_sheetno = string.Empty;
        private string _qi_operid = string.Empty;
        private DateTime _qi_operdate;
        private string _qo_sheetno = string.Empty;
        private string _qo_operid = string.Empty;
        private DateTime _qo_operdate;
        private string _qs_sheetno = string.Empty;
        private string _qs_operid = string.Empty;
        private DateTime _qs_operdate;
        /// <summary>
        /// A string code, "1" or "2" per the property summary, not a bool.
        /// </summary>
        private string _com_flag = string.Empty;
        private decimal _sale_price = 0;
        private string _send_branch = string.Empty;
        private string _flow_no = string.Empty;
        /// <summary>
        /// pay_oper, pay_date and pay_branch belong together per their summaries. pay_date starts
        /// at DateTime.MinValue until set.
        /// </summary>
        private string _pay_oper = string.Empty;
        private DateTime _pay_date;
        private string _pay_branch = string.Empty;
        /// <summary>
        /// qd_sheetno, qd_operid and qd_operdate follow the same sheet, operator and date layout as
        /// the other groups, but carry no summary.
        /// </summary>
        private string _qd_sheetno = string.Empty;
        private string _qd_operid = string.Empty;
        private DateTime _qd_operdate;
        /// <summary>
        /// The class code and its description are stored separately. Changing one does not update
        /// the other.
        /// </summary>
        private string _gift_cls = string.Empty;
        private string _gift_cls_name = string.Empty;
        /// <summary>
        /// 礼品券号
        /// </summary>
        public string giftcert_no
        {
            // Every setter passes the value straight through with no checks. Null can therefore be
            // stored even though the fields start empty.
            set { _giftcert_no = value; }
            get { return _giftcert_no; }
        }
        /// <summary>
        /// 礼品券类型
        /// </summary>
        public string gift_type
        {
            set { _gift_type = value; }
            get { return _gift_type; }
        }
        /// <summary>
        /// 录入礼品券单号
        /// </summary>
        public string oper_id
        {
            set { _oper_id = value; }
            get { return _oper_id; }
        }
        /// <summary>
        /// 录入日期
        /// </summary>
        public DateTime oper_date
        {
            set { _oper_date = value; }
            get { return _oper_date; }
        }
        /// <summary>
        /// 状态
		///1：登记
		///2：调入
		///3：已发售
		///4：调出
		///5：无效
		///6：结束
        /// </summary>
        public string status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 礼品券金额
        /// </summary>
        public decimal gift_money
        {
            set { _gift_money = value; }
            get { return _gift_money; }
        }
        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime begin_date
        {
            set { _begin_date = value; }
            get { return _begin_date; }
        }
        /// <summary>
        /// 终止日期
        /// </summary>
        public DateTime end_date
        {
            set { _end_date = value; }
            get { return _end_date; }
        }
        /// <summary>
        /// 调入单号
        /// </summary>
        public string qi_sheetno
        {
            set { _qi_sheetno = value; }
            get { return _qi_sheetno; }
        }
        /// <summary>
        /// 调入操作员
        /// </summary>
        public string qi_operid
        {
            set { _qi_operid = value; }
            get { return _qi_operid; }
        }
        /// <summary>
        /// 调入日期
        /// </summary>
        public DateTime qi_operdate
        {
            set { _qi_operdate = value; }
            get { return _qi_operdate; }
        }
        /// <summary>
        /// 调出单号
        /// </summary>
        public string qo_sheetno
        {
            set { _qo_sheetno = value; }
            get { return _qo_sheetno; }
        }
        /// <summary>
        /// 调出人
        /// </summary>
        public string qo_operid
        {
            set { _qo_operid = value; }
            get { return _qo_operid; }
        }
        /// <summary>
        /// 调出日期
        /// </summary>
        public DateTime qo_operdate
        {
            set { _qo_operdate = value; }
            get { return _qo_operdate; }
        }
        /// <summary>
        /// 售卡单号
        /// </summary>
        public string qs_sheetno
        {
            set { _qs_sheetno = value; }
            get { return _qs_sheetno; }
        }
        /// <summary>
        /// 售卡人
        /// </summary>
        public string qs_operid
        {
            set { _qs_operid = value; }
            get { return _qs_operid; }
        }
        /// <summary>
        /// 售卡操作日期
        /// </summary>
        public DateTime qs_operdate
        {
            set { _qs_operdate = value; }
            get { return _qs_operdate; }
        }
        /// <summary>
        /// 社区标志(1-社区通用，2-社区专用)
        /// </summary>
        public string com_flag
        {
            set { _com_flag = value; }
            get { return _com_flag; }
        }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal sale_price
        {
            set { _sale_price = value; }
            get { return _sale_price; }
        }
        /// <summary>
        /// 配送分公司 
        /// </summary>
        public string send_branch
        {
            set { _send_branch = value; }
            get { return _send_branch; }
        }
        /// <summary>
        /// 配送途中流水号 发送流水号
        /// </summary>
        public string flow_no
        {
            set { _flow_no = value; }
            get { return _flow_no; }
        }
        /// <summary>
        /// 付款操作员(付款可兑现礼品劵业务)
        /// </summary>
        public string pay_oper
        {
            set { _pay_oper = value; }
            get { return _pay_oper; }
        }
        /// <summary>
        /// 付款操作日期(付款可兑现礼品劵业务)
        /// </summary>
        public DateTime pay_date
        {
            set { _pay_date = value; }
            get { return _pay_date; }
        }
        /// <summary>
        /// 付款分公司(付款可兑现礼品劵业务)
        /// </summary>
        public string pay_branch
        {
            set { _pay_branch = value; }
            get { return _pay_branch; }
        }
        /// <summary>
        /// A plain pass-through property like the rest; it has no summary.
        /// </summary>
        public string qd_sheetno
        {
            set { _qd_sheetno = value; }
            get { return _qd_sheetno; }
        }
        public string qd_operid
        {
            set { _qd_operid = value; }
            get { return _qd_operid; }
        }
        public DateTime qd_operdate
        {
            set { _qd_operdate = value; }
            get { return _qd_operdate; }
        }
        /// <summary>
        /// 礼品劵类别查阅表
        /// </summary>
        public string gift_cls
        {
            set { _gift_cls = value; }
            get { return _gift_cls; }
        }
        /// <summary>
        /// 礼品劵类别描述
        /// </summary>
        public string gift_cls_name
        {
            set { _gift_cls_name = value; }
            get { return _gift_cls_name; }
        }
        #endregion Model
    }
}

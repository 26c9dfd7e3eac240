/*
 * Holds one operator log record as a mutable data object whose properties pass values straight to
 * their backing fields. Unlike t_rm_log, most fields here carry initializers, so a new instance
 * starts with empty strings, a Money of 0, a Num1 of 0, and Process and Com_flag set to the
 * character '0' instead of null. Flow_no is a decimal and Oper_date is non-nullable here, so the
 * two log models do not match field for field.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    [Serializable]
    /// <summary>
    /// t_rm_operator_log:售前售后操作日志表对象模型
    /// </summary>
    public class t_rm_operator_log
    {
        public t_rm_operator_log()
        {
        }
        #region property

        private decimal _flow_no;
        /// <summary>
        /// Has no initializer and is not nullable, so an unset date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime _oper_date;
        private string _sheet_no = "";
        private string _item_no = "";
        private string _cashier_no = "";
        private string _oper_type = "";
        private decimal _money =0;
        private string _memo = "";
        private string _shift = "";
        private string _other1 = "";
        /// <summary>
        /// Nullable but initialized to 0, so it is null only when a caller assigns null explicitly.
        /// </summary>
        private decimal? _num1 = 0;
        /// <summary>
        /// Both flags default to the character '0', not the number 0 and not null.
        /// </summary>
        private char? _process = '0';
        private char? _com_flag = '0';
        public decimal Flow_no
        {
            set { _flow_no = value; }
            get { return _flow_no; }
        }
        public DateTime Oper_date
        {
            set { _oper_date = value; }
            get { return _oper_date; }
        }
        public string Sheet_no
        {
            set { _sheet_no = value; }
            get { return _sheet_no; }
        }
        public string Item_no
        {
            set { _item_no = value; }
            get { return _item_no; }
        }
        public string Cashier_no
        {
            set { _cashier_no = value; }
            get { return _cashier_no; }
        }
        public string Oper_type
        {
            set { _oper_type = value; }
            get { return _oper_type; }
        }
        public decimal Money
        {
            set { _money = value; }
            get { return _money; }
        }
        public string Memo
        {
            set { _memo = value; }
            get { return _memo; }
        }
        public string Shift
        {
            set { _shift = value; }
            get { return _shift; }
        }
        public string Other1
        {
            set { _other1 = value; }
            get { return _other1; }
        }
        public decimal? Num1
        {
            set { _num1 = value; }
            get { return _num1; }
        }
        public char? Process
        {
            set { _process = value; }
            get { return _process; }
        }
        public char? Com_flag
        {
            set { _com_flag = value; }
            get { return _com_flag; }
        }
        #endregion
    }
}

/*
 * Holds one POS log record as a plain mutable data object: every property reads and writes its
 * backing field directly, with no validation, conversion or side effects. Nothing is set by the
 * empty constructor, so a new instance has null strings, a Flow_id of 0 and null for the nullable
 * Oper_date and Com_flag. The three client properties at the end follow the same pattern in
 * expression-bodied form.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    [Serializable]
    /// <summary>
    /// t_rm_log:基础POS日志表对象模型
    /// </summary>
    public class t_rm_log
    {
        /// <summary>
        /// Leaves every field at its language default, so callers must fill the record through the
        /// setters.
        /// </summary>
        public t_rm_log()
        {
           
        }
        #region property

        private decimal _flow_id;
        private string _shift_no;
        private string _cashier_id;
        private string _cashier_name;
        /// <summary>
        /// Nullable, so an unset date stays null rather than DateTime.MinValue, and readers must
        /// handle null.
        /// </summary>
        private DateTime? _oper_date;
        private string _cash_no;
        private string _flow_no;
        private string _record_type;
        private string _record_descrip;
        private string _other1;
        private char? _com_flag;
        public decimal Flow_id
        {
            set { _flow_id = value; }
            get { return _flow_id; }
        }
        public string Shift_no
        {
            set { _shift_no = value; }
            get { return _shift_no; }
        }
        public string Cashier_id
        {
            set { _cashier_id = value; }
            get { return _cashier_id; }
        }
        public string Cashier_name
        {
            set { _cashier_name = value; }
            get { return _cashier_name; }
        }
        public DateTime? Oper_date
        {
            set { _oper_date = value; }
            get { return _oper_date; }
        }
        public string Cash_no
        {
            set { _cash_no = value; }
            get { return _cash_no; }
        }
        public string Flow_no
        {
            set { _flow_no = value; }
            get { return _flow_no; }
        }
        public string Record_type
        {
            set { _record_type = value; }
            get { return _record_type; }
        }
        public string Record_descrip
        {
            set { _record_descrip = value; }
            get { return _record_descrip; }
        }
        public string Other1
        {
            set { _other1 = value; }
            get { return _other1; }
        }
        public char? Com_flag
        {
            set { _com_flag = value; }
            get { return _com_flag; }
        }
        #endregion


        /// <summary>
        /// These fields sit outside the property region, but [Serializable] covers every instance
        /// field of the class, so they are serialized along with the others.
        /// </summary>
        private string _clientIp;
        private string _clientName;
        private string _stackTrace;

        public string ClientIp { get => _clientIp; set => _clientIp = value; }
        public string ClientName { get => _clientName; set => _clientName = value; }
        public string StackTrace { get => _stackTrace; set => _stackTrace = value; }
    }
}

/*
 * Describes the header of a stock request sheet: the sheet number, the branch asking for goods and
 * the branch sending them, the supplier, the sheet amount, the check and validity dates, and a
 * status. Each property simply reads or writes its private field with no checks, so the text
 * fields start as null, SheetAmount as zero and both dates as DateTime.MinValue until assigned.
 */
using System;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// Unlike Item, this type carries no [Serializable] attribute, so formatters that require the
    /// attribute refuse to serialize it.
    /// </summary>
    public class NeededItemSheet
    {
        /// <summary>
        /// 单号
        /// </summary>
        private String sheetNo;
        public String SheetNo
        {
            get { return sheetNo; }
            set { sheetNo = value; }
        }
        /// <summary>
        /// 要货门店名称
        /// </summary>
        private String needBranchName;
        /// <summary>
        /// Branch names and numbers are separate fields for both the requesting and the sending
        /// branch, and nothing keeps a name in step with its number.
        /// </summary>
        public String NeedBranchName
        {
            get { return needBranchName; }
            set { needBranchName = value; }
        }
        /// <summary>
        /// 要货门店编号
        /// </summary>
        private String needBranchNo;
        public String NeedBranchNo
        {
            get { return needBranchNo; }
            set { needBranchNo = value; }
        }
        /// <summary>
        /// 配送门店名称
        /// </summary>
        private String sendBranchName;
        public String SendBranchName
        {
            get { return sendBranchName; }
            set { sendBranchName = value; }
        }
        /// <summary>
        /// 配送门店编号
        /// </summary>
        private String sendBranchNo;
        public String SendBranchNo
        {
            get { return sendBranchNo; }
            set { sendBranchNo = value; }
        }
        /// <summary>
        /// 供应商编号
        /// </summary>
        private String supplierNo;
        public String SupplierNo
        {
            get { return supplierNo; }
            set { supplierNo = value; }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        private String supplierName;
        public String SupplierName
        {
            get { return supplierName; }
            set { supplierName = value; }
        }
        /// <summary>
        /// 单据金额
        /// </summary>
        private Decimal sheetAmount;
        public Decimal SheetAmount
        {
            get { return sheetAmount; }
            set { sheetAmount = value; }
        }
        /// <summary>
        /// 审核日期
        /// </summary>
        private DateTime checkDate;
        public DateTime CheckDate
        {
            get { return checkDate; }
            set { checkDate = value; }
        }
        /// <summary>
        /// 有效期
        /// </summary>
        private DateTime validDate;
        /// <summary>
        /// No order between CheckDate and ValidDate is enforced, so a validity date earlier than
        /// the check date is accepted.
        /// </summary>
        public DateTime ValidDate
        {
            get { return validDate; }
            set { validDate = value; }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        private String orderStatus;
        /// <summary>
        /// OrderStatus is free text with no fixed set of values here.
        /// </summary>
        public String OrderStatus
        {
            get { return orderStatus; }
            set { orderStatus = value; }
        }
    }
}

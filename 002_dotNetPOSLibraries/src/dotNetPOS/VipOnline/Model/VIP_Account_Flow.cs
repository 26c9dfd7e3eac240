/*
 * Mutable record of one account movement, made only of get/set properties over private fields with
 * no checks. String fields start as string.Empty rather than null, so callers can read or
 * concatenate them on a fresh instance. OperDate starts null, while SheetAmt and CurAmt start at 0
 * but are nullable, so a caller can still set them to null. Code reading these must handle null
 * for the date and for the two amounts after any assignment.
 */
using System;

namespace dotNetPOS.VipOnline.Model
{
    public class VIP_Account_Flow
    {
        string _BID = string.Empty;
        public string BID
        {
            get { return _BID; }
            set { _BID = value; }
        }
        string _VID = string.Empty;
        public string VID
        {
            get { return _VID; }
            set { _VID = value; }
        }
        string _OType = string.Empty;
        public string OType
        {
            get { return _OType; }
            set { _OType = value; }
        }
        string _AType = string.Empty;
        public string AType
        {
            get { return _AType; }
            set { _AType = value; }
        }
        /// <summary>
        /// Unset date stays null; there is no default such as today.
        /// </summary>
        DateTime? _OperDate;
        public DateTime? OperDate
        {
            get { return _OperDate; }
            set { _OperDate = value; }
        }
        string _SID = string.Empty;
        public string SID
        {
            get { return _SID; }
            set { _SID = value; }
        }
        string _SheetNo = string.Empty;
        public string SheetNo
        {
            get { return _SheetNo; }
            set { _SheetNo = value; }
        }
        /// <summary>
        /// Starts at 0M, so an untouched instance reports a zero amount rather than null.
        /// </summary>
        decimal? _SheetAmt = 0M;
        public decimal? SheetAmt
        {
            get { return _SheetAmt; }
            set { _SheetAmt = value; }
        }
        string _SheetType = string.Empty;
        public string SheetType
        {
            get { return _SheetType; }
            set { _SheetType = value; }
        }
        /// <summary>
        /// Same default as SheetAmt: 0M until assigned, null only if a caller sets it.
        /// </summary>
        decimal? _CurAmt = 0M;
        public decimal? CurAmt
        {
            get { return _CurAmt; }
            set { _CurAmt = value; }
        }
        string _OperID = string.Empty;
        public string OperID
        {
            get { return _OperID; }
            set { _OperID = value; }
        }
        string _memo = string.Empty;
        public string memo
        {
            get { return _memo; }
            set { _memo = value; }
        }
    }
}

/*
 * Mutable member-creation record of get/set properties over private fields, with strings starting
 * as string.Empty and the birthday, creation and end dates starting null. Clone returns a
 * field-by-field copy typed as object, so callers must cast the result back to Vip_Add. Every
 * field is a string or a nullable DateTime, neither of which can be changed in place. A clone can
 * therefore be edited without affecting the source. Adding a field of a mutable reference type
 * would make both copies share it.
 */
using System;

namespace dotNetPOS.VipOnline.Model
{
    public class Vip_Add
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
        string _CID = string.Empty;
        public string CID
        {
            get { return _CID; }
            set { _CID = value; }
        }
        string _VName = string.Empty;
        public string VName
        {
            get { return _VName; }
            set { _VName = value; }
        }
        string _VType = string.Empty;
        public string VType
        {
            get { return _VType; }
            set { _VType = value; }
        }
        string _VStatus = string.Empty;
        public string VStatus
        {
            get { return _VStatus; }
            set { _VStatus = value; }
        }
        string _VPass = string.Empty;
        public string VPass
        {
            get { return _VPass; }
            set { _VPass = value; }
        }
        /// <summary>
        /// Nullable, so an unknown birthday stays null rather than a default date.
        /// </summary>
        DateTime? _VBirthday;
        public DateTime? VBirthday
        {
            get { return _VBirthday; }
            set { _VBirthday = value; }
        }
        string _Vsex = string.Empty;
        public string Vsex
        {
            get { return _Vsex; }
            set { _Vsex = value; }
        }
        string _VMobile = string.Empty;
        public string VMobile
        {
            get { return _VMobile; }
            set { _VMobile = value; }
        }
        string _VEmail = string.Empty;
        public string VEmail
        {
            get { return _VEmail; }
            set { _VEmail = value; }
        }
        string _VWeixin = string.Empty;
        public string VWeixin
        {
            get { return _VWeixin; }
            set { _VWeixin = value; }
        }
        string _VAdd = string.Empty;
        public string VAdd
        {
            get { return _VAdd; }
            set { _VAdd = value; }
        }
        string _Vsfz = string.Empty;
        public string Vsfz
        {
            get { return _Vsfz; }
            set { _Vsfz = value; }
        }
        /// <summary>
        /// OperDate and VEndDate also start null; nothing here fills them automatically.
        /// </summary>
        DateTime? _OperDate;
        public DateTime? OperDate
        {
            get { return _OperDate; }
            set { _OperDate = value; }
        }
        DateTime? _VEndDate;
        public DateTime? VEndDate
        {
            get { return _VEndDate; }
            set { _VEndDate = value; }
        }

        /// <summary>
        /// The return type is object, so a caller writes (Vip_Add)x.Clone() to use the copy.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies each field value; for these string and nullable DateTime
            // fields, editing a copy's property leaves the original unchanged.
            return this.MemberwiseClone();
        }
    }
}

/*
 * Describes the request and reply records passed to a native bank-card routine as sequential
 * structs whose strings are marshaled inline as fixed-size character arrays. Field order and every
 * SizeConst together fix the byte layout the native side reads, so reordering, adding or resizing
 * a field shifts every later field. A ByValTStr size includes the terminating null, so a field
 * holds at most SizeConst minus one characters, and longer values are cut off. With no CharSet
 * given, the layout uses the default Ansi characters.
 */
using System;
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    using UBOOL = System.Int32;

    /// <summary>
    /// 银联输入结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct InputData1
    {
        /// <summary>
        /// Request fields are filled by the caller before the call. For transType, SizeConst 3
        /// leaves room for two characters and the null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string transType;
        /// <summary>
        /// The amount travels as text: SizeConst 13 allows at most 12 characters, so an amount such
        /// as 000000001250 fits exactly and one character more is truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string transAmount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string loyalty;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string MisTrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3 )]
        public string InstallmentTimes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oldAuthNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oldPostrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string oldHostTrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string oldTransDate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string cashPcNum;
        /// <summary>
        /// cashPcNum and cashierNum each allow 20 characters after the null is reserved.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string cashierNum;
    }

    /// <summary>
    /// 银联返回信息结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DATA_STRUCT
    {
        /// <summary>
        /// Reply fields are filled by the native side. RspCode holds at most two characters, and
        /// RspMsg holds at most 40.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string RspCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string RspMsg;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string TransAmount;				
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string MerchantName	;			
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string MerchantNum	;				
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string TerminalNum	;			
        /// <summary>
        /// TransCardNum has room for 19 characters; a longer card number would be truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string TransCardNum	;			
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string ExpDate	;					
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string BatchNum	;					
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string PosTraceNum;				
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string OldposTraceNum;				
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string TransDate	;		
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string TransTime	;			
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string AuthorNum	;					
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string RefNo;				
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string Issur	;					
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string CardName	;					
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
        public string CrdIdx;				
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 19)]
        public string PId	;					
        /// <summary>
        /// Reference is the widest field, holding up to 64 characters, and it closes the struct, so
        /// any new field must go after it to keep earlier offsets intact.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string Reference	;		
   
    };

}

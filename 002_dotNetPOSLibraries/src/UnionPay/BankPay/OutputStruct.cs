/*
 * Receives the native output as 22 fixed char arrays marshaled as single ANSI bytes, 1257 bytes in
 * all, in declared order with no padding. The arrays hold the raw bytes with no terminator, so
 * trailing spaces or nulls stay in the data, and turning a field into text takes new string(array)
 * followed by trimming.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// MISPOS.DLL MisPosInterface 输出(Bank05),宽度为 Bank05 初始化的长度
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct OutputStruct
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] rspcode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public char[] rspmsg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] transtype;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public char[] merchantname;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public char[] merchantnum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] terminalnum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19)]
        public char[] transcardnum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] expdate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] batchnum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] oldbatchnum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] postracenum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] oldpostracenum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] hosttrace;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] settledate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] transdate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] transtime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] authornum;
        /// <summary>
        /// Twelve characters at offset 194, the same width as transamount in InputStruct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] transamount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] cardtype;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] cardnamecode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] cardname;
        /// <summary>
        /// The largest field by far, 1024 of the 1257 bytes, starting at offset 233.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public char[] ticketcontent;
    }
}

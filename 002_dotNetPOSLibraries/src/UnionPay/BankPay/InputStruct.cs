/*
 * Lays out the native input as eight fixed-width char arrays, 86 bytes in all, each char marshaled
 * as one ANSI byte; unlike ByValTStr nothing is terminated or trimmed, so all SizeConst bytes of a
 * field are passed as data and the caller must size or pad the text.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// MISPOS.DLL MisPosInterface 输入(Bank05),宽度为 Bank05 填充的长度
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct InputStruct
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] transtype;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] transamount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] oldauthno;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] oldpostrace;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] oldhosttrace;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] oldtransdate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] cashpcnum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] cashiernum;
    }
}

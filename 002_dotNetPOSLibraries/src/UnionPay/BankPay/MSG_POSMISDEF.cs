/*
 * Lays out the request as six consecutive ANSI text buffers, 49 bytes in all; ByValTStr keeps at
 * most SizeConst - 1 characters plus a null, so OldDate carries four characters and OperNum seven.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// YBMISPOS.dll Ecr_Dll_Trans 请求(Bank17)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MSG_POSMISDEF
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string TransType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string Amount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string OldTrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string OldDate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string OldRrn;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string OperNum;
    }
}

/*
 * Lays out the request as seven consecutive ANSI text buffers, 59 bytes in all; each field keeps
 * one byte less than its SizeConst for text, so szorgdate carries four characters, szorgtrace six,
 * and szecrtid and szecruid eight each.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// posmis.DLL DoTrans 请求报文(Bank13、Bank23)。SizeConst 含结束符,与 Bank44 的 req_msg_null_v3 相同
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct req_msg_null
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string sztranstype;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string szamount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string szorgdate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string szorgtrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string szorgrrn;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string szecrtid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string szecruid;
    }
}

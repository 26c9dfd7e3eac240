/*
 * Receives the reply as six consecutive ANSI text buffers, 157 bytes in all; szrspmsg takes 101 of
 * them, so szamount starts at offset 104 and szrrn at 144.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// posmis.DLL DoTrans 应答报文(Bank13、Bank23)。字段次序与宽度取自 Bank44 的 rsp_msg_null_v3
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct rsp_msg_null
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string szrspcode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szrspmsg;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string szamount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szcardno;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string sztraceno;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string szrrn;
    }
}

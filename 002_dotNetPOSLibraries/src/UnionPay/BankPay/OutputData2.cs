/*
 * Receives the reply as six fixed ANSI text buffers in declared order, 98 bytes in all; reordering
 * or resizing a field shifts every later offset, e.g. TransAmount starts at byte 85.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// KeeperClient.DLL MisPosInterface 输出(Bank35)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct OutputData2
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string RspCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string RspMessage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string CardNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string PosTraceNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string HostTrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string TransAmount;
    }
}

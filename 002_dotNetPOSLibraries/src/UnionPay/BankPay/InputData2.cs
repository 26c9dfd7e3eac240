/*
 * Lays out the request block passed to the native call as eight fixed-width ANSI text fields in
 * declared order with no padding between them, 108 bytes in all; each ByValTStr buffer holds at
 * most SizeConst - 1 characters because the marshaler always writes a terminating null.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// KeeperClient.DLL MisPosInterface 输入(Bank35),InputData1 加收银流水号
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct InputData2
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string transType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string transAmount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oldPostrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string oldHostTrace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string oldTransDate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string cashPcNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string cashierNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string CashTraceNum;
    }
}

/*
 * Receives the reply as five fixed ANSI text buffers in declared order, 84 bytes in all; on
 * unmarshaling, each string is read from its buffer up to the first null.
 */
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// KeeperClient.DLL MisPosInterface 输出(Bank12),与 InputData1 成对;宽度同 DATA_STRUCT
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct OutputData1
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string rspCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string rspMsg;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string transCardNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oldposTraceNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string hostTrace;
    }
}

/*
 * Exposes two functions of the native checkcwg.dll as static methods, called with the stdcall
 * convention and with string arguments marshalled as ANSI.
 */
using System.Runtime.InteropServices; 

namespace dotNetPOS.Libraries.Common
{
    public class CheckCWG
    {
        [DllImport("checkcwg.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern bool getlist(bool flag,string dongleId,string serailno);

        [DllImport("checkcwg.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern bool hasInterference(bool k);

    }
}

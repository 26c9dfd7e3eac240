/*
 * Declares the managed class that stands for a COM control. Creating it asks COM for the class
 * with the listed CLSID. Each method has no managed body: the runtime forwards every call to the
 * live control and hands back its BSTR result as a .NET string. The class takes on the dispatch
 * interface _DCallanexcomocx1 and names an event source interface, so callers can use either
 * contract on one object.
 */
namespace RenbeRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;

    /// <summary>
    /// TypeLibType 34 combines the creatable and control flags, and ClassInterface 0 means no
    /// generated class interface. The source interface string ends in two nulls, as that
    /// attribute's list format needs.
    /// </summary>
    [ComImport, TypeLibType((short) 34), ClassInterface((short) 0), ComSourceInterfaces("RenbeRix._DCallanexcomocx1Events\0\0"), Guid("D179CB16-6873-44F3-8F8A-3A381660CE86")]
    public class Callanexcomocx1Class : _DCallanexcomocx1, Callanexcomocx1, _DCallanexcomocx1Events_Event
    {
        /// <summary>
        /// The amount travels as a string marshaled to LPWStr, not as a number. The DispId values 1
        /// to 9 must match the control's own type library.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SaleTranRequest([MarshalAs(UnmanagedType.LPWStr)] string pusAmount);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SaleTranVoid([MarshalAs(UnmanagedType.LPWStr)] string pszInvno);
        /// <summary>
        /// The port is a 16-bit short, so any port number above 32767 cannot be passed.
        /// </summary>
        [DispId(3)][return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string CallaNexSettle(short nPort);
        [DispId(4)][return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string CallaNexGetPosInfo(short nPort);
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string CallaNexSetTime(short nTime);
        /// <summary>
        /// Refund marshals its four text arguments as BSTR, unlike the LPWStr used by the two sale
        /// methods.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string CallaNexRefund(short nPort, [MarshalAs(UnmanagedType.BStr)] string pusPcSysRef, [MarshalAs(UnmanagedType.BStr)] string pusRef, [MarshalAs(UnmanagedType.BStr)] string pusDateTime, [MarshalAs(UnmanagedType.BStr)] string pusAmount);
        [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string LogonRequest();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ReprintRequest();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(9)]
        public virtual extern string CheckBalanceRequest();
    }
}

/*
 * Defines the pure dispatch interface through which the control is called. The runtime binds each
 * call by its DispId, so a method's number, parameter list and string marshaling must match what
 * the control's type library declares. Renaming or reordering the methods here changes nothing;
 * changing a DispId sends calls to a different operation.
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
    /// InterfaceType 2 makes this IDispatch-only. TypeLibType 0x1010 marks it hidden and
    /// dispatchable.
    /// </summary>
    [ComImport, Guid("3771540E-E7F9-4265-9DC6-BE041C4EBF37"), InterfaceType((short) 2), TypeLibType((short) 0x1010)]
    public interface _DCallanexcomocx1
    {
        /// <summary>
        /// The string is marshaled as LPWStr and the result comes back as BSTR.
        /// </summary>
        [DispId(1)][return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string SaleTranRequest([MarshalAs(UnmanagedType.LPWStr)] string pusAmount);
        [DispId(2)][return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string SaleTranVoid([MarshalAs(UnmanagedType.LPWStr)] string pszInvno);
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        string CallaNexSettle(short nPort);
        /// <summary>
        /// Takes the same 16-bit port value as CallaNexSettle.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(4)]
        string CallaNexGetPosInfo(short nPort);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)][return: MarshalAs(UnmanagedType.BStr)]
        string CallaNexSetTime(short nTime);
        /// <summary>
        /// The port comes first, then four BSTR strings in the order the control expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(6)]
        string CallaNexRefund(short nPort, [MarshalAs(UnmanagedType.BStr)] string pusPcSysRef, [MarshalAs(UnmanagedType.BStr)] string pusRef, [MarshalAs(UnmanagedType.BStr)] string pusDateTime, [MarshalAs(UnmanagedType.BStr)] string pusAmount);
        /// <summary>
        /// Logon, reprint and balance take no arguments, so the control must already hold any state
        /// they need.
        /// </summary>
        [DispId(7)][return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string LogonRequest();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)][return: MarshalAs(UnmanagedType.BStr)]
        string ReprintRequest();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)][return: MarshalAs(UnmanagedType.BStr)]
        string CheckBalanceRequest();
    }
}

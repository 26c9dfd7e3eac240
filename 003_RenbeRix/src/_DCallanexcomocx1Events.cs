/*
 * Dispatch event source interface of the control; it declares no events.
 */
namespace RenbeRix
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("754FBACF-FDA3-44BA-BBC3-195D08A0DC83"), InterfaceType((short) 2), TypeLibType((short) 0x1000)]
    public interface _DCallanexcomocx1Events
    {
    }
}

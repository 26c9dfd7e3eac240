/*
 * Managed event view of _DCallanexcomocx1Events, wired through its event provider; it declares no
 * events.
 */
namespace RenbeRix
{
    using System.Runtime.InteropServices;

    [ComEventInterface(typeof(_DCallanexcomocx1Events), typeof(_DCallanexcomocx1Events_EventProvider)), TypeLibType((short) 0x10)]
    public interface _DCallanexcomocx1Events_Event
    {
    }
}

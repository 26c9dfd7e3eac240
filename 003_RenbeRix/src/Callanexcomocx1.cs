/*
 * Combines the control's dispatch members and events; CoClass lets new Callanexcomocx1() create
 * Callanexcomocx1Class.
 */
namespace RenbeRix
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("3771540E-E7F9-4265-9DC6-BE041C4EBF37"), CoClass(typeof(Callanexcomocx1Class))]
    public interface Callanexcomocx1 : _DCallanexcomocx1, _DCallanexcomocx1Events_Event
    {
    }
}

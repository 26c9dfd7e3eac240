/*
 * Wraps a COM object's connection point so that events can be subscribed to: the constructor
 * stores the container, Init looks up the connection point for a fixed interface identifier and
 * creates an empty sink-helper list, and Dispose runs finalization on demand.
 */
namespace RenbeRix
{
    /// <summary>
    // Implementation of the _DCallanexcomocx1Events Automation Interface
    /// </summary>
    internal sealed partial class _DCallanexcomocx1Events_EventProvider : _DCallanexcomocx1Events_Event, System.IDisposable
    {
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Until this runs, m_ConnectionPoint and m_aEventSinkHelpers stay null.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnPt = null;
            System.Guid iid = new System.Guid(new byte[] {
            0xcf, 0xba, 0x4f, 0x75, 0xa3, 0xfd, 0xba, 0x44, 0xbb, 0xc3, 0x19, 0x5d, 0x8, 0xa0, 0xdc, 0x83});

            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out pConnPt);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pConnPt;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public _DCallanexcomocx1Events_EventProvider(object container)
        {
            // A container that does not implement the interface throws InvalidCastException here,
            // while null passes and fails later in Init.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        public void Dispose()
        {
            // C# cannot call Finalize directly, so reflection runs it, and suppressing afterwards
            // keeps the garbage collector from running it again.
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize((object)this);
        }
    }
}

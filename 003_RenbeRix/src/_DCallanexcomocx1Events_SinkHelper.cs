/*
 * Declares a hidden class that receives the control's events through the event interface.
 */
namespace RenbeRix
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DCallanexcomocx1Events_SinkHelper : _DCallanexcomocx1Events
    {
        /// <summary>
        /// Holds the connection point cookie. Zero means no advise connection has been recorded
        /// yet.
        /// </summary>
        public int m_dwCookie;

        internal _DCallanexcomocx1Events_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }
}

using System.Windows.Forms;

using System.IO.Ports;

using dotNetPOS.Libraries.Forms;

namespace dotNetPOS.Libraries.Devices {
    /// <summary>
    /// Empty class with no members.
    /// </summary>
    public class PortBank {
        public PortBank() {
        }

    }
}

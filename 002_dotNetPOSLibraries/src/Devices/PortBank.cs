/*
 * Declares a class that has only an empty public constructor.
 */
using System.Windows.Forms;

using System.IO.Ports;


namespace dotNetPOS.Libraries.Devices {
    public class PortBank {
        public PortBank() {
        }

    }
}

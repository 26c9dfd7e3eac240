/*
 * Opens a numbered COM port with the given settings and writes raw bytes to it, and Opened tells
 * callers whether writes will reach the port. Open closes any earlier port first. A failed open
 * logs the error and leaves no port, so Write then does nothing.
 */
using System;
using System.IO.Ports;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 串口 (COMn)
    /// </summary>
    public class PortCom
    {
        private SerialPort _port = null;

        /// <summary>
        /// 是否已打开
        /// </summary>
        public bool Opened
        {
            get { return _port != null && _port.IsOpen; }
        }

        /// <summary>
        /// Opens COM{port}; parity is the first letter of none/even/odd/mark/space, stop bits 1 or
        /// 2. False when the port can't be opened.
        /// </summary>
        public bool Open(int port, int baudRate, char parity, int dataBits, int stopBits)
        {
            Close();
            try
            {
                Parity p;
                // Any letter other than e, o, m or s, in either case, gives no parity, so 'n' and
                // any unknown value both mean none.
                switch (char.ToLower(parity))
                {
                    case 'e': p = Parity.Even; break;
                    case 'o': p = Parity.Odd; break;
                    case 'm': p = Parity.Mark; break;
                    case 's': p = Parity.Space; break;
                    default: p = Parity.None; break;
                }
                // Port 3 opens "COM3", and any stop-bit count other than 2 gives one stop bit.
                _port = new SerialPort("COM" + port, baudRate, p, dataBits, stopBits == 2 ? StopBits.Two : StopBits.One);
                _port.Open();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _port = null;
                return false;
            }
        }

        public void Write(byte[] data)
        {
            if (Opened) _port.Write(data, 0, data.Length);
        }

        public void Close()
        {
            if (_port != null)
            {
                if (_port.IsOpen) _port.Close();
                _port.Dispose();
                _port = null;
            }
        }
    }
}

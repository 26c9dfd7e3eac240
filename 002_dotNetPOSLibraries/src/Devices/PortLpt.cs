using System;
using System.IO;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 并口 (LPTn), written as the device file of that name.
    /// </summary>
    public class PortLpt
    {
        private FileStream _stream = null;

        /// <summary>
        /// False when the port can't be opened.
        /// </summary>
        public bool Open(string port)
        {
            Close();
            try
            {
                _stream = new FileStream(port, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                if (_stream.CanSeek) _stream.Seek(0, SeekOrigin.End);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _stream = null;
                return false;
            }
        }

        public void Write(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
            _stream.Flush();
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }
    }
}

/*
 * Drives a receipt printer. OpenPrinter reads the printer's row and parses its command bytes. It
 * then opens a serial or parallel port or marks the printer as a Windows printer, and sends the
 * init command. PrintOut of lines either hands the list to WinPrinter or encodes each line and
 * writes it through the byte PrintOut, which picks the open port. The ports and command bytes are
 * kept between calls, so OpenPrinter comes before printing and ClosePrinter releases the ports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 小票打印机. A printer on COMn or LPTn gets the text (GBK) and its commands as bytes; any
    /// other port means a Windows printer of that name, printed through WinPrinter. The commands
    /// (init, big font, cut: comma-separated decimal bytes) and the 汉字 flag come from the
    /// printer's row of t_sys_pos_printer.
    /// </summary>
    public class PosPrint
    {
        private PortCom _com = null;
        private PortLpt _lpt = null;
        private byte[] _initCmd = null;
        private byte[] _bigCmd = null;
        /// <summary>
        /// Default cut command for a printer whose row has no cut value. A row with a cut value
        /// replaces it, and that replacement stays for later OpenPrinter calls.
        /// </summary>
        private byte[] _cutCmd = new byte[] { 29, 86, 66, 0 };

        /// <summary>
        /// 是否汉字打印机
        /// </summary>
        public bool _isHzPrinter = false;

        public bool IsAllowPrint { get; set; } = true;

        public bool IsWindowPrinter { get; set; }

        public string PrinterName { get; set; } = "NONE";

        public string PrinterPort { get; set; } = "NONE";

        /// <summary>
        /// 打开打印机
        /// </summary>
        public void OpenPrinter(string printerName, string printerPort)
        {
            ClosePrinter();
            PrinterName = printerName;
            PrinterPort = printerPort;
            IsWindowPrinter = false;
            // With "NONE" nothing is opened, and IsWindowPrinter stays false, so every print goes
            // nowhere.
            if (printerName == "NONE") return;

            DataTable dt = RetailGlobal.Bll._dal.dbPosItem.Query("select * from t_sys_pos_printer where dev_name = @dev_name",
                new SQLiteParameter[] { new SQLiteParameter("@dev_name", printerName) });
            DataRow row = dt.Rows.Count > 0 ? dt.Rows[0] : null;
            // Only the init command is cleared here, so a printer without a row gets no init at
            // open.
            _initCmd = null;
            if (row != null)
            {
                _isHzPrinter = SIString.TryStr(row["printer_hz"]) == "1";
                _initCmd = ToBytes(SIString.TryStr(row["printer_init"]));
                _bigCmd = ToBytes(SIString.TryStr(row["printer_big"]));
                // A blank cut value keeps the current cut command, because ToBytes returns null
                // for blank text.
                _cutCmd = ToBytes(SIString.TryStr(row["printer_cut"])) ?? _cutCmd;
            }

            // A null port counts as empty, and upper-casing makes "com2" match COM. The digits
            // after COM become the port number, so "COM2" opens port 2.
            string port = (printerPort ?? string.Empty).Trim().ToUpper();
            if (port.StartsWith("COM"))
            {
                _com = new PortCom();
                // Without a row the port runs at 9600 baud, no parity, 8 data bits and one stop
                // bit.
                if (row == null)
                    _com.Open(Convert.ToInt32(port.Substring(3)), 9600, 'n', 8, 1);
                else
                    _com.Open(Convert.ToInt32(port.Substring(3)), SIString.TryInt(row["baudrate"]), SIString.TryChar(row["parity"]),
                        SIString.TryInt(row["databit"]), SIString.TryInt(row["stopbit"]));
                // A serial port that fails to open shows the message but stays in _com, and the
                // Opened check in the byte PrintOut then skips every write.
                if (!_com.Opened) MsgBox.Show(string.Format(Language.GetString("#0223"), printerPort), RetailGlobal.AppTitle);
            }
            else if (port.StartsWith("LPT"))
            {
                _lpt = new PortLpt();
                if (!_lpt.Open(port)) MsgBox.Show(string.Format(Language.GetString("#0223"), printerPort), RetailGlobal.AppTitle);
            }
            else
            {
                IsWindowPrinter = true;
            }
            // The init command goes out after the port is opened. For a Windows printer no port
            // object exists, so it goes nowhere.
            if (_initCmd != null) PrintOut(_initCmd);
        }

        /// <summary>
        /// 打印小票行
        /// </summary>
        public void PrintOut(List<t_pos_printer_out> lines)
        {
            if (!IsAllowPrint) return;
            if (IsWindowPrinter)
            {
                new WinPrinter().PrintOut(PrinterName, lines);
                return;
            }
            // Code page 936 is GBK, so Chinese text reaches the printer as two-byte characters,
            // and each line ends in CR LF.
            Encoding gbk = Encoding.GetEncoding(936);
            foreach (t_pos_printer_out line in lines)
            {
                // A big-font line is sent after the big command, and the init command is resent
                // after it when both exist. Without an init command, the lines that follow stay
                // under the big command.
                if (line.BigFont && _bigCmd != null) PrintOut(_bigCmd);
                PrintOut(gbk.GetBytes(line.Text + "\r\n"));
                if (line.BigFont && _bigCmd != null && _initCmd != null) PrintOut(_initCmd);
            }
        }

        /// <summary>
        /// 发送指令 (raw bytes to the printer's port)
        /// </summary>
        public void PrintOut(byte[] data)
        {
            // The serial port is used when it opened; otherwise the parallel port is used if one
            // exists.
            if (_com != null && _com.Opened) _com.Write(data);
            else if (_lpt != null) _lpt.Write(data);
        }

        /// <summary>
        /// 切纸 (a Windows printer's driver cuts by itself)
        /// </summary>
        public void PrintCut()
        {
            if (!IsWindowPrinter) PrintOut(_cutCmd);
        }

        public void ClosePrinter()
        {
            if (_com != null) { _com.Close(); _com = null; }
            if (_lpt != null) { _lpt.Close(); _lpt = null; }
        }

        /// <summary>
        /// Parses comma-separated decimals, so "29,86,66,0" gives four bytes. Blank text gives null
        /// so callers fall back, and a part that is not a number from 0 to 255 throws from
        /// Convert.ToByte.
        /// </summary>
        private static byte[] ToBytes(string csv)
        {
            if (string.IsNullOrEmpty(csv.Trim())) return null;
            string[] parts = csv.Split(',');
            byte[] b = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++) b[i] = Convert.ToByte(parts[i].Trim());
            return b;
        }
    }
}

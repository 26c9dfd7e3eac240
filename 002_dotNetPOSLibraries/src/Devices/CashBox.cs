/*
 * Opens a cash drawer through whichever route the configuration selects: the receipt printer, a
 * serial or parallel port, an external program, or a call into the ismart scale library.
 * DrawerCommand turns a comma-separated list of numbers into the bytes sent to the drawer, and
 * Open picks and opens the route from the port name. OpenCashBox re-reads the drawer setting from
 * the init file, reopens RetailGlobal.PosCashBox, then tries the routes in a fixed order and stops
 * at the first that applies. Close and Dispose release the serial or parallel port.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 钱箱
    /// </summary>
    public class CashBox : IDisposable
    {
        /// <summary>
        /// 端口类型
        /// </summary>
        public enum PortType
        {
            /// <summary>
            /// 无
            /// </summary>
            NONE,
            /// <summary>
            /// 串口
            /// </summary>
            COM,
            /// <summary>
            /// 可执行程序
            /// </summary>
            EXE,
            /// <summary>
            /// 动态库
            /// </summary>
            DLL,
            /// <summary>
            /// 并口
            /// </summary>
            LPT
        }

        /// <summary>
        /// 地址
        /// </summary>
        private string _port = "NONE";
        /// <summary>
        /// 钱箱指令
        /// </summary>
        private byte[] _instruction = null;
        /// <summary>
        /// 钱箱指令
        /// </summary>
        private string _DrawerCommand = "";
        /// <summary>
        /// 打印机
        /// </summary>
        private PosPrint _printer = null;
        /// <summary>
        /// 串口类
        /// </summary>
        private PortCom _com = null;
        /// <summary>
        /// 并口类
        /// </summary>
        private PortLpt _lpt = null;
        /// <summary>
        /// 钱箱端口类型
        /// </summary>
        private PortType _boxPortType = PortType.NONE;

        /// <summary>
        /// 钱箱指令
        /// </summary>
        public string DrawerCommand
        {
            get
            {
                return _DrawerCommand;
            }
            // Null or empty clears both the text and the bytes. Any other text is kept, but bytes
            // are built only when it consists of digits and commas and starts and ends with a
            // digit, so "27,112,0,60,255" becomes {27, 112, 0, 60, 255}. Other text, such as a
            // program path that OpenCashBox starts, leaves _instruction null.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _DrawerCommand = "";
                    _instruction = null;
                }
                else
                {
                    _DrawerCommand = value;
                    var pattern = @"(?i)^[0-9]([0-9,]*[0-9])*$";
                    Regex r = new Regex(pattern, RegexOptions.Compiled);
                    if (!r.IsMatch(_DrawerCommand))
                    {
                        _instruction = null;
                    }
                    else
                    {
                        string[] data = _DrawerCommand.Split(',');
                        if (data.Length == 0)
                        {
                            _instruction = null;
                        }
                        else
                        {
                            _instruction = new byte[data.Length];
                            for (int i = 0; i < data.Length; i++)
                            {
                                // Each part must be a whole number from 0 to 255. A larger value
                                // makes Convert.ToByte throw OverflowException out of the setter.
                                _instruction[i] = Convert.ToByte(Convert.ToInt16(data[i].Trim()));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置地址
        /// </summary>
        /// <param name="port"></param>
        public void Open(string port, PosPrint printer)
        {
            // The printer is stored when it is a Windows printer and RetailGlobal.Isopdbydrv is
            // set, or when the drawer port equals the printer's port. The COM and LPT branches
            // below do not clear a printer stored here.
            _port = port;
            if (printer.IsWindowPrinter && RetailGlobal.Isopdbydrv)
            {
                _printer = printer;
            }
            if (_port == printer.PrinterPort)
            {
                _printer = printer;
            }
            else
            {
                // For "COM3", Substring(3) gives "3", so port 3 is opened at 9600 baud, parity
                // 'n', 8 data bits and 1 stop bit. An earlier COM port is closed first. A failed
                // open or an exception is shown in a message box rather than thrown.
                if (port.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (_boxPortType == PortType.COM)
                    {
                        _com.Close();
                    }
                    _com = new PortCom();
                    _boxPortType = PortType.COM;
                    try
                    {
                        if (!_com.Open(Convert.ToInt32(_port.Substring(3)), 9600, 'n', 8, 1))
                        {
                            MsgBox.Show(string.Format(Language.GetString("#0225"), _port), RetailGlobal.AppTitle);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        MsgBox.Show("初始化钱箱时，" + ex.Message, RetailGlobal.AppTitle);
                    }
                }
                else if (port.StartsWith("LPT"))
                {
                    // An earlier LPT port is closed before the new one is created.
                    if (_boxPortType == PortType.LPT)
                    {
                        _lpt.Close();
                    }
                    _lpt = new PortLpt();
                    _boxPortType = PortType.LPT;
                    //店长版升级时，不需要初始化LPT
                    if (!RetailGlobal.isInitSystem)
                    {
                        if (!_lpt.Open(_port))
                        {
                            MsgBox.Show(string.Format(Language.GetString("#0225"), _port), RetailGlobal.AppTitle);
                        }
                    }
                }
                else
                {
                    // Any other port name, including "NONE", sends the drawer through the printer.
                    _printer = printer;
                }
            }
        }

        /// <summary>
        /// 关闭端口资源
        /// </summary>
        public void Close()
        {
            // Only the serial or parallel port is released here. _printer and the parsed command
            // bytes stay set.
            if (_boxPortType == PortType.COM)
            {
                _com.Close();
            }
            else if (_boxPortType == PortType.LPT)
            {
                _lpt.Close();
            }
            _boxPortType = PortType.NONE;
            _port = "NONE";
        }

        /// <summary>
        /// 打开钱箱
        /// </summary>
        public void OpenCashBox()
        {

            #region  读取配置文件[自定义钱箱驱动程序]
            // When an OSD writer is configured, it shows the drawer opening.
            if (null != RetailGlobal.DevOSDWriter)
            {
                RetailGlobal.DevOSDWriter.Send("开钱箱");
            }
            string sptr = IniFileHelper.GetLocalSysParam("pos", "drawer", "NONE", RetailGlobal.InitFile);
            // Each call reopens the global drawer with the drawer port from the init file and the
            // global printer. The routing checks below still read this instance's own fields.
            RetailGlobal.PosCashBox.Open(sptr, RetailGlobal.PosPrinter);
            string sptr1 = IniFileHelper.GetLocalSysParam("PricingScale", "com_machine",
                                                             "", RetailGlobal.InitFile);

            if (!string.IsNullOrEmpty(sptr1))
            {
                // When the configured scale is the ismart scale, the drawer is opened through that
                // device and no other route is tried.
                if ((sptr1.Trim() == "托利多ismartPC秤"))
                {
                    TLDISMART.OpenCashDrawerEx_stdcall();
                    return;
                }
            }

            sptr = IniFileHelper.GetLocalSysParam("pos", "drawer", "NONE", RetailGlobal.InitFile);
            // When the drawer setting is "钱箱驱动文件", DrawerCommand holds a program path. If that
            // file exists, the program is started and the call blocks until it exits. If it does
            // not, execution falls through to the printer and byte routes.
            if (sptr == "钱箱驱动文件" && !string.IsNullOrEmpty(RetailGlobal.PosCashBox.DrawerCommand))
            {
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                string kxfilename = RetailGlobal.PosCashBox.DrawerCommand;
                if (System.IO.File.Exists(kxfilename))
                {
                    psi.FileName = kxfilename;
                    System.Diagnostics.Process proc = System.Diagnostics.Process.Start(psi);
                    proc.WaitForExit();
                    return;
                }
            }
            #endregion
            if (_printer != null)
            {
                // For a Windows printer with Isopdbydrv set, a one-line print job of "." is sent,
                // and the raw command bytes are never used.
                if (_printer.IsWindowPrinter && RetailGlobal.Isopdbydrv)
                {
                    //必须打印数据
                    List<t_pos_printer_out> list = new List<t_pos_printer_out>();
                    list.Add(new t_pos_printer_out() { BigFont = false, Text = "." });
                    _printer.PrintOut(list);
                    return;
                }
            }
            // Without parsed bytes, no port or printer write is attempted.
            if (null == this._instruction)
                return;
            // A printer whose name is not "NONE" takes precedence. Otherwise the bytes go to the
            // open COM or LPT port, and nothing is sent when neither port is open.
            if (_printer != null && _printer.PrinterName != "NONE")
            {
                _printer.PrintOut(this._instruction);
            }
            else
            {
                if (_boxPortType == PortType.COM)
                {
                    _com.Write(_instruction);
                }
                if (_boxPortType == PortType.LPT)
                {
                    _lpt.Write(_instruction);
                }
            }
        }

        #region IDisposable 成员

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Dispose only closes the serial or parallel port, as Close does.
            Close();
        }

        #endregion
    }
}

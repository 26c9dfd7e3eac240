/*
 * Drives a point-of-sale customer display in one of three ways: through the display object's own
 * DLL wrapper, through the native VC110_* calls for one named device, or by writing configured
 * byte commands to a serial port. Open looks up the device configuration by name, opens the port
 * and turns the comma-separated command strings into byte arrays held in fields. Display, both
 * SendClearCmd overloads and Close then read those fields and the shared PortCom, so Open must run
 * first, and a null field means that step is skipped. ConvertCmd merges row text into a template
 * by replacing a placeholder byte, and flags on RetailGlobal decide whether anything is sent and
 * which label and amount appear.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Models;
using ViceController;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 顾客显示器(客显). 
    /// </summary>
    public class CustDisplay : IDisposable
    {
        /// <summary>
        /// 执行指令的延时时间 
        /// </summary>
        const int _cmd_sleep = 30;

        /// <summary>
        /// 初始化VC110语音信号灯显示器.
        /// </summary>
        [DllImport("HSDisplay.dll", EntryPoint = "VC110_Init")]
        static extern bool VC110_Init();

        /// <summary>
        /// 清空VC110语音信号灯显示器.
        /// </summary>
        [DllImport("HSDisplay.dll", EntryPoint = "VC110_Cls")]
        static extern bool VC110_Cls();

        /// <summary>
        /// VC110语音信号灯显示器显示.
        /// </summary>
        [DllImport("HSDisplay.dll", EntryPoint = "VC110_Display")]
        static extern bool VC110_Display(int nTransType, string pAmount, int nAmountLen);


        /// <summary>
        /// Returns false until Open has loaded a configuration, and after that true only when the
        /// configuration's dev_std value is 1.
        /// </summary>
        public bool IsStandard {
            get {
                if (_displayer == null)
                    return false;
                return _displayer.dev_std == 1;
            }
        }

        /// <summary>
        /// Joins the leading pieces of strArray while their combined byte count under
        /// Encoding.Default stays within interceptCount, and stops at the first piece that would
        /// exceed it. Example: on a code page that uses two bytes per Chinese character,
        /// {"合","计","1"} with interceptCount 4 counts 2, then 4, then 5 &gt; 4, so the result is
        /// "合计". An empty array, or a first piece that is already over the limit, yields
        /// string.Empty.
        /// </summary>
        public static string SubChar(string[] strArray, int interceptCount)
        {
            // i is the running byte total. Offset is overwritten with the current piece's byte
            // count before it is used, so its starting value of 1 has no effect.
            int i =0;
            System.Text.StringBuilder subString  = new System.Text.StringBuilder();
            int Offset =1;
            for (int ic = 0; ic < strArray.Length; ic++)
            {
                // Byte counts depend on the system's default code page, so the same text can
                // measure differently on machines with different code pages.
                Offset=System.Text.Encoding.Default.GetByteCount(strArray[ic].ToString());
                i +=Offset;
                // The loop breaks at the first overflow instead of skipping that piece, so the
                // result is always a prefix of the input and a later, shorter piece is never
                // appended.
                if (i > interceptCount)
                    break;
                else
                    subString.Append(strArray[ic]);                                          
            }            
            if (subString.Length > 0)
                return subString.ToString();
            else
                return string.Empty;            
        }  

        /// <summary>
        /// 释放客显资源.
        /// </summary>
        public void Dispose()
        {
            // Dispose only closes the device. _displayer and the command arrays keep their values,
            // so a later Open on the same instance replaces only the fields whose configuration
            // strings are present.
            this.Close();
        }

        /// <summary>
        /// 打开客显.
        /// </summary>
        /// <param name="port">客显COM口</param>
        /// <returns>操作成功:true,操作失败:false.</returns>
        public bool Open(string name, string port)
        {
            // The early returns for empty names, "NONE" or a non-COM port happen before any field
            // is assigned, so a previous configuration and port stay in place.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(port))
                return false;

            if (name == "NONE" || port == "NONE")
                return false;

            // ToUpper makes the prefix test ignore case. The characters after the first three are
            // parsed later as the port number, so "com3" passes here and becomes port 3.
            if (!port.ToUpper().StartsWith("COM"))
                return false;

            _port = port;
            // _com is created before the DLL check, so in DLL mode it is non-null but not opened
            // by this method. That lets Display's null check on _com pass in DLL mode.
            _com = new PortCom();

            // A missing configuration shows the localized message with the device name and returns
            // false. By then _port and the new _com have already been assigned.
            _displayer = RetailGlobal.Bll.GetPosDisplay(name);
            if (_displayer == null)
            {
                MsgBox.Show(string.Format(Language.GetString("#0245"), name), RetailGlobal.AppTitle);
                return false;
            }
            //DLL方式
            if (_displayer.IsDLL)
            {
                // In DLL mode the wrapper gets the port name and handles the device itself. No
                // serial settings or command strings are parsed, so every command field keeps its
                // earlier value, and Open returns true once the wrapper's Open returns.
                _displayer.CustDisplayDLL.Port = _port;
                _displayer.CustDisplayDLL.Open();
                return true;
            }

            // The port number comes from the text after "COM". Baud rate, parity, data bits and
            // stop bits come from the configuration, with parity converted through Convert.ToChar.
            // A conversion error, for example "COM" with no digits, which makes Substring(3)
            // empty, is logged and shown. So is a failed open. In both cases Open carries on and
            // still returns true.
            try
            {
                //这里在XML表格中如果没有相应的配置，尝试打开串口时会出错出错返回的是False
                if (!_com.Open(Convert.ToInt32(_port.Substring(3)), Convert.ToInt32(_displayer.baudrate),
                    Convert.ToChar(_displayer.parity), Convert.ToByte(_displayer.databit), Convert.ToByte(_displayer.stopbit)))
                {
                    // A failed open only shows the localized message with the port name, and
                    // execution continues into command parsing.
                    MsgBox.Show(string.Format(Language.GetString("#0244"), _port), RetailGlobal.AppTitle);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MsgBox.Show("初始化客显时，" + ex.Message, RetailGlobal.AppTitle);
            }

            // The named VC110 device is set up only through the native VC110_Init call. No command
            // strings are parsed for it, and the flag it returns is not checked.
            if (name == "海信HK_VC110acbd")
            {
                VC110_Init();
            }
            else
            {
                try
                {
                    // Each command string is a comma-separated list of decimal numbers: "12, 34"
                    // becomes {12, 34}. Tokens are trimmed, read as Int16 and then narrowed to a
                    // byte, so a value above 255, a negative value or a non-number throws and
                    // lands in the catch below.
                    if (!string.IsNullOrEmpty(_displayer.init_cmd))
                    {
                        string[] cs = _displayer.init_cmd.Split(',');
                        if (cs.Length > 0)
                        {
                            byte[] cmd = new byte[cs.Length];
                            for (int i = 0; i < cs.Length; i++)
                            {
                                cmd[i] = Convert.ToByte(Convert.ToInt16(cs[i].Trim()));
                            }
                            // The init command is the only one sent during Open. The thread then
                            // pauses for _cmd_sleep (30 ms) before anything else can be written.
                            _com.Write(cmd);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                    }
                    if (!string.IsNullOrEmpty(_displayer.disp_cmd_10))
                    {
                        // The x0 and x2 templates are parsed without "d" handling, so a "d" token
                        // in them throws a FormatException and stops the remaining parsing.
                        string[] css = _displayer.disp_cmd_10.Split(',');
                        if (css.Length > 0)
                        {
                            // The disp_cmd_* strings are stored here, not sent. Display and
                            // SendClearCmd later write, for each row, template x0 as stored, then
                            // x1 with the row text spliced in, then x2 as stored.
                            _cmd_line_10 = new byte[css.Length];
                            for (int i = 0; i < css.Length; i++)
                            {
                                _cmd_line_10[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(_displayer.disp_cmd_11))
                    {
                        string[] css = _displayer.disp_cmd_11.Split(',');
                        if (css.Length > 0)
                        {
                            _cmd_line_11 = new byte[css.Length];
                            for (int i = 0; i < css.Length; i++)
                            {
                                // A "d" token, in any case, is stored as byte 100, the placeholder
                                // that ConvertCmd replaces with the row's text. A literal 100 in
                                // the list is stored as the same byte, and only the first such
                                // byte in a template is replaced.
                                if (css[i].Trim().Equals("d", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    _cmd_line_11[i] = 100;
                                }
                                else
                                {
                                    _cmd_line_11[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(_displayer.disp_cmd_12))
                    {
                        string[] css = _displayer.disp_cmd_12.Split(',');
                        if (css.Length > 0)
                        {
                            _cmd_line_12 = new byte[css.Length];
                            for (int i = 0; i < css.Length; i++)
                            {
                                if (css[i].Trim().Equals("d", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    _cmd_line_12[i] = 100;
                                }
                                else
                                {
                                    _cmd_line_12[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                    }
                    // The second-row templates are parsed only when disp_lines is 2. For any other
                    // value, _cmd_line_20/21/22 keep whatever they held before.
                    if (_displayer.disp_lines == 2)
                    {
                        if (!string.IsNullOrEmpty(_displayer.disp_cmd_20))
                        {
                            string[] css = _displayer.disp_cmd_20.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_line_20 = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    _cmd_line_20[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_displayer.disp_cmd_21))
                        {
                            string[] css = _displayer.disp_cmd_21.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_line_21 = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    if (css[i].Trim().Equals("d", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        _cmd_line_21[i] = 100;
                                    }
                                    else
                                    {
                                        _cmd_line_21[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                    }
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_displayer.disp_cmd_22))
                        {
                            string[] css = _displayer.disp_cmd_22.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_line_22 = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    if (css[i].Trim().Equals("d", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        _cmd_line_22[i] = 100;
                                    }
                                    else
                                    {
                                        _cmd_line_22[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                    }
                                }
                            }
                        }
                    }
                    // The backlight and the price, total, paid and change indicator commands are
                    // parsed only when disp_light is 1. Every light write in this class is guarded
                    // by the same condition.
                    if (_displayer.disp_light == 1)
                    {
                        if (!string.IsNullOrEmpty(_displayer.disp_black))
                        {
                            string[] css = _displayer.disp_black.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_light_black = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    _cmd_light_black[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_displayer.disp_price))
                        {
                            string[] css = _displayer.disp_price.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_light_price = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    _cmd_light_price[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_displayer.disp_total))
                        {
                            string[] css = _displayer.disp_total.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_light_total = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    _cmd_light_total[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_displayer.disp_paid))
                        {
                            string[] css = _displayer.disp_paid.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_light_paid = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    _cmd_light_paid[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_displayer.disp_chge))
                        {
                            string[] css = _displayer.disp_chge.Split(',');
                            if (css.Length > 0)
                            {
                                _cmd_light_chge = new byte[css.Length];
                                for (int i = 0; i < css.Length; i++)
                                {
                                    _cmd_light_chge[i] = Convert.ToByte(Convert.ToInt16(css[i].Trim()));
                                }
                            }
                        }
                    }



                }
                catch (Exception ex)
                {
                    // A parse error stops parsing at that point. Arrays already built stay
                    // assigned, and later ones keep their previous values (null on a first Open).
                    // Open still returns true after the message.
                    Logger.Error(ex);
                    MsgBox.Show("初始化客显指令失败，请检查客显指令！" + ex.Message, RetailGlobal.AppTitle);
                }
            }
            // A true result means only that a configuration was found and the port name was
            // accepted. It does not mean the port opened or the commands parsed.
            return true;
        }

        /// <summary>
        /// 关闭客显.
        /// </summary>
        public void Close()
        {
            // Close does nothing before a configuration has been loaded.
            if (_displayer == null)
                return;

            //DLL方式
            if (_displayer.IsDLL)
            {
                // DLL mode closes through the display object only. The _com created by Open is
                // left untouched in this mode.
                _displayer.CustDisplayDLL.Close();
                return;
            }

            // The fields are kept after closing. Display still passes its null checks and then
            // depends on PortCom's Opened flag to stop sending.
            if (_com != null)
                _com.Close();
        }

        /// <summary>
        /// 在客显上显示数据.
        /// </summary>
        /// <param name="state">POS机的运行状态(收银机/付款/付款结束找零)</param>
        /// <param name="itemName">当前商品名称</param>
        /// <param name="itemQty">商品数量</param>
        /// <param name="line1">第1行显示内容</param>
        /// <param name="line2">第2行显示内容</param>
        /// <param name="infoType">信息子标题:UPC,品名...</param>
        public void Display(PosOpState state, string itemName, string itemQty, string line1, string line2, string infoType)
        {
            // Nothing is shown when the device is not set up or when any of these global modes
            // apply: RetailGlobal.HaveWG is set, the vice manager's ViceFromStatus is 0, or
            // DoubleModule is "1" or "2". The HaveWG test here is the reverse of the one that lets
            // the parameterless SendClearCmd run.
            if (_com == null || _displayer == null || RetailGlobal.HaveWG || ViceManager.GetViceManager().ViceFromStatus == 0 || RetailGlobal.DoubleModule == "1" || RetailGlobal.DoubleModule == "2") return;

            //DLL方式
            if (_displayer.IsDLL)
            {
                string strOut = "";
                string realOut = "";
                int count = 0;
                // DLL mode measures each text by growing count one byte at a time until SubChar
                // returns the whole string or count passes disp_length. Example: "合计：12.5" is ten
                // bytes on a two-byte code page; with disp_length 20 the loop stops at count 10
                // with the full text, but with disp_length 8 it ends at count 9 holding "合计：12.".
                switch (state)
                {
                    case PosOpState.PAY:
                        strOut = "合计：" + line2;
                        while (realOut != strOut && count <= Convert.ToInt32(_displayer.disp_length))
                        {
                            count++;
                            realOut = SubChar(SIString.toStringArray(strOut), count);
                        }
                        // Payment and change show an empty first line and the labelled amount from
                        // line2 on the second line.
                        _displayer.CustDisplayDLL.ShowLine(1, string.Empty, 0);
                        _displayer.CustDisplayDLL.ShowLine(2, realOut, count);
                        break;
                    case PosOpState.CHG:
                        strOut = "找零：" + line2;
                        while (realOut != strOut && count <= Convert.ToInt32(_displayer.disp_length))
                        {
                            count++;
                            realOut = SubChar(SIString.toStringArray(strOut), count);
                        }
                        _displayer.CustDisplayDLL.ShowLine(1, string.Empty, 0);
                        _displayer.CustDisplayDLL.ShowLine(2, realOut, count);
                        break;
                    default:
                        count = 0;
                        while (realOut != itemName && count <= Convert.ToInt32(_displayer.disp_length))
                        {
                            count++;
                            realOut = SubChar(SIString.toStringArray(itemName), count);
                        }
                        // ShowLine receives the full itemName together with the byte count
                        // measured by the loop above.
                        _displayer.CustDisplayDLL.ShowLine(1, itemName, count);
                        if (RetailGlobal.MoneyDispWay.Equals("0"))
                        {
                            strOut = "合计：" + line2;
                            count = 0;
                            while (realOut != strOut && count <= Convert.ToInt32(_displayer.disp_length))
                            {
                                count++;
                                realOut = SubChar(SIString.toStringArray(strOut), count);
                            }
                            _displayer.CustDisplayDLL.ShowLine(2, realOut, count);
                        }
                        else
                        {
                            strOut = "小计：" + line1;
                            count = 0;
                            while (realOut != strOut && count <= Convert.ToInt32(_displayer.disp_length))
                            {
                                count++;
                                realOut = SubChar(SIString.toStringArray(strOut), count);
                            }
                            _displayer.CustDisplayDLL.ShowLine(2, realOut, count);
                        }                        
                        break;
                }
                // DLL mode returns here, so none of the serial paths below run.
                return;
            }
            
            if (_com == null || _displayer == null)
                return;

            // When PortCom does not report the port as opened, Display returns without sending
            // anything instead of throwing.
            if (!_com.Opened)
                return;

            //国标信号灯语音电子显示器
            if (_displayer.dev_name == "海信HK_VC110acbd")
            {
                // This device takes a numeric transaction type plus the amount text. PAY sends
                // line2 as type 3, CHG sends line2 as type 4, and other states send type 2 (total)
                // or type 1 (subtotal).
                switch (state)
                {
                    case PosOpState.PAY:
                        // The length passed is the .NET character count of the amount text. The
                        // string itself is marshalled as ANSI, the DllImport default.
                        VC110_Display(3, line2, line2.Length);
                        break;
                    case PosOpState.CHG:
                        VC110_Display(4, line2, line2.Length);
                        break;
                    default:
                        if (RetailGlobal.MoneyDispWay.Equals("0"))
                        {
                            VC110_Display(2, line2, line2.Length);
                        }
                        else
                        {
                            VC110_Display(1, line1, line1.Length);
                        }
                        break;
                }
                // This device does not use itemName or infoType, and nothing is written to the
                // serial port for it.
                return;
            }

            // cmd receives each ConvertCmd result. ConvertCmd returns null only for an empty
            // template, which is why each templated write below is guarded.
            byte[] cmd = null;

            //特殊指令
            if (state == PosOpState.CMD)
            {
                // In CMD state, line1 is written as raw bytes in the default code page. No labels,
                // light commands or line templates are added.
                _com.Write(System.Text.Encoding.Default.GetBytes(line1));
                System.Threading.Thread.Sleep(_cmd_sleep); //这里减少睡眠时间可以增加客显刷新流畅度.
                return;
            }

            //资安客显处理
            if (_displayer.disp_lang.Equals("di"))
            {
                // For disp_lang "di", amounts are sent without labels or padding, in this order:
                // lights, then the row 1 templates, then the row 2 templates.
                if (_displayer.disp_light == 1)
                {
                    //背光
                    if (_cmd_light_black != null)
                    {
                        _com.Write(_cmd_light_black);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                    //价格黄灯
                    switch (state)
                    {
                        // In this branch the default state lights the total indicator when
                        // MoneyDispWay is "0" and the price indicator otherwise; the non-"di"
                        // branch below always uses the price indicator. The pause runs even when
                        // the chosen light template is null.
                        case PosOpState.PAY:
                            if (_cmd_light_total != null)
                                _com.Write(_cmd_light_total);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                            break;
                        case PosOpState.CHG:
                            if (_cmd_light_chge != null)
                                _com.Write(_cmd_light_chge);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                            break;
                        default:
                            if (RetailGlobal.MoneyDispWay.Equals("0"))
                            {
                                if (_cmd_light_total != null)
                                    _com.Write(_cmd_light_total);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                            else
                            {
                                if (_cmd_light_price != null)
                                    _com.Write(_cmd_light_price);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }                            
                            break;
                    }
                }

                // The row 1 prefix goes out unchanged before the templated row.
                if (_cmd_line_10 != null)
                {
                    _com.Write(_cmd_line_10);
                    System.Threading.Thread.Sleep(_cmd_sleep);
                }

                // On two-line devices, row 1 shows line1, or no text in payment and change,
                // leaving only the template bytes, while row 2 shows line2. A single-line device
                // shows line1 only when MoneyDispWay is "1" outside payment and change, and line2
                // otherwise.
                if (_cmd_line_11 != null)
                {
                    if (_displayer.disp_lines == 2)
                    {
                        if (state == PosOpState.PAY || state == PosOpState.CHG)
                        {
                            // GetBytes("") is empty, so ConvertCmd just removes the placeholder
                            // byte: {12, 100, 34} becomes {12, 34}.
                            cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(""));
                        }
                        else
                        {
                            cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line1));
                        }
                        
                    }
                    else { //单行显示，金额在第一行显示
                        if (RetailGlobal.MoneyDispWay.Equals("1") && state != PosOpState.PAY && state != PosOpState.CHG)
                        {
                            cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line1));
                        }
                        else
                        {
                            cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line2));
                        }
                    }
                    if (cmd != null)
                        _com.Write(cmd);
                    // The pause does not depend on cmd, so each templated row costs one _cmd_sleep
                    // whether or not anything was written.
                    System.Threading.Thread.Sleep(_cmd_sleep);
                }
               
                if (_cmd_line_12 != null)
                {
                    _com.Write(_cmd_line_12);
                    System.Threading.Thread.Sleep(_cmd_sleep);
                }

                // The second-row templates are written only for two-line devices. _cmd_line_20 and
                // _cmd_line_22 go out unchanged before and after the templated _cmd_line_21.
                if (_displayer.disp_lines == 2)
                {
                    if (_cmd_line_20 != null)
                    {
                        _com.Write(_cmd_line_20);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                    if (_cmd_line_21 != null)
                    {
                        cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line2));
                        if (cmd != null)
                            _com.Write(cmd);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                    if (_cmd_line_22 != null)
                    {
                        _com.Write(_cmd_line_22);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                }
            }
            else
            {
                // line_2 holds the label and line_1 the finished text of the row being built. Both
                // are reused when the second row is built.
                string line_1 = "";
                string line_2 = "";

                // The non-"di" branch adds text labels and right-aligns amounts to disp_length.
                if (_displayer.disp_light == 1)
                {
                    //背光
                    if (_cmd_light_black != null)
                    {
                        _com.Write(_cmd_light_black);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                    //价格黄灯
                    switch (state)
                    {
                        case PosOpState.PAY:
                            if (_cmd_light_total != null)
                                _com.Write(_cmd_light_total);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                            break;
                        case PosOpState.CHG:
                            if (_cmd_light_chge != null)
                                _com.Write(_cmd_light_chge);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                            break;
                        default:
                            if (_cmd_light_price != null)
                                _com.Write(_cmd_light_price);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                            break;
                    }
                }

                // The row 1 prefix is written on single-line devices too, before the labelled row.
                if (_cmd_line_10 != null)
                {
                    _com.Write(_cmd_line_10);
                    System.Threading.Thread.Sleep(_cmd_sleep);
                }

                // Single-line devices show one label plus an amount. disp_lang "en" gives English
                // labels and any other value gives Chinese ones. The subtotal label is picked only
                // when MoneyDispWay is "1" outside payment and change.
                if (_displayer.disp_lines == 1)
                {
                    if (_displayer.disp_lang.Equals("en"))
                    {
                        if (state == PosOpState.PAY)
                            line_2 = "TOT:";
                        else if (state == PosOpState.CHG)
                            line_2 = "CHG:";
                        else
                        {
                            if (RetailGlobal.MoneyDispWay == "1")
                                line_2 = "SUB:";
                            else
                                line_2 = "TOT:";
                        }
                    }
                    else
                    {
                        if (state == PosOpState.PAY)
                            line_2 = "合计:";
                        else if (state == PosOpState.CHG)
                            line_2 = "找零:";
                        else
                        {
                            if (RetailGlobal.MoneyDispWay == "1")
                                line_2 = "小计:";
                            else
                                line_2 = "合计:";
                        }
                    }
                    // The amount is line1 only in PLU state with MoneyDispWay "1"; every other
                    // case uses line2.
                    if (RetailGlobal.MoneyDispWay.Equals("1") && state == PosOpState.PLU)
                    {
                        // The label is padded so that label plus amount fill disp_length
                        // characters. Example: disp_length 20 with "TOT:" and "12.50" gives "TOT:"
                        // padded to 15 followed by "12.50", 20 characters in all. When the two
                        // already reach the width they are joined with no padding and no trimming.
                        // Lengths count .NET characters, so a Chinese label can take more bytes
                        // than its Length once encoded.
                        if ((line_2.Length + line1.Length) >= _displayer.disp_length)
                            line_1 = line_2 + line1;
                        else                            
                            line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line1.Length) + line1;
                    }
                    else
                    {
                        if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                            line_1 = line_2 + line2;
                        else
                            line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                    }
                    if (_cmd_line_11 != null)
                    {
                        // ConvertCmd places the encoded row in _cmd_line_11 at its placeholder. If
                        // that template has no "d", the row text is not sent, only the template
                        // bytes.
                        cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                        if (cmd != null)
                            _com.Write(cmd);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                    // _cmd_line_12 follows the row unchanged. Single-line devices get no
                    // second-row templates.
                    if (_cmd_line_12 != null)
                    {
                        _com.Write(_cmd_line_12);
                        System.Threading.Thread.Sleep(_cmd_sleep);
                    }
                }
                else
                {
                    //是否显示更多客显信息,比如小计
                    if (RetailGlobal.IsDisPlayerMoreInfo)
                    {
                        // With IsDisPlayerMoreInfo set, row 1 shows infoType and the item name,
                        // right-aligned, in PLU state and is blank otherwise, and row 2 shows a
                        // labelled amount. Here disp_lang "cn" picks Chinese labels and any other
                        // value English, the opposite default to the single-line branch.
                        if (_displayer.disp_lang.Equals("cn"))
                        {
                            if (state == PosOpState.PLU)
                                line_2 = "小计:";
                            else if (state == PosOpState.CHG)
                                line_2 = "找零:";
                            else
                                line_2 = "合计:";
                        }
                        else
                        {
                            if (state == PosOpState.PLU)
                                line_2 = "SUB:";
                            else if (state == PosOpState.CHG)
                                line_2 = "CHG:";
                            else
                                line_2 = "TOT:";
                        }
                        // Uses the same padding rule as the amount rows, with infoType on the left
                        // and itemName aligned to the right edge.
                        if (state == PosOpState.PLU)
                        {
                            if ((infoType.Length + itemName.Length) >= _displayer.disp_length)
                                line_1 = infoType + itemName;
                            else
                                line_1 = infoType.PadRight(Convert.ToInt32(_displayer.disp_length) - itemName.Length) + itemName;
                        }
                        else
                        {
                            line_1 = "";
                        }
                       
                        if (_cmd_line_11 != null)
                        {
                            cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                            if (cmd != null)
                                _com.Write(cmd);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                        if (_cmd_line_12 != null)
                        {
                            _com.Write(_cmd_line_12);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }

                        if (_cmd_line_21 != null)
                        {
                            //小计金额
                            if (state == PosOpState.PLU)
                            {
                                // In PLU state row 2 carries the subtotal line1 under "小计:" or
                                // "SUB:". In other states it carries line2 under the change or
                                // total label chosen above.
                                if ((line_2.Length + line1.Length) >= _displayer.disp_length)
                                    line_1 = line_2 + line1;
                                else
                                    line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line1.Length) + line1;
                            }
                            else
                            {
                                if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                    line_1 = line_2 + line2;
                                else
                                    line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                            }
                            cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line_1));
                            if (cmd != null)
                                _com.Write(cmd);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                    }
                    else
                    {

                        // Without extra info, row 1 shows only the labelled subtotal in PLU state
                        // and is blank otherwise, and row 2 shows the labelled total or change
                        // from line2.
                        if (_displayer.disp_lang.Equals("cn"))
                        {
                            if (state == PosOpState.PLU)
                                line_2 = "小计:";
                        }
                        else
                        {
                            if (state == PosOpState.PLU)
                                line_2 = "SUB:";
                        }
                        if (state == PosOpState.PLU)
                        {
                            if ((line_2.Length + line1.Length) >= _displayer.disp_length)
                                line_1 = line_2 + line1;
                            else
                                line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line1.Length) + line1;
                        }
                        else
                        {
                            // The blank row still goes through _cmd_line_11, so the template bytes
                            // are sent with no text spliced in.
                            line_1 = "";
                        }
                        if (_cmd_line_11 != null)
                        {
                            cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                            if (cmd != null)
                                _com.Write(cmd);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                        if (_cmd_line_12 != null)
                        {
                            _com.Write(_cmd_line_12);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }

                        if (_cmd_line_20 != null)
                        {
                            _com.Write(_cmd_line_20);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                        if (_cmd_line_21 != null)
                        {
                            // The label is reassigned here because line_2 still holds the subtotal
                            // label, or "", from the first row.
                            if (_displayer.disp_lang.Equals("cn"))
                            {
                                if (state == PosOpState.CHG)
                                    line_2 = "找零:";
                                else
                                    line_2 = "合计:";
                            }
                            else
                            {
                                if (state == PosOpState.CHG)
                                    line_2 = "CHG:";
                                else
                                    line_2 = "TOT:";
                            }
                            // Uses the same right-alignment as the other rows. For example, "找零:"
                            // (3 characters) with "5.00" and disp_length 20 pads the label to 16
                            // characters before the amount.
                            if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                line_1 = line_2 + line2;
                            else
                                line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                            cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line_1));
                            if (cmd != null)
                                _com.Write(cmd);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }                        

                        if (_cmd_line_22 != null)
                        {
                            _com.Write(_cmd_line_22);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Writes a short run of random amounts to the display, ending with "0.1", using the same
        /// templates and layout rules as Display with each amount in place of the row text. It runs
        /// only when HaveWG is not set. Any exception is swallowed by the empty catch, so callers
        /// never see a failure.
        /// </summary>
        public void SendClearCmd(PosOpState state)
        {
            try
            {
                if (_com == null || _displayer == null || !_com.Opened || RetailGlobal.HaveWG)
                    return;

                byte[] cmd = null;
                // Next(2, 5) returns 2, 3 or 4 and the loop counts down to 0, giving three to five
                // passes. Each pass with a > 0 sends a random amount, and the final pass, with a
                // equal to 0, sends "0.1".
                string line2 = "0.1";
                //特殊指令
                for (int a = new Random().Next(2, 5); a > -1; a--)
                {

                    if (a > 0)
                    {
                        // Next(1, 99) returns 1 to 98, so each amount is a whole part from 1 to 98
                        // plus a fraction from 0.01 to 0.98: draws of 37 and 42 give 37.42.
                        // ToString uses the current culture's decimal separator.
                        line2 = Math.Round(new Random().Next(1, 99) + (new Random().Next(1, 99) / 100.00), 2, MidpointRounding.AwayFromZero).ToString();
                    }
                    else
                    {
                        line2 = "0.1";
                    }
                    // In CMD state only the first random amount is written, as raw bytes, and the
                    // method returns on that first pass.
                    if (state == PosOpState.CMD)
                    {
                        _com.Write(System.Text.Encoding.Default.GetBytes(line2));
                        System.Threading.Thread.Sleep(_cmd_sleep); //这里减少睡眠时间可以增加客显刷新流畅度.
                        return;
                    }

                    //资安客显处理
                    if (_displayer.disp_lang.Equals("di"))
                    {
                        // The "di" branch repeats Display's order of lights, row 1 and row 2. Here
                        // a pause follows a write only when the template was present.
                        if (_displayer.disp_light == 1)
                        {
                            //背光
                            if (_cmd_light_black != null)
                            {
                                _com.Write(_cmd_light_black);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                            //价格黄灯
                            switch (state)
                            {
                                case PosOpState.PAY:
                                    if (_cmd_light_total != null)
                                    {
                                        _com.Write(_cmd_light_total);
                                        System.Threading.Thread.Sleep(_cmd_sleep);
                                    }

                                    break;
                                case PosOpState.CHG:
                                    if (_cmd_light_chge != null)
                                    {
                                        _com.Write(_cmd_light_chge);
                                        System.Threading.Thread.Sleep(_cmd_sleep);
                                    }

                                    break;
                                default:
                                    if (RetailGlobal.MoneyDispWay.Equals("0"))
                                    {
                                        if (_cmd_light_total != null)
                                        {
                                            _com.Write(_cmd_light_total);
                                            System.Threading.Thread.Sleep(_cmd_sleep);
                                        }
                                    }
                                    else
                                    {
                                        if (_cmd_light_price != null)
                                        {
                                            _com.Write(_cmd_light_price);
                                            System.Threading.Thread.Sleep(_cmd_sleep);
                                        }
                                    }
                                    break;
                            }
                        }
                        if (_cmd_line_10 != null)
                        {
                            _com.Write(_cmd_line_10);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }
                        // Two-line devices get no text on row 1 in payment and change states. A
                        // single-line device always gets the amount, whereas Display can choose
                        // line1 there depending on MoneyDispWay.
                        if (_cmd_line_11 != null)
                        {
                            if (_displayer.disp_lines == 2)
                            {
                                if (state == PosOpState.PAY || state == PosOpState.CHG)
                                {
                                    cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(""));
                                }
                                else
                                {
                                    cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line2));
                                }

                            }
                            else
                            {
                                cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line2));
                            }

                            if (cmd != null)
                            {
                                _com.Write(cmd);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }

                        }

                        if (_cmd_line_12 != null)
                        {
                            _com.Write(_cmd_line_12);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }

                        if (_displayer.disp_lines == 2)
                        {
                            if (_cmd_line_20 != null)
                            {
                                _com.Write(_cmd_line_20);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                            if (_cmd_line_21 != null)
                            {
                                cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line2));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                    System.Threading.Thread.Sleep(_cmd_sleep);
                                }

                            }
                            if (_cmd_line_22 != null)
                            {
                                _com.Write(_cmd_line_22);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                        }
                    }
                    else
                    {
                        // Unlike Display, the non-"di" branch here writes no light commands.
                        string line_1 = "";
                        string line_2 = "";

                        if (_cmd_line_10 != null)
                        {
                            _com.Write(_cmd_line_10);
                            System.Threading.Thread.Sleep(_cmd_sleep);
                        }

                        // The single-line layout uses the same labels as Display, always paired
                        // with the random amount.
                        if (_displayer.disp_lines == 1)
                        {
                            if (_displayer.disp_lang.Equals("en"))
                            {
                                if (state == PosOpState.PAY)
                                    line_2 = "TOT:";
                                else if (state == PosOpState.CHG)
                                    line_2 = "CHG:";
                                else
                                {
                                    if (RetailGlobal.MoneyDispWay == "1")
                                        line_2 = "SUB:";
                                    else
                                        line_2 = "TOT:";
                                }
                            }
                            else
                            {
                                if (state == PosOpState.PAY)
                                    line_2 = "合计:";
                                else if (state == PosOpState.CHG)
                                    line_2 = "找零:";
                                else
                                {
                                    if (RetailGlobal.MoneyDispWay == "1")
                                        line_2 = "小计:";
                                    else
                                        line_2 = "合计:";
                                }
                            }
                            if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                line_1 = line_2 + line2;
                            else
                                line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                            if (_cmd_line_11 != null)
                            {
                                cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                    System.Threading.Thread.Sleep(_cmd_sleep);
                                }

                            }
                            if (_cmd_line_12 != null)
                            {
                                _com.Write(_cmd_line_12);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                        }
                        else
                        {
                            if (_displayer.disp_lang.Equals("cn"))
                            {
                                if (state == PosOpState.PLU)
                                    line_2 = "小计:";
                            }
                            else
                            {
                                if (state == PosOpState.PLU)
                                    line_2 = "SUB:";
                            }
                            // In the two-line layout, row 1 carries the subtotal label and amount
                            // only in PLU state, and row 2 the total or change label and amount.
                            if (state == PosOpState.PLU)
                            {
                                if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                    line_1 = line_2 + line2;
                                else
                                    line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                            }
                            else
                            {
                                line_1 = "";
                            }
                            if (_cmd_line_11 != null)
                            {
                                cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                    System.Threading.Thread.Sleep(_cmd_sleep);
                                }

                            }
                            if (_cmd_line_12 != null)
                            {
                                _com.Write(_cmd_line_12);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }


                            if (_cmd_line_20 != null)
                            {
                                _com.Write(_cmd_line_20);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                            if (_cmd_line_21 != null)
                            {
                                if (_displayer.disp_lang.Equals("cn"))
                                {
                                    if (state == PosOpState.CHG)
                                        line_2 = "找零:";
                                    else
                                        line_2 = "合计:";
                                }
                                else
                                {
                                    if (state == PosOpState.CHG)
                                        line_2 = "CHG:";
                                    else
                                        line_2 = "TOT:";
                                }
                                if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                    line_1 = line_2 + line2;
                                else
                                    line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                                cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line_1));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                    System.Threading.Thread.Sleep(_cmd_sleep);
                                }

                            }

                            if (_cmd_line_22 != null)
                            {
                                _com.Write(_cmd_line_22);
                                System.Threading.Thread.Sleep(_cmd_sleep);
                            }
                        }
                    }

                }


            }
            catch
            {

            }

        }


        /// <summary>
        /// Runs only when HaveWG is set, the opposite of Display and the other overload. It sends
        /// three or four random amounts laid out as in the payment state. No pause follows any
        /// write here, so each amount's templates go out back to back, and exceptions are
        /// swallowed.
        /// </summary>
        public void SendClearCmd()
        {
            try
            {
                // state is fixed at PAY, so every layout choice below takes its payment case: the
                // total light, no text on row 1 for two-line "di" devices, and the total label on
                // non-"di" devices.
                PosOpState state = PosOpState.PAY;
                if (_com == null || _displayer == null || !_com.Opened || !RetailGlobal.HaveWG)
                    return;

                byte[] cmd = null;
                // Next(3, 5) returns 3 or 4, and the loop stops while a is still above 0, so every
                // pass draws a fresh random amount.
                string line2 = "0.1";
                //特殊指令
                for (int a = new Random().Next(3, 5); a > 0; a--)
                {
                    if (a > 0)
                    {
                        // The fraction is Next(1324, 9999) / 10000, which is 0.1324 to 0.9998, and
                        // the sum is rounded to two places: 12 plus 0.5678 gives 12.5678, which
                        // becomes 12.57.
                        line2 = Math.Round(new Random().Next(1, 99) + (new Random().Next(1324, 9999) / 10000.00), 2, MidpointRounding.AwayFromZero).ToString();
                    }
                    else
                    {
                        line2 = "0.1";
                    }
                    if (state == PosOpState.CMD)
                    {
                        _com.Write(System.Text.Encoding.Default.GetBytes(line2));
                        return;
                    }

                    //资安客显处理
                    if (_displayer.disp_lang.Equals("di"))
                    {
                        if (_displayer.disp_light == 1)
                        {
                            //背光
                            if (_cmd_light_black != null)
                            {
                                _com.Write(_cmd_light_black);
                            }
                            //价格黄灯
                            switch (state)
                            {
                                case PosOpState.PAY:
                                    if (_cmd_light_total != null)
                                    {
                                        _com.Write(_cmd_light_total);
                                    }
                                    break;
                                case PosOpState.CHG:
                                    if (_cmd_light_chge != null)
                                    {
                                        _com.Write(_cmd_light_chge);
                                    }
                                    break;
                                default:
                                    if (RetailGlobal.MoneyDispWay.Equals("0"))
                                    {
                                        if (_cmd_light_total != null)
                                        {
                                            _com.Write(_cmd_light_total);
                                        }
                                    }
                                    else
                                    {
                                        if (_cmd_light_price != null)
                                        {
                                            _com.Write(_cmd_light_price);
                                        }
                                    }
                                    break;
                            }
                        }
                        if (_cmd_line_10 != null)
                        {
                            _com.Write(_cmd_line_10);
                        }

                        if (_cmd_line_11 != null)
                        {
                            if (_displayer.disp_lines == 2)
                            {
                                if (state == PosOpState.PAY || state == PosOpState.CHG)
                                {
                                    cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(""));
                                }
                                else
                                {
                                    cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line2));
                                }

                            }
                            else
                            {
                                cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line2));
                            }

                            if (cmd != null)
                                _com.Write(cmd);
                        }

                        if (_cmd_line_12 != null)
                        {
                            _com.Write(_cmd_line_12);
                        }


                        if (_displayer.disp_lines == 2)
                        {
                            if (_cmd_line_20 != null)
                            {
                                _com.Write(_cmd_line_20);
                            }
                            if (_cmd_line_21 != null)
                            {
                                cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line2));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                }

                            }
                            if (_cmd_line_22 != null)
                            {
                                _com.Write(_cmd_line_22);
                            }
                        }
                    }
                    else
                    {
                        string line_1 = "";
                        string line_2 = "";

                        if (_cmd_line_10 != null)
                        {
                            _com.Write(_cmd_line_10);
                        }

                        // Single-line non-"di" devices get the total label and the random amount,
                        // right-aligned to disp_length as in Display.
                        if (_displayer.disp_lines == 1)
                        {
                            if (_displayer.disp_lang.Equals("en"))
                            {
                                if (state == PosOpState.PAY)
                                    line_2 = "TOT:";
                                else if (state == PosOpState.CHG)
                                    line_2 = "CHG:";
                                else
                                {
                                    if (RetailGlobal.MoneyDispWay == "1")
                                        line_2 = "SUB:";
                                    else
                                        line_2 = "TOT:";
                                }
                            }
                            else
                            {
                                if (state == PosOpState.PAY)
                                    line_2 = "合计:";
                                else if (state == PosOpState.CHG)
                                    line_2 = "找零:";
                                else
                                {
                                    if (RetailGlobal.MoneyDispWay == "1")
                                        line_2 = "小计:";
                                    else
                                        line_2 = "合计:";
                                }
                            }
                            if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                            {
                                line_1 = line_2 + line2;
                            }
                            else
                            {
                                line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                            }


                            if (_cmd_line_11 != null)
                            {
                                cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                }

                            }
                            if (_cmd_line_12 != null)
                            {
                                _com.Write(_cmd_line_12);
                            }
                        }
                        else
                        {
                            // Because state is PAY, line_2 stays "" here, and row 1 below is sent
                            // with no text.
                            if (_displayer.disp_lang.Equals("cn"))
                            {
                                if (state == PosOpState.PLU)
                                    line_2 = "小计:";
                            }
                            else
                            {
                                if (state == PosOpState.PLU)
                                    line_2 = "SUB:";
                            }
                            if (state == PosOpState.PLU)
                            {
                                if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                {
                                    line_1 = line_2 + line2;
                                }
                                else
                                {
                                    line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                                }
                            }
                            else
                            {
                                line_1 = "";
                            }
                            if (_cmd_line_11 != null)
                            {
                                cmd = ConvertCmd(_cmd_line_11, System.Text.Encoding.Default.GetBytes(line_1));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                }

                            }
                            if (_cmd_line_12 != null)
                            {
                                _com.Write(_cmd_line_12);
                            }


                            if (_cmd_line_20 != null)
                            {
                                _com.Write(_cmd_line_20);
                            }
                            // Row 2 always gets the total label with the amount, because state is
                            // never CHG in this overload.
                            if (_cmd_line_21 != null)
                            {
                                if (_displayer.disp_lang.Equals("cn"))
                                {
                                    if (state == PosOpState.CHG)
                                        line_2 = "找零:";
                                    else
                                        line_2 = "合计:";
                                }
                                else
                                {
                                    if (state == PosOpState.CHG)
                                        line_2 = "CHG:";
                                    else
                                        line_2 = "TOT:";
                                }
                                if ((line_2.Length + line2.Length) >= _displayer.disp_length)
                                {
                                    line_1 = line_2 + line2;
                                }
                                else
                                {
                                    line_1 = line_2.PadRight(Convert.ToInt32(_displayer.disp_length) - line2.Length) + line2;
                                }

                                cmd = ConvertCmd(_cmd_line_21, System.Text.Encoding.Default.GetBytes(line_1));
                                if (cmd != null)
                                {
                                    _com.Write(cmd);
                                }

                            }

                            if (_cmd_line_22 != null)
                            {
                                _com.Write(_cmd_line_22);
                            }
                        }
                    }

                }


            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns a copy of cmd with its first byte equal to 100 replaced by all of data; any
        /// later 100s stay. Example: cmd {12, 100, 34} and data {49, 50} (the text "12") give a
        /// length of 3 + 2 - 1 = 4 and the bytes {12, 49, 50, 34}. Without a placeholder it ignores
        /// data and returns an unchanged copy, or null when cmd is empty.
        /// </summary>
        private byte[] ConvertCmd(byte[] cmd, byte[] data)
        {
            int tag_pos = -1;
            byte[] retBytes = null;
            for (int i = 0; i < cmd.Length; i++)
            {
                if (cmd[i] == 100)
                {
                    tag_pos = i;
                    break;
                }
            }
            if (tag_pos == -1)
            {
                if (cmd.Length > 0)
                {
                    retBytes = new byte[cmd.Length];
                    Array.Copy(cmd, 0, retBytes, 0, cmd.Length);
                }
                return retBytes;
            }
            // The result is one byte shorter than template plus data because the placeholder byte
            // is dropped. Empty data therefore shrinks the template by that one byte.
            retBytes = new byte[cmd.Length + data.Length - 1];
            // Copies the bytes before the placeholder first, then data at the placeholder's index,
            // then the rest of cmd shifted right by data.Length.
            if (tag_pos > 0)
            {
                Array.Copy(cmd, 0, retBytes, 0, tag_pos);
            }
            if (data.Length > 0)
            {
                Array.Copy(data, 0, retBytes, tag_pos, data.Length);
            }
            // A found placeholder always lies inside cmd, so this tail copy always runs. When the
            // placeholder is the last byte it copies zero bytes.
            if (tag_pos < cmd.Length)
            {
                Array.Copy(cmd, tag_pos + 1, retBytes, tag_pos + data.Length, cmd.Length - tag_pos - 1);
            }
            return retBytes;
        }
        /// <summary>
        /// Stays "NONE" until Open accepts a name and a COM port. It supplies the numeric port for
        /// PortCom and the port name for the DLL wrapper.
        /// </summary>
        string _port = "NONE";
        /// <summary>
        /// Replaced by each Open that gets past the argument checks. Display and both SendClearCmd
        /// overloads return early while it is null.
        /// </summary>
        PortCom _com = null;
        /// <summary>
        /// Holds the configuration row loaded by Open. Its values select every branch in Display
        /// and SendClearCmd, and its being null makes Close, Display and IsStandard do nothing.
        /// </summary>
        public t_sys_pos_display _displayer = null;

        /// <summary>
        /// Row templates parsed in Open. Templates x0 and x2 are sent as stored before and after
        /// x1, which holds the placeholder for the row text. A null field means that step is
        /// skipped.
        /// </summary>
        byte[] _cmd_line_10 = null;
        byte[] _cmd_line_11 = null;
        byte[] _cmd_line_12 = null;
        byte[] _cmd_line_20 = null;
        byte[] _cmd_line_21 = null;
        byte[] _cmd_line_22 = null;
        /// <summary>
        /// Light templates, filled only when disp_light is 1 and the matching configuration string
        /// is present.
        /// </summary>
        byte[] _cmd_light_black = null;
        byte[] _cmd_light_price = null;
        byte[] _cmd_light_total = null;
        byte[] _cmd_light_paid = null;
        byte[] _cmd_light_chge = null;
    }
}

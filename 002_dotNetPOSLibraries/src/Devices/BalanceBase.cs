/*
 * Defines the serial-port scale base class and two scale readers built on it. BalanceBase owns the
 * SerialPort: Open maps a parity letter, configures the port and opens it, and Close closes and
 * disposes it. Subclasses implement GetName and GetData, which use _portCom directly, so Open must
 * succeed before they are called. ACSSY sends a request frame and matches the reply it accumulates
 * against regular expressions built from STX, ESC and ETX characters. CAS_PR_PLUS_OLD sends one
 * byte and parses the last 20-character line of the reply. Both divide the raw integer by 1000.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 电子秤接口
    /// </summary>
    public abstract class BalanceBase
    {
        /// <summary>
        /// The field is null until Open runs. Close disposes the port but keeps the reference, so
        /// only IsOpen, not a null check, tells whether the port is usable.
        /// </summary>
        protected SerialPort _portCom = null;
        /// <summary>
        /// 电子秤的返回ps1xd开头的字符串
        /// </summary>
        public bool Isps1xdCom = false;
        public bool Isps1xdTest = false;

        /// <summary>
        /// 电子秤名称
        /// </summary>
        /// <returns></returns>
        public abstract string GetName();

        /// <summary>
        /// 获取电子秤的商品重量
        /// </summary>
        /// <param name="decValue"></param>
        /// <param name="retmsg"></param>
        /// <returns></returns>
        public abstract bool GetData(ref decimal decValue, ref string retmsg);

        /// <summary>
        /// An open port is released before a new SerialPort replaces the field, so reopening with
        /// new settings does not keep the old handle.
        /// </summary>
        public virtual bool Open(string printerPort, int BaudRate, char cParity, byte ByteSize, byte StopBits1)
        {
            if (_portCom != null && _portCom.IsOpen)
                Close();
            Parity PortParity = Parity.None;
            // Parity letters are case-insensitive, and any unrecognised character means no parity.
            // For example, 'e' gives Parity.Even and 'x' gives Parity.None.
            switch (cParity)
            {
                case 'o':
                case 'O':
                    PortParity = Parity.Odd;
                    break;
                case 'e':
                case 'E':
                    PortParity = Parity.Even;
                    break;
                case 'm':
                case 'M':
                    PortParity = Parity.Mark;
                    break;
                case 's':
                case 'S':
                    PortParity = Parity.Space;
                    break;
                case 'n':
                case 'N':
                default:
                    PortParity = Parity.None;
                    break;
            }
            // StopBits1 is cast straight to the enum: 1 gives One, 2 gives Two and 3 gives
            // OnePointFive.
            _portCom = new SerialPort(printerPort, BaudRate, PortParity, ByteSize, (StopBits)StopBits1);
            // These timeouts bound the blocking Read and Write calls. ReadExisting, which the
            // subclasses use, returns at once with whatever is buffered.
            _portCom.ReadTimeout = 5000;
            _portCom.WriteTimeout = 2000;
            _portCom.DtrEnable = true;
            _portCom.RtsEnable = true;
            try
            {
                // Exceptions from Open reach the caller, so true is returned only when the port
                // actually opened.
                _portCom.Open();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }
       
        public virtual void Close()
        {
            try
            {
                // Errors while closing are swallowed so Close can be called from cleanup paths
                // without throwing.
                if (_portCom != null)
                {
                    if (_portCom.IsOpen) _portCom.Close();
                    _portCom.Dispose();
                }
            }
            catch { }
        }
        /// <summary>
        /// The default does nothing and reports success; subclasses may override it.
        /// </summary>
        public virtual bool SetWeight()
        {
            return true;
        }
    }
    //托力多
    public class ACSSY : BalanceBase
    {
        #region 实用Regex
        /// <summary>
        /// Matches a full frame: STX, "02", ESC, a status digit of 0, ESC, then 5, 6 and 6 digits
        /// separated by ESC, ending with ETX. A match here sets durableFlag in ListenData.
        /// </summary>
        private Regex checkRealValueReg = new Regex(startFlag + "02" + esc + "0" + esc + "\\d{5}" + esc + "\\d{6}" + esc + "\\d{6}" + endflag);
        /// <summary>
        /// The same layout with status digit 1. It is accepted as a weight but leaves durableFlag
        /// false.
        /// </summary>
        private Regex checkMutativeValueReg = new Regex(startFlag + "02" + esc + "1" + esc + "\\d{5}" + esc + "\\d{6}" + esc + "\\d{6}" + endflag);
        /// <summary>
        /// getValueReg1 cuts the frame down to the prefix ending after the five-digit field.
        /// getValueReg2 then takes those five digits.
        /// </summary>
        private Regex getValueReg1 = new Regex(startFlag + "02" + esc + @"\d" + esc + @"\d{5}" + esc);
        private Regex getValueReg2 = new Regex(@"\d{5}");
        /// <summary>
        /// Five 'u' characters in the weight field mean underload, and five '^' characters mean
        /// overload. Either one only sets the message.
        /// </summary>
        private Regex checkOweReg = new Regex(startFlag + "02" + esc + @"\d" + esc + "u{5}" + esc);
        private Regex checkOverloadReg = new Regex(startFlag + "02" + esc + @"\d" + esc + @"\^{5}" + esc);
        #endregion

        private Match _match = null;

        private StringBuilder valueStr = new StringBuilder();
        private string tempStr = string.Empty;

        /// <summary>
        /// This holds the result of the last ListenData call and is what GetData returns.
        /// </summary>
        private bool success = false;
        private int num;
        public override string GetName()
        {
            return "托力多ACS-SY(VIVA)";
        }
        /// <summary>
        /// 当前是否重量
        /// </summary>
        /// <param name="decValue"></param>
        /// <param name="retmsg"></param>
        /// <returns></returns>
        public override bool GetData(ref decimal decValue, ref string retmsg)
        {
            bool flag = true;
            // decValue and retmsg are filled through the refs. The durableFlag that ListenData
            // sets is not passed back to GetData's caller.
            ListenData(ref decValue, ref retmsg, ref flag);
            return success;
        }

        private bool isbusy = false;

        decimal decValues = 0.0000M;

        string retmsgs = "";

        bool isgetdate = false;
        private void _portCom_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (isbusy) return;
            string str = _portCom.ReadExisting();
            byte[] end = new byte[] { 0x03 };
            if (str.Length >= 26 && str.IndexOf(Encoding.ASCII.GetString(end)) >= 0)
            {
                string[] strdec = str.Split(new string[] { Encoding.ASCII.GetString(end) }, StringSplitOptions.RemoveEmptyEntries);
                isbusy = true;
                string strw = "";
                foreach (string s in strdec)
                {
                    if (s.Length < 25) continue;
                    if (s.StartsWith(Encoding.ASCII.GetString(new byte[] { 0x02 }))
                        && s.Substring(4, 1) == "0")
                    {
                        strw = s.Substring(0, 11).Substring(6, 5).Trim();
                        break;
                    }
                }
                if (strw == "uuuuu")
                {
                    decValues = 0m;
                    isgetdate = true;
                    return;
                }
                if (!decimal.TryParse(strw, out decValues))
                {
                    retmsgs = "未知数据！" + strw;
                    return;
                }
                decValues = decValues / 1000M;
                isgetdate = true;
                return;

            }
            else
            {
                isbusy = true;
                retmsgs = "超时,未取到数据！";
                return;
            }
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="value">重量</param>
        /// <param name="ret">为空值时表示没有异常状况出现，否则表示异常状况</param>
        /// <param name="durableFlag">为true表示仅获取当前重量，为false表示获取任何重量（如果当前重量可获取，就优先选取当前重量）</param>
        public void ListenData(ref decimal value, ref string ret, ref bool durableFlag)
        {
            // Outputs are reset so a failed read reports 0 and the default message. num = 3 allows
            // three polling passes.
            success = false;
            value = 0;
            ret = "未取到数据";
            num = 3;
            tempStr = string.Empty;
            valueStr = new StringBuilder();
            // The request is sent once; the passes below only read.
            SendData(new byte[] { 0x04, 0x02, (byte)'1', (byte)'0', 0x03 });
            // The caller's value is overwritten here. It becomes true only when a status-0 frame
            // matches.
            durableFlag = false;
            do
            {
                // Each pass waits 190 ms and appends what has arrived, so a reply split across
                // reads is reassembled. Three passes give about 570 ms before giving up.
                Thread.Sleep(190);
                valueStr.Append(_portCom.ReadExisting());
                if (valueStr.Length > 0)
                {
                    tempStr = valueStr.ToString();
                    // A status-0 frame is tried first and a status-1 frame second. Underload and
                    // overload are checked only when neither matches, and they leave success
                    // false.
                    _match = checkRealValueReg.Match(tempStr);
                    if (_match.Success)
                    {
                        durableFlag = true;
                    }
                    else
                    {
                        _match = checkMutativeValueReg.Match(tempStr);
                        if (!_match.Success)
                        {
                            if (checkOweReg.IsMatch(tempStr))
                            {
                                ret = "欠载";
                            }
                            else if (checkOverloadReg.IsMatch(tempStr))
                            {
                                ret = "过载";
                            }
                        }
                    }
                    if (_match.Success)
                    {
                        tempStr = _match.Value;
                        _match = getValueReg1.Match(_match.Value);
                        if (_match.Success)
                        {
                            _match = getValueReg2.Match(_match.Value);
                            if (_match.Success)
                            {
                                // For example, digits "01250" parse to 1250, and dividing by 1000
                                // gives 1.250.
                                tempStr = _match.Value;
                                if (decimal.TryParse(tempStr, out value))
                                {
                                    value /= 1000M;
                                    ret = "";
                                    success = true;
                                    // Polling stops as soon as a weight parses. Otherwise the loop
                                    // runs all three passes and leaves value at 0.
                                    break;
                                }
                            }
                        }
                    }
                }
                num--;
            } while (num > 0);
        }
        public void SendData(byte[] bytes)
        {
            try
            {
                // Nothing is sent when the port is closed, and write errors are swallowed.
                // ListenData then just runs out its passes.
                if (_portCom != null && _portCom.IsOpen)
                {
                    _portCom.DtrEnable = true;
                    _portCom.RtsEnable = true;
                    _portCom.ReadTimeout = 5000;
                    _portCom.Write(bytes, 0, bytes.Length);
                }
            }
            catch { }
        }
        /// <summary>
        /// Static field initializers run when the type is first used, before any instance field
        /// initializer builds the regexes above. Their position after the regexes therefore does
        /// not matter.
        /// </summary>
        private static string startFlag = char.ConvertFromUtf32(0x02);
        private static string endflag = char.ConvertFromUtf32(0x03);
        private static string esc = char.ConvertFromUtf32(0x1B);
        private static string overloadFlag = char.ConvertFromUtf32('^');
    }
    /// <summary>
    /// 凯士普通打印
    /// </summary>
    public class CAS_PR_PLUS_OLD : BalanceBase
    {
        /// <summary>
        /// Splitting on both characters leaves empty strings between consecutive separators; the
        /// length-20 check skips them.
        /// </summary>
        private char[] flag = new char[] { '\n', '\r' };
        private static byte[] outbyte = new byte[] { 0x61 };
        public override string GetName()
        {
            return "凯士(PR_PLUS)";
        }
        public override bool GetData(ref decimal decValue,ref string retmsg)
        {
            //B +0.00000kg\n\r " PR_PLUS小秤
            decValue = 0.0000M;
            retmsg = "";
            string strvalue = string.Empty;
            try
            {
                // One request byte is sent, then after 200 ms ReadExisting returns whatever is
                // buffered.
                _portCom.Write(outbyte, 0, 1);
                System.Threading.Thread.Sleep(200);
                strvalue = _portCom.ReadExisting();
                // The reply needs at least 22 characters and a "\n\r" pair, roughly one
                // 20-character line plus its terminator.
                if (strvalue.Length < 22 || (strvalue.IndexOf("\n\r") <0))
                {
                    retmsg = "未取到数据！请重试！";
                    return false;
                }
                string[] strs = strvalue.Split(flag);
                strvalue = string.Empty;
                // The scan runs from the end so the latest complete line wins.
                for (int i = strs.Length - 1; i > -1; i--)
                {
                    if (strs[i].Length == 20)
                    {
                        // The number is in the first six characters of the line. For example, text
                        // that trims to "1250" becomes 1.25 after dividing by 1000.
                        strvalue = strs[i].Substring(0, 6).Trim();
                        break;
                    }
                }
                if (string.IsNullOrEmpty(strvalue))
                {
                    retmsg = "未取到数据！请重试！";
                    return false;
                }
                if (!decimal.TryParse(strvalue, out decValue))
                {
                    retmsg = "未知数据！" + strvalue;
                    return false;
                }
                decValue = decValue / 1000M;
                return true;
            }
            catch (Exception)
            {
                retmsg = "PR_PLUS  读取重量失败！";
                return false;
            }
        }
    }

}

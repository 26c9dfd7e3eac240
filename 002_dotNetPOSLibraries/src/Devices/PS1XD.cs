/*
 * Reads a PS1-type scale through one of two paths, chosen on every call by Isps1xdCom. With it
 * set, the calls go to the base class, and GetData reads buffered text from the serial port and
 * pulls out a weight with a regular expression. Otherwise PS1DLL.dll is used: Open pulses the port
 * with DTR and RTS before the DLL opens it, and GetData parses the string returned by GetWeight.
 * Close follows the same flag, so the flag must keep its value between Open and Close for the
 * resources that were opened to be the ones released.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using dotNetPOS.Libraries.Common;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text.RegularExpressions;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 顶尖电子秤类 ps1型号
    /// </summary>
    public class PS1XD : BalanceBase
    {
        #region DLL导入区
        [DllImport("PS1DLL.dll")]
        public static extern void  CreateComm();

        [DllImport("PS1DLL.dll")]
        public static extern void destoryComm();

        [DllImport("PS1DLL.dll")]
        public static extern void closeport();

        [DllImport("PS1DLL.dll")]
        public static extern bool openport(string iCom, int iBaud);

        /// <summary>
        /// 0.000KG，0.000KG(总价)
        /// </summary>
        /// <returns></returns>
        [DllImport("PS1DLL.dll")]
        public static extern string GetWeight();

        [DllImport("PS1DLL.dll")]
        public static extern string GetAllValue();

        /// <summary>
        /// 去皮 亚衡系统无此功能。
        /// </summary>
        /// <returns></returns>
        [DllImport("PS1DLL.dll")]
        public static extern bool Peelskin();

        /// <summary>
        /// 清零 亚衡系统无此功能。
        /// </summary>
        /// <returns></returns>
        [DllImport("PS1DLL.dll")]
        public static extern bool ClearZero();

        /// <summary>
        /// 闭机时发送价格给秤显示
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        [DllImport("PS1DLL.dll")]
        public static extern bool SendPrice(double price);
        
        #endregion

        /// <summary>
        /// Matches one to three digits, any single character (the dot is unescaped), then three
        /// digits. Only the first match is used.
        /// </summary>
        private Regex reg = new Regex(@"\d{1,3}.\d{3}");

        #region IBanlance 接口方法
        
        /// <summary>
        /// 电子秤的名称,备用，目前没用
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "顶尖(PS1XD)";
        }

        /// <summary>
        /// 打开电子秤
        /// </summary>
        /// <param name="printerPort"></param>
        /// <param name="BaudRate"></param>
        /// <param name="cParity"></param>
        /// <param name="ByteSize"></param>
        /// <param name="StopBits1"></param>
        /// <returns></returns>
        public override bool Open(string printerPort, int BaudRate, char cParity, byte ByteSize, byte StopBits1)
        {
            if (Isps1xdCom)
            {
              return  base.Open(printerPort, BaudRate, cParity, ByteSize, StopBits1);
            }
            else
            {
                // Opens and immediately closes the port with DTR and RTS raised, then CreateComm
                // runs before openport hands the port name and baud rate to the DLL.
                _portCom = new SerialPort(printerPort, BaudRate);
                _portCom.DtrEnable = true;
                _portCom.RtsEnable = true;
                _portCom.Open();
                _portCom.Close();

                CreateComm();
                return openport(printerPort, BaudRate);
            }
        }


        /// <summary>
        /// 关闭电子秤
        /// </summary>
        public override void Close()
        {
           
            if (Isps1xdCom)
            {
                base.Close();
            }
            else
            {
                // Reverses Open: closeport first, then destoryComm.
                closeport();
                destoryComm();
            }
        }
        public override bool SetWeight()
        {
            if (Isps1xdCom)
            {
                return base.SetWeight();
            }
            // In DLL mode, taring goes to Peelskin.
            return Peelskin();
        }
        /// <summary>
        /// 读取秤面数据
        /// </summary>
        /// <param name="decValue"></param>
        /// <param name="retmsg"></param>
        /// <returns></returns>
        public override bool GetData(ref decimal decValue, ref string retmsg)
        {
            if (Isps1xdCom)
            {
                return GetDataFromCom(ref decValue, ref retmsg);
            }
            else
            {
                decValue = 0;
                retmsg = "";
                string strValue = "";
                DateTime datCurrTime = DateTime.Now;
                strValue = GetWeight();
                // Null or a reply without "KG" is rejected. Otherwise "KG" is removed and commas
                // become dots, so "1,250KG" becomes "1.250" before decimal.TryParse.
                if (strValue == null || strValue.IndexOf("KG") < 0)
                {
                    retmsg = "未知取到重量！" + strValue;
                    return false;
                }
                else
                {
                    // A reply of just "KG" is reported as a timeout.
                    if (strValue.Length > 2)
                    {
                        if (!decimal.TryParse(strValue.Replace("KG", "").Replace(",", ".").Trim(), out decValue))
                        {
                            retmsg = "未知数据！" + strValue;
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        retmsg = "超时,未取到数据！";
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// 读取顶尖ps1秤的相关数据,亚衡的秤也可以用此方法
        /// </summary>
        /// <param name="decValue"></param>
        /// <returns></returns>
        public bool GetDataFromCom(ref decimal decValue, ref string retmsg)
        {
            // Keeps the caller's value so that a failed parse can restore it. On a short read,
            // decValue is left as it was passed in.
            decimal retval = decValue;
            retmsg = "";
            string strValue = "";
            byte[] readCmd = new byte[] { 0x11 };

            _portCom.DtrEnable = true;

            // Only in test mode is there a 100 ms wait for data to arrive. Otherwise ReadExisting
            // returns whatever is already buffered, which may be nothing.
            if (Isps1xdTest)
            {
                Thread.Sleep(100);
            }
            strValue = _portCom.ReadExisting();


            // Fewer than 5 characters counts as a timeout. Commas become dots first, so "
            // 1,250kg" gives "1.250" from the pattern. When nothing matches, the empty string
            // fails to parse and the old value is restored.
            if (strValue.Length >= 5)
            {
                if (strValue.IndexOf(',') >= 0)
                {
                    strValue = strValue.Replace(',', '.');
                }

                strValue = reg.Match(strValue).Value;

                if (!decimal.TryParse(strValue, out decValue))
                {
                    retmsg = "未知数据！" + strValue;
                    decValue = retval;
                    return false;
                }
                return true;
            }
            else
            {
                retmsg = "超时,未取到数据！";
                return false;
            }
        }
        #endregion

    }

   
}

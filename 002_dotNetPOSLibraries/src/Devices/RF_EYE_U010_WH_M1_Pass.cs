/*
 * Declares entry points into mwrf32_U010.dll, plus one into mwrf32.dll, and uses some of them to
 * read a card id through IReadWriter. Init only checks the port name and stores a zero-based port,
 * the baud rate and a six-byte key; it never opens the reader. GetCardId uses its own settings:
 * the port from the ini file and the key from the M1 system parameter. It opens at 9600, selects
 * the card, authenticates sector 2, reads block 8 and closes through set_reset. Problems reach the
 * caller as message boxes and an empty string, not exceptions.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    public class RF_EYE_U010_WH_M1_Pass : IReadWriter
    {
        /// <summary>
        /// This IntPtr overload binds to mwrf32.dll. The int overload further down binds to
        /// mwrf32_U010.dll, and C# tells the two apart by their parameter types.
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_read_hex")]
        public static extern short rf_read_hex(IntPtr icdev, byte adr,
             [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 16)]byte[] data);

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_init")]
        public static extern int rf_init(
            int port, //串口端口号(1--16)
            int baud //串口通讯波特率（1200，2400，4800，9600，19200，38400，57600，115200）
            );
        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_exit")]
        public static extern int rf_exit(
            int icdev //联机设备标识符
        );
        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_request")]
        public static extern int rf_request(
            int icdev,//联机设备标识符
            int mode, //状态模式 无状态时询卡，使用当前模式:1 --- ALL; 0--- IDLE, 3 --- unconditional
            ref int r_type //询卡类型
        );
        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_anticoll")]
        public static extern int rf_anticoll(
            int icdev,//联机设备标识符
            int Bcnt,//防碰撞位计数
            ref int Snr //返回的卡序列号
        );
        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_select")]
        public static extern int rf_select(
            int icdev,//联机设备标识符
            int Snr, //卡序列号
            ref int size //返回卡容量
        );

        /// <summary>
        /// No EntryPoint is given, so the export name is the method name. The same holds for
        /// rf_load_key_hex, rf_authentication and rf_read.
        /// </summary>
        [DllImport("mwrf32_U010.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_card(
          int icdev,//联机设备标识符
          int mode,/*寻卡方式有两种：
                0表示在卡 在工作区域内的才被选中
                1表示有卡 只要有卡片就会被选中
                */
          byte[] snr //卡片的唯一中心序列号
          );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_load_key")]
        public static extern int rf_load_key(
            int icdev,//联机设备标识符
            int mode,//值为0表示把密码按存储在E2密码区中
            int sec, //扇区号
            string nkey //装入新密钥

        );

        [DllImport("mwrf32_U010.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_load_key_hex(
          int icdev,//联机设备标识符 //为0 表示将新密码装载到某一扇区相应的区域
          int mode,
          int secnr, //扇区号
          byte[] keybuff //密码BUFFER
        );

        [DllImport("mwrf32_U010.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_authentication(
          int icdev,//联机设备标识符
          int mode,//使用密码类型of
          int secnr //扇区号
        );

        [DllImport("mwrf32_U010.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_read(
          int icdev,//联机设备标识符
          int blocknr,//绝对的块号bHexLength
          byte[] databuff //读出数据

        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_read_hex")]
        public static extern int rf_read_hex(
            int icdev,//联机设备标识符
            int adr,//需要读取的绝对的块号
            ref string data//读出数据
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_write")]
        public static extern int rf_write(
            int icdev,//联机设备标识符
            int adr,//绝对的块号
            ref string data//向块写入的数据
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_write_hex")]
        public static extern int rf_write_hex(
            int icdev,//联机设备标识符
            int adr,//绝对的块号
            ref string data//向块写入的数据
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_halt")]
        public static extern int rf_halt(
            int icdev//联机设备标识符
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_authentication_2")]
        public static extern int rf_authentication_2(
            int icdev,//联机设备标识符
            int p_mode,//加载密匙的方式
            int keynr,//扇区号 keynr 扇区号
            int adr //绝对的块号
        );
        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_reset")]
        public static extern int rf_reset(
            int icdev,//联机设备标识符
            int p_time//时间
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_get_status")]
        public static extern int rf_get_status(
           int icdev,//联机设备标识符
            //对接口设备当前状态进行询问.该函数可以用来检查通讯是否正常.
            //返回值将指示通讯是否正常进行，是否有错误发生。
            ref string state
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_beep")]
        public static extern int rf_beep(
          int icdev,//联机设备标识符
            //在时间为p_time设置蜂鸣器发声。
          int p_time//时间，单位10毫秒
        );

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_changeb3")]
        public static extern int rf_changeb3(
          int icdev,//联机设备标识符
            //用来修改密钥A，B和访问方式控制位。
          int set,//set=1时表示修改后要把密钥A，B和访问方式控制位写入EEPROM
          ref string key,//密钥A
          int b0,//访问方式控制位
          int b1,//访问方式控制位
          int B2,//访问方式控制位
          int b3,//密码B3控制位
          int bk,//密码B控制位
          ref string keyb//密钥B

        );
        [DllImport("mwrf32_U010.dll", EntryPoint = "a_hex")]
        public static extern int a_hex(
                ref string a,//字符串
                ref string hex,//十六进制字符创
                int len//长度
            );
        [DllImport("mwrf32_U010.dll", EntryPoint = "hex_a")]
        public static extern int hex_a(ref string hex, ref string a, int len);

        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_pro_rst")]
        public static extern int rf_pro_rst(int icdev,
                            ref string resetData);
        [DllImport("mwrf32_U010.dll", EntryPoint = "rf_pro_trn")]
        //sendCmd ：发送到卡内的命令
        //returndata ：返回数据
        public static extern int rf_pro_trn(int icdev, ref string sendCmd,
                            ref string returndata
                            );

        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        #region IReadWrite 接口实现
        /// <summary>
        /// Starts as INVALID_HANDLE_VALUE. The session in GetCardId keeps its handle in the int
        /// icDev instead.
        /// </summary>
        private IntPtr _hDev = INVALID_HANDLE_VALUE;

        /// <summary>
        /// Holds the zero-based port after Init (0–3), or -1 when the port was missing, unparsable
        /// or outside 1–4.
        /// </summary>
        private short  _PortNum = -1;
        private int _BaudRate = 9600;
        private readonly byte _LoadMode = 0;
        private readonly byte[] _KeyPassNull = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        private byte[] _DevRwPass = null;


        /// <summary>
        /// 读卡器初始化
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudrate"></param>
        /// <param name="devRwPass"></param>
        public void Init(string port, int baudrate, string devRwPass)
        {
            try
            {
                // A missing or NONE port just leaves _PortNum at -1, with no message.
                if (string.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    this._PortNum = -1;
                    return;
                }
                // The number is the text after the first three characters. "COM3" gives 3, which
                // the decrement below stores as 2.
                if (!short.TryParse(port.Substring(3), out this._PortNum))
                {
                    this._PortNum = -1;
                    return;
                }
                if (this._PortNum < 1 || this._PortNum > 4)
                {
                    this._PortNum = -1;
                    return;
                }

                this._PortNum--;
                this._BaudRate = baudrate;
                // The key is built from the first six chars of devRwPass cast to bytes, with the
                // remaining places left at 0xFF. For example, "AB" gives 0x41 0x42 0xFF 0xFF 0xFF
                // 0xFF.
                this._DevRwPass = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (!string.IsNullOrEmpty(devRwPass))
                {
                    char[] tmpPass = devRwPass.ToCharArray();
                    for (int i = 0; i < tmpPass.Length && i < 6; i++)
                    {
                        this._DevRwPass[i] = (byte)tmpPass[i];
                    }
                }

            }
            catch (Exception ex)
            {
                this._PortNum = -1;
                // A failure, such as Substring on a port name shorter than three characters,
                // clears _PortNum and is rethrown as an ApplicationException carrying the original
                // message.
                throw new ApplicationException("读卡器参数初始失败!\r\n\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// 写入端口
        /// </summary>
        /// <param name="cardId"></param>
        public void MakCard(string cardId)
        {
            // MakCard, SetCardId, GetCardPass, GetCardAmt and BlankOut throw
            // NotSupportedException. SetCardPass and SetCardAmt return without doing anything.
            throw new NotSupportedException();
        }
        /// <summary>
        /// The handle from rf_init for GetCardId's session. It is 0 before the first call and -1
        /// after set_reset; set_reset closes it only when it is above 0.
        /// </summary>
        private int icDev = 0;
        public string GetCardId()
        {
            string strSnr = string.Empty;
             int i = 0;
             string str = string.Empty;
            byte[] keyACB;
             int com = 0;
             // The port comes from the local ini file, section vip, key vip_com, with NONE as
             // default, upper-cased. The port and baud rate stored by Init are not read here.
             str = IniFileHelper.GetLocalSysParam("vip", "vip_com", "NONE", RetailGlobal.InitFile).ToUpper();
            if (str.ToUpper() == "NONE")
            {
                MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                return "";
            }

            try
            {
                // Only the one character after the first three is read, minus one. "COM3" gives 2
                // and "COM12" gives 0. A non-digit or too-short name lands in the catch as -1.
                com = int.Parse(str.Substring(3, 1)) - 1;
            }
            catch (Exception )
            {
                com = -1;
            }

            // Any negative result, from "COM0" or a parse failure, falls back to port 0.
            if (com < 0)
            {
                com = 0;
            }
            // Always opened at 9600, whatever baud rate Init received.
            icDev = rf_init(com, 9600);

            // From here on every failure closes through set_reset and returns an empty string. All
            // of them except the block read also show a message, most with the status code.
            if (icDev < 0)
            {
                MsgBox.Show("初始化端口失败!", RetailGlobal.AppTitle);
                this.set_reset();
                return "";
            }

            byte[] snr = new byte[5];
            //寻卡 工作方式改成在卡放入机具工作台内即可读取，无需取走放入。即只要有卡片就会被选中
            i = rf_card(icDev, 1, snr);
            // A non-zero status means no card was selected; rf_card is called in mode 1, as the
            // comment above describes.
            if (i != 0)
            {
                MsgBox.Show("寻卡失败，请将卡放置到刷卡区域"+ i.ToString(), RetailGlobal.AppTitle);
                this.set_reset();
                return "";
            }
            //对密码2验证
            string strPWD = Gfunc.GetDicValue(RetailGlobal.SysParm,"M1","");
            // The key text comes from the M1 system parameter, with a fixed default text when that
            // is empty. The text's Encoding.Default bytes go to rf_load_key_hex unchanged.
            if (string.IsNullOrEmpty(strPWD))
            {
                keyACB = System.Text.Encoding.Default.GetBytes("000000000000");
            }
            else
            {
                keyACB = System.Text.Encoding.Default.GetBytes(strPWD);
            }

            // Loads the key with mode 0 for sector 2, the sector rf_authentication checks next.
            i = rf_load_key_hex(icDev, 0, 2, keyACB);
            if (i != 0)
            {
                MsgBox.Show("载入密码失败!"+ i.ToString(), RetailGlobal.AppTitle);
                this.set_reset();
                return "";
            }

            i = rf_authentication(icDev, 0, 2);
            if (i != 0)
            {
                MsgBox.Show("验证密码失败!" + i.ToString(), RetailGlobal.AppTitle);
                this.set_reset();
                return "";
            }


            
            //读取1扇区数据。
            byte[] data = new byte[32];
            // Block 8 is read into a 32-byte buffer. A failed read returns an empty string without
            // any message.
            i = rf_read(icDev, 8, data);
            if (i != 0)
            {
                this.set_reset();
                return "";
            }

            strSnr = System.Text.Encoding.Default.GetString(data);
            if (!string.IsNullOrEmpty(strSnr))
            {
                // When a zero byte is present, the text is cut before it, so "A123" followed by
                // zeros gives "A123" and a leading zero byte gives an empty string.
                if (strSnr.Contains("\0"))
                    strSnr = strSnr.Substring(0, strSnr.Trim().IndexOf('\0'));
            }
            // The reader beeps on success, and the handle is closed before the id is returned.
            rf_beep(icDev, 10);
            this.set_reset();
            return  strSnr;


        }

        public void SetCardId(string cardId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 读卡的交易密码
        /// </summary>
        /// <returns></returns>
        public string GetCardPass()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// 存卡的交易密码)
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="password"></param>
        public void SetCardPass(string cardId, string password)
        {
        }
        /// <summary>
        /// 卡的数值型数据, 例如金额
        /// </summary>
        /// <returns></returns>
        public decimal GetCardAmt()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 卡中存储的加密字条字段，例如金额
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="amount"></param>
        public void SetCardAmt(string cardId, decimal amount)
        {
        }

        /// <summary>
        /// 把该用户什么都清空
        /// </summary>
        /// <param name="cardId"></param>
        public void BlankOut(string cardId)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// 复位端口
        /// </summary>
        /// <returns></returns>

        public bool set_reset()
        {
            //复位回收设备
            if (icDev > 0)
            {
                // Only a handle above 0 is closed. It is then marked -1 and true is returned;
                // otherwise the method returns false without calling rf_exit.
                rf_exit(icDev);
                icDev = -1;
                return true;
            }
            return false;
        }
        #endregion
    }
}

/*
 * Drives a contact IC-card reader through the native mwic_32 library, plus a contactless path
 * through mwrf32, to store a card id, a balance and a marker on the card. Init turns the
 * configured port name into the zero-based _PortNum and sets _BaudRate. Each contact method opens
 * its own handle with auto_init, runs Check_ICRW_Pass, reads or writes fixed byte offsets (32 for
 * the id, 96 for the amount, 128 for the marker) and closes with ic_exit. MakCard, GetCardPass and
 * BlankOut use the contactless path instead, which needs _hDev to be non-negative and goes through
 * PrepareRwCard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using System.Windows.Forms;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// Keeps two device handles apart: contact calls use a local handle from auto_init, and
    /// contactless calls use the _hDev field, which each contactless method resets to -1 when it
    /// finishes.
    /// </summary>
    public class RW_X86_MW_AOHAN_SLE4442 : IReadWriter
    {

        #region imports

        /// <summary>
        /// The mwrf32 entry points take a short device handle and return 0 on success. Every caller
        /// here treats any other value as failure.
        /// </summary>
        [DllImport("mwrf32.dll")]
        static extern short rf_init(short port, int baud);

        [DllImport("mwrf32.dll")]
        static extern short rf_exit(short icdev);

        [DllImport("mwrf32.dll")]
        static extern short rf_load_key(short icdev, byte mode, byte sec, byte[] nKey);

        [DllImport("mwrf32.dll")]
        static extern short rf_card(short icdev, byte mode, ref UInt32 Snr);

        [DllImport("mwrf32.dll")]
        static extern short rf_authentication(short icdev, byte mode, byte sec);

        /// <summary>
        /// The output is marshalled as a fixed 16-byte array, so callers pass a byte[16] and get
        /// back one block.
        /// </summary>
        [DllImport("mwrf32.dll")]
        static extern short rf_read(short icdev, byte adr, [Out]
        [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] data);

        [DllImport("mwrf32.dll")]
        static extern short rf_write(short icdev, byte adr, byte[] data);

        //typedef unsigned short _stdcall Rf_check_write (unsigned short icdev, unsigned long snr, unsigned char mode, unsigned char adr, unsigned char *data)
        [DllImport("mwrf32.dll")]
        static extern short rf_check_write(short icdev, UInt32 Snr, Byte mode, Byte adr, byte[] data);

        //typedef unsigned short _stdcall Rf_changeb3(unsigned short icdev, unsigned char set, unsigned char *keyA, unsigned char b0, unsigned char b1, unsigned char b2, unsigned char b3, unsigned char bk, unsigned char *keyB);
        [DllImport("mwrf32.dll")]
        static extern short rf_changeb3(short icdev, Byte set, byte[] keyA, Byte b0, Byte b1, Byte b2, Byte b3, Byte bk, byte[] keyB);

        [DllImport("mwrf32.dll")]
        static extern short rf_halt(short icdev);

        [DllImport("mwrf32.dll")]
        static extern short rf_beep(short icdev, ushort p_time); // 蜂鸣 

        [DllImport("mwrf32.dll")]
        static extern short rf_reset(short icdev, ushort p_time); // 射频复位



        // SLE4442

        [DllImport("mwic_32.dll")]
        private static extern int chk_4442(int icdev);

        [DllImport("mwic_32.dll")]
        // 校验密码
        private static extern short csc_4442(int icdev, int len, [MarshalAs(UnmanagedType.LPArray)] byte[] p_string);

        // 正常读取，可读IC卡密码控制区的器件，用户数据余额等读取都与此指令相关。
        [DllImport("mwic_32.dll")]
        private static extern int prd_4442(int icdev, int len, ref string r_string);

        // 安全更改IC卡的密码控制字节（必须在周期计数为0时方可有效执行）。
        [DllImport("mwic_32.dll")]
        private static extern int pwr_4442(int icdev, int offset, int len, ref string w_string);

        [DllImport("mwic_32.dll")]
        private static extern int rsc_4442(int icdev, int len, ref string p_string);

        [DllImport("mwic_32.dll")]
        // 读密码校验计数器
        private static extern int rsct_4442(int icdev, out int counter);

        /// <summary>
        /// Fills r_string from card offset `offset`. Callers build the StringBuilder from Space(n)
        /// text so the buffer starts with n characters of room, and they treat any non-zero return
        /// as failure.
        /// </summary>
        [DllImport("mwic_32.dll")]
        // 读取SLE4442
        private static extern int srd_4442(int icdev, int offset, int len, StringBuilder r_string);


        /// <summary>
        /// Writes len bytes of data starting at card offset `offset`. Callers pass strings they
        /// have turned into bytes with Encoding.Default.
        /// </summary>
        [DllImport("mwic_32.dll")]
        // 写入SLE4442
        private static extern int swr_4442(int icdev, int offset, int len, byte[] data);

        [DllImport("mwic_32.dll")]
        private static extern short wsc_4442(int icdev, int len, [MarshalAs(UnmanagedType.LPArray)] byte[] w_string);

        [DllImport("mwic_32.dll")]
        // 初始化所有设备
        private static extern int auto_init(int icdev, int baud);

        [DllImport("mwic_32.dll")]
        // 关闭接口通讯
        private static extern int ic_exit(int icdev);


        [DllImport("mwic_32.dll")]
        // 初始化硬件设备的接口通道和接口速度
        private static extern int ic_init(int port, long baud);


        /// <summary>
        /// Callers put six characters in asc, call with le 3, and turn hex back into bytes with
        /// Encoding.Default to get the code for csc_4442 or wsc_4442.
        /// </summary>
        [DllImport("mwic_32.dll")]
        // ASCII转十六进制
        private static extern short asc_hex(StringBuilder asc, StringBuilder hex, long le);

        [DllImport("mwic_32.dll")]
        // 十六进制转ASCII
        private static extern int hex_asc(string hex, StringBuilder asc, long le);

        [DllImport("mwic_32.dll")]
        // 马达收入卡片
        private static extern int auto_pull(long icdev);

        [DllImport("mwic_32.dll")]
        // 蜂鸣
        private static extern int dv_beep(int icdev, int time);

        [DllImport("mwic_32.dll")]
        // 状态
        private static extern int get_status(int icdev, ref int state);


        [DllImport("mwic_32.dll")]
        private static extern int turn_off(int icdev);

        [DllImport("mwic_32.dll")]
        private static extern int turn_on(int icdev);



        #endregion


        #region init


        /// <summary>
        /// Handle for the contactless reader. PrepareRwCard refuses to run while it is negative,
        /// and every contactless method sets it back to -1 in its finally block.
        /// </summary>
        private short _hDev = -1;
        /// <summary>
        /// Zero-based port number set by Init. It stays -1 until Init has parsed a port, and
        /// PrepareRwCard throws while it is negative.
        /// </summary>
        private int _PortNum = -1;
        /// <summary>
        /// Baud rate that auto_init uses on every open. Init replaces it with the configured value.
        /// </summary>
        private int _BaudRate = 9600; // 9600;  
        /// <summary>
        /// Key type passed to both rf_load_key and rf_authentication. The two calls must use the
        /// same type, or authentication would check a key that was never loaded.
        /// </summary>
        private readonly byte _LoadMode = 0x00;// key type A(默认为A，故系统密码只用到了A)
        /// <summary>
        /// Set by Check_ICRW_Pass when the card was converted during the check. GetCardId reads it
        /// to report the conversion instead of reading an id.
        /// </summary>
        private bool _IsConvert = false;
        /// <summary>
        /// Six 0xFF bytes. MakCard uses them as the key it authenticates with and as key B;
        /// BlankOut writes them back as key A.
        /// </summary>
        private readonly byte[] _KeyPassNull = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        /// <summary>
        /// IC卡密码
        /// </summary>
        private byte[] _DevRwPass = null;

        /// <summary>
        /// Stores the port and baud for later opens. It opens the reader once to test that it
        /// answers, and the finally block closes it again; no handle stays open.
        /// </summary>
        public void Init(string port, int baudrate, string pass)
        {
            int a = 0;
            try
            {
                // An empty port or "NONE" means no reader is set. The method returns before
                // _PortNum is touched, so any earlier value stays.
                if (string.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    return;
                }
                // Only the last character counts: "COM3" parses to 3, and "COM12" parses to 2. If
                // that character is not a digit, TryParse leaves _PortNum at 0.
                if (int.TryParse(port.Substring(port.Length - 1, 1), out _PortNum))//20151117 从串口为COM*
                {
                    // it's ok
                }

                // Makes the number zero-based, so "COM3" becomes 2 and a failed parse becomes -1.
                _PortNum = _PortNum - 1;
                _BaudRate = baudrate;
                a = auto_init(_PortNum, _BaudRate);

                // A negative result means the reader did not open. The user is told and the method
                // returns, and the finally block then skips ic_exit because a is negative.
                if (a < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    ic_exit(a);
                    return;
                }
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);
                throw exc;
            }
            finally
            {
                // Closes the probe handle whenever auto_init returned a non-negative value,
                // success or not, so every later operation must open the reader again.
                if (a >= 0)
                {
                    ic_exit(a);
                }
            }
        }

        /// <summary>
        /// Returns count spaces. A count of zero or less returns "", which SetCardPass relies on
        /// when a password is already 31 characters or longer.
        /// </summary>
        public string Space(int count)
        {
            string space = "";
            for (int i = 0; i < count; i++)
            {
                space += " ";
            }
            return space;
        }

        /// <summary>
        /// Returns true only when the card on handle ai_icdev accepts the expected security code.
        /// Every refusal goes through EndCheck, which beeps, may show a message and returns false.
        /// A card that is converted on the fly also returns true, with _IsConvert set.
        /// </summary>
        public bool Check_ICRW_Pass(int ai_icdev)
        {
            string ls_card;
            string ic_kd = "", ls_cardnosel;
            int i_ret;
            int li_secnr = 0;
            string s_ret = "";

            System.Text.StringBuilder data_asc = new System.Text.StringBuilder(Space(10));
            System.Text.StringBuilder hex_data = new System.Text.StringBuilder(Space(10));

            ls_card = Space(7);
            // Any value of the "newicsystem" parameter other than "1", including a missing one,
            // takes the short path. That path only verifies "FFFFFF" and reads no marker.
            ls_cardnosel = Gfunc.GetDicValue(RetailGlobal.SysParm, "newicsystem", "");
            if (ls_cardnosel != "1")
            {
                data_asc.Remove(0, data_asc.Length);
                data_asc.Append("FFFFFF");
                hex_data.Remove(0, hex_data.Length);
                // Six characters with length 3 give a three-byte code. A non-zero csc_4442 result
                // means the card refused it, and the card is rejected.
                i_ret = asc_hex(data_asc, hex_data, 3);
                byte[] psw3 = System.Text.Encoding.Default.GetBytes(hex_data.ToString());
                if (csc_4442(ai_icdev, 3, psw3) != 0)
                {
                    s_ret = "密码校验失败! 非法卡!";
                    return EndCheck(ai_icdev, s_ret); // 退出
                }
                return true;
            }

            System.Text.StringBuilder data_ascCard = new System.Text.StringBuilder(ls_card);
            // Reads the 7 bytes at offset 128, where Convert_ICRW_Pass writes the "CYDEVO" marker.
            // A read failure leaves s_ret set and falls through to the final EndCheck.
            if (srd_4442(ai_icdev, 128, 7, data_ascCard) != 0)
            {
                s_ret = "读卡数据失败!";
            }
            else
            {
                ls_card = data_ascCard.ToString();//data_ascCard
                // A card without the marker is offered for conversion instead of being verified
                // with the "362438" code.
                if (ls_card != "CYDEVO")
                {
                    // ic_kd is set to "" above, so this condition holds and the user is always
                    // asked before conversion.
                    if (ic_kd == "" || Convert.ToDateTime(ic_kd) >= DateTime.Now)
                    {
                        if (MsgBox.Show("你的IC卡是新卡或是老版本系统发放的，如是老卡请确认是否将其转为当前系统发放的卡？~n" + "注意：一经转换将不能再在原系统中使用，否则可能导致IC卡报废。~n" + "是否继续？", "警告", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return EndCheck(ai_icdev, s_ret); // 退出
                        }

                        // The conversion result becomes the check result, and _IsConvert tells
                        // GetCardId that this call changed the card.
                        _IsConvert = Convert_ICRW_Pass(ai_icdev);
                        return _IsConvert;
                    }

                    s_ret = "非本系统所发卡!";
                    return EndCheck(ai_icdev, s_ret); // 退出
                }

                // 验证卡的合法性
                if (rsct_4442(ai_icdev, out li_secnr) < 0)//  '读密码校验计数
                {
                    s_ret = "读密码计数器失败!";
                }
                else
                {
                    // rsct_4442 above gives the remaining attempts in li_secnr, and a negative
                    // return is a failure. Below 3 the user must confirm: with 1 left, the prompt
                    // shows "1". Answering No calls EndCheck with an empty s_ret, so the reader
                    // only beeps.
                    if (li_secnr < 3)
                    {
                        if (MsgBox.Show("你的IC卡操作密码尝试次数只有" + li_secnr.ToString() + "次,少于正常的3次。可能是在其它设备上被错误读写。多次尝试不正确的密码可能导致IC卡报废。是否继续？", RetailGlobal.AppTitle, MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return EndCheck(ai_icdev, s_ret); // 退出
                        };
                    }

                    // Verifies with "362438", the code that Convert_ICRW_Pass and the branch below
                    // write with wsc_4442.
                    data_asc.Remove(0, data_asc.Length);
                    data_asc.Append("362438");
                    hex_data.Remove(0, hex_data.Length);
                    i_ret = asc_hex(data_asc, hex_data, 3);
                    byte[] psw = System.Text.Encoding.Default.GetBytes(hex_data.ToString());
                    if (csc_4442(ai_icdev, 3, psw) != 0)
                    {
                        // If "362438" fails and IsIcAmtToDB is set, the card is tried with
                        // "FFFFFF". On success its code is rewritten to "362438" and it is
                        // reported as converted, so GetCardId returns "" for this pass.
                        if (RetailGlobal.IsIcAmtToDB)//20160212 金额到list,判断卡号是否为全FF
                        {
                            data_asc.Remove(0, data_asc.Length);
                            data_asc.Append("ffffff");//ff ff ff
                            hex_data.Remove(0, hex_data.Length);
                            i_ret = asc_hex(data_asc, hex_data, 3);
                            byte[] psw3 = System.Text.Encoding.Default.GetBytes(hex_data.ToString());
                            if (csc_4442(ai_icdev, 3, psw3) != 0)
                            {
                                s_ret = "密码校验失败! 非法卡!";
                                return EndCheck(ai_icdev, s_ret); // 退出
                            }
                            else
                            {
                                System.Text.StringBuilder data_asc1 = new System.Text.StringBuilder();
                                System.Text.StringBuilder hex_data1 = new System.Text.StringBuilder();

                                data_asc1.Remove(0, data_asc1.Length);
                                data_asc1.Append("362438");
                                hex_data1.Remove(0, hex_data1.Length);
                                i_ret = asc_hex(data_asc1, hex_data1, 3);

                                byte[] psw1 = System.Text.Encoding.Default.GetBytes(hex_data1.ToString());
                                // A failed code change closes the device and throws, instead of
                                // returning false like the other refusals.
                                if (wsc_4442(ai_icdev, 3, psw1) != 0)
                                {
                                    ic_exit(ai_icdev);
                                    throw new ApplicationException("改密码失败!");
                                }

                                _IsConvert = true;
                                return _IsConvert;
                            }
                        }
                        else
                        {
                            s_ret = "密码校验失败! 非法卡!";
                            return EndCheck(ai_icdev, s_ret); // 退出
                        }
                    }
                    // Reached only when "362438" verified on the first try.
                    return true;
                }
            }

            // Reached only when srd_4442 or rsct_4442 failed, so s_ret holds a message.
            return EndCheck(ai_icdev, s_ret);
        }

        /// <summary>
        /// Beeps for 20 and shows s_ret only when it is not empty. It always returns false, so
        /// callers can write "return EndCheck(...)".
        /// </summary>
        private bool EndCheck(int icdev, string s_ret)
        {
            dv_beep(icdev, 20);

            if (s_ret.Length > 0)
            {
                MsgBox.Show(s_ret, RetailGlobal.AppTitle);
            }

            return false;
        }

        /// <summary>
        /// Converts a card in a fixed order. It checks that the marker is missing and the id area
        /// is not blank, checks the attempt counter, verifies "FFFFFF", writes "362438" as the new
        /// code and writes the marker last. Each failure closes the device and throws, except a No
        /// at the counter prompt, which returns false. Because the marker comes last, a card only
        /// carries the marker once its code has changed.
        /// </summary>
        public bool Convert_ICRW_Pass(int icdev)
        {
            StringBuilder data_ascCard = new StringBuilder();
            if (srd_4442(icdev, 128, 7, data_ascCard) != 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                throw new ApplicationException("读卡数据失败!不能写卡!");
            }

            string ls_card = data_ascCard.ToString();
            // Keeps at most the 7 characters asked for, since the builder can return more.
            if (ls_card.Length > 7) ls_card = ls_card.Substring(0, 7);
            if (ls_card == "CYDEVO")
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                throw new ApplicationException("这已经是当前系统发放的卡，无需转换，请换卡！");
            }

            data_ascCard.Remove(0, data_ascCard.Length);
            // Offset 32 is the id area that GetCardId and SetCardId use.
            if (srd_4442(icdev, 32, 7, data_ascCard) != 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                throw new ApplicationException("读卡数据失败!不能写卡!");
            }

            string ls_cardtem = data_ascCard.ToString();
            if (ls_cardtem.Length > 7) ls_cardtem = ls_cardtem.Substring(0, 7);
            // tmp is seven 0xFF bytes turned into text with Encoding.Default. An id area holding
            // that run, or one that starts with the marker, counts as an empty card.
            byte[] tmp = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            if (ls_cardtem.ToString().IndexOf(Encoding.Default.GetString(tmp)) >= 0 || ls_cardtem.ToString().IndexOf("CYDEVO") == 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                throw new ApplicationException("空卡不能转换，请换卡！");
            }

            int li_secnr = 0;
            // A negative return means the attempt counter could not be read. The device is closed
            // and an exception is thrown.
            if (rsct_4442(icdev, out li_secnr) < 0)
            {
                ic_exit(icdev);
                throw new ApplicationException("读密码计数器失败!");
            }

            if (li_secnr < 3)
            {
                if (MsgBox.Show("你的IC卡操作密码尝试次数只有" + li_secnr.ToString() + "次,少于正常的3次。可能是在其它设备上被错误读写。多次尝试不正确的密码可能导致IC卡报废。是否继续？", RetailGlobal.AppTitle, MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    ic_exit(icdev);
                    return false;
                }
            }

            System.Text.StringBuilder data_asc = new StringBuilder();
            data_asc.Append("FFFFFF");
            System.Text.StringBuilder hex_data = new StringBuilder();
            short i_ret = asc_hex(data_asc, hex_data, 3);
            byte[] psw3 = System.Text.Encoding.Default.GetBytes(hex_data.ToString());
            // The current code must verify before wsc_4442 is allowed to replace it.
            if (csc_4442(icdev, 3, psw3) != 0)
            {
                ic_exit(icdev);
                throw new ApplicationException("密码校验失败! 请确认后台数据库中的IC卡标识设置正确!");
            }

            data_asc.Remove(0, data_asc.Length);
            data_asc.Append("362438");
            hex_data.Remove(0, hex_data.Length);
            i_ret = asc_hex(data_asc, hex_data, 3);
            byte[] psw1 = System.Text.Encoding.Default.GetBytes(hex_data.ToString());
            if (wsc_4442(icdev, 3, psw1) != 0)
            {
                ic_exit(icdev);
                throw new ApplicationException("改密码失败!");
            }

            data_asc.Remove(0, data_asc.Length);
            data_asc.Append("CYDEVO");
            byte[] psw2 = System.Text.Encoding.Default.GetBytes(data_asc.ToString());
            // Writes the marker at offset 128, the offset that Check_ICRW_Pass and the top of this
            // method read back.
            if (swr_4442(icdev, 128, 7, psw2) != 0)
            {
                ic_exit(icdev);
                throw new ApplicationException("写卡失败!");
            }

            return true;
        }

        #endregion

        /// <summary>准备刷卡
        /// </summary>
        /// <returns></returns>
        private uint PrepareRwCard()
        {
            // Passing null makes the overload load _DevRwPass as the key.
            return PrepareRwCard(null);
        }

        #region RW card

        /// <summary>准备刷卡
        /// </summary>
        /// <returns></returns>
        private uint PrepareRwCard(byte[] keyPass)
        {
            // Checks the port and handle, loads keyPass (or _DevRwPass) into the key slot for
            // sector 2, finds a card, then authenticates sector 2 with the same key type. Each
            // step throws a localized ApplicationException when it fails. It returns the card
            // serial.
            short retCode = -1;
            UInt32 snr = 0;

            //参数验证
            if (_PortNum < 0)
                throw new ApplicationException(Libraries.Common.Language.GetString("#0451"));
            if (_hDev < 0)
                throw new ApplicationException(Libraries.Common.Language.GetString("#0452"));

            // load key
            if (keyPass != null)
            {
                // Sector 0x02 here must match the sector passed to rf_authentication below.
                retCode = rf_load_key(_hDev, _LoadMode, 0x02, keyPass);
            }
            else
            {
                retCode = rf_load_key(_hDev, _LoadMode, 0x02, _DevRwPass);
            }

            if (retCode != 0)
            {
                throw new ApplicationException(Libraries.Common.Language.GetString("#0453"));
            }

            // Mode 0 card request. A zero return means a card answered and snr now holds its
            // serial.
            bool cardExists = (rf_card(_hDev, 0, ref snr) == 0);
            if (!cardExists)
            {
                throw new ApplicationException(string.Format(Libraries.Common.Language.GetString("#0454"), retCode));
            }
            // succeed

            retCode = rf_authentication(_hDev, _LoadMode, 0x02);
            if (retCode != 0)
            {
                throw new ApplicationException(Libraries.Common.Language.GetString("#0455"));
            }

            // The callers here do not use the serial.
            return snr;
        }


        /// <summary>
        /// Authenticates with the all-0xFF key, then rf_changeb3 on sector 2 sets key A to
        /// _DevRwPass and key B to all 0xFF. The finally block resets the RF field, exits and
        /// clears _hDev, whether it succeeded or failed.
        /// </summary>
        public void MakCard(string cardId)
        {
            try
            {
                short retCode = -1;
                PrepareRwCard(_KeyPassNull);

                // 充值卡：
                // b0=0; b1=0; b2=0; b3=0x01; bk=0
                retCode = rf_changeb3(_hDev, 0x02, _DevRwPass, 0, 0, 0, 1, 0, _KeyPassNull);
                if (retCode != 0)
                {
                    throw new ApplicationException(Libraries.Common.Language.GetString("#0464"));
                }

                // A beep of 10 marks success, and the catch uses 50 for failure.
                rf_beep(_hDev, 10);
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);
                if (_hDev >= 0)
                    rf_beep(_hDev, 50);
                throw exc;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 0x0A);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }


        /// <summary>
        /// Opens its own handle, checks the card, reads 32 bytes at offset 32 and decodes them to
        /// the id. It returns "" when the reader fails, the check fails, the card was just
        /// converted or the read fails, and it throws only on unexpected exceptions.
        /// </summary>
        public string GetCardId()
        {
            int hDev = 0;
            try
            {
                string _cardtemp, sucid;
                string ls_card = Space(10);
                string data_asc = Space(10);
                sucid = Space(32); //卡号不能大于32字节
                hDev = auto_init(_PortNum, _BaudRate);
                if (hDev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return "";
                }

                // Both flags are cleared before the check, so a conversion from an earlier call is
                // not reported again.
                _IsConvert = false;
                RetailGlobal.IsConvertCard = false;
                if (!Check_ICRW_Pass(hDev))
                {
                    ic_exit(hDev);
                    return "";
                }

                // A card converted during this check gives "" and sets IsConvertCard. The caller
                // has to read it again to get the id.
                if (_IsConvert)
                {
                    ic_exit(hDev);
                    MsgBox.Show("老卡转新卡成功!", RetailGlobal.AppTitle);
                    RetailGlobal.IsConvertCard = true;
                    return "";
                }
                System.Text.StringBuilder data_asc1 = new StringBuilder(sucid);
                if (srd_4442(hDev, 32, 32, data_asc1) != 0)
                {
                    dv_beep(hDev, 20);
                    MsgBox.Show("读卡号失败!不能写卡!", RetailGlobal.AppTitle);
                    ic_exit(hDev);
                    return "";
                }

                sucid = data_asc1.ToString().Trim();
                _cardtemp = sucid;

                // A blank id area or one starting with the marker becomes "" before decoding.
                if (_cardtemp == "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" || _cardtemp.StartsWith("CYDEVO"))
                {
                    _cardtemp = "";
                }
                // Old layout: each character is lowered by 2 * (length - i - 2). For 32 characters
                // the first is lowered by 60, the one at index 30 by 0, and the last is raised by
                // 2.
                if (RetailGlobal.IsReadOldCard)
                {
                    string strReturn = string.Empty;
                    _cardtemp = _cardtemp.Trim();
                    for (int i = 0; i < _cardtemp.Length; i++)
                    {
                        strReturn += (char)(Convert.ToInt32((_cardtemp.Substring(i, 1).ToCharArray())[0]) - (2 * (_cardtemp.Length - i - 2)));
                    }
                    // Keeps the first 31 characters, which drops the "/" terminator at index 31
                    // and any padding.
                    _cardtemp = strReturn.PadRight(31).Substring(0, 31).Trim();
                }
                else//新方式解密
                {
                    // New layout: the text is decrypted and the first 31 characters kept, which
                    // reverses SetCardId's PadRight(31) + "/" format.
                    _cardtemp = EncryptionHelper.Decrypt(_cardtemp).PadRight(31).Substring(0, 31).Trim();
                }

                ic_exit(hDev);//20150930 忘记关闭连接
                
                return _cardtemp;
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);

                if (hDev >= 0)
                    dv_beep(hDev, 50);
                throw exc;
            }
            finally
            {
                // close device
                if (hDev >= 0)
                {
                    ic_exit(hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Pads the id to 31 characters, adds "/", encrypts it and writes 32 bytes at offset 32. If
        /// the reader or the check fails, it shows a message and returns without throwing, and a
        /// failed write does the same.
        /// </summary>
        public void SetCardId(string cardId)
        {
            int hDev = 0;
            try
            {
                hDev = auto_init(_PortNum, _BaudRate);
                if (hDev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return;
                }

                if (!Check_ICRW_Pass(hDev))
                {
                    ic_exit(hDev);
                    MsgBox.Show("验卡失败！!", RetailGlobal.AppTitle);
                    return;
                }

                // An id of "A1" becomes "A1", 29 spaces and "/", 32 characters in all. An id
                // longer than 31 is not cut short.
                string cardTemp = cardId.PadRight(31) + "/";
                cardTemp = EncryptionHelper.Encrypt(cardTemp);
                byte[] data = System.Text.Encoding.Default.GetBytes(cardTemp);
                int i_ret = swr_4442(hDev, 32, 32, data);
                if (i_ret != 0)
                {
                    dv_beep(hDev, 20);
                    ic_exit(hDev);
                    MsgBox.Show("写卡号失败！");
                }
                ic_exit(hDev);
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);

                if (hDev >= 0)
                    dv_beep(hDev, 50);
                throw exc;
            }
            finally
            {
                // close device
                if (hDev >= 0)
                {
                    ic_exit(hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Contactless path: after PrepareRwCard, it reads block 0x0A into 16 bytes and returns
        /// them as text with trailing NUL characters removed. Any failure throws after a beep of
        /// 50.
        /// </summary>
        public string GetCardPass()
        {
            try
            {
                short retCode = -1;
                PrepareRwCard();
                byte[] buff = new byte[16];

                // Password: block 2
                retCode = rf_read(_hDev, 0x0A, buff);
                if (retCode != 0)
                {
                    throw new ApplicationException(Libraries.Common.Language.GetString("#0459"));
                }
                rf_beep(_hDev, 10);

                // trim null-space wipe off trailing 0
                string cardId = System.Text.Encoding.Default.GetString(buff).TrimEnd('\0');

                return cardId;
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);
                if(_hDev>=0) rf_beep(_hDev, 50);
                throw exc;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 0x0A);
                    rf_exit(_hDev);
                }
                _hDev = -1;//20170521清除
            }
        }



        /// <summary>
        /// Opens the reader, checks the card and decrypts the id at offset 32. If that id differs
        /// from cardId, the user is told and the method returns. Otherwise it pads the password to
        /// 31 characters, adds "/", encrypts it and closes the device.
        /// </summary>
        public void SetCardPass(string cardId, string passwordls)
        {
            int hDev = 0;
            try
            {
                string card, _cardtemp, sucid, _passwordls;
                string ls_card = Space(10);
                string data_asc = Space(10);
                sucid = Space(32); //卡号不能大于32字节
                card = cardId;
                _passwordls = passwordls;

                hDev = auto_init(_PortNum, _BaudRate);
                if (hDev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return;
                }

                if (!Check_ICRW_Pass(hDev))
                {
                    ic_exit(hDev);
                    return;
                }
                System.Text.StringBuilder data_asc1 = new StringBuilder(sucid);
                if (srd_4442(hDev, 32, 32, data_asc1) != 0)
                {
                    dv_beep(hDev, 20);
                    MsgBox.Show("读卡号失败!不能写卡!", RetailGlobal.AppTitle);
                    ic_exit(hDev);
                    return;
                }
                sucid = data_asc1.ToString();
                _cardtemp = sucid;
                // Uses the new decryption only; unlike GetCardId it does not look at
                // IsReadOldCard.
                _cardtemp = EncryptionHelper.Decrypt(_cardtemp).PadRight(31).Substring(0, 31).Trim();
                if (_cardtemp != card)
                {
                    dv_beep(hDev, 20);
                    MsgBox.Show("读出的卡号和当前充值的卡号不一致,不能写卡!|" + _cardtemp, RetailGlobal.AppTitle);
                    ic_exit(hDev);
                    return;
                }

                // A password of 31 characters or more gets no padding, because Space returns ""
                // for counts of zero or less.
                _passwordls = _passwordls + Space(31 - _passwordls.Length) + '/';
                _passwordls = EncryptionHelper.Encrypt(_passwordls);

                ic_exit(hDev);
                return;
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);

                if (hDev >= 0)
                    dv_beep(hDev, 50);
                throw exc;
            }
            finally
            {
                // close device
                if (hDev >= 0)
                {
                    ic_exit(hDev);
                }
                _hDev = -1;
            }
        }


        /// <summary>
        /// Returns the balance stored at offset 96. It returns -9999999 when the reader fails to
        /// open, the check fails or the read fails, and 0 when the decoded text is not a number.
        /// </summary>
        public decimal GetCardAmt()
        {
            int hDev = 0;
            try
            {
                string _cardtemp;
                string ls_card = Space(10);
                string data_asc = Space(10);
                _cardtemp = Space(32); //卡号不能大于32字节

                hDev = auto_init(_PortNum, _BaudRate);
                if (hDev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return -9999999;
                }

                if (!Check_ICRW_Pass(hDev))
                {
                    ic_exit(hDev);
                    return -9999999;
                }

                System.Text.StringBuilder data_asc1 = new StringBuilder(_cardtemp);
                if (srd_4442(hDev, 0x60, 32, data_asc1) != 0)//96
                {
                    dv_beep(hDev, 20);
                    MsgBox.Show("读卡余额失败!", RetailGlobal.AppTitle);
                    ic_exit(hDev);
                    return -9999999;
                }
                _cardtemp = data_asc1.ToString().Trim();//data_ascCard
                string strReturn1 = _cardtemp;
                string strReturn = string.Empty;
                strReturn1 = strReturn1.Trim();
                // Same shift as the old id layout, reversing SetCardAmt. An encoded 'm' at index 0
                // of a 32-character read is lowered by 60 and becomes '1'.
                for (int i = 0; i < strReturn1.Length; i++)
                {
                    strReturn += (char)(Convert.ToInt32((strReturn1.Substring(i, 1).ToCharArray())[0]) - (2 * (strReturn1.Length - i - 2)));
                }
                strReturn1 = strReturn.PadRight(31).Substring(0, 31).Trim();
                // Cuts at the first NUL after index 0. A NUL at index 0 is left in place and
                // trimmed on the next line.
                int iPos = strReturn1.IndexOf('\0');
                if (iPos > 0)
                {
                    strReturn1 = strReturn1.Substring(0, iPos);
                }

                strReturn1 = strReturn1.TrimEnd('\0');//20170816

                int iCardBalAmt = 0;
                int.TryParse(strReturn1, out iCardBalAmt);//20170814

                //取金额改为decimal类型
                decimal cardBal = 0;
                // A parse failure is swallowed and leaves cardBal at 0.
                try
                {
                    cardBal = Convert.ToDecimal(strReturn1);
                }
                catch (Exception)
                {
                }

                return cardBal;


            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);

                if (hDev >= 0)
                    dv_beep(hDev, 50);
                throw exc;
            }
            finally
            {
                // close device
                if (hDev >= 0)
                {
                    ic_exit(hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 写余额
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="amount"></param>
        public void SetCardAmt(string cardId, decimal amount)
        {
            // Writes amount at offset 96 in the format GetCardAmt decodes. If the reader fails,
            // the check fails or the write fails, it shows a message or just returns, without
            // throwing.
            int hDev = 0;
            try
            {
                hDev = auto_init(_PortNum, _BaudRate);
                if (hDev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return;
                }

                if (!Check_ICRW_Pass(hDev))
                {
                    ic_exit(hDev);
                    return;
                }

                // 32 bytes in the layout GetCardAmt reads: the amount padded to 31 and '/', each
                // character shifted up by 2 * (30 - position).
                string amountText = amount.ToString().PadRight(31) + "/";
                string strWrite = string.Empty;
                for (int i = 0; i < amountText.Length; i++)
                {
                    strWrite += (char)(amountText[i] + 2 * (amountText.Length - i - 2));
                }
                byte[] psw2 = System.Text.Encoding.Default.GetBytes(strWrite);
                // Offset 0x60 is 96, the same offset GetCardAmt reads. For "12.5", '1' (49) + 60
                // gives 109, and '/' (47) - 2 gives 45. Digits, '.', '-' and spaces stay below
                // 128, the largest being '9' + 60 = 117.
                int i_ret = swr_4442(hDev, 0x60, 32, psw2);
                // A failed write only beeps and shows a message, and the method still returns
                // normally.
                if (i_ret != 0)
                {
                    dv_beep(hDev, 20);
                    string s_ret = i_ret.ToString() + ",";
                    ic_exit(hDev);
                    MsgBox.Show("写卡金额失败！");
                }
                ic_exit(hDev);
                return;
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);

                if (hDev >= 0)
                    dv_beep(hDev, 50);
                throw exc;
            }
            finally
            {
                // close device
                if (hDev >= 0)
                {
                    ic_exit(hDev);
                }
                _hDev = -1;
            }

        }

        /// <summary>
        /// Contactless path: it reads the id from block 8 and throws unless it equals the trimmed
        /// cardId, ignoring case. It then changes sector 2 back to key A all 0xFF and key B
        /// _DevRwPass, the reverse of MakCard, and writes zeros to blocks 8, 9 and 10.
        /// </summary>
        public void BlankOut(string cardId)
        {
            try
            {
                short retCode = -1;
                byte[] buff = new byte[16];
                string cardTemp = null;
                PrepareRwCard();

                // Card ID: block 2
                retCode = rf_read(_hDev, 0x08, buff);
                if (retCode != 0)
                {
                    throw new ApplicationException(Libraries.Common.Language.GetString("#0456"));
                }

                // trim null-space wipe off trailing 0
                cardTemp = System.Text.Encoding.Default.GetString(buff).TrimEnd('\0');

                // The read text has its trailing NULs removed, so a 16-byte block holding "A1" and
                // 14 NULs matches "A1 ".
                if (!cardTemp.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Libraries.Common.Language.GetString("#0460"));
                }

                // The keys change only after the id check, so a card with a different id keeps its
                // keys and data.
                retCode = rf_changeb3(_hDev, 0x02, _KeyPassNull, 0, 0, 0, 1, 0, _DevRwPass);
                if (retCode != 0)
                {
                    throw new ApplicationException(Libraries.Common.Language.GetString("#0465"));
                }

                // A fresh byte[16] is all zeros, and it is used to clear each block.
                buff = new byte[16];
                // Card ID: block 2
                retCode = rf_write(_hDev, 0x08, buff);
                // Password: block 2
                retCode = rf_write(_hDev, 0x09, buff);
                // Amount: block 2
                retCode = rf_write(_hDev, 0x0A, buff);

                rf_beep(_hDev, 10);
            }
            catch (Exception exc)
            {
                dotNetPOS.Libraries.Logger.Error(exc);
                if (_hDev >= 0)
                    rf_beep(_hDev, 50);
                throw exc;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 0x0A);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }
        #endregion
    }
}

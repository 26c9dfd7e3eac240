/*
 * Implements IReadWriter for a 4442 memory card by calling a native reader library through
 * P/Invoke. Init checks the port setting, opens the reader once to test it and stores the
 * zero-based port and baud rate that every later call reuses, so Init must run first. Each card
 * operation opens its own handle with auto_init and runs Check_ICRW_Pass to present the card's
 * security code, which can hand off to Convert_ICRW_Pass for older cards. It then reads or writes
 * one 32-byte field and closes the handle with ic_exit. Card id, password and balance sit at 0x20,
 * 0x40 and 0x60, each stored as the value padded to 31 characters plus "/" and passed through
 * EncryptionHelper.Encrypt, while a 7-byte marker at 0x80 flags cards already set up for the
 * current scheme.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    //dotNet调用DLL封装模块RW_SRD_U100_SLE4442

    public class RW_SRD_U100_SLE4442 : IReadWriter
    {
        #region constant

        private short _hDev = -1;
        /// <summary>
        /// Zero-based port index taken from the last character of the port name in Init, e.g.
        /// "COM3" gives 3 and then 2; a name not ending in a digit leaves TryParse's 0, which
        /// becomes -1.
        /// </summary>
        private int _PortNum = -1;
        /// <summary>
        /// Passed to every auto_init call; Init overwrites the 9600 default with the configured
        /// rate.
        /// </summary>
        private int _BaudRate = 9600;

        private readonly byte[] _KeyPassNull = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };  //默认的卡密码
        /// <summary>
        /// Stays null until Init opens the reader successfully; SetCardAmt decodes it with
        /// Encoding.GetString, which throws on null, so SetCardAmt needs a successful Init first.
        /// </summary>
        private byte[] _DevRwPass = null;                                           //系统发发放卡的密码

        #endregion

        #region Dll声明
        /// <summary>
        /// Card-level wrappers return 0 on success, and callers treat anything else as failure;
        /// auto_init returns a handle that callers treat as invalid when negative.
        /// </summary>
        [DllImport("Mwic_32_new.dll", EntryPoint="auto_init",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int auto_init(int poud, int baud);

        [DllImport("Mwic_32_new.dll", EntryPoint = "ic_init",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_init(short poud, int baud);

        [DllImport("Mwic_32_new.dll", EntryPoint = "ic_usbinit",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_usbinit();

        [DllImport("Mwic_32_new.dll", EntryPoint = "ic_exit",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short ic_exit(int icdev);

        [DllImport("Mwic_32_new.dll", EntryPoint = "srd_ver",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short srd_ver(int icdev, int len, byte[] ver);

        [DllImport("Mwic_32_new.dll", EntryPoint = "get_status",
    CharSet = CharSet.Auto, SetLastError = true,
    CallingConvention = CallingConvention.StdCall)]
        public static extern short get_status(int icdev, ref short number);

        [DllImport("Mwic_32_new.dll", EntryPoint = "dv_beep",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short dv_beep(int icdev, short time);

        [DllImport("Mwic_32_new.dll", EntryPoint = "chk_4442",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short chk_4442(int icdev);

        /// <summary>
        /// Reads how many security-code attempts the card has left; callers treat a negative return
        /// as failure and warn when the count is below 3.
        /// </summary>
        [DllImport("Mwic_32_new.dll", EntryPoint = "rsct_4442",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int rsct_4442(int icdev, out int counter);


        /// <summary>
        /// Writes len bytes from w_string starting at card address offset; callers here use length
        /// 7 for the marker and 32 for data fields.
        /// </summary>
        [DllImport("Mwic_32_new.dll", EntryPoint = "swr_4442",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int swr_4442(int icdev, int offset, int len, byte[] w_string);


        /// <summary>
        /// Declared with DllImport defaults; the read bytes come back as text in the StringBuilder,
        /// so callers cut the result at the first NUL before decoding.
        /// </summary>
        [DllImport("Mwic_32_new.dll")]
        public static extern int srd_4442(int icdev, short offset, short len, StringBuilder r_string);

        /// <summary>
        /// Presents a security code of len bytes to the card; callers here always pass 3 and treat
        /// 0 as accepted.
        /// </summary>
        [DllImport("Mwic_32_new.dll", EntryPoint = "csc_4442",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short csc_4442(int icdev, short len, byte[] p_string);


        /// <summary>
        /// Replaces the card's security code; only Convert_ICRW_Pass calls it, after the old code
        /// has been accepted.
        /// </summary>
        [DllImport("Mwic_32_new.dll", EntryPoint = "wsc_4442",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short wsc_4442(int icdev, short len, byte[] p_string);


        [DllImport("Mwic_32_new.dll", EntryPoint = "rsc_4442",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short rsc_4442(int icdev, short len, byte[] p_string);



        [DllImport("Mwic_32_new.dll", EntryPoint = "asc_hex",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short asc_hex(System.Text.StringBuilder asc, System.Text.StringBuilder hex, int length);


        [DllImport("Mwic_32_new.dll", EntryPoint = "hex_asc", ExactSpelling = true,
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short hex_asc(byte[] hex, byte[] asc, int length);

        //配置SAM卡
        [DllImport("Mwic_32_new.dll", EntryPoint = "sam_slt_reset", ExactSpelling = true,
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short sam_slt_reset(int icdev, byte cardSet, ref short len, byte[] receive_data);


        //SAM卡操作命令
        [DllImport("Mwic_32_new.dll", EntryPoint = "sam_slt_protocol", ExactSpelling = true,
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short sam_slt_protocol(int icdev, byte CardType, short sLen, byte[] send_cmd, ref short rLen, byte[] receive_data);


        /// <summary>
        /// Same export name bound from a second library with byte arrays; every code conversion in
        /// this class goes through it, with six characters in and a four-byte buffer out, of which
        /// three bytes are presented.
        /// </summary>
        [DllImport("Mwic_32.dll", EntryPoint = "asc_hex",
            CharSet = CharSet.Auto, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern short asc_hex1(byte[] asc, byte[] hex, int length);

        #endregion

        #region IReadWriter members


        /// <summary>
        /// 初始化读卡器
        /// </summary>
        /// <param name="port">通讯端口</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="pass">密码</param>
        public void Init(string port, int baudrate, string pass)
        {
            // Starts at 0, so the finally block calls ic_exit(0) even when the method returns
            // early for a missing port.
            int icdev = 0;
            try
            {
                // An empty port or "NONE" means no reader is configured; the method shows a
                // message and leaves port, baud rate and _DevRwPass unchanged.
                if(String.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    return;
                }
                if (Int32.TryParse(port.Substring(port.Length-1,1), out _PortNum))
                {
                        
                }
                // Turns the one-based digit into the index auto_init expects.
                _PortNum--;
                _BaudRate = baudrate;

                // Opens the reader only to prove the settings work; the handle is closed in
                // finally, and each operation later reopens the reader itself.
                icdev = auto_init(_PortNum, _BaudRate);
                if (icdev < 0)
                {
                    dv_beep(icdev,20);
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    ic_exit(icdev);                     //关闭打开的接口
                    return;
                }
                // Assigned only after a successful open, which is what makes SetCardAmt usable.
                _DevRwPass = new byte[]{0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Logged and rethrown with the original stack so callers still see the failure.
                throw;
            }
            finally
            {
                if(icdev>-1)
                    ic_exit(icdev);                     //关闭打开的接口
            }
        }

        /// <summary>
        /// 返回指定长度的空格字符串
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public string Space(int count)
        {
            // Builds a string of count spaces by repeated concatenation; zero or a negative count
            // returns an empty string. Callers use it to seed StringBuilder buffers and
            // placeholders.
            string spc = "";
            for (int i = 0; i < count; i++)
            {
                spc = spc + " ";
            }
            return spc;
        }

        /// <summary>
        /// Presents the card's security code on an already open handle and returns true once
        /// csc_4442 accepts it. The system parameter newicsystem picks the scheme: any value but
        /// "1" presents the old fixed code directly, while "1" first reads the marker at 0x80 and
        /// either offers conversion or checks the attempt counter before presenting the newer fixed
        /// code.
        /// </summary>
        public bool Check_ICRW_Pass(int ai_icdev)
        {

            string str_st;
            string ls_date = "";
            string ls_tmp;
            string ls_err = "";
            string _PinCode;
            string _IdCard;
            int li_err = 0;

            _PinCode = Space(10);
            _IdCard = Space(10);
            str_st = Space(7);

            // A missing key yields "" and so falls into the old-card path, the same as any value
            // other than "1".
            ls_tmp = Gfunc.GetDicValue(RetailGlobal.SysParm, "newicsystem", "");

            if (ls_tmp != "1")
            {
                //老卡
                _PinCode = "FFFFFF";
                // Six code characters are converted into this four-byte buffer, and only the first
                // three bytes are sent to csc_4442.
                byte[] i_passwd = new byte[4];
                byte[] srcmima = System.Text.Encoding.Default.GetBytes(_PinCode);
                asc_hex1(srcmima, i_passwd, srcmima.Length);
                if (csc_4442(ai_icdev, 3, i_passwd) != 0)
                {
                    ls_err = "密码校验失败! 非法卡!";
                }
                else
                {
                    return true;
                }

                dv_beep(ai_icdev, 20);
                MsgBox.Show(ls_err, RetailGlobal.AppTitle);
                return false;
            }

            //新卡
            System.Text.StringBuilder counter = new System.Text.StringBuilder(str_st);
            // Reads the 7 marker bytes at 0x80; a nonzero return skips all checks and goes to the
            // failure exit with a read-error message.
            if (srd_4442(ai_icdev, 0x80, 7, counter) != 0)
            {
                ls_err = "读卡数据失败!";
            }
            else
            {
                str_st = counter.ToString();
                // Compared without trimming here, while Convert_ICRW_Pass trims before comparing;
                // any other content is handled as an unconverted card.
                if (str_st != "CYDEVO")
                {
                    if (ls_date == "" || Convert.ToDateTime(ls_date) >= DateTime.Now)
                    {
                        // Any answer but No runs the conversion, and its result becomes this
                        // method's result; answering No leaves ls_err empty, so only a beep
                        // follows and false is returned.
                        if (MsgBox.Show("你的IC卡是新卡或是老版本系统发放的，如是老卡请确认是否将其转为当前系统发放的卡？~n" +
                                        "注意：一经转换将不能再在原系统中使用，否则可能导致IC卡报废。~n" +
                                        "是否继续？", "警告", MessageBoxButtons.YesNo) != DialogResult.No)
                        {
                            return Convert_ICRW_Pass(ai_icdev);
                        }
                    }
                    else
                    {
                        ls_err = "非本系统所发卡!";
                    }
                }
                else if (rsct_4442(ai_icdev, out li_err) < 0)
                {
                    ls_err = "读密码计数器失败!";
                }
                else if (li_err >= 3 ||
                    MsgBox.Show(
                        "你的IC卡操作密码尝试次数只有" + Convert.ToString(li_err) +
                        "次,少于正常的3次。可能是在其它设备上被错误读写。多次尝试不正确的密码可能导致IC卡报废。是否继续？",
                        RetailGlobal.AppTitle, MessageBoxButtons.YesNo) !=
                    DialogResult.No)
                {
                    // Reached when three or more attempts remain, or when the user agrees to go on
                    // with fewer; e.g. a count of 2 prompts first, and No leads to a silent false.
                    _PinCode = "XXXXXX";
                    byte[] passwd = new byte[4];
                    byte[] srcpwd = System.Text.Encoding.Default.GetBytes(_PinCode);
                    asc_hex1(srcpwd, passwd, srcpwd.Length);
                    if (csc_4442(ai_icdev, 3, passwd) != 0)
                    {
                        ls_err = "密码校验失败! 非法卡!";
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // Shared failure exit: always beeps, but shows a message only when ls_err was set, so
            // a declined prompt fails without text.
            dv_beep(ai_icdev, 20);

            if (ls_err.Length > 0)
            {
                MsgBox.Show(ls_err, RetailGlobal.AppTitle);
            }
            return false;

        }

        /// <summary>
        /// Moves an old-scheme card to the current scheme on an open handle. It confirms the marker
        /// at 0x80 is absent, reads 7 bytes at 0x20 to reject blank cards, checks the attempt
        /// counter, presents the old code, writes the new code with wsc_4442 and finally writes the
        /// marker. Each step runs only when the previous one succeeded, so a failed marker write
        /// leaves the card with the new code but no marker.
        /// </summary>
        public bool Convert_ICRW_Pass(int ai_icdev)
        {
            string str_st;
            string ls_err = "";
            string _PinCode;
            string _IdCard;
            int li_err = 0;

            _PinCode = Space(10);
            _IdCard = Space(10);
            str_st = Space(7);

            System.Text.StringBuilder counter = new System.Text.StringBuilder(str_st);
            if (srd_4442(ai_icdev, 0x80, 7, counter) != 0)
            {
                ls_err = "读卡数据失败!不能写卡!";
            }
            else
            {
                str_st = counter.ToString();
                // Trimmed here, so a marker followed by padding still counts as already converted.
                if (str_st.Trim() == "CYDEVO")
                {
                    ls_err = "这已经是当前系统发放的卡，无需转换，请换卡！";
                }
                else
                {
                    System.Text.StringBuilder counter1 = new System.Text.StringBuilder(str_st);
                    // Reads the first 7 bytes of the card-id field; blank content there means
                    // nothing was ever issued on this card.
                    if (srd_4442(ai_icdev, 0x20, 7, counter1) != 0)
                    {
                        ls_err = "读卡数据失败!";
                    }
                    else
                    {
                        str_st = counter1.ToString();
                        // Seven "F" characters or the marker text in the id area are treated as a
                        // blank card that cannot be converted.
                        if (str_st == "FFFFFFF" || str_st == "CYDEVO")
                        {
                            ls_err = "空卡不能转换，请换卡！";
                        }
                        else if (rsct_4442(ai_icdev, out li_err) < 0)
                        {
                            ls_err = "读密码计数器失败!";
                        }
                        else if (li_err >= 3 ||
                            MsgBox.Show(
                                "你的IC卡操作密码尝试次数只有" + Convert.ToString(li_err) +
                                "次,少于正常的3次。可能是在其它设备上被错误读写。多次尝试不正确的密码可能导致IC卡报废。是否继续？",
                                RetailGlobal.AppTitle,
                                MessageBoxButtons.YesNo) != DialogResult.No)
                        {
                            //老卡
                            _PinCode = "FFFFFF";
                            // Same old code and conversion as the old-card path in
                            // Check_ICRW_Pass; the card must accept it before the code can be
                            // changed.
                            byte[] i_passwd = new byte[4];
                            byte[] srcmima = System.Text.Encoding.Default.GetBytes(_PinCode);
                            asc_hex1(srcmima, i_passwd, srcmima.Length);
                            if (csc_4442(ai_icdev, 3, i_passwd) != 0)
                            {
                                ls_err = "密码校验失败! 请确认后台数据库中的IC卡标识设置正确";
                            }
                            else
                            {
                                // The new code is built the same way and becomes what
                                // Check_ICRW_Pass presents for converted cards.
                                _PinCode = "XXXXXX";
                                byte[] o_passwd = new byte[4];
                                byte[] dstmima = System.Text.Encoding.Default.GetBytes(_PinCode);
                                asc_hex1(dstmima, o_passwd, dstmima.Length);
                                if (wsc_4442(ai_icdev, 3, o_passwd) != 0)
                                {
                                    ls_err = "改密码失败!";
                                }
                                else
                                {
                                    // Writing the marker last means Check_ICRW_Pass only takes the
                                    // new-card path once the code change succeeded.
                                    str_st = "CYDEVO";
                                    byte[] writeST = System.Text.Encoding.Default.GetBytes(str_st.ToString());
                                    if (swr_4442(ai_icdev, 0x80, 7, writeST) != 0)
                                    {
                                        ls_err = "写卡失败!";
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Same exit pattern as Check_ICRW_Pass: always a beep, with a message only when an
            // error text was set.
            dv_beep(ai_icdev, 20);
            if (ls_err.Length > 0)
            {
                MsgBox.Show(ls_err, RetailGlobal.AppTitle);
            }
            return false;
        }




        /// <summary>
        /// 读取IC卡卡号
        /// </summary>
        /// <returns>IC卡卡号</returns>
        public string GetCardId()
        {
            // Reads and decodes the card id. It returns "" when the reader fails to open, the card
            // is rejected, the read fails or the field is unwritten, and it throws after logging
            // on any exception.
            int icdev = 0;
            string cardId;
            string ls_tmp;
            string ls_price;
            string ls_Amt;

            try
            {
                ls_tmp = Space(10);
                ls_price = Space(10);
                // Thirty-two spaces seed the buffer that receives the 32-byte id field.
                ls_Amt = Space(32);

                icdev = auto_init(_PortNum, _BaudRate);
                if (icdev < 0)
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return "";
                }

                if (!(Check_ICRW_Pass(icdev)))
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return "";
                }

                System.Text.StringBuilder r_string1 = new System.Text.StringBuilder(ls_Amt);
                // Offset 32 is the same 0x20 field that SetCardId writes.
                if (srd_4442(icdev, 32, 32, r_string1) != 0)
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);
                    MsgBox.Show("读卡号失败!不能写卡!", RetailGlobal.AppTitle);
                    return "";
                }

                cardId = r_string1.ToString();
                // A run of 0xFF bytes decoded with the default encoding, or a field starting with
                // the marker, counts as an unwritten card and gives an empty id.
                var nullstr = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (cardId.IndexOf(System.Text.Encoding.Default.GetString(nullstr)) >= 0 || cardId.IndexOf("CYDEVO") == 0)
                {
                    cardId = "";
                }
                // Cut at the first NUL past index 0, then TrimEnd drops trailing NULs; the 32
                // limit matches the field size.
                int I = cardId.IndexOf('\0');
                if (I > 0)
                {
                    cardId = cardId.Substring(0, I);
                }
                cardId = cardId.TrimEnd('\0');
                if (cardId.Length > 32)
                {
                    cardId = cardId.Substring(0, 32);
                }
                // Reverses SetCardId: e.g. "12345" was stored as "12345" plus 26 spaces plus "/",
                // so after decrypting the "/" is removed and the pad-and-trim leaves "12345".
                cardId = EncryptionHelper.Decrypt(cardId).Trim();
                if (cardId.Length > 0) cardId = cardId.Remove(cardId.Length - 1);
                cardId = cardId.PadLeft(32).Substring(0,32).Trim();

                ic_exit(icdev);
                return cardId;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The longer beep marks an unexpected error rather than a refused card.
                if(icdev>=0) dv_beep(icdev, 50);
                throw ex;
            }
            finally
            {
                if(icdev>=0)
                    ic_exit(icdev);                     //关闭打开的接口
                // Cleared on every exit, success or failure.
                _hDev = -1;
            }

        }

        /// <summary>
        /// 设置卡ID
        /// </summary>
        /// <param name="cardId"></param>
        public void SetCardId(string cardId)
        {
            // Writes a new card id after opening the reader and verifying the card; open or verify
            // failures show a message and return, while a failed write throws a localized
            // ApplicationException.
            int icdev = auto_init(_PortNum, _BaudRate);
            if (icdev < 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return;
            }

            if (!(Check_ICRW_Pass(icdev)))
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return;
            }

            // e.g. "A01" becomes "A01" plus 28 spaces plus "/", 32 characters, the layout
            // GetCardId expects when it strips the last character.
            string strCard = cardId.PadRight(31) + "/";
            strCard = EncryptionHelper.Encrypt(strCard);
            byte[] writeMoney = System.Text.Encoding.Default.GetBytes(strCard);
            // Always writes 32 bytes at 0x20, the field GetCardId, SetCardPass and SetCardAmt read
            // back.
            int xsongOK = swr_4442(icdev, 0x20, 32, writeMoney);

            if (xsongOK != 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                       //关闭打开的接口
                throw new ApplicationException(Language.GetString("#0457"));
            }

            ic_exit(icdev);
        }

        /// <summary>
        /// 取密码
        /// </summary>
        /// <returns></returns>
        public string GetCardPass()
        {
            // Reads and decodes the password field at 0x40; it returns "" on open or verify
            // failure and throws if the read fails. Unlike GetCardId, it has no unwritten-card
            // check.
            int icdev = auto_init(_PortNum, _BaudRate);
            if (icdev < 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return "";
            }
            if (!(Check_ICRW_Pass(icdev)))
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return "";
            }

            // Capacity 32 matches the field length requested from srd_4442.
            System.Text.StringBuilder counter = new System.Text.StringBuilder(32);
            if (srd_4442(icdev, 0x40, 32, counter) != 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                throw new ApplicationException("读密码失败!");
            }

            string cardpass = counter.ToString();
            int I = cardpass.IndexOf('\0');
            if (I > 0)
            {
                cardpass = cardpass.Substring(0, I);
            }
            cardpass = cardpass.TrimEnd('\0');
            if (cardpass.Length > 32)
            {
                cardpass = cardpass.Substring(0, 32);
            }
            cardpass = EncryptionHelper.Decrypt(cardpass).Trim();
            // Drops the "/" terminator added by SetCardPass and trims the padding in front of it.
            if (cardpass.Length > 0) cardpass = cardpass.Remove(cardpass.Length - 1).Trim();

            ic_exit(icdev);                     //关闭打开的接口
            return cardpass;
        }

        /// <summary>
        /// 设置卡密码
        /// </summary>
        /// <param name="passwordls"></param>
        public void SetCardPass(string cardId, string passwordls)
        {
            // Writes a password only after confirming the card's stored id equals cardId, so the
            // password cannot land on a different card than the one the caller means.
            int icdev = auto_init(_PortNum, _BaudRate);
            if (icdev < 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return;
            }

            if (!(Check_ICRW_Pass(icdev)))
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return;
            }
            try
            {
                string strCard;
                StringBuilder counter1 = new StringBuilder(32);
                if (srd_4442(icdev, 32, 32, counter1) != 0)
                {
                    dv_beep(icdev, 20);
                    throw new ApplicationException("读卡号失败!不能写卡!");
                }

                strCard = counter1.ToString();
                // Truncated before the NUL cut as well as after, so the decoded text is never
                // longer than the field.
                if (strCard.Length >= 32)
                {
                    strCard = strCard.Substring(0, 32);
                }
                int I = strCard.IndexOf('\0');
                if (I > 0)
                {
                    strCard = strCard.Substring(0, I);
                }
                strCard = strCard.TrimEnd('\0');
                if (strCard.Length > 32)
                {
                    strCard = strCard.Substring(0, 32);
                }
                strCard = EncryptionHelper.Decrypt(strCard).Trim();
                if (strCard.Length > 0) strCard = strCard.Remove(strCard.Length - 1).Trim();

                // Exact match after decoding; any difference, including case, stops the write and
                // puts the id read from the card after the "|" in the message.
                if (strCard != cardId)
                {
                    dv_beep(icdev, 20);
                    throw new ApplicationException("读出的卡号和当前充值的卡号不一致,不能写卡!|" + strCard);
                }

                // Same 31-plus-"/" layout as the other fields; here the encrypted text is also
                // trimmed before encoding.
                string strPass = passwordls.PadRight(31) + "/";
                strPass = EncryptionHelper.Encrypt(strPass);
                byte[] writePass = System.Text.Encoding.Default.GetBytes(strPass.Trim());
                int resultCode = swr_4442(icdev, 0x40, 32, writePass);
                if (resultCode != 0)
                {
                    dv_beep(icdev, 20);
                    string errText = resultCode.ToString();
                    // The message holds only the native return code followed by a comma.
                    throw new ApplicationException(errText + ",");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                // Closes the handle on success and on every thrown error, since both paths pass
                // through finally.
                ic_exit(icdev);
            }
        }

        /// <summary>
        /// 读取IC卡内余额
        /// </summary>
        /// <returns></returns>
        public decimal GetCardAmt()
        {
            // Reads and decodes the balance at 0x60. A failed open or verify returns 0 after a
            // message, which looks the same as a zero balance; a failed read throws with the
            // handle value in the text.
            int icdev = auto_init(_PortNum, _BaudRate);
            if (icdev < 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return 0;
            }
            //读取金额
            if (!(Check_ICRW_Pass(icdev)))
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);                     //关闭打开的接口
                MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                return 0;
            }

            System.Text.StringBuilder counter1 = new System.Text.StringBuilder(32);
            if (srd_4442(icdev, 0x60, 32, counter1) != 0)
            {
                dv_beep(icdev, 20);
                string errText = icdev + ",读卡余额失败!";
                ic_exit(icdev);                     //关闭打开的接口
                throw new ApplicationException(errText);
            }

            string result = counter1.ToString();
            int I = result.IndexOf('\0');
            if (I > 0)
            {
                result = result.Substring(0, I);
            }
            result = result.TrimEnd('\0');
            if (result.Length > 32)
            {
                result = result.Substring(0, 32);
            }
            result = EncryptionHelper.Decrypt(result).Trim();
            if (result.Length > 0) result = result.Remove(result.Length - 1).Trim();

            Decimal amount;
            // TryParse uses the current culture and leaves amount at 0 when the text does not
            // parse, so a garbled field reads as a zero balance.
            Decimal.TryParse(result, out amount);
            ic_exit(icdev);                     //关闭打开的接口
            return amount;
        }

        /// <summary>
        /// Writes a new balance after confirming the card's id matches cardId. Unlike the getters,
        /// open and verify failures throw instead of returning, and every path closes the handle
        /// before leaving.
        /// </summary>
        public void SetCardAmt(string cardId, decimal amount)
        {
            string strCard;
            string strCard1;
            string strAmount;
            decimal money = amount;
            strCard = cardId;
            string resultText;
            // Needs Init to have set _DevRwPass; otherwise decoding null throws before the reader
            // is even opened.
            string i_pass = Encoding.Default.GetString(_DevRwPass);
            int icdev = auto_init(_PortNum, _BaudRate);
            if (icdev < 0)
            {
                dv_beep(icdev, 20);
                ic_exit(icdev);
                resultText = icdev + ",初始读写器失败!";
                throw new ApplicationException(resultText);
            }
            else
            {
                if (!(Check_ICRW_Pass(icdev)))
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);
                    resultText = icdev + ",初始读写器失败!";
                    throw new ApplicationException(resultText);
                }


                StringBuilder counter1 = new StringBuilder(32);
                // Reads the id field at 0x20 and decodes it the same way GetCardId does, ready for
                // the comparison below.
                if (srd_4442(icdev, 32, 32, counter1) != 0)
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);                       //关闭打开的接口
                    throw new ApplicationException("读卡号失败!不能写卡!");
                }
                strCard1 = counter1.ToString();
                int I = strCard1.IndexOf('\0');
                if (I > 0)
                {
                    strCard1 = strCard1.Substring(0, I);
                }
                strCard1 = strCard1.TrimEnd('\0');
                if (strCard1.Length > 32)
                {
                    strCard1 = strCard1.Substring(0, 32);
                }
                strCard1 = EncryptionHelper.Decrypt(strCard1).Trim();
                if (strCard1.Length > 0) strCard1 = strCard1.Remove(strCard1.Length - 1).Trim();

                //自己的卡号和读出来的卡号不同

                if (strCard1 != strCard)
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);                       //关闭打开的接口
                    throw new ApplicationException("读出的卡号和当前充值的卡号不一致,不能写卡!|" + strCard1);
                }

                //开始写卡
                strAmount = amount.ToString();

                strAmount = strAmount.PadRight(31) + "/";
                strAmount = EncryptionHelper.Encrypt(strAmount);
                byte[] writeMoney = System.Text.Encoding.Default.GetBytes(strAmount);
                // Overwrites the 32-byte balance field at 0x60 in one call; a nonzero result
                // throws a localized message.
                int xsongOK = swr_4442(icdev, 0x60, 32, writeMoney);

                if (xsongOK != 0)
                {
                    dv_beep(icdev, 20);
                    ic_exit(icdev);                       //关闭打开的接口
                    throw new ApplicationException(Language.GetString("#0463"));
                }
                else ic_exit(icdev);                      //关闭打开的接口
            }


        }

        /// <summary>
        /// Not supported for this reader; every call throws NotSupportedException, so callers must
        /// not depend on it.
        /// </summary>
        public void BlankOut(string cardId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Card issuing is not supported either; every call throws NotSupportedException.
        /// </summary>
        public void MakCard(string cardId)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}

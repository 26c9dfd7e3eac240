/*
 * Drives a card reader through P/Invoke calls into mwpd_32.dll and implements IReadWriter for
 * contactless cards, storing a card id, a balance and a password in fixed 16-byte blocks. Init
 * only validates the port string, remembers the port number and probes the reader once. Every card
 * operation then follows one cycle: PrepareRwCard opens a handle into _hDev, selects a card and
 * authenticates block 0x08 with six 0xFF key bytes; the operation reads or writes; it beeps short
 * on success or long on failure; and finally it closes the handle and resets _hDev to -1. Block
 * 0x08 holds the card id, 0x09 the encrypted balance and 0x0A the password, and every write except
 * SetCardId first checks that the stored id matches the caller's. Because _hDev is a single
 * instance field, one operation must finish before another starts on the same instance.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

using log4net;
using log4net.Config;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// X3-U110LM-M1带LCD、键盘、语音、IC卡（非接触式CPU、Mifare One 复合机具）的控制类
    /// </summary>
    public class X3_U110LM_M1 : IReadWriter
    {

        #region 自动引用动态链接库的读写器方法

        public int icdev;
        public int ICstate;
        /// <summary>
        /// Returns the device handle that every other call here takes as icdev; the methods below
        /// treat a negative result as failure.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_init(Int16 port);

        /// <summary>
        /// Releases a handle from ic_init; each operation calls it in its finally block.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 ic_exit(int icdev);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 get_status(int icdev, byte[] state);

        /// <summary>
        /// The methods below pass 10 for a success beep and 50 for a failure beep.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 dv_beep(int icdev, Int16 time);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 chk_card(int icdev);

        #region 特别属于 X3-U110 系列的方法

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 setsc_md(int icdev, Int16 mode);

        #endregion

        #region 公共函数

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 asc_hex(byte[] asc, byte[] hex, int length);

        /// <summary>
        /// ExactSpelling stops the runtime from also looking for A- or W-suffixed entry points that
        /// CharSet.Auto would otherwise try.
        /// </summary>
        [DllImport("mwpd_32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 hex_asc(byte[] hex, byte[] asc, int length);

        /// <summary>
        /// No CallingConvention is given, so the DllImport default (Winapi, which is StdCall on
        /// Windows) applies, and strings marshal as ANSI.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern Int16 srd_ver(int icdev, Int16 len, byte[] databuff);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 lib_ver(byte[] ver);

        #endregion

        #region **********************存储卡读写函数***********************

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 swr_4442(int icdev, Int16 offset, Int16 len, byte[] w_string);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 srd_4442(int icdev, Int16 offset, Int16 len, byte[] r_string);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 chk_4442(int icdev);

        /// <summary>
        /// Like srd_ver, this relies on the default Winapi calling convention.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 csc_4442(int icdev, Int16 len, byte[] p_string);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 wsc_4442(int icdev, Int16 len, byte[] p_string);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rsc_4442(int icdev, Int16 len, byte[] p_string);

        /// <summary>
        /// The counter comes back as a single byte through the out parameter.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rsct_4442(int icdev, out byte counter);

        #endregion

        #region **********************非接触式接口函数***********************

        /// <summary>
        /// The [Out] arrays are copied back into the managed buffers after the call; PrepareRwCard
        /// passes two 5-byte buffers.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_card(int icdev, Int16 mode, [MarshalAs(UnmanagedType.LPArray), Out] byte[] _Snr, [MarshalAs(UnmanagedType.LPArray), Out] byte[] _Snrlen);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_authentication_key(int icdev, Int16 mode, Int16 blocknr, [MarshalAs(UnmanagedType.LPArray), Out] byte[] key);

        /// <summary>
        /// Fills data with one block; every caller here passes a 16-byte buffer.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_read(int icdev, Int16 blocknr, [MarshalAs(UnmanagedType.LPArray), Out] byte[] data);

        /// <summary>
        /// Writes one block from data; callers always pass exactly 16 bytes, zero-padded.
        /// </summary>
        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_write(int icdev, Int16 blocknr, byte[] data);

        #endregion

        #region **********************显示、LED、蜂鸣函数***********************

        //对LCD进行操作的可用函数如下

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 lcd_clear(int icdev);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 voice_display(int icdev, Int16 number);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 lcd_display_string(int icdev, Int16 row, Int16 column, Int16 len, byte[] disp_buf);

        #endregion

        #region **********************键盘函数***********************

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 get_keyboard_input(int icdev, Int16 pw_len, Int16 timeout, Int16 encrypt, byte[] des_key, byte[] data_buffer);

        #endregion

        #region **********************CPU协议函数***********************

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 cpu_reset(int icdev, byte[] data_buffer);

        [DllImport("mwpd_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 cpu_protocol(int icdev, Int16 len, byte[] send_cmd, byte[] receive_data);

        #endregion

        #endregion

        #region IReadWriter 成员

        /// <summary>
        /// 载入设备。
        /// </summary>
        /// <param name="port">串口，USB，NONE</param>
        /// <param name="baudrate">波特率</param>
        public void Init(string port, int baudrate, string devRwPass)
        {
            // Holds the probe handle from ic_init; the finally block closes it whenever it is not
            // negative.
            int hDev = 0;
            try
            {
                // An empty port or "NONE" in any letter case shows a message and leaves _PortNum
                // at -1, so later card operations throw from PrepareRwCard.
                if (string.IsNullOrEmpty(port) ||
                    port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    _PortNum = -1;
                    return;
                }
                //表示使用的接口：USB  ，COM  


                if (port != "USB") //不是USB，就是串口，只需要取出端口号
                {
                    // Everything after the first three characters is parsed as the port number:
                    // "COM3" gives 3. The "USB" test above is case-sensitive, so "usb" reaches
                    // here, Substring returns an empty string, and TryParse fails. A port string
                    // shorter than three characters makes Substring throw, which ends in the catch
                    // block.
                    if (!Int16.TryParse(port.Substring(3), out _PortNum))//获得串口编号
                    {
                        _PortNum = -1;
                        return;
                    }
                    // Only ports 1 to 4 are accepted; "COM7" parses to 7 but is rejected here.
                    if (_PortNum < 1 || _PortNum > 4)
                    {
                        _PortNum = -1;
                        return;
                    }
                }
                else
                {
                    // USB is treated as port 1, so ic_init receives 0 below.
                    _PortNum = 1;
                }

                //========读卡器接口授权的过程===========
                Int16 port2 = Convert.ToInt16(_PortNum - 1);
                // ic_init takes a zero-based port: "COM3" becomes 2 and USB becomes 0.
                hDev = ic_init(port2);
                if (hDev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    ic_exit(hDev);
                    return;
                }

                _BaudRate = baudrate;
                // Starts from six 0xFF bytes, then overwrites up to the first six characters of
                // devRwPass with each character's low byte: "abc" gives 61 62 63 FF FF FF.
                _DevRwPass = new byte[6] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (!string.IsNullOrEmpty(devRwPass))
                {
                    char[] ch = devRwPass.ToCharArray();
                    for (int i = 0; i < ch.Length && i < 6; i++)
                    {
                        _DevRwPass[i] = (byte)ch[i];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, the port is marked unusable, and the exception is
                // rethrown wrapped in an ApplicationException whose message starts with localized
                // text.
                Logger.Error(ex);
                _PortNum = -1;
                throw new System.ApplicationException(Language.GetString("#0450") + "\r\n\r\n" + ex.Message);
            }
            finally
            {
                // Init only checks that the reader can be opened; this handle is closed here, and
                // each card operation opens its own through PrepareRwCard.
                if (hDev >= 0)
                {
                    ic_exit(hDev);
                }
            }
        }

        /// <summary>
        /// Convenience overload that passes null as the key.
        /// </summary>
        private UInt32 PrepareRwCard()
        {
            return PrepareRwCard(null);
        }
        /// <summary>
        /// Opens a reader session shared with the caller through _hDev, and the caller must close
        /// it in a finally block. It needs a successful Init (_PortNum not -1). Every failure is
        /// reported by an ApplicationException, and the returned value is always 0.
        /// </summary>
        private UInt32 PrepareRwCard(byte[] keyPass)
        {

            Int16 rltd = -1;
            UInt32 iorlt = 0;
            byte[] cardId = new byte[5];
            byte[] cardIdLen = new byte[5];

            // _PortNum is -1 when Init was never called or rejected the port.
            if (_PortNum < 0)
                throw new System.ApplicationException(Language.GetString("#0451"));

            //========读卡器接口授权的过程===========
            Int16 port2 = Convert.ToInt16(_PortNum - 1);
            // Stored in the shared field so the caller's rf_read, rf_write, dv_beep and ic_exit
            // use the same session. If it is negative, the callers' catch and finally blocks skip
            // the beep and ic_exit because they test _hDev >= 0.
            _hDev = ic_init(port2);
            if (_hDev < 0)
                throw new System.ApplicationException(Language.GetString("#0452"));

            //=========寻卡操作的过程===============

            bool b = (rf_card(_hDev, 0, cardId, cardIdLen) == 0); //0-ALL "," 1-IDLE  
            // The serial number and length that rf_card writes into the two buffers are discarded;
            // only a 0 result counts.
            if (!b)
            {
                throw new System.ApplicationException(string.Format(Language.GetString("#0454"), rltd));
            }

            //=============密码验证的过程========================
            byte[] key = new byte[6];
            // Builds the same six 0xFF bytes held in _KeyPassNull.
            for (int i = 0; i < 6; i++) key[i] = 0xFF;          //滤清密码

            // Authenticates block 0x08 with mode 0. The public methods then read and write blocks
            // 0x08, 0x09 and 0x0A with no further authentication.
            rltd = rf_authentication_key(_hDev, 0, 0x08, key);

            if (rltd != 0)
            {
                throw new System.ApplicationException(Language.GetString("#0455"));
            }

            return iorlt;
        }

        /// <summary>
        /// 贴卡。
        /// </summary>
        /// <param name="cardId">卡号（内部码）</param>
        public void MakCard(string cardId)
        {

            // Opens a session, then authenticates block 0x08 a second time with _KeyPassNull,
            // which holds the same six 0xFF bytes. It gives a short beep on success and writes
            // nothing to the card.
            try
            {
                Int16 rltd = -1;
                PrepareRwCard(_KeyPassNull);
                rltd = rf_authentication_key(_hDev, 0, 0x08, _KeyPassNull);

                if (rltd != 0)
                {
                    throw new System.ApplicationException(Language.GetString("#0464"));
                }
                // A beep of 10 signals success; every catch block below uses 50 to signal failure.
                dv_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The failure beep is only possible when PrepareRwCard got a valid handle.
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                // Closing the handle and resetting _hDev to -1 leaves the instance with no session
                // open for the next operation.
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 读卡号
        /// </summary>      
        /// <returns>
        /// 如果读不出卡号，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public string GetCardId()
        {

            // Reads the card id from block 0x08 as default-encoded text.
            try
            {
                Int16 rltd = -1;

                //进行贴卡操作
                PrepareRwCard();                                            //验证密码和读写的控制卡，等等其它准备工作                                       

                //读卡号
                byte[] readdata = new byte[16];
                // The buffer must hold a whole 16-byte block.
                rltd = rf_read(_hDev, 0x08, readdata);                      //读卡号到 16字节指定变量
                if (rltd != 0)                                              //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0456"));
                }
                dv_beep(_hDev, 10);

                //转换成字符号
                string cardId = System.Text.Encoding.Default.GetString(readdata);
                // Cuts at the first NUL: "A123" followed by twelve zero bytes gives "A123". A NUL
                // at index 0 is not cut because pos must be greater than 0; TrimEnd then removes
                // only trailing NULs, so an all-zero block, as BlankOut leaves, gives "".
                int pos = cardId.IndexOf('\0');
                if (pos > 0)
                {
                    cardId = cardId.Substring(0, pos);
                }
                cardId = cardId.TrimEnd('\0');

                return cardId;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 写卡号
        /// </summary>
        /// <param name="cardId">卡号</param>
        /// <returns>
        /// 如果写不出卡号，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public void SetCardId(string cardId)
        {

            try
            {
                Int16 rltd = -1;

                //进行贴卡操作
                PrepareRwCard();                                            //验证密码和读写的控制卡，等等其它准备工作   

                //写卡号
                byte[] writedata = new byte[16];
                // The trimmed id is encoded with the process's default encoding and copied into a
                // zeroed 16-byte block. "A123" becomes 4 bytes plus 12 zeros, which GetCardId
                // strips; anything past 16 bytes is dropped.
                byte[] inbyte = System.Text.Encoding.Default.GetBytes(cardId.Trim());
                if (inbyte.Length > 16) Array.Copy(inbyte, writedata, 16);
                else Array.Copy(inbyte, writedata, inbyte.Length);
                // Unlike the other writes, this one does not compare against an id already stored
                // on the card.
                rltd = rf_write(_hDev, 0x08, writedata);
                if (rltd != 0)                                              //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0457"));
                }

                if (rltd != 0)                                              //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0458"));
                }
                dv_beep(_hDev, 10);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }



        /// <summary>
        /// 读卡密码
        /// </summary>
        /// <returns>
        /// 如果读不出卡密码，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public string GetCardPass()
        {
            try
            {
                Int16 rltd = -1;

                PrepareRwCard();

                //读卡密码
                byte[] readdata = new byte[16];
                // Block 0x0A holds the password written by SetCardPass.
                rltd = rf_read(_hDev, 0x0A, readdata);                  //读卡密码到 16字节指定变量                                                           
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0459"));
                }
                dv_beep(_hDev, 10);

                //转换成字符号
                string cardPass = System.Text.Encoding.Default.GetString(readdata);
                // Only trailing NULs are removed; unlike the card id, the text is not cut at the
                // first NUL.
                return cardPass.TrimEnd('\0');

            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }


        /// <summary>
        /// 写卡密码
        /// </summary>
        /// <param name="cardId">卡号</param>
        /// <param name="password">卡密码</param>
        /// <returns>
        /// 如果写不出卡密码，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public void SetCardPass(string cardId, string password)
        {
            try
            {
                Int16 rltd = -1;
                byte[] writedata = new byte[16];

                // PrepareRwCard always returns 0 here; a failure shows up as an exception.
                uint keyPass = PrepareRwCard();

                string cardId1 = null;
                // writedata first serves as the read buffer for the current id and is replaced
                // with a fresh buffer before the write.
                rltd = rf_read(_hDev, 0x08, writedata);
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0456"));
                }
                cardId1 = System.Text.Encoding.Default.GetString(writedata); //目的是验证是否场内的读卡读到卡号进行比较
                int pos = cardId1.IndexOf('\0');
                if (pos > 0)
                {
                    cardId1 = cardId1.Substring(0, pos);
                }
                cardId1 = cardId1.TrimEnd('\0');


                //============写卡密码=============                                                       
                if (!cardId1.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new System.ApplicationException(Language.GetString("#0460"));
                }
                // A new zeroed buffer ensures no bytes of the id read earlier end up in the
                // password block.
                writedata = new byte[16];
                // Same encoding, truncation and zero-padding as SetCardId: at most 16 bytes of the
                // trimmed password are stored.
                byte[] inbyte = System.Text.Encoding.Default.GetBytes(password.Trim());
                if (inbyte.Length > 16) Array.Copy(inbyte, writedata, 16);
                else Array.Copy(inbyte, writedata, inbyte.Length);
                rltd = rf_write(_hDev, 0x0A, writedata);               //写卡密码，写成功返回值应该是0的                
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0461"));
                }
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0458"));
                }
                dv_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }




        /// <summary>
        /// 读卡余额
        /// </summary>
        /// <returns>
        /// 如果读不出卡号，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public decimal GetCardAmt()
        {
            // Reads block 0x09, decrypts it and converts the stored integer of ten-thousandths
            // back to a decimal.
            try
            {
                Int16 rltd = -1;
                PrepareRwCard();

                //读卡余额
                byte[] readdata = new byte[16];
                rltd = rf_read(_hDev, 0x09, readdata);                      //读卡余额到16字节指定变量                                                           
                if (rltd != 0)                                              //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0462"));
                }
                dv_beep(_hDev, 10);

                //转换成字符号
                string amount = System.Text.Encoding.Default.GetString(readdata);
                // Same NUL cut as GetCardId, applied to the ciphertext before decryption.
                int pos = amount.IndexOf('\0');
                if (pos > 0)
                {
                    amount = amount.Substring(0, pos);
                }

                amount = amount.TrimEnd('\0');

                // Passed through EncryptionHelper.Decrypt, the counterpart of the Encrypt call in
                // SetCardAmt.
                amount = EncryptionHelper.Decrypt(amount);

                int amountint = 0;
                // If parsing fails, amountint stays 0, so unparsable text yields a balance of 0
                // rather than an exception.
                Int32.TryParse(amount, out amountint);

                // Stored as ten-thousandths of a unit: 123400 becomes 12.34m.
                decimal amountdec = (decimal)amountint / 10000;
                return amountdec;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 写卡余额
        /// </summary>
        /// <param name="amount">卡余额</param>
        /// <returns>
        /// 如果写不出卡号，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public void SetCardAmt(string cardId, decimal amount)
        {
            // Checks the card's stored id against cardId, then writes the balance to block 0x09 as
            // encrypted text.
            try
            {
                Int16 rltd = -1;
                string cardId1 = null;
                byte[] writedata = new byte[16];

                uint keyPass1 = PrepareRwCard();


                //比较卡号对不对的过程===================
                rltd = rf_read(_hDev, 0x08, writedata);
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0456"));
                }
                cardId1 = System.Text.Encoding.Default.GetString(writedata); //目的是验证是否场内的读卡读到卡号进行比较
                int pos = cardId1.IndexOf('\0');
                if (pos > 0)
                {
                    cardId1 = cardId1.Substring(0, pos);
                }
                cardId1 = cardId1.TrimEnd('\0');


                //=========写额度的过程==============   
                if (!cardId1.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new System.ApplicationException(Language.GetString("#0460"));
                }


                // Scales to ten-thousandths and truncates toward zero: 12.34567 becomes 123456.7,
                // then 123456. Amounts whose product falls outside the Int32 range (above
                // 214748.3647) make the decimal-to-int conversion throw OverflowException, which
                // the catch block logs and rethrows.
                int amountint = (int)(amount * 10000);
                // The integer's decimal text is encrypted, and only the first 16 bytes of the
                // encoded result go onto the card, so GetCardAmt decrypts whatever fits in one
                // block.
                string amountstr = EncryptionHelper.Encrypt(amountint.ToString());

                writedata = new byte[16];
                byte[] inbyte = System.Text.Encoding.Default.GetBytes(amountstr);
                if (inbyte.Length > 16) Array.Copy(inbyte, writedata, 16);
                else Array.Copy(inbyte, writedata, inbyte.Length);
                rltd = rf_write(_hDev, 0x09, writedata);               //写卡余额，写成功返回值应该是0的                                                                       
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0463"));
                }

                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0458"));
                }
                dv_beep(_hDev, 10);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }


        /// <summary>
        /// 空白卡片
        /// </summary>
        /// <param name="cardId">卡号</param>
        /// <returns>
        /// 如果读不出卡号，整个系统就不能工作了，只好抛出异常。
        /// </returns>
        public void BlankOut(string cardId)
        {
            // Checks that the card carries the expected id, then zeroes the id, balance and
            // password blocks.
            try
            {
                Int16 rltd = -1;
                byte[] readdata = new byte[16];
                string cardId1 = null;
                PrepareRwCard();
                rltd = rf_read(_hDev, 0x08, readdata);
                if (rltd != 0)                                          //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0456"));
                }
                cardId1 = System.Text.Encoding.Default.GetString(readdata); //目的是验证是否场内的读卡读到卡号进行比较
                int pos = cardId1.IndexOf('\0');
                if (pos > 0)
                {
                    cardId1 = cardId1.Substring(0, pos);
                }
                cardId1 = cardId1.TrimEnd('\0');


                // Same id check as SetCardPass: a mismatch throws before any block is cleared.
                if (!cardId1.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new System.ApplicationException(Language.GetString("#0460"));
                }

                if (rltd != 0)                                      //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0465"));
                }

                // An all-zero buffer; after clearing, GetCardId returns an empty string.
                readdata = new byte[16];
                // Writes in the order 0x08, 0x09, 0x0A, each only if the previous write returned
                // 0. The first failure skips the remaining writes and throws, and blocks written
                // before it stay zeroed.
                rltd = rf_write(_hDev, 0x08, readdata);
                if (rltd == 0) rltd = rf_write(_hDev, 0x09, readdata);          //写卡余额，写成功返回值应该是0的 
                if (rltd == 0) rltd = rf_write(_hDev, 0x0A, readdata);               //写卡密码，写成功返回值应该是0的                                                                   
                if (rltd != 0)                                      //rltd!=0 表示失败
                {
                    throw new System.ApplicationException(Language.GetString("#0465"));
                }

                dv_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) dv_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    ic_exit(_hDev);
                }
                _hDev = -1;
            }
        }
        #endregion

        #region 私有变量

        /// <summary>
        /// Holds the session handle: set by PrepareRwCard and reset to -1 in every operation's
        /// finally block, so -1 means no session is open.
        /// </summary>
        private Int32 _hDev = -1;                      //board device handle
        /// <summary>
        /// Port 1 to 4 after a successful Init; -1 before Init or after it fails.
        /// </summary>
        private Int16 _PortNum = -1;
        /// <summary>
        /// Set by Init from its baudrate argument.
        /// </summary>
        private int _BaudRate = 9600;

        /// <summary>
        /// 新卡密码
        /// </summary>
        private readonly byte[] _KeyPassNull = new byte[6] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };



        /// <summary>
        /// Filled by Init from devRwPass and padded with 0xFF up to six bytes.
        /// </summary>
        byte[] _DevRwPass = null;

        #endregion 私有变量

    }

}

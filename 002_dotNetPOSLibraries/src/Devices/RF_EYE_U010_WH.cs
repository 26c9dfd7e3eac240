/*
 * Drives a card reader through the native mwrf32_U.dll and keeps three values on the card: an id
 * in block 8, an encrypted amount in block 9 and a transaction password in block 10, all behind a
 * sector 2 key. Init checks the port name, opens the reader once as a probe and closes it, keeping
 * only the port, baud rate and six-byte key in fields. Each card operation opens its own session
 * through PrepareRwCard, which loads the key, selects the card, authenticates sector 2 and leaves
 * the handle in _hDev. On success the operation gives a short beep. On failure it logs, gives a
 * long beep and rethrows, and its finally block always resets, closes and clears the handle.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// Each public method opens, uses and closes the reader by itself, so no handle stays open
    /// between calls. Calls must not overlap, because they all share _hDev.
    /// </summary>
    public class RF_EYE_U010_WH : IReadWriter
    {
        /// <summary>
        /// The card calls below are treated as successful only when they return status 0, while
        /// rf_init returns a handle and counts as failed when negative.
        /// </summary>
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_init")]
        private static extern short rf_init(short port, int baud);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_exit")]
        private static extern short rf_exit(short icdev);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_load_key")]
        private static extern short rf_load_key(short icdev, byte mode, byte sec, byte[] nKey);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_card")]
        private static extern short rf_card(short icdev, byte mode, ref UInt32 Snr);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_authentication")]
        private static extern short rf_authentication(short icdev, byte mode, byte sec);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_read")]
        private static extern short rf_read(short icdev, byte adr, [Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] data);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_write")]
        private static extern short rf_write(short icdev, byte adr, byte[] data);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_check_write")]
        private static extern short rf_check_write(short icdev, UInt32 Snr, byte mode, byte adr, byte[] data);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_changeb3")]
        private static extern short rf_changeb3(short icdev, byte set, byte[] keyA, byte b0, byte b1, byte b2, byte b3, byte bk, byte[] keyB);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_halt")]
        private static extern short rf_halt(short icdev);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_beep")]
        private static extern short rf_beep(short icdev, ushort p_time);
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_reset")]
        private static extern short rf_reset(short icdev, ushort p_time);

        #region IReadWrite 接口实现
        /// <summary>
        /// Holds the handle of the session opened by PrepareRwCard, or -1 when none is open. Every
        /// public operation's finally block closes it and restores -1, and the catch blocks test it
        /// before beeping.
        /// </summary>
        private short _hDev = -1;
        /// <summary>
        /// Holds the 1-based port parsed by Init, limited to 1–4, or -1 when Init failed or has not
        /// run. In that case PrepareRwCard throws before touching the reader.
        /// </summary>
        private short _PortNum = -1;
        /// <summary>
        /// The baud rate for every rf_init. It starts at 9600, and Init sets it to the given rate
        /// before its probe open.
        /// </summary>
        private int _BaudRate = 9600;
        /// <summary>
        /// The same mode value goes to rf_load_key, rf_authentication and rf_check_write.
        /// </summary>
        private readonly byte _LoadMode = 0;
        /// <summary>
        /// Six 0xFF bytes. MakCard authenticates a card with this key, and BlankOut writes it back
        /// as key A.
        /// </summary>
        private readonly byte[] _KeyPassNull = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// Built by Init from the first six chars of devRwPass, each cast to a byte, with unused
        /// places left at 0xFF. For example, "1234" gives 0x31 0x32 0x33 0x34 0xFF 0xFF. It stays
        /// null until Init gets past rf_init.
        /// </summary>
        private byte[] _DevRwPass = null;
        /// <summary>
        /// 读卡器初始化
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudrate"></param>
        /// <param name="devRwPass"></param>
        public void Init(string port, int baudrate, string devRwPass)
        {
            short dev = 0;
            try
            {
                // A missing or NONE port turns the reader off: the user is told, and _PortNum
                // stays -1, so later operations throw from PrepareRwCard.
                if (string.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    this._PortNum = -1;
                    return;
                }
                // The number is the text after the first three characters, so "COM3" gives 3. A
                // three-character name leaves an empty string that fails TryParse. A shorter name
                // makes Substring throw, and the catch turns that into an ApplicationException.
                if (!short.TryParse(port.Substring(3), out this._PortNum))
                {
                    this._PortNum = -1;
                    return;
                }
                if (this._PortNum < 1 || this._PortNum>4)
                {
                    this._PortNum = -1;
                    return;
                }
                // The port passed to rf_init is one less than the parsed number, so COM3 is opened
                // as 2. PrepareRwCard does the same.
                short intPort = Convert.ToInt16(this._PortNum - 1);
                this._BaudRate = baudrate;
                // This open only checks that the reader answers. The finally block closes it
                // again, and no handle is kept.
                dev = rf_init(intPort, this._BaudRate);
                if (dev < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    this._PortNum = -1;
                    rf_exit(dev);
                    return;
                }
                // The key is rebuilt on every Init, so a shorter devRwPass never keeps bytes from
                // an earlier call.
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
                Logger.Error(ex);
                this._PortNum = -1;
                // Any failure, including Substring on a short port name, is logged and rethrown
                // with the localized text plus the original message. _PortNum is set to -1 first,
                // so no operation can run on half-set state.
                throw new ApplicationException(Language.GetString("#0450") + "\r\n\r\n" + ex.Message);
            }
            finally
            {
                if (dev >= 0) rf_exit(dev);
            }
        }
        /// <summary>
        /// 准备打开读卡器，打开时刻确认是否为正确的卡
        /// </summary>
        /// <returns></returns>
        private uint PrepareRwCard()
        {
            // Uses the configured _DevRwPass key. MakCard is the one caller that passes the
            // all-0xFF key instead.
            return PrepareRwCard(null);
        }
        /// <summary>
        /// 准备打开读卡器, 使用指定的验证密码, 打开时刻确认是否为正确的卡
        /// </summary>
        /// <returns></returns>
        private uint PrepareRwCard(byte[] keyPass)
        {
            short status = -1;
            uint snr = 0;
            bool isCard = false;

            // Requires a successful Init.
            if (this._PortNum < 0) throw new ApplicationException(Language.GetString("#0451"));

            short intPort = Convert.ToInt16(this._PortNum - 1);
            // The handle goes into _hDev before any later check can throw, so the caller's finally
            // block can close it whichever step fails.
            this._hDev = rf_init(intPort, this._BaudRate);
            if (this._hDev < 0) throw new ApplicationException(Language.GetString("#0452"));

            if (keyPass != null)
            {
                // Both branches load the key for sector 2 with _LoadMode, and the
                // rf_authentication on sector 2 further down uses that loaded key.
                status = rf_load_key(this._hDev, this._LoadMode, 2, keyPass);
            }
            else
            {
                status = rf_load_key(this._hDev, this._LoadMode, 2, this._DevRwPass);
            }
            if (status != 0)
            {
                throw new ApplicationException(Language.GetString("#0453"));
            }

            //询卡并得到卡号
            isCard = rf_card(this._hDev, 0, ref snr) == 0;
            // rf_card fills snr with the selected card's serial. SetCardId, SetCardPass and
            // SetCardAmt pass that serial on to rf_check_write.
            if (!isCard)
            {
                throw new ApplicationException(string.Format(Language.GetString("#0454"), status));
            }

            //对密码2验证
            status = rf_authentication(this._hDev, this._LoadMode, 2);
            if (status != 0)
            {
                throw new ApplicationException(Language.GetString("#0455"));
            }

            // The handle stays open in _hDev for the caller's reads and writes.
            return snr;
        }

        /// <summary>
        /// 写入端口
        /// </summary>
        /// <param name="cardId"></param>
        public void MakCard(string cardId)
        {
            try
            {
                int status = -1;

                // A card is opened with the all-0xFF key here, not the configured one.
                this.PrepareRwCard(_KeyPassNull);

                // Sets sector 2's keys: key A becomes the configured _DevRwPass and key B the
                // all-0xFF key. After this the card carries the key that PrepareRwCard() loads for
                // later sessions.
                status = rf_changeb3(this._hDev, 2, _DevRwPass, 0, 0, 0, 1, 0, _KeyPassNull);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0464"));
                }

                // A short beep marks success; the catch blocks use a longer one for failure.
                rf_beep(this._hDev, 10);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    // Reset and exit run on success and failure alike. _hDev is then cleared even
                    // when rf_init had failed, so the next call starts with no handle.
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }
        /// <summary>
        /// 读卡号
        /// </summary>
        /// <returns></returns>
        public string GetCardId()
        {
            try
            {
                int status = -1;

                //打开并验证读卡器和卡的合法性
                this.PrepareRwCard();

                //读取卡号
                byte[] buffer = new byte[16];
                
                // Block 8 holds the id that SetCardId wrote: up to 16 bytes, padded with zeros.
                status = rf_read(this._hDev, 8, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                rf_beep(this._hDev, 10);

                // Decoded with Encoding.Default, the same encoding SetCardId uses to write.
                string result = System.Text.Encoding.Default.GetString(buffer);
                // The text is cut at the first zero byte, so "A123" followed by zeros gives
                // "A123". If the first byte is zero, no cut is made and TrimEnd removes only
                // trailing zeros, so an all-zero block, as BlankOut leaves it, reads as an empty
                // string.
                int idx = result.IndexOf('\0');
                if (idx > 0) //有无效作废的卡
                {
                    result = result.Substring(0, idx);
                }
                result = result.TrimEnd('\0');

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }

        /// <summary>
        /// 存卡号
        /// </summary>
        /// <param name="cardId"></param>
        public void SetCardId(string cardId)
        {
            try
            {
                int status = -1;
                //打开并验证读卡器和卡的合法性
                uint snr = this.PrepareRwCard();

                //存用户
                byte[] data = new byte[16];
                // The id is trimmed, encoded and fitted to 16 bytes: longer text is cut at 16, and
                // shorter text is padded by the zeros already in data. A null cardId throws at
                // Trim, and the catch logs and rethrows that.
                byte[] tempByte = System.Text.Encoding.Default.GetBytes(cardId.Trim());
                if (tempByte.Length > 16) Array.Copy(tempByte, data, 16);
                else Array.Copy(tempByte, data, tempByte.Length); //剩余的补0

                status = rf_write(this._hDev, 8, data);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }

                // Checks the block just written, using the serial from PrepareRwCard and the same
                // block number and data.
                status = rf_check_write(this._hDev, snr, this._LoadMode, 8, data);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0458"));
                }

                rf_beep(this._hDev, 10);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }
        
        /// <summary>
        /// 读卡的交易密码
        /// </summary>
        /// <returns></returns>
        public string GetCardPass()
        {
            try
            {
                int status = -1;

                //打开并验证读卡器和卡的合法性
                this.PrepareRwCard();

                //读取交易密码
                byte[] buffer = new byte[16];

                // Block 10 holds the password that SetCardPass wrote.
                status = rf_read(this._hDev, 10, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0459"));
                }
                rf_beep(this._hDev, 10);

                string result = System.Text.Encoding.Default.GetString(buffer);
                // Only trailing zeros are removed here; this read makes no cut at the first zero.
                result = result.TrimEnd('\0');

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }
        
        /// <summary>
        /// 存卡的交易密码
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="password"></param>
        public void SetCardPass(string cardId, string password)
        {
            try
            {
                int status = -1;

                byte[] buffer = new byte[16];
                uint snr = this.PrepareRwCard();

                //先读出卡号核对
                string tmpId = null;
                // The id in block 8 must match cardId before anything is written, so the password
                // lands only on the expected card.
                status = rf_read(this._hDev, 8, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }

                tmpId = System.Text.Encoding.Default.GetString(buffer);
                int idx = tmpId.IndexOf('\0');
                if (idx > 0) //有无效作废的卡
                {
                    tmpId = tmpId.Substring(0, idx);
                }
                tmpId = tmpId.TrimEnd('\0');
                // The match is case-insensitive against the trimmed cardId. SetCardId trims before
                // writing, so ids it stored compare equal.
                if (!tmpId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }


                //新密码运行写入
                buffer = new byte[16];
                // Uses the same 16-byte fitting as SetCardId: the trimmed password is cut at 16
                // bytes or padded with zeros.
                byte[] tmpPass = System.Text.Encoding.Default.GetBytes(password.Trim());
                if (tmpPass.Length > 16) Array.Copy(tmpPass, buffer, 16);
                else Array.Copy(tmpPass, buffer, tmpPass.Length); //剩余的补0

                status = rf_write(this._hDev, 10, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0461"));
                }

                status = rf_check_write(this._hDev, snr, this._LoadMode, 10, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0458"));
                }

                rf_beep(this._hDev, 10);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }

        /// <summary>
        /// 卡的数值型数据, 例如金额
        /// </summary>
        /// <returns></returns>
        public decimal GetCardAmt()
        {
            try
            {
                int status = -1;

                //打开并验证读卡器和卡的合法性
                this.PrepareRwCard();

                //读取金额
                byte[] buffer = new byte[16];

                // Block 9 holds the encrypted text that SetCardAmt wrote.
                status = rf_read(this._hDev, 9, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0462"));
                }
                rf_beep(this._hDev, 10);

                string result = System.Text.Encoding.Default.GetString(buffer);
                int idx = result.IndexOf('\0');
                if (idx > 0) //有无效作废的卡
                {
                    result = result.Substring(0, idx);
                }
                result = result.TrimEnd('\0');

                // Decrypt is applied to the text SetCardAmt stored with Encrypt. The plain text is
                // read as a whole number of ten-thousandths.
                result = EncryptionHelper.Decrypt(result);
                int tmpAmt = 0;
                // If the text is not an int, TryParse leaves 0 and the card reads as amount 0
                // without throwing. For example, "1234500" gives 1234500 / 10000 = 123.45.
                int.TryParse(result, out tmpAmt);
                decimal ret = tmpAmt / 10000M;

                return ret;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }

        /// <summary>
        /// 卡中存储的加密字条字段，例如金额
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="amount"></param>
        public void SetCardAmt(string cardId, decimal amount)
        {
            try
            {
                int status = -1;
                string tmpId = null;
                byte[] buffer = new byte[16];
                // The serial is kept for rf_check_write after the write.
                uint snr = this.PrepareRwCard();

                //先读出卡号核对
                status = rf_read(this._hDev, 8, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }

                tmpId = System.Text.Encoding.Default.GetString(buffer);
                int idx = tmpId.IndexOf('\0');
                if (idx > 0) //有无效作废的卡
                {
                    tmpId = tmpId.Substring(0, idx);
                }
                tmpId = tmpId.TrimEnd('\0');
                if (!tmpId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }

                // The amount is stored as ten-thousandths, and the cast drops further digits
                // toward zero. For example, 12.34567 becomes 123456 and reads back as 12.3456.
                // Amounts whose scaled value falls outside int, such as 214748.3648 or more, make
                // the cast throw OverflowException.
                int tmpAmt = (int)(amount * 10000);
                // tmpId is reused to hold the encrypted text.
                tmpId = EncryptionHelper.Encrypt(tmpAmt.ToString());

                buffer = new byte[16];
                // Encrypted text longer than 16 bytes is cut to 16, and shorter text is padded
                // with zeros.
                byte[] tmpArray = System.Text.Encoding.Default.GetBytes(tmpId);
                if (tmpArray.Length > 16) Array.Copy(tmpArray, buffer, 16);
                else Array.Copy(tmpArray, buffer, tmpArray.Length); //剩余的补0

                status = rf_write(this._hDev, 9, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }

                status = rf_check_write(this._hDev, snr, this._LoadMode, 9, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0458"));
                }

                rf_beep(this._hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }
        }

        /// <summary>
        /// 把该用户什么都清空
        /// </summary>
        /// <param name="cardId"></param>
        public void BlankOut(string cardId)
        {
            try
            {
                int status = -1;
                byte[] buffer = new byte[16];
                string tmpId = null;

                this.PrepareRwCard();

                //先读出卡号核对
                status = rf_read(this._hDev, 8, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }

                tmpId = System.Text.Encoding.Default.GetString(buffer);
                int idx = tmpId.IndexOf('\0');
                if (idx > 0) //有无效作废的卡
                {
                    tmpId = tmpId.Substring(0, idx);
                }
                tmpId = tmpId.TrimEnd('\0');
                if (!tmpId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }

                // Key A goes back to the all-0xFF key and key B becomes _DevRwPass, the reverse of
                // MakCard. The key change comes before the writes, so if a later write fails, the
                // card already has its new keys while some blocks still hold data.
                status = rf_changeb3(this._hDev, 2, _KeyPassNull, 0, 0, 0, 1, 0, _DevRwPass);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0465"));
                }

                //清空
                buffer = new byte[16];
                // Blocks 8, 9 and 10 are overwritten with 16 zero bytes each, in that order. The
                // first failure stops the rest.
                status = rf_write(this._hDev, 8, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }
                status = rf_write(this._hDev, 9, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }
                status = rf_write(this._hDev, 10, buffer);
                if (status != 0)
                {
                    throw new ApplicationException(Language.GetString("#0461"));
                }

                rf_beep(this._hDev, 10);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (this._hDev >= 0) rf_beep(this._hDev, 50);
                throw ex;
            }
            finally
            {
                if (this._hDev >= 0)
                {
                    rf_reset(this._hDev, 10);
                    rf_exit(this._hDev);
                }
                this._hDev = -1;
            }


        }
        #endregion
    }
}

/*
 * Drives a contactless card reader through the native mwrf32 library to store a card number, an
 * encrypted balance and a password in blocks 8, 9 and 10 of a card. Init only parses and stores
 * the port, baud rate and six-byte key, and opens no device. Every public operation opens the
 * reader through PrepareRwCard, which loads the key, selects the card and authenticates sector 2.
 * It then reads or writes, beeps, and in its finally block resets and closes the handle. MakCard
 * installs the configured key on a card, and BlankOut restores the all-0xFF key and zeroes the
 * three blocks. Calls on one instance must not overlap, because they share the _hDev handle.
 */
namespace dotNetPOS.Libraries.Devices
{
    using dotNetPOS.Libraries.Common;
    using dotNetPOS.Libraries.Utils;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public class RW_X86_MW_RF35LT_M1 : IReadWriter
    {
        /// <summary>
        /// Handle returned by rf_init. A value of -1 means no device is open, and every finally
        /// block sets it back to -1 after closing.
        /// </summary>
        private short _hDev = -1;
        /// <summary>
        /// One-based port number parsed by Init. A value of -1 means not configured, which makes
        /// PrepareRwCard throw before it touches the device.
        /// </summary>
        private short _PortNum = -1;
        private int _BaudRate = 9600; //波特率
        private readonly byte _LoadMode = 0x00; //密码认证模式，0：使用密码A验证；4：使用密码B验证
        /// <summary>
        /// Key used to authenticate a card that MakCard has not yet prepared, and the key that
        /// BlankOut puts back.
        /// </summary>
        private readonly byte[] _KeyPassNull = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// Six-byte key built by Init. It stays null if Init rejects the port, but then _PortNum is
        /// -1, so PrepareRwCard throws before it is used.
        /// </summary>
        private byte[] _DevRwPass = null; //读写密码

        /// <summary>
        /// Callers treat a return of 0 as success for every entry point except rf_init, whose
        /// non-negative result is the device handle.
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_init", CharSet = CharSet.Ansi)]
        private static extern short rf_init(short port, int baud);
        [DllImport("mwrf32.dll", EntryPoint = "rf_exit", CharSet = CharSet.Ansi)]
        private static extern short rf_exit(short icdev);
        [DllImport("mwrf32.dll", EntryPoint = "rf_load_key", CharSet = CharSet.Ansi)]
        private static extern short rf_load_key(short icdev, byte mode, byte sec, byte[] nKey);
        [DllImport("mwrf32.dll", EntryPoint = "rf_card", CharSet = CharSet.Ansi)]
        private static extern short rf_card(short icdev, byte mode, ref uint Snr);
        [DllImport("mwrf32.dll", EntryPoint = "rf_authentication", CharSet = CharSet.Ansi)]
        private static extern short rf_authentication(short icdev, byte mode, byte sec);
        /// <summary>
        /// rf_read fills exactly 16 bytes, which is why every read buffer below is 16 bytes long.
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_read", CharSet = CharSet.Ansi)]
        private static extern short rf_read(short icdev, byte adr, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeConst = 16)] byte[] data);
        [DllImport("mwrf32.dll", EntryPoint = "rf_write", CharSet = CharSet.Ansi)]
        private static extern short rf_write(short icdev, byte adr, byte[] data);
        [DllImport("mwrf32.dll", EntryPoint = "rf_check_write", CharSet = CharSet.Ansi)]
        private static extern short rf_check_write(short icdev, uint Snr, byte mode, byte adr, byte[] data);
        [DllImport("mwrf32.dll", EntryPoint = "rf_changeb3", CharSet = CharSet.Ansi)]
        private static extern short rf_changeb3(short icdev, byte set, byte[] keyA, byte b0, byte b1, byte b2, byte b3, byte bk, byte[] keyB);
        [DllImport("mwrf32.dll", EntryPoint = "rf_halt", CharSet = CharSet.Ansi)]
        private static extern short rf_halt(short icdev);
        [DllImport("mwrf32.dll", EntryPoint = "rf_beep", CharSet = CharSet.Ansi)]
        private static extern short rf_beep(short icdev, ushort p_time);
        [DllImport("mwrf32.dll", EntryPoint = "rf_reset", CharSet = CharSet.Ansi)]
        private static extern short rf_reset(short icdev, ushort p_time);

        /// <summary>
        /// On a rejected port this returns with _PortNum at -1 instead of throwing, so the failure
        /// only surfaces on the first card operation.
        /// </summary>
        public void Init(string port, int baudrate, string devRwPass)
        {
            try
            {
                if (string.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    _PortNum = -1;
                    return;
                }

                // The number after the first three characters is parsed, e.g. "COM3" gives 3. A
                // three-character name leaves an empty string and fails TryParse, while a shorter
                // one makes Substring throw into the catch below.
                if (!(short.TryParse(port.Substring(3), out this._PortNum)))
                {
                    _PortNum = -1;
                    return;
                }

                // Only ports 1 to 4 are accepted.
                if (_PortNum < 1 || _PortNum > 4)
                {
                    _PortNum = -1;
                    return;
                }

                _BaudRate = baudrate;

                // Each character is cast straight to a byte and at most six are used. Shorter
                // passwords keep 0xFF in the remaining places, e.g. "1234" gives 0x31 0x32 0x33
                // 0x34 0xFF 0xFF.
                _DevRwPass = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (!string.IsNullOrEmpty(devRwPass))
                {
                    char[] arrChar = devRwPass.ToCharArray();
                    for (int i = 0; i < arrChar.Length && i < 6; i++)
                    {
                        _DevRwPass[i] = (byte)arrChar[i];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves the reader unconfigured before the exception is wrapped and
                // rethrown.
                Logger.Error(ex);
                _PortNum = -1;
                throw new ApplicationException(Language.GetString("#0450")+ "\r\n\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Prepares the card with the key configured by Init.
        /// </summary>
        private uint PrepareRwCard()
        {
            return PrepareRwCard(null);
        }

        /// <summary>
        /// Opens the reader, loads keyPass (or the configured key when keyPass is null) for sector
        /// 2, selects a card and authenticates. It returns the card serial that rf_check_write
        /// needs. _hDev stays open on success and on any failure after rf_init, so every caller
        /// must close it in a finally block.
        /// </summary>
        private uint PrepareRwCard(byte[] keyPass)
        {
            short ret = -1;
            uint pSnr = 0;

            if (_PortNum < 0)
                throw new ApplicationException(Language.GetString("#0451"));

            // rf_init takes a zero-based port, so port 1 becomes 0.
            short iPort = Convert.ToInt16(_PortNum - 1);
            _hDev = rf_init(iPort, _BaudRate);
            if (_hDev < 0)
                throw new ApplicationException(Language.GetString("#0452"));

            if (keyPass != null)
            {
                ret = rf_load_key(_hDev, _LoadMode, 2, keyPass);
            }
            else
            {
                ret = rf_load_key(_hDev, _LoadMode, 2, _DevRwPass);
            }

            if (ret != 0)
            {
                throw new ApplicationException(Language.GetString("#0453"));
            }

            // rf_card is called with mode 0x00 and writes the selected card's serial into pSnr.
            bool ok = rf_card(_hDev, 0x00, ref pSnr) == 0;
            if (!ok)
            {
                throw new ApplicationException(string.Format(Language.GetString("#0454"), ret));
            }

            // Authentication uses the key loaded above with the same mode and sector, so both
            // calls must agree.
            ret = rf_authentication(_hDev, _LoadMode, 2);
            if (ret != 0)
            {
                throw new ApplicationException(Language.GetString("#0455"));
            }
            return pSnr;
        }

        /// <summary>
        /// Authenticates with the all-0xFF key, then rewrites sector 2's trailer with the
        /// configured key as keyA and the all-0xFF key as keyB. After this the card only opens
        /// through PrepareRwCard() with the configured key.
        /// </summary>
        public void MakCard(string cardId)
        {
            try
            {
                int ret = -1;
                PrepareRwCard(_KeyPassNull);
                // The b0 to bk values here match the ones BlankOut passes, so both operations
                // leave the same settings apart from the swapped keys.
                ret = rf_changeb3(_hDev, 0x02, _DevRwPass, 0x00, 0x00, 0x00, 0x01, 0x00, _KeyPassNull);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0464"));
                }
                // A beep of 10 signals success, and each catch block beeps with 50 on failure.
                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The failure beep is only attempted when a handle was actually opened.
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                // Reset and close run on every path, including failures inside PrepareRwCard after
                // rf_init succeeded. Clearing _hDev afterwards keeps a later call's catch or
                // finally from using a closed handle.
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Reads block 8 as a NUL-padded card number in the system default code page.
        /// </summary>
        public string GetCardId()
        {
            try
            {
                int ret = -1;
                PrepareRwCard();
                byte[] cardIdByteArray = new byte[16];
                ret = rf_read(_hDev, 0x08, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                rf_beep(_hDev, 10);
                string cardId = System.Text.Encoding.Default.GetString(cardIdByteArray);

                // The text is cut at the first NUL, e.g. "A1\0\0..." gives "A1". When the first
                // byte is NUL the cut is skipped and only trailing NULs are trimmed, so an
                // all-zero block gives an empty string.
                int retPos = cardId.IndexOf('\0');
                if (retPos > 0)
                {
                    cardId = cardId.Substring(0, retPos);
                }
                return cardId.TrimEnd(new char[1] { '\0' });
            }
            catch (Exception ex)
            {
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Writes the card number into block 8 without checking what the block held before.
        /// </summary>
        public void SetCardId(string cardId)
        {
            try
            {
                int ret = -1;
                uint pSnr = PrepareRwCard();

                // NOTE: 先写入卡号
                byte[] cardIdByteArray = new byte[16];
                // The trimmed number is encoded with the default code page and copied into a
                // zeroed 16-byte block. Longer values are truncated to 16 bytes, and shorter ones
                // are padded with NULs.
                byte[] byteCardId = Encoding.Default.GetBytes(cardId.Trim());
                if (byteCardId.Length > 16)
                    Array.Copy(byteCardId, cardIdByteArray, 16);
                else
                    Array.Copy(byteCardId, cardIdByteArray, byteCardId.Length);

                ret = rf_write(_hDev, 0x08, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }

                // The written block is checked against the same buffer using the serial from
                // PrepareRwCard, and a mismatch is reported as its own error.
                ret = rf_check_write(_hDev, pSnr, _LoadMode, 0x08, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0458"));
                }
                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Reads block 10 and removes only trailing NULs, so, unlike the card number, bytes after
        /// an embedded NUL are kept.
        /// </summary>
        public string GetCardPass()
        {
            try
            {
                int ret = -1;
                PrepareRwCard();
                byte[] cardPasswordByteArray = new byte[16];
                ret = rf_read(_hDev, 0x0A, cardPasswordByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0459"));
                }
                rf_beep(_hDev, 10);
                string cardPassword = System.Text.Encoding.Default.GetString(cardPasswordByteArray);
                return cardPassword.TrimEnd(new char[1] { '\0' });
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Writes the password only when block 8 matches cardId, comparing against the trimmed
        /// argument and ignoring case.
        /// </summary>
        public void SetCardPass(string cardId, string password)
        {
            try
            {
                int ret = -1;
                byte[] cardPasswordByteArray = new byte[16];
                uint pSnr = PrepareRwCard();

                // NOTE: 先验证卡号
                string srcCardId = null;
                // The buffer first holds block 8 for the check, and is replaced by a new zeroed
                // buffer before the password is written.
                ret = rf_read(_hDev, 0x08, cardPasswordByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                srcCardId = System.Text.Encoding.Default.GetString(cardPasswordByteArray);
                int retPos = srcCardId.IndexOf('\0');
                if (retPos > 0)
                {
                    srcCardId = srcCardId.Substring(0, retPos);
                }
                srcCardId = srcCardId.TrimEnd(new char[1] { '\0' });
                if (!srcCardId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }

                // NOTE: 写入卡密码
                cardPasswordByteArray = new byte[16];
                // Uses the same truncation and padding as SetCardId, but writes to block 10.
                byte[] bytePassword = Encoding.Default.GetBytes(password.Trim());
                if (bytePassword.Length > 16)
                    Array.Copy(bytePassword, cardPasswordByteArray, 16);
                else
                    Array.Copy(bytePassword, cardPasswordByteArray, bytePassword.Length);

                ret = rf_write(_hDev, 0x0A, cardPasswordByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0461"));
                }

                ret = rf_check_write(_hDev, pSnr, _LoadMode, 0x0A, cardPasswordByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0458"));
                }
                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Reads block 9, strips NUL padding like GetCardId, decrypts the text and reads the result
        /// as ten-thousandths of a unit.
        /// </summary>
        public decimal GetCardAmt()
        {
            try
            {
                int ret = -1;
                PrepareRwCard();
                byte[] cardAmtByteArray = new byte[16];
                ret = rf_read(_hDev, 0x09, cardAmtByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0462"));
                }
                rf_beep(_hDev, 10);

                string cardAmt = System.Text.Encoding.Default.GetString(cardAmtByteArray);
                int retPos = cardAmt.IndexOf('\0');
                if (retPos > 0)
                {
                    cardAmt = cardAmt.Substring(0, retPos);
                }
                cardAmt = cardAmt.TrimEnd(new char[1] { '\0' });
                cardAmt = EncryptionHelper.Decrypt(cardAmt);

                int intAmount = 0;
                // If the decrypted text is not an integer, TryParse leaves 0, so an unreadable
                // balance returns 0 instead of throwing. For example, "123400" gives 12.34.
                int.TryParse(cardAmt, out intAmount);
                decimal result = (decimal)intAmount / 10000;
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Checks block 8 against cardId, then stores the encrypted amount in block 9 and verifies
        /// the write.
        /// </summary>
        public void SetCardAmt(string cardId, decimal amount)
        {
            try
            {
                int ret = -1;
                string srcCardId = null;
                byte[] byteCardAmt = new byte[16];
                uint pSnr = PrepareRwCard();

                // NOTE:认证卡号
                ret = rf_read(_hDev, 0x08, byteCardAmt);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }

                srcCardId = System.Text.Encoding.Default.GetString(byteCardAmt);
                int retPos = srcCardId.IndexOf('\0');
                if (retPos > 0)
                {
                    srcCardId = srcCardId.Substring(0, retPos);
                }
                srcCardId = srcCardId.TrimEnd(new char[1] { '\0' });
                if (!srcCardId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }

                // NOTE:写入卡余额
                int intAmount = (int)(amount * 10000);
                // The amount is scaled by 10000 and the cast to int drops further digits toward
                // zero, e.g. 12.345678 becomes 123456. Amounts above 214748.3647 make the
                // decimal-to-int cast throw OverflowException.
                string strCardAmt = EncryptionHelper.Encrypt(intAmount.ToString());

                byteCardAmt = new byte[16];
                // The encrypted text is copied into a zeroed 16-byte block, and any bytes past 16
                // are dropped.
                byte[] byteAmount = Encoding.Default.GetBytes(strCardAmt);
                if (byteAmount.Length > 16)
                    Array.Copy(byteAmount, byteCardAmt, 16);
                else
                    Array.Copy(byteAmount, byteCardAmt, byteAmount.Length);

                ret = rf_write(_hDev, 0x09, byteCardAmt);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }
                ret = rf_check_write(_hDev, pSnr, _LoadMode, 0x09, byteCardAmt);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0458"));
                }
                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Returns a card to its unprepared state after confirming that block 8 matches cardId.
        /// </summary>
        public void BlankOut(string cardId)
        {
            try
            {
                int ret = -1;
                byte[] cardIdByteArray = new byte[16];
                string srcCardId = null;

                // Authenticates with the configured key, so only a card prepared by MakCard gets
                // past this point.
                PrepareRwCard();

                // NOTE: 先验证卡号
                ret = rf_read(_hDev, 0x08, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                srcCardId = System.Text.Encoding.Default.GetString(cardIdByteArray);
                int retPos = srcCardId.IndexOf('\0');
                if (retPos > 0)
                {
                    srcCardId = srcCardId.Substring(0, retPos);
                }
                srcCardId = srcCardId.TrimEnd(new char[1] { '\0' });
                // The check runs before any change, so a different card is rejected with its keys
                // and data untouched.
                if (!srcCardId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }

                //2. 清空读写密码
                ret = rf_changeb3(_hDev, 0x02, _KeyPassNull, 0x00, 0x00, 0x00, 0x01, 0x00, _DevRwPass);
                // The trailer rewrite above reverses MakCard: the all-0xFF key goes back into keyA
                // and the configured key into keyB.
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0465"));
                }

                //3：清空卡号、余额和卡密码
                cardIdByteArray = new byte[16];
                // The same zeroed buffer is written to blocks 8, 9 and 10 without an
                // rf_check_write. A failed write throws after the keys have already changed,
                // leaving earlier blocks cleared and later ones intact.
                ret = rf_write(_hDev, 0x08, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }
                ret = rf_write(_hDev, 0x09, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }
                ret = rf_write(_hDev, 0x0A, cardIdByteArray);
                if (ret != 0)
                {
                    throw new ApplicationException(Language.GetString("#0461"));
                }

                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                // Closes the reader on every path, as in the other operations.
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    rf_exit(_hDev);
                }
                _hDev = -1;
            }
        }
    }
}

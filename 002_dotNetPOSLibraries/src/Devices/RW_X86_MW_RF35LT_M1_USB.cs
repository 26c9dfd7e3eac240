/*
 * Reads and writes a contactless card through the vendor's reader library, which is loaded as a
 * native DLL: card number in block 8, an encrypted amount in block 9 and a password in block 10,
 * all guarded by a key on sector 2. Init checks the port, opens the reader and stores the six-byte
 * sector key. Each public operation then calls PrepareRwCard to open a handle, load the key,
 * select the card and authenticate. It reads or writes blocks and releases the handle in its
 * finally block. When RetailGlobal.IsUsePCScale is set, the handle from Init is shared through
 * RetailGlobal.hDev and stays open; otherwise each call opens and closes its own.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 铭威 RF35LT M1 磁条卡 RFID 读写器
    /// 带 USB 接口
    /// 兼容 X86 系统
    /// </summary>
    public class RW_X86_MW_RF35LT_M1_USB : IReadWriter
    {
        /// <summary>
        /// Each wrapper returns a short status where 0 means success, and the calling code checks
        /// it against 0; rf_init instead returns a device handle, which is negative on failure.
        /// </summary>
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_init")]
        private static extern short rf_init(short port, int baud);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_exit")]
        private static extern short rf_exit(short icdev);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_load_key")]
        private static extern short rf_load_key(short icdev, byte mode, byte sec, byte[] nKey);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_card")]
        private static extern short rf_card(short icdev, byte mode, ref uint Snr);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_authentication")]
        private static extern short rf_authentication(short icdev, byte mode, byte sec);

        /// <summary>
        /// A card block is 16 bytes, so every buffer passed to rf_read, rf_write and rf_check_write
        /// in this class is allocated as new Byte[16].
        /// </summary>
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_read")]
        private static extern short rf_read(short icdev, byte adr, 
            [Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] data);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_write")]
        private static extern short rf_write(short icdev, byte adr, byte[] data);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_check_write")]
        private static extern short rf_check_write(short icdev, uint Snr, 
            byte mode, byte adr, byte[] data);

        /// <summary>
        /// Rewrites the trailer of the sector given by set, using keyA, the access-bit arguments b0
        /// to b3 and bk, and keyB; MakCard and BlankOut call it on sector 2 with the two keys
        /// swapped.
        /// </summary>
        [DllImport("mwrf32_U.dll", EntryPoint = "rf_changeb3")]
        private static extern short rf_changeb3(short icdev, byte set, byte[] keyA, 
            byte b0, byte b1, byte b2, byte b3, byte bk, byte[] keyB);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_halt")]
        private static extern short rf_halt(short icdev);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_beep")]
        private static extern short rf_beep(short icdev, ushort p_time);

        [DllImport("mwrf32_U.dll", EntryPoint = "rf_reset")]
        private static extern short rf_reset(short icdev, ushort p_time);

        /// <summary>
        /// 打开读写器
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudrate"></param>
        public void Init(string port, int baudrate, string devRwPass)
        {
            // ic starts at 0 so that the finally block can tell a handle that rf_init rejected
            // (negative) from every other exit.
            short ic = 0;
            try
            {
                // A missing or "NONE" port leaves _PortNum at -1, and PrepareRwCard then refuses
                // every later card operation.
                if (string.IsNullOrEmpty(port)
                    || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    Common.MsgBox.Show("请先设置读卡器的接口数据!", Common.RetailGlobal.AppTitle);
                    _PortNum = -1;
                    return;
                }

                // The port string is parsed after its first three characters, so "COM3" gives 3; a
                // non-numeric remainder disables the reader. A string shorter than three
                // characters makes Substring throw, which the catch below turns into an
                // ApplicationException.
                if (!short.TryParse(port.Substring(3), out _PortNum))
                {
                    _PortNum = -1;
                    return;
                }
                // Only ports 1 to 4 are accepted; the native call takes a zero-based number, so
                // port 3 is passed as 2.
                if (_PortNum < 1 || _PortNum > 4)
                {
                    _PortNum = -1;
                    return;
                }

                short portNum = Convert.ToInt16(_PortNum - 1);
                _BaudRate = baudrate;
                ic = rf_init(portNum, _BaudRate);
                // The handle is published globally even when it is negative, so a shared-handle
                // setup can later read a failed value and make PrepareRwCard throw.
                Common.RetailGlobal.hDev = ic;
                if (ic < 0)
                {
                    Common.MsgBox.Show("初始化读卡器接口失败!", Common.RetailGlobal.AppTitle);
                    rf_exit(ic);
                    _PortNum = -1;
                    return;
                }
                // The key defaults to six 0xFF bytes. Each character of devRwPass replaces one
                // byte, up to six, so "1234" yields {49,50,51,52,255,255}, and any characters
                // after the sixth are ignored.
                _DevRwPass = new Byte[6] { 255, 255, 255, 255, 255, 255 };
                if (!string.IsNullOrEmpty(devRwPass))
                {
                    char[] rwPass = devRwPass.ToCharArray();
                    for (int i = 0; i < rwPass.Length && i < 6; i++)
                    {
                        _DevRwPass[i] = (byte)rwPass[i];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any unexpected failure disables the reader by setting _PortNum to -1 and is
                // rethrown with the localized message plus the original text.
                Logger.Error(ex);
                _PortNum = -1;
                throw new ApplicationException(Common.Language.GetString("#0450")
                    + "\r\n\r\n" + ex.Message);
            }
            finally
            {
                // Without the shared PC-scale handle, Init only checks that the reader opens and
                // then closes it again; each card operation reopens it with the stored port and
                // baud rate.
                if (!(ic < 0))
                {
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(ic);
                    }
                }
            }
        }

        /// <summary>
        /// Authenticates with the key configured in Init (_DevRwPass), which is the key that
        /// MakCard writes onto a card.
        /// </summary>
        private UInt32 PrepareRwCard()
        {
            return PrepareRwCard(null);
        }
        /// <summary>
        /// Runs the fixed sequence that every block access needs: check that Init succeeded, get a
        /// handle, load keyPass (or _DevRwPass) for sector 2, reset the card field, select a card
        /// and authenticate sector 2. The handle is left in _hDev for the caller. The caller's
        /// finally block must release it and set _hDev back to -1. The card serial is returned so
        /// that writes can be verified with rf_check_write.
        /// </summary>
        private UInt32 PrepareRwCard(Byte[] keyPass)
        {
            short st = -1;
            UInt32 snr = 0;
            if (_PortNum < 0)
                throw new ApplicationException(Common.Language.GetString("#0451"));

            short portNum = Convert.ToInt16(_PortNum - 1);
            // With IsUsePCScale the handle opened in Init is reused; otherwise a fresh handle is
            // opened here and the calling method closes it.
            _hDev = Common.RetailGlobal.IsUsePCScale ? Common.RetailGlobal.hDev : rf_init(portNum, _BaudRate);
            if (_hDev < 0)
                throw new ApplicationException(Common.Language.GetString("#0452"));

            if (keyPass != null)
            {
                // The key is loaded for sector 2, which holds blocks 8 to 10 used below; the same
                // mode is later used for authentication and write checking.
                st = rf_load_key(_hDev, _LoadMode, 2, keyPass);
            }
            else
            {
                st = rf_load_key(_hDev, _LoadMode, 2, _DevRwPass);
            }
            if (st != 0)
            {
                throw new ApplicationException(Common.Language.GetString("#0453"));
            }

            // Resetting the field before rf_card makes a card that was left halted or
            // authenticated by the previous operation answer the selection again.
            rf_reset(_hDev, 10);
            // rf_card fills snr with the serial of the card it selected; a non-zero status means
            // no card was found.
            bool isFindCard = (rf_card(_hDev, 0, ref snr) == 0);
            if (!isFindCard)
            {
                throw new ApplicationException(string.Format(Common.Language.GetString("#0454"), st));
            }

            //The first step, AUTH verification 
            st = rf_authentication(_hDev, _LoadMode, 2); //0:keyA 4:keyB

            if (st != 0)
            {
                throw new ApplicationException(Common.Language.GetString("#0455"));
            }
            // A failure at any step above throws before return, leaving _hDev set so the caller's
            // finally block can still close it.
            return snr;
        }

        #region IReadWriter 成员
        /// <summary>
        /// 制卡过程 写对应的制作密钥 
        /// </summary>
        /// <param name="cardId"></param>
        public void MakCard(string cardId)
        {
            try
            {
                int st = -1;
                // A blank card still carries the all-0xFF key, so the card is authenticated with
                // _KeyPassNull rather than the configured key.
                PrepareRwCard(_KeyPassNull);

                //将控制块改为为用户自定义密码
                st = rf_changeb3(_hDev, 2, _DevRwPass, 0x00, 0x00, 0x00, 0x1, 0x00, _KeyPassNull);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0464"));
                }

                // A short beep (10) signals success; every catch block here beeps longer (50)
                // before rethrowing.
                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                // The finally block always resets the card and, unless the handle is shared,
                // closes it. It then marks _hDev as -1 so a later catch block does not beep on a
                // stale handle.
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 读取卡号
        /// </summary>
        /// <returns></returns>
        public string GetCardId()
        {
            try
            {
                int st = -1;

                // The returned serial is not needed here because nothing is written.
                PrepareRwCard();
                Byte[] pData = new Byte[16];
                // The third step, read a block content 
                st = rf_read(_hDev, 8, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0456"));
                }


                rf_beep(_hDev, 10);
                // Block 8 is decoded with the system default encoding and cut at the first NUL, so
                // "A123\0\0..." gives "A123". If the first byte is NUL, Substring is skipped and
                // TrimEnd strips the trailing NULs, so an all-zero block returns an empty string.
                string cardId = System.Text.Encoding.Default.GetString(pData);
                int num = cardId.IndexOf('\0');
                if (num > 0)
                {
                    cardId = cardId.Substring(0, num);
                }
                cardId = cardId.TrimEnd('\0');
                return cardId;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                // This finally block closes an unshared handle but neither resets the card nor
                // sets _hDev back to -1.
                if (!(_hDev < 0))
                {
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
            }
        }

        /// <summary>
        /// 设置卡号
        /// </summary>
        /// <param name="cardId"></param>
        public void SetCardId(string cardId)
        {
            try
            {
                int st = -1;
                UInt32 m_snr = 0;
                m_snr = PrepareRwCard();

                // The fourth step, write a block content 
                Byte[] pData = new Byte[16];
                // The card number is trimmed and encoded, then copied into a zeroed 16-byte block.
                // Longer values are cut to 16 bytes, and shorter ones are padded with NULs, which
                // GetCardId strips. A null cardId throws, and the catch logs it and rethrows.
                Byte[] bCardId = System.Text.Encoding.Default.GetBytes(cardId.Trim());
                if (bCardId.Length > 
                    16) Array.Copy(bCardId, pData, 16);
                else Array.Copy(bCardId, pData, bCardId.Length);
                st = rf_write(_hDev, 8, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0457"));
                }

                // The fifth step, check the write pData whether the correct
                st = rf_check_write(_hDev, m_snr, _LoadMode, 8, pData);

                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0458"));
                }

                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 读取储值卡密码
        /// </summary>
        /// <returns></returns>
        public string GetCardPass()
        {
            try
            {
                int st = -1;
                PrepareRwCard();

                // The third step, read a block content 
                Byte[] pData = new Byte[16];
                st = rf_read(_hDev, 10, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0459"));
                }

                rf_beep(_hDev, 10);
                // Only trailing NULs are removed, so a password is returned up to its last non-NUL
                // byte; unlike the card-number readers, nothing is cut at an inner NUL.
                string pass = System.Text.Encoding.Default.GetString(pData);
                return pass.TrimEnd('\0');
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }
        /// <summary>
        /// 设置储值卡密码
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="password"></param>
        public void SetCardPass(string cardId, string password)
        {
            try
            {
                int st = -1;
                // The third step, write a block content 
                Byte[] pData = new Byte[16];

                UInt32 m_snr = 0;
                m_snr = PrepareRwCard();

                //读取储值卡的卡号
                string cardIdRead = null;
                // The card number is read back before writing so that a password is never written
                // to a card other than the expected account's.
                st = rf_read(_hDev, 8, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0456"));
                }

                cardIdRead = System.Text.Encoding.Default.GetString(pData);
                int num = cardIdRead.IndexOf('\0');
                if (num > 0)
                {
                    cardIdRead = cardIdRead.Substring(0, num);
                }
                cardIdRead = cardIdRead.TrimEnd('\0');
                //校验卡号是否与账户卡号一致
                if (!cardIdRead.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Common.Language.GetString("#0460"));
                }

                // A fresh zeroed buffer is needed because pData still holds the card number just
                // read.
                pData = new Byte[16];
                Byte[] bCardPWD = System.Text.Encoding.Default.GetBytes(password.Trim());
                // Passwords longer than 16 encoded bytes are silently truncated; the check below
                // compares against the truncated bytes.
                if (bCardPWD.Length > 16) Array.Copy(bCardPWD, pData, 16);
                else Array.Copy(bCardPWD, pData, bCardPWD.Length);

                st = rf_write(_hDev, 10, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0461"));
                }

                // The fifth step, check the write pData whether the correct
                st = rf_check_write(_hDev, m_snr, _LoadMode, 10, pData);

                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0458"));
                }

                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 读取卡金额
        /// </summary>
        /// <returns></returns>
        public decimal GetCardAmt()
        {
            try
            {
                int st = -1;
                PrepareRwCard();

                // The third step, read a block content 
                Byte[] pData = new Byte[16];
                st = rf_read(_hDev, 9, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0462"));
                }

                rf_beep(_hDev, 10);
                // Block 9 holds an encrypted decimal string. It is cut at the first NUL and
                // decrypted, and then parsed as an integer count of ten-thousandths.
                string strAmt = System.Text.Encoding.Default.GetString(pData);
                int num = strAmt.IndexOf('\0');
                if (num > 0)
                {
                    strAmt = strAmt.Substring(0, num);
                }
                strAmt = strAmt.TrimEnd('\0');

                strAmt = Utils.EncryptionHelper.Decrypt(strAmt);
                int amt = 0;
                // If parsing fails, amt stays 0 and the method returns 0 instead of throwing.
                int.TryParse(strAmt, out amt);
                decimal amount;
                // Dividing by 10000 restores four decimal places; a stored "125000" becomes 12.5.
                amount = (decimal)amt / 10000;

                return amount;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }
        /// <summary>
        /// 设置卡金额
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="amount"></param>
        public void SetCardAmt(string cardId, decimal amount)
        {
            try
            {
                int st = -1;
                string cardIdRead = null;
                // The third step, write a block content 
                Byte[] pData = new Byte[16];
                UInt32 m_snr = 0;
                m_snr = PrepareRwCard();

                //读取储值卡的卡号
                st = rf_read(_hDev, 8, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0456"));
                }
                cardIdRead = System.Text.Encoding.Default.GetString(pData);
                int num = cardIdRead.IndexOf('\0');
                if (num > 0)
                {
                    cardIdRead = cardIdRead.Substring(0, num);
                }
                cardIdRead = cardIdRead.TrimEnd('\0');
                //校验卡号是否与账户卡号一致
                if (!cardIdRead.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Common.Language.GetString("#0460"));
                }

                // The amount is scaled to ten-thousandths and the cast truncates, so 12.34567
                // becomes 123456. Decimal-to-int conversion throws OverflowException for amounts
                // above about 214748.3647, and that exception reaches the catch below.
                int amt = (int)(amount * 10000);
                string strAmt = Utils.EncryptionHelper.Encrypt(amt.ToString());

                pData = new Byte[16];
                // The encrypted text is stored as default-encoding bytes; anything past 16 bytes
                // is dropped before writing and checking.
                Byte[] bCardAmt = System.Text.Encoding.Default.GetBytes(strAmt);
                if (bCardAmt.Length > 16) Array.Copy(bCardAmt, pData, 16);
                else Array.Copy(bCardAmt, pData, bCardAmt.Length);

                st = rf_write(_hDev, 9, pData);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0463"));
                }

                // The fifth step, check the write pData whether the correct
                st = rf_check_write(_hDev, m_snr, _LoadMode, 9, pData);

                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0458"));
                }

                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// Returns a card to its blank state: confirms the card number, restores the all-0xFF key A
        /// on sector 2, then zeros the card-number, amount and password blocks.
        /// </summary>
        public void BlankOut(string cardId)
        {
            try
            {
                int st = -1;

                // The third step, write a block content 
                Byte[] bCardId = new Byte[16];
                string cardIdRead = null;

                // The card is authenticated with the configured key, which MakCard installed as
                // key A.
                PrepareRwCard();
                //取出卡号，防止误清空卡
                st = rf_read(_hDev, 8, bCardId);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0456"));
                }

                cardIdRead = System.Text.Encoding.Default.GetString(bCardId);
                int num = cardIdRead.IndexOf('\0');
                if (num > 0)
                {
                    cardIdRead = cardIdRead.Substring(0, num);
                }
                cardIdRead = cardIdRead.TrimEnd('\0');
                //校验卡号是否与账户卡号一致
                if (!cardIdRead.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Common.Language.GetString("#0460"));
                }
                //己经使用“用户指定密钥”写卡密码，所以需要用此密钥清空卡
                //将控制块改为为用户自定义密码
                st = rf_changeb3(_hDev, 2, _KeyPassNull, 0x00, 0x00, 0x00, 0x1, 0x00, _DevRwPass);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0465"));
                }

                // The buffer used for reading is replaced with a fresh zeroed array, and that
                // array is reused for all three writes below.
                bCardId = new Byte[16];
                // The fourth step, write a block content
                st = rf_write(_hDev, 8, bCardId);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0457"));
                }
                st = rf_write(_hDev, 9, bCardId);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0463"));
                }
                st = rf_write(_hDev, 10, bCardId);
                if (st != 0)
                {
                    throw new ApplicationException(Common.Language.GetString("#0461"));
                }

                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                if (!(_hDev < 0)) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                if (!(_hDev < 0))
                {
                    rf_reset(_hDev, 10);
                    if (!Common.RetailGlobal.IsUsePCScale)
                    {
                        rf_exit(_hDev);
                    }
                }
                _hDev = -1;
            }
        }

        #endregion

        #region 参数
        /// <summary>
        /// -1 means no open handle. PrepareRwCard sets it, and the finally blocks of most
        /// operations set it back.
        /// </summary>
        private short _hDev = -1;
        /// <summary>
        /// Port number from 1 to 4 parsed in Init, or -1 when the reader is not configured or
        /// failed to open.
        /// </summary>
        private short _PortNum = -1;
        /// <summary>
        /// Replaced by the value passed to Init and reused by PrepareRwCard whenever it opens its
        /// own handle.
        /// </summary>
        private int _BaudRate = 9600;
        /// <summary>
        /// Mode 0 is used both to load and to authenticate the sector key, and rf_check_write also
        /// receives it.
        /// </summary>
        private readonly Byte _LoadMode = 0;
        /// <summary>
        /// Six 0xFF bytes, the factory default key on MIFARE Classic cards, used to authenticate
        /// blank cards in MakCard and restored by BlankOut.
        /// </summary>
        private readonly Byte[] _KeyPassNull = new Byte[6] { 255, 255, 255, 255, 255, 255 };
        /// <summary>
        /// Null until Init succeeds far enough to build it; it is always six bytes once set.
        /// </summary>
        private Byte[] _DevRwPass = null;
        #endregion
    }
}

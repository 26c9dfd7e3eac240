/*
 * Reads and writes an M1 card through a USB card reader driven by the native mwhrf_bj.dll. The
 * card number is kept as text in block 8, the encrypted balance in block 9 and the balance
 * password as text in block 10. Init only checks that the USB port opens and prepares the six-byte
 * reader password; it then closes the port again. Every public operation reopens the port, calls
 * PrepareRwCard to load the key, select the card and authenticate, then does its reads or writes.
 * Its finally block resets the reader, closes the port and sets _hDev back to -1. A 10 ms beep
 * means success; a 50 ms beep means failure, after which the exception is logged and rethrown.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// URF-35H-MEM USB接口的明华M1卡系列读写卡器
    /// </summary>
    public class URF_35H_MEM_MT_M1 : IReadWriter
    {

        /* ----------------------------------------------------------------------------------------------------------
         * int open_usb (void)    ;打开 USB 口, 成功则返回USB 设备描述符, 失败则返回负数错误码
         * -----------------------------------------------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short Open_USB();

        /* -------------------------------------------------------------------------
         *  int close_usb(short icdev)              ;关闭 USB 口
         * -------------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short Close_USB(int icdev);

        /* -------------------------------------------------------------------------
         * int rf_load_key(    __int16 icdev,
         *                       char mode,
         *                       char sec,
         *                       pchar p_passwd_key)   ;装载天线授权秘钥
         * --------------------------------------------------------------------------
         * 参数说明:
         * - icdev:USB设备号. 
         * - mode: 验证密钥模式｜4｜
         * - sec:  天线授权密钥的地址（用于 EEPROM) ,值范围0-15.
         * - nKey: pchar 型,当 mode 为4 时, nKey 表示的实际密码, 该数组长度6.
         * -------------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_load_key(int icdev, byte mode, byte sec, byte[] nKey);

        /* ------------------------------------------------------------------
         * int rf_reset( __int16 icdev,unsigned __int16 Msec ) ;设置天线
         * ------------------------------------------------------------------
         * 参数说明:
         * - icdev : 设备标识符.
         * - p_time: 参考宏定义 READER_ANTI_OPEN 表示天线通电,
         *                      参考宏定义 READER_ANTI_CLOSE表示天线断电.
         * - Msec: 上电复位时间,单位 us,1 字节,实际值 = Msec * 2
         * -----------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_reset(short icdev, UInt16 p_time);

        /* -----------------------------------------------------------------------
         * int rf_card(__int16 icdev, unsigned char mode, unsigned long* pSnr);
         * ----------------------------------------------------------------------
         * 参数说明:
         * - icdev: USB 设备号
         * - mode : 寻卡模式. 0－IDLE 模式（匹配未进入休眠状态的卡） 1－ALL模式
         * - pSnr : 返回卡号, 一字节表示一个16 进制数, 如: 01CDEF89
         * ----------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_card(short icdev, byte mode, ref uint Snr);

        /* ----------------------------------------------------------------------------------------------------------
         *  int rf_authentication_key(    __int16 icdev,
         *                              char mode,
         *                                   char sec)                      ; 密码校验
         * -----------------------------------------------------------------------------------------------------------
         * 参数说明:
         * - icdev: USB 设备号
         * - mode : 掩码模式. ｜0｜＝以 KEYA 类型验证. ｜4｜＝以 KEYB 类型验证.
         * - sec  : 天线授权密钥的地址（用于 EEPROM), 值范围 0－15.
         * -----------------------------------------------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_authentication(short icdev, byte mode, byte sec);

        /* ----------------------------------------------------------------------
         * int rf_changeb3(   __int16 icdev,
         *                     char set,
         *                       char* keyA,
         *                       char b0,
         *                       char b1,
         *                       char b2,
         *                       char b3,
         *                       char bk,
         *                       char* keyB) ; 改变块3的内容,即改变密码和存取控制. 
         * ----------------------------------------------------------------------
         * 参数说明:
         * - icdev: USB 设备号
         * - set  : 保留参数,值必需为2
         * - keyA : 旧的 KEY A 值, 数组长度为6
         * - b0-b3: 存取控制值
         * - bk   : 块地址
         * - keyB : 新的 KEY B 值, 数组长度为6
         * --------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_changeb3(short icdev,
                                                byte set,
                                                byte[] keyA,
                                                byte b0,
                                                byte b1,
                                                byte b2,
                                                byte b3,
                                                byte bk,
                                                byte[] keyB);

        /* -----------------------------------------------------------------------
         *  int rf_halt(__int16 icdev)                       ; 暂停 M1 卡 
         * -----------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_halt(short icdev);


        /* ------------------------------------------------------------------
         *  int rf_beep( __int16 icdev, unsigned _int16 p_time)  ; 模块发声
         * ------------------------------------------------------------------
         * 参数说明:
         * - icdev: USB 设备号
         * - p_time: 时间,单位 MS
         * -------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_beep(short icdev, UInt16 p_time);


        /* ------------------------------------------------------------------
         * int rf_read(__int16 icdev, char adr, char pData) ; 读 M1 卡数据
         * ------------------------------------------------------------------
         * 参数说明:
         * - icdev: USB 设备号
         * - adr  : 块地址,值范围: 0-63(1K),0-255(4K)
         * - pData: 返回数据, pchar 类型,长度16
         * -------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_read(short icdev, byte adr, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 16)]byte[] data);

        /* ------------------------------------------------------------------
         * int rf_write(__int16 icdev, char adr, char* pData) ; 写 M1 卡数据
         * ------------------------------------------------------------------
         * 参数说明:
         * - icdev: USB 设备号
         * - adr  : 块地址,值范围: 0-63(1K),0-255(4K)
         * - pData: 写入块中的数据
         * -------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_write(short icdev, byte adr, byte[] data);

        /* ------------------------------------------------------------------
         * int rf_check_write(__int16 icdev, unsigned long Snr, char mode, char adr, char* pData)
         * 写后读校验, 读卡序列号进行比较
         * ------------------------------------------------------------------
         * 参数说明:
         * - icdev : USB 设备号
         * - Snr   : 读到的卡序列号
         * - mode : 密码校验模式
         * - adr  : 块地址,值范围: 0-63(1K),0-255(4K)
         * - pData: 写入块中的数据
         * -------------------------------------------------------------------*/
        [DllImport("mwhrf_bj.dll")]
        private static extern short rf_check_write(short icdev, uint Snr, byte mode, byte adr, byte[] data);


        #region ==================== 成员 ============================================

        /// <summary>
        /// USB通讯端口标识，大于0表示有效，小于0表示非法
        /// </summary>
        private short _hDev = -1;

        /// <summary>
        /// 读卡器读写端口号 亦即设备逻辑地址号，只做兼容性处理，实际为USB口，没有使用
        /// </summary>
        private short _PortNum = 1;

        /// <summary>
        /// 读卡器连接通讯口波特率
        /// </summary>
        private int _BaudRate = 9600;

        /// <summary>
        /// 验证密钥模式
        /// </summary>
        private readonly Byte _LoadMode = 0;

        /// <summary>
        /// 空白密钥
        /// </summary>
        private readonly Byte[] _KeyPassNull = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        /// <summary>
        /// 读卡器设备在数据块2中记录的用于读写卡的权限验证密码,无需使用，使用FF作为占位符
        /// </summary>
        private byte[] _DevRwPass = null;

        #endregion

        /// <summary>
        /// 用户进行编程的接口
        /// 在读卡器连接到系统并分配好端口后，用户需要调用该接口，来初始化读卡器
        /// 以确定：
        /// 1、该接口是否可以正常使用；
        /// 2、是否需要对特定的接口进行检查；
        /// 3、是否要对该接口进行参数配置的检查；
        /// 4、是否要对该读卡器实施读写权限的配置与管理
        /// </summary>
        /// <param name="port">端口名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="devRwPass">对该读卡器实施读写权限的配置密码</param>
        public void Init(string port, int baudrate, string devRwPass)
        {
            // hVal stays 0 until Open_USB runs, so the finally block can tell whether a handle was
            // obtained. On the early-return paths the value is still 0 or negative.
            short hVal = 0;
            try
            {
                // Only the exact, case-sensitive text "USB" gets past this check. Any other value
                // sets _PortNum to -1, which makes every later PrepareRwCard call throw before it
                // touches the device.
                if (string.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase) || !port.Equals("USB"))
                {
                    MsgBox.Show("请先设置读卡器的接口数据![该读卡器目前只指出USB口]", RetailGlobal.AppTitle);
                    _PortNum = -1;
                    return;
                }
                // The port is opened here only to prove the reader answers. The handle is closed
                // again in finally, and each card operation opens its own.
                hVal = Open_USB();
                if (hVal < 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    _PortNum = -1;
                    Close_USB(hVal);
                    return;
                }
                // The baud rate is only stored. The USB calls in this class take no baud rate.
                _BaudRate = baudrate;
                // The password starts as the six-byte all-FF key so that any position the caller
                // does not supply keeps 0xFF.
                _DevRwPass = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (!string.IsNullOrEmpty(devRwPass))
                {
                    char[] passChar = devRwPass.ToCharArray();
                    // Each of the first six characters is cast straight to a byte, so only the low
                    // eight bits of each char are kept. For example, "1234" gives 0x31 0x32 0x33
                    // 0x34 0xFF 0xFF, and anything past six characters is ignored.
                    for (int i = 0; i < passChar.Length && i < 6; i++) { _DevRwPass[i] = (byte)passChar[i]; }
                }
            }
            catch (Exception ex)
            {
                // Any unexpected failure also marks the reader unusable with _PortNum = -1 before
                // wrapping the message in an ApplicationException.
                Logger.Error(ex);
                _PortNum = -1;
                throw new ApplicationException(Language.GetString("#0450") + "\r\n\r\n" + ex.Message);
            }
            finally
            {
                // This runs on every exit path, including the early returns, so Init never leaves
                // the port open.
                if (hVal >= 0) Close_USB(hVal);
            }
        }

        /// <summary>
        /// 准备读写卡操作
        /// </summary>
        /// <returns>读写卡类型</returns>
        private uint PrepareRwCard()
        {
            // A null key makes the overload below authenticate with _DevRwPass, the password built
            // in Init.
            return PrepareRwCard(null);
        }

        /// <summary>
        /// 准备读写卡操作
        /// </summary>
        /// <param name="keyPass">进行卡操作的验证码</param>
        /// <returns>读写卡类型</returns>
        private uint PrepareRwCard(byte[] keyPass)
        {
            // pStatusVal keeps the status of the most recent native call. Each native call in this
            // method must return 0, or an ApplicationException ends the operation.
            Int16 pStatusVal = -1;
            uint uSircc = 0;
            // _PortNum below 0 means Init rejected the port or failed, so no device call is
            // attempted.
            if (_PortNum < 0) throw new ApplicationException(Language.GetString("#0451"));
            ///因为该设备为usb模式的设备，不需要确定读写端口号，填一个随机数即可
            short port = Convert.ToInt16(_PortNum - 1);

            // The handle goes into the shared _hDev field, because the caller's catch and finally
            // blocks use it to beep, reset and close. Calls on one instance must therefore not
            // overlap.
            _hDev = Open_USB();
            if (_hDev < 0) throw new ApplicationException(Language.GetString("#0452"));
            // The key is loaded into key slot 2 with mode _LoadMode, which is 0. The same slot and
            // mode are used by rf_authentication below.
            if (keyPass != null)
            {
                pStatusVal = rf_load_key(_hDev, _LoadMode, 2, keyPass);
            }
            else
            {
                pStatusVal = rf_load_key(_hDev, _LoadMode, 2, _DevRwPass);
            }
            if (pStatusVal != 0)
            {
                throw new ApplicationException(Language.GetString("#0453"));
            }
            // Mode 0 selects a card in IDLE mode, so a card that was halted is not matched. uSircc
            // receives the card serial number.
            bool rt = (rf_card(_hDev, 0, ref uSircc) == 0);
            if (!rt)
            {
                throw new ApplicationException(string.Format(Language.GetString("#0454"), pStatusVal));
            }
            // Authentication uses the key just loaded into slot 2. It must succeed before any
            // block of the sector holding blocks 8 to 10 can be read or written.
            pStatusVal = rf_authentication(_hDev, _LoadMode, 2);
            if (pStatusVal != 0)
            {
                throw new ApplicationException(Language.GetString("#0455"));
            }
            // Callers pass this serial number to rf_check_write to verify each write against the
            // same card.
            return uSircc;
        }

        /// <summary>
        /// 进行空白卡的初始化操作
        /// </summary>
        /// <param name="cardId">卡号</param>
        public void MakCard(string cardId)
        {
            try
            {
                Int16 pStatusVal = -1;
                // A blank card still has the all-FF key, so authentication is done with
                // _KeyPassNull instead of the reader password.
                PrepareRwCard(_KeyPassNull);

                // This passes _DevRwPass as key A and the all-FF key as key B, with access bytes
                // 0,0,0,1. After this, the no-argument PrepareRwCard, which loads _DevRwPass, is
                // what authenticates this card. BlankOut makes the reverse call.
                pStatusVal = rf_changeb3(_hDev, 2, _DevRwPass, 0, 0, 0, 1, 0, _KeyPassNull);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0464"));
                }
                // The 10 ms beep marks success. The catch block uses a 50 ms beep for failure.
                rf_beep(_hDev, 10);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The failure beep is only tried when a handle was obtained. If Open_USB failed,
                // _hDev is negative and there is no device to beep.
                if (_hDev >= 0) rf_beep(_hDev, 50);
                throw ex;
            }
            finally
            {
                // These steps run after success or failure alike. Resetting the reader and closing
                // the port leaves the device free for the next operation, and _hDev returns to -1
                // so no stale handle is reused.
                if (_hDev >= 0)
                {
                    rf_reset(_hDev, 10);
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 读取卡号
        /// </summary>
        /// <returns>卡号</returns>
        public string GetCardId()
        {
            try
            {
                Int16 pStatusVal = -1;
                // The serial number is not needed here, because this method only reads.
                PrepareRwCard();

                byte[] buffer = new byte[16];
                // Block 8 holds the card number. rf_read fills exactly 16 bytes.
                pStatusVal = rf_read(_hDev, 8, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                rf_beep(_hDev, 10);

                // The block is decoded with the system default ANSI code page, the same encoding
                // SetCardId uses to write it.
                string rtn = System.Text.Encoding.Default.GetString(buffer);
                // When a NUL appears after the first byte, the text is cut at the first NUL. For
                // example, "A1001\0\0..." becomes "A1001". When the block starts with NUL (idx 0),
                // no cut is made, and TrimEnd below removes only trailing NULs. An all-zero block
                // therefore yields "".
                int idx = rtn.IndexOf('\0');
                if (idx > 0)
                {
                    rtn = rtn.Substring(0, idx);
                }
                rtn = rtn.TrimEnd(new char[] { '\0' });
                return rtn;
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 设置卡号
        /// </summary>
        /// <param name="cardId">卡号</param>
        public void SetCardId(string cardId)
        {
            try
            {
                Int16 pStatusVal = -1;
                // The serial number is kept because rf_check_write below must compare it with the
                // card.
                uint uSircc = PrepareRwCard();
                byte[] buffer = new byte[16];
                // cardId is trimmed first; a null cardId throws here and goes through the failure
                // path.
                byte[] buffer1 = System.Text.Encoding.Default.GetBytes(cardId.Trim());
                // The encoded id is truncated to 16 bytes or padded with zero bytes up to 16. This
                // is why readers cut the text at the first NUL.
                if (buffer1.Length > 16) Array.Copy(buffer1, buffer, 16);
                else Array.Copy(buffer1, buffer, buffer1.Length);
                // The write goes to block 8, where GetCardId, SetCardPass, SetCardAmt and BlankOut
                // look for the card number.
                pStatusVal = rf_write(_hDev, 8, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }
                // The check uses the same serial, mode and data as the write, so a card swapped
                // mid-operation or a bad write fails with #0458.
                pStatusVal = rf_check_write(_hDev, uSircc, _LoadMode, 8, buffer);
                if (pStatusVal != 0)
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }
        /// <summary>
        /// 得到用于读取卡余额的密码
        /// </summary>
        /// <returns>密码</returns>
        public string GetCardPass()
        {
            try
            {
                Int16 pStatusVal = -1;
                PrepareRwCard();

                byte[] buffer = new byte[16];
                // The password lives in block 10.
                pStatusVal = rf_read(_hDev, 10, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0459"));
                }
                rf_beep(_hDev, 10);

                string rtn = System.Text.Encoding.Default.GetString(buffer);
                // Unlike the card-number reads, this does not cut at the first NUL. It only strips
                // trailing NULs, so a NUL in the middle stays in the returned string.
                return rtn.TrimEnd(new char[] { '\0' });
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }
        /// <summary>
        /// 设置用于读取卡余额的密码
        /// </summary>
        /// <param name="cardId">卡号</param>
        /// <param name="password">密码</param>
        public void SetCardPass(string cardId, string password)
        {
            try
            {
                Int16 pStatusVal = -1;
                byte[] buffer = new byte[16];
                // The card must be selected and authenticated before the card number is read back
                // for the ownership check.
                uint uSircc = PrepareRwCard();
                string str1 = null;
                // The password is written only after block 8 proves this is the card the caller
                // named.
                pStatusVal = rf_read(_hDev, 8, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                str1 = System.Text.Encoding.Default.GetString(buffer);
                int idx = str1.IndexOf('\0');
                if (idx > 0)
                {
                    str1 = str1.Substring(0, idx);
                }
                str1 = str1.TrimEnd(new char[] { '\0' });
                // The comparison ignores case and the caller's surrounding spaces. A mismatch
                // stops the operation before any write.
                if (!str1.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }
                // A fresh zeroed buffer is used so that no bytes of the card number read above
                // leak into the password block.
                buffer = new byte[16];
                byte[] buffer1 = System.Text.Encoding.Default.GetBytes(password.Trim());
                if (buffer1.Length > 16) Array.Copy(buffer1, buffer, 16);
                else Array.Copy(buffer1, buffer, buffer1.Length);
                // The password goes to block 10, padded with zero bytes or truncated to 16 bytes
                // like the card number.
                pStatusVal = rf_write(_hDev, 10, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0461"));
                }
                // This verifies the write against the serial taken from this same session.
                pStatusVal = rf_check_write(_hDev, uSircc, _LoadMode, 10, buffer);
                if (pStatusVal != 0)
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }


        /// <summary>
        /// 读取卡余额，只能读取第一扇区的余额
        /// </summary>
        /// <returns>卡余额</returns>
        public decimal GetCardAmt()
        {
            try
            {
                Int16 pStatusVal = -1;
                PrepareRwCard();

                byte[] buffer = new byte[16];
                // Block 9 holds the balance as an encrypted string.
                pStatusVal = rf_read(_hDev, 9, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0462"));
                }
                rf_beep(_hDev, 10);

                string rtn = System.Text.Encoding.Default.GetString(buffer);
                int idx = rtn.IndexOf('\0');
                if (idx > 0)
                {
                    rtn = rtn.Substring(0, idx);
                }
                rtn = rtn.TrimEnd(new char[] { '\0' });
                //解密
                rtn = EncryptionHelper.Decrypt(rtn);
                // If the decrypted text is not an integer, TryParse leaves amount at 0, so the
                // method returns 0 instead of throwing.
                int amount = 0;
                int.TryParse(rtn, out amount);
                // The stored integer is in ten-thousandths of a unit. For example, 123400 gives
                // 12.34.
                decimal dAmount = (decimal)amount / 10000;
                return dAmount;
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 写入卡余额,只能写到第一扇区
        /// </summary>
        /// <param name="cardId">卡号</param>
        /// <param name="amount">卡余额</param>
        public void SetCardAmt(string cardId, decimal amount)
        {
            try
            {
                Int16 pStatusVal = -1;
                string rtn = null;
                byte[] buffer = new byte[16];
                // The serial is kept for rf_check_write on block 9.
                uint uSircc = PrepareRwCard();
                pStatusVal = rf_read(_hDev, 8, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                rtn = System.Text.Encoding.Default.GetString(buffer);
                int idx = rtn.IndexOf('\0');
                if (idx > 0)
                {
                    rtn = rtn.Substring(0, idx);
                }
                rtn = rtn.TrimEnd(new char[] { '\0' });
                // The balance is only written once block 8 matches the caller's card number,
                // ignoring case.
                if (!rtn.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }
                //内码处理
                int iAmt = (int)(amount * 10000);
                // iAmt is the amount in ten-thousandths, truncated toward zero. For example, 12.34
                // becomes 123400 and 1.23456 becomes 12345. A value outside the int range makes
                // the cast throw, which goes through the failure path. The digits are encrypted
                // before storage, and GetCardAmt reverses this.
                rtn = EncryptionHelper.Encrypt(iAmt.ToString());
                buffer = new byte[16];
                // The encrypted text is stored in the default ANSI code page. Only its first 16
                // bytes fit in the block.
                byte[] buffer1 = System.Text.Encoding.Default.GetBytes(rtn);
                if (buffer1.Length > 16) Array.Copy(buffer1, buffer, 16);
                else Array.Copy(buffer1, buffer, buffer1.Length);

                // The balance goes to block 9, the block GetCardAmt reads.
                pStatusVal = rf_write(_hDev, 9, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }

                // This confirms the balance write on the same card before the success beep.
                pStatusVal = rf_check_write(_hDev, uSircc, _LoadMode, 9, buffer);
                if (pStatusVal != 0)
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }

        /// <summary>
        /// 将卡清空恢复空白卡
        /// </summary>
        /// <param name="cardId">卡号</param>
        public void BlankOut(string cardId)
        {
            try
            {
                Int16 pStatusVal = -1;
                byte[] buffer = new byte[16];
                string rtn = null;
                // The no-argument form authenticates with _DevRwPass, which only works on a card
                // set up by MakCard.
                PrepareRwCard();
                pStatusVal = rf_read(_hDev, 8, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                rtn = System.Text.Encoding.Default.GetString(buffer);
                int idx = rtn.IndexOf('\0');
                if (idx > 0)
                {
                    rtn = rtn.Substring(0, idx);
                }
                rtn = rtn.TrimEnd(new char[] { '\0' });
                // Wiping is refused unless the card number on the card matches the one given.
                if (!rtn.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }
                // This is the reverse of MakCard: the all-FF key becomes key A and _DevRwPass key
                // B. A later MakCard can then authenticate with the blank key again.
                pStatusVal = rf_changeb3(_hDev, 2, _KeyPassNull, 0, 0, 0, 1, 0, _DevRwPass);

                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0465"));
                }
                // A zero-filled 16-byte block clears the card number, balance and password. A
                // later read of any of them then yields an empty string, or 0 for the balance.
                buffer = new byte[16];
                // Each of these three writes is checked, so a failed clear ends with the failure
                // beep.
                pStatusVal = rf_write(_hDev, 8, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }
                // The balance block is cleared second; its failure message matches SetCardAmt's
                // write error.
                pStatusVal = rf_write(_hDev, 9, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }
                // The password block is cleared last; its failure message matches SetCardPass's
                // write error.
                pStatusVal = rf_write(_hDev, 10, buffer);
                if (pStatusVal != 0)
                {
                    throw new ApplicationException(Language.GetString("#0461"));
                }
                // The success beep sounds only after key reset and all three clears succeed.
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
                    Close_USB(_hDev);
                }
                _hDev = -1;
            }
        }
    }
}

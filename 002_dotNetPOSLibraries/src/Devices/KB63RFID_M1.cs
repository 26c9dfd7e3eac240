/*
 * Drives a Mifare One RFID reader through MasterRDnew.dll to keep a card's ID, an encrypted
 * balance and a password in blocks 8, 9 and 10. Init checks the COM port setting, proves the
 * reader can be opened and configured, and builds the authentication key, then closes the port
 * again. Each public operation reopens the port through PrepareRwCard, which configures the
 * antenna, detects, selects and authenticates the card, then reads or writes its block and closes
 * the port in its finally block. The methods that overwrite the password, the balance or
 * everything first read block 8 and stop unless it matches the cardId passed in.
 */
using System;
using System.Text;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace dotNetPOS.Libraries.Devices
{
    public class KB63RFID_M1 : IReadWriter
        {
      

            /// <summary>
            /// Device handle passed to every native call. It is only ever 0 here, so the `_hDev
            /// &lt; 0` tests in the finally blocks always pass and the port is closed after every
            /// operation.
            /// </summary>
            private short _hDev = 0;
            /// <summary>
            /// COM port number parsed by Init. -1 means no usable port, and PrepareRwCard throws
            /// while it is negative, so Init must run first.
            /// </summary>
            private short _PortNum = -1;
            /// <summary>
            /// Baud rate kept from Init so that PrepareRwCard can reopen the port with the same
            /// setting on every card access.
            /// </summary>
            private int _BaudRate = 19200;
            private readonly byte _LoadMode = 0;
            /// <summary>
            /// Six 0xFF bytes handed to PrepareRwCard by MakCard.
            /// </summary>
            private readonly byte[] _KeyPassNull = { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            /// <summary>
            /// Six-byte key that PrepareRwCard uses for authentication. Init builds it from
            /// devRwPass, and PrepareRwCard replaces it with six 0xFF bytes if it is still null
            /// when a card is prepared.
            /// </summary>
            private byte[] _DevRwPass = null;



            #region DLL导入区


            /// <summary>
            /// Native reader entry points. Every caller treats any non-zero short status as
            /// failure.
            /// </summary>
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_init_com(Int16 Icdev, Int16 port, Int32 baud);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_ClosePort();
            /// <summary>
            /// Writes the card serial number into a 32-byte buffer and reports its length, and
            /// rf_select then receives exactly that length.
            /// </summary>
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_anticoll(Int16 icdev, Int16 bcnt,
                    [MarshalAs(UnmanagedType.LPArray, SizeConst = 32), Out] byte[] pSnr, out UInt32 pRLength);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_select(Int16 icdev, byte[] pSnr, UInt32 srcLen, out UInt32 Size);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_antenna_sta(Int16 icdev, byte model);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_init_type(Int16 icdev, byte Tagtype);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_download_key(Int16 icdev, byte mode, byte[] key);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_request(Int16 icdev, byte mode, out UInt32 TagType);
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_M1_authentication2(Int16 icdev, byte mode, byte block, byte[] key);
            /// <summary>
            /// Reads one block into pData, which is marshalled back as 16 bytes. Every caller
            /// allocates exactly 16.
            /// </summary>
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_M1_read(Int16 icdev, byte block,
                    [MarshalAs(UnmanagedType.LPArray, SizeConst = 16), Out] byte[] pData, out UInt32 pLen);
            /// <summary>
            /// Writes one block from data. Callers always pass a 16-byte array padded with zeros.
            /// </summary>
            [DllImport("MasterRDnew.dll")]
            private static extern short rf_M1_write(Int16 icdev, byte block, byte[] data);
        


            #endregion


            #region  初始化设备的读写器

        /// <summary>
        /// Validates the port string, runs one open, antenna and mode cycle to prove the reader
        /// answers, then builds the key. A bad port string returns quietly with _PortNum at -1.
        /// Reader failures show a message and return. Unexpected exceptions are logged and rethrown
        /// as ApplicationException with _PortNum reset to -1.
        /// </summary>
        public void Init(string port, int baudrate, string devRwPass)
            {
                Int16 nRet = 0;
                try
                {

                    //如果OPOS中没有判断，后续不再处理
                    if ((string.IsNullOrEmpty(port) || port.Equals("NONE", 
                        StringComparison.InvariantCultureIgnoreCase)))
                    {
                        MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                        _PortNum = -1;
                        return;
                    }

                    // Everything after the first three characters is taken as the number, so
                    // "COM3" gives 3. A string shorter than three characters makes Substring
                    // throw, and the catch turns that into an ApplicationException.
                    if (!Int16.TryParse(port.Substring(3), out _PortNum))
                    {
                        _PortNum = -1;
                        return;
                    }

                    // Only ports 1 to 4 are accepted, so "COM5" parses but is rejected here.
                    if (_PortNum < 1 || _PortNum > 4)
                    {
                        _PortNum = -1;
                        return;
                    }

                    Int16 iPortNum = Convert.ToInt16(_PortNum);

                    //初始化
                    _BaudRate = baudrate;
                    // Same init, antenna off, mode, antenna on sequence that PrepareRwCard repeats
                    // before each card access. Each failure shows a message and closes the port
                    // before returning.
                    nRet = rf_init_com(_hDev, iPortNum, _BaudRate);
                    if (nRet != 0)
                    {
                        MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                        rf_ClosePort();
                        return;
                    }                 

                    //关天线
                    nRet = rf_antenna_sta(_hDev, 0);
                    if (nRet != 0)
                    {
                        MsgBox.Show("关闭天线失败!", RetailGlobal.AppTitle);
                        rf_ClosePort();
                        return;
                    }

                    //初始化工作模式A或B
/********************************设置工作模式A********************************/
                    nRet = rf_init_type(_hDev, 0x41);
                    if (nRet != 0)
                    {
                        MsgBox.Show("设置工作模式失败!", RetailGlobal.AppTitle);
                        rf_ClosePort();
                        return;
                    }

/********************************开天线********************************/ 
                    nRet = rf_antenna_sta(_hDev, 1);
                    if (nRet != 0)
                    {
                        MsgBox.Show("开启天线失败!", RetailGlobal.AppTitle);
                        rf_ClosePort();
                        return;
                    }

                    // Key bytes that are not set stay 0xFF. Each character of devRwPass is cast to
                    // a byte and at most six are used, so "1234" gives 31 32 33 34 FF FF in hex,
                    // and characters above 0xFF keep only their low byte.
                    _DevRwPass = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                    if (!string.IsNullOrEmpty(devRwPass))
                    {
                        char[] pass = devRwPass.ToCharArray();
                        for (int i = 0; i < pass.Length && i < 6; i++)
                        {
                            _DevRwPass[i] = (byte)pass[i];
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    _PortNum = -1;
                    throw new ApplicationException(Language.GetString("#0450") 
                        + "\r\n\r\n" + ex.Message);
                }
                finally
                {
                    // Runs on every exit, including the early returns. Since nRet is then 0 or
                    // positive, the port is closed, so a successful Init leaves it closed until
                    // PrepareRwCard reopens it.
                    if (!(nRet < 0)) rf_ClosePort();

                }


            }
            #endregion



            #region 读卡函数(Request)

         
            /// <summary>
            /// Prepares the card without an explicit key, so authentication uses _DevRwPass.
            /// </summary>
            private UInt32 PrepareRwCard()
            {
                return this.PrepareRwCard(null);
            }

            /// <summary>
            /// 对Mifare One卡的预处理
            /// </summary>
            /// <param name="keyPass"></param>
            /// <returns></returns>
            private UInt32 PrepareRwCard(byte[] keyPass)
            {
                Int16 nRet = -1;
                UInt32 tagType = 0;

                // Reopens the port, resets antenna and mode, then requests, anticollides, selects
                // and authenticates the card in that order, each step relying on the one before.
                // Any non-zero status throws and leaves the port for the caller's finally to
                // close. The result is the tag type from rf_request.
                if (_PortNum < 0) throw new ApplicationException(Language.GetString("#0451"));

                Int16 iPortNum = Convert.ToInt16(_PortNum);

                nRet = rf_init_com(_hDev, iPortNum, _BaudRate);
                if (nRet != 0) throw new ApplicationException(Language.GetString("#0452"));

                nRet = rf_antenna_sta(_hDev, 0);
                if (nRet != 0) throw new ApplicationException(string.Format("关闭天线失败！返回{0}", nRet));

                nRet = rf_init_type(_hDev, 0x41);
                if (nRet != 0) throw new ApplicationException(string.Format("设置工作模式失败！返回{0}", nRet));

                nRet = rf_antenna_sta(_hDev, 1);
                if (nRet != 0) throw new ApplicationException(string.Format("开启天线失败！返回{0}", nRet));

                bool isRequestOK = false;

                // A non-zero status here is raised below with the status code formatted into the
                // message.
                nRet = rf_request(_hDev, 0x52, out tagType);
                if (nRet == 0)
                    isRequestOK = true;


                if (!isRequestOK)
                {

                    throw new ApplicationException(string.Format(Language.GetString("#0454"), nRet));
                }

                //----------------------------------------------------------------
                UInt32 iLenOfSnr = 0;
                UInt32 iLenOfSnrot = 0;
                // Sized to the 32 bytes that the rf_anticoll import marshals back.
                byte[] Snr1 = new byte[32];	//卡唯一序列号

                nRet = rf_anticoll(_hDev, 4, Snr1, out iLenOfSnr);   //防冲突
                if (nRet != 0) throw new ApplicationException(string.Format("防止冲突失败！返回{0}", nRet));

                nRet = rf_select(_hDev, Snr1, iLenOfSnr, out iLenOfSnrot); //锁定卡
                if (nRet != 0) throw new ApplicationException(string.Format("锁定卡失败！返回{0}", nRet));


                if (_DevRwPass == null) _DevRwPass = new byte[] {0xff,0xff,0xff,0xff,0xff,0xff};
                // Authenticates block 8 only. Blocks 8, 9 and 10 sit in the same four-block sector
                // of a Mifare One card, so this one check covers every block the public methods
                // read or write.
                nRet = rf_M1_authentication2(_hDev, 0x60, 0x08, _DevRwPass);//验证KEY 
                if (nRet != 0)
                    throw new ApplicationException(Language.GetString("#0455"));

                return tagType;
            }

            #endregion

            #region IReadWriter 操作函数


            /// <summary>
            /// 制卡初始化
            /// </summary>
            /// <param name="cardId">卡面编号</param>
            public void MakCard(string cardId)
            {
                try
                {
                    // Only runs the preparation sequence, so it succeeds whenever a card can be
                    // selected and authenticated; nothing is written.
                    PrepareRwCard(_KeyPassNull);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();
                }
            }

            /// <summary>
            /// 卡面编号
            /// </summary>
            /// <returns></returns>
            public string GetCardId()
            {
                Int16 nRet = -1;
                UInt32 TagType = 0;

                try
                {
                    // Block 8 holds the ID as SetCardId wrote it.
                    TagType = PrepareRwCard();

                    byte[] data1 = new byte[16];
                    nRet = rf_M1_read(_hDev, 0x08, data1, out TagType);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0456"));

                    // Decodes all 16 bytes with the system default code page, cuts at the first
                    // NUL and trims trailing NULs. For example, 'A','0','0','1' followed by 12
                    // zero bytes gives "A001", and an all-zero block gives an empty string.
                    string readCardId = System.Text.Encoding.Default.GetString(data1);
                    int idx = readCardId.IndexOf('\0');
                    if (idx > 0) readCardId = readCardId.Substring(0, idx);

                    readCardId = readCardId.TrimEnd('\0');

                    return readCardId;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }

            /// <summary>
            /// 修改卡维护码
            /// </summary>
            /// <param name="cardId"></param>
            public void SetCardId(string cardId)
            {
                try
                {

                    Int16 nRet = -1;
                    UInt32 TagType = this.PrepareRwCard();

                    byte[] data1 = new byte[16];
                    // Writes the trimmed ID without checking what the card holds now. Bytes past
                    // 16 are dropped and shorter IDs are zero-padded, so "A001" fills four bytes
                    // and leaves twelve zeros.
                    byte[] bCardId = System.Text.Encoding.Default.GetBytes(cardId.Trim());
                    if (bCardId.Length > 16)
                        Array.Copy(bCardId, data1, 16);
                    else
                        Array.Copy(bCardId, data1, bCardId.Length);
                    nRet = rf_M1_write(_hDev, 0x08, data1);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0457"));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }

            /// <summary>
            /// 卡面密码
            /// </summary>
            /// <returns></returns>
            public string GetCardPass()
            {
                Int16 nRet = -1;
                UInt32 TagType = 0;

                try
                {
                    TagType = PrepareRwCard();
                    byte[] data1 = new byte[16];

                    // Unlike the ID readers, this only removes trailing NULs, so a NUL inside the
                    // block stays in the returned string.
                    nRet = rf_M1_read(_hDev, 0x0A, data1, out TagType);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0459"));

                    string readCardId = System.Text.Encoding.Default.GetString(data1);
                    return readCardId.TrimEnd('\0');
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }

            /// <summary>
            /// 修改卡密码
            /// </summary>
            /// <param name="cardId"></param>
            /// <param name="password"></param>
            public void SetCardPass(string cardId, string password)
            {
                try
                {
                    Int16 nRet = -1;
                    byte[] data1 = new byte[16];


                    UInt32 TagType = this.PrepareRwCard();

                    //先判断卡ID是否正确
                    string readCardId = null;
                    UInt32 iReadLen = 0;

                    nRet = rf_M1_read(_hDev, 0x08, data1, out iReadLen);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0456"));

                    readCardId = System.Text.Encoding.Default.GetString(data1);
                    int idx = readCardId.IndexOf('\0');
                    if (idx > 0) readCardId = readCardId.Substring(0, idx);

                    readCardId = readCardId.TrimEnd('\0');
                    // Block 10 is overwritten only when the ID in block 8 equals cardId. The
                    // comparison ignores case, and cardId is trimmed first.
                    if (!readCardId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                        throw new ApplicationException(Language.GetString("#0460"));


                    data1 = new byte[16];
                    // Same 16-byte cut and zero padding as SetCardId.
                    byte[] bPassword = System.Text.Encoding.Default.GetBytes(password.Trim());
                    if (bPassword.Length > 16)
                        Array.Copy(bPassword, data1, 16);
                    else
                        Array.Copy(bPassword, data1, bPassword.Length);
                    nRet = rf_M1_write(_hDev, 0x0A, data1);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0461"));

                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }

            /// <summary>
            /// 卡内余额
            /// </summary>
            /// <returns></returns>
            public decimal GetCardAmt()
            {
                Int16 nRet = -1;
                UInt32 TagType = 0;

                try
                {
                    TagType = this.PrepareRwCard();

                    byte[] data1 = new byte[16];
                    nRet = rf_M1_read(_hDev, 0x09, data1, out TagType);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0462"));

                    string readCardId = System.Text.Encoding.Default.GetString(data1);
                    int idx = readCardId.IndexOf('\0');
                    if (idx > 0) readCardId = readCardId.Substring(0, idx);

                    readCardId = readCardId.TrimEnd('\0');
                    // Block 9 holds the amount in ten-thousandths as encrypted text, written by
                    // SetCardAmt. After decryption it is parsed as an int.
                    readCardId = EncryptionHelper.Decrypt(readCardId);

                    int decAmt = 0;
                    // A failed parse leaves 0, so unreadable balance text returns 0 rather than
                    // throwing.
                    Int32.TryParse(readCardId, out decAmt);

                    // Restores four decimal places, for example 1234500 becomes 123.45.
                    decimal decCardAmt = (decimal)decAmt / 10000;
                    return decCardAmt;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }

            /// <summary>
            /// 修改卡余额或积分
            /// </summary>
            /// <param name="cardId"></param>
            /// <param name="amount"></param>
            public void SetCardAmt(string cardId, decimal amount)
            {
                try
                {
                    Int16 nRet = -1;
                    string readCardId = null;
                    byte[] data1 = new byte[16];
                    UInt32 iLen = 0;
                    UInt32 TagType = this.PrepareRwCard();

                    nRet = rf_M1_read(_hDev, 0x08, data1, out iLen);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0456"));

                    readCardId = System.Text.Encoding.Default.GetString(data1);
                    int idx = readCardId.IndexOf('\0');
                    if (idx > 0) readCardId = readCardId.Substring(0, idx);

                    readCardId = readCardId.TrimEnd('\0');
                    // Same block 8 ID check as SetCardPass, so a balance only goes onto the
                    // expected card.
                    if (!readCardId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                        throw new ApplicationException(Language.GetString("#0460"));


                    // Scales to ten-thousandths and truncates toward zero, so 12.34567 becomes
                    // 123456. Amounts beyond about 214748.3647 either way overflow int and throw
                    // OverflowException.
                    int intValue = (int)(amount * 10000);
                    readCardId = EncryptionHelper.Encrypt(intValue.ToString());

                    data1 = new byte[16];
                    // The encrypted text is cut at 16 bytes and zero-padded. GetCardAmt reverses
                    // this by cutting at the first NUL and decrypting.
                    byte[] bCardId = System.Text.Encoding.Default.GetBytes(readCardId);
                    if (bCardId.Length > 16)
                        Array.Copy(bCardId, data1, 16);
                    else
                        Array.Copy(bCardId, data1, bCardId.Length);

                    nRet = rf_M1_write(_hDev, 0x09, data1);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0463"));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }

            /// <summary>
            /// 清空卡内资料
            /// </summary>
            /// <param name="cardId"></param>
            public void BlankOut(string cardId)
            {
                try
                {
                    Int16 nRet = -1;
                    string readCardId = null;
                    UInt32 TagType = 0;

                    TagType = this.PrepareRwCard();

                    //先判断卡ID是否正确
                    byte[] data1 = new byte[16];

                    UInt32 iLen = 0;
                    nRet = rf_M1_read(_hDev, 0x08, data1, out iLen);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0456"));

                    readCardId = System.Text.Encoding.Default.GetString(data1);
                    int idx = readCardId.IndexOf('\0');
                    if (idx > 0) readCardId = readCardId.Substring(0, idx);

                    readCardId = readCardId.TrimEnd('\0');
                    if (!readCardId.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                        throw new ApplicationException(Language.GetString("#0460"));


                    // One zero block is written to blocks 8, 9 and 10 in that order. If a later
                    // write fails, the blocks already written stay cleared.
                    data1 = new byte[16];

                    nRet = rf_M1_write(_hDev, 0x08, data1);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0457"));
                    nRet = rf_M1_write(_hDev, 0x09, data1);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0463"));
                    nRet = rf_M1_write(_hDev, 0x0A, data1);
                    if (nRet != 0) throw new ApplicationException(Language.GetString("#0461"));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw ex;
                }
                finally
                {
                    // Closes the port whether the blanking finished or not.
                    if (!(_hDev < 0)) rf_ClosePort();

                }
            }



            #endregion
        }

}

/*
 * Drives a T2 register's card reader through gbbb.dll, passing every command's data through the
 * GBTAX file in the startup folder: a method writes request bytes there, sends a named TaxComm
 * command, and for reads loads the reply from the same file. Init must run first to set the
 * zero-based port, the baud rate and the six-byte device key. Every card operation then goes
 * through PrepareRwCard, which sets the baud rate, finds a card and loads a key. The card holds an
 * id, an amount and a password in slots chosen by the second request byte, with the amount stored
 * as a scrambled ten-thousandths string via Encrypt and Decrypt.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// T2收款机的读卡器
    /// </summary>
    public class TBOX : IReadWriter 
    {
        /// <summary>
        /// Shared scratch file: request bytes are written here before each TaxComm call, and
        /// replies are read back from it.
        /// </summary>
        private string filePath = System.Windows.Forms.Application.StartupPath+"\\GBTAX";
        /// <summary>
        /// -1 means not configured, and PrepareRwCard refuses to run until Init stores a zero-based
        /// port.
        /// </summary>
        private short _PortNum = -1;
        private ushort _BaudRate = 9600;
        /// <summary>
        /// Six 0xFF bytes used as the factory key: MakCard loads it before setting the device key,
        /// and BlankOut writes it back to the card.
        /// </summary>
        private readonly byte[] _KeyPassNull = new byte[6] { 255, 255, 255, 255, 255, 255 };
        /// <summary>
        /// Stays null until Init succeeds with a valid port, and MakCard copies it, so MakCard
        /// throws if called earlier.
        /// </summary>
        private byte[] _DevRwPass = null;

        #region dll引用

        [DllImport("gbbb.dll")]
        public static extern short SetBaud(short iComNo, ushort pmBaud);  //COM口为 1或 2或3或4,通信速度,2400-9600
        [DllImport("gbbb.dll")]
        public static extern short TaxComm(string strCmd, short bDD, short zero); //串口向外设发送数据,传入指令

        #endregion

        #region 加密解密

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string Encrypt(string source)
        {
            if (source.Length == 0) return "";//检查是否为空值
            char[] c = source.ToCharArray();//转换数组
            // Swapping only while j is below half the length reverses the array in place, and the
            // middle char of an odd length stays put.
            for (int j = 0; j < c.Length; j++)//反向颠倒
            {
                if (j <= c.Length / 2 - 1)
                {
                    char k = c[j];
                    c[j] = c[c.Length - 1 - j];
                    c[c.Length - 1 - j] = k;
                }
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < c.Length; i++)//ASCII码+2偏移
            {
                // Each reversed char shifts by (length - i - 3) * 2, so the offsets run from
                // (length - 3) * 2 down to -4. For "12", reversing gives "21", and offsets -2 and
                // -4 give "0-".
                char k = Convert.ToChar(Convert.ToInt16(c[i]) + ((c.Length - (i + 1) - 2) * 2));
                sb.Append(k);
            }            
            return sb.ToString();

        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string Decrypt(string source)
        {
            if (source.Length == 0) return "";
            char[] c = source.ToCharArray();
            int sLen = c.Length;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sLen; i++)
            {
                // Subtracts the same offsets Encrypt added, computed from the unchanged length,
                // then reverses: "0-" becomes "21" and then "12".
                char k = Convert.ToChar(Convert.ToInt16(c[i]) - ((sLen - (i + 1) - 2) * 2));
                sb.Append(k);
            }
            c = sb.ToString().ToCharArray();

            for (int j = 0; j < c.Length; j++)
            {
                if (j <= c.Length / 2 - 1)
                {
                    char k = c[j];
                    c[j] = c[c.Length - 1 - j];
                    c[c.Length - 1 - j] = k;
                }
            }

            return new string(c);
        }
        #endregion

        #region IReadWriter 成员

        public void Init(string port, int baudrate, string devRwPass)
        {
            try
            {
                // An empty port or "NONE" in any letter case disables the reader without an error.
                if (string.IsNullOrEmpty(port) ||
                    port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    _PortNum = -1;
                    return;
                }

                // Takes the digits after the first three chars, so "COM3" yields 3. A port shorter
                // than three chars makes Substring throw, and the catch turns that into an
                // ApplicationException.
                if (!short.TryParse(port.Substring(3), out _PortNum))
                {
                    _PortNum = -1;
                    return;
                }

                if (_PortNum < 1 || _PortNum > 4)
                {
                    _PortNum = -1;
                    return;
                }

                // Stored zero-based, so "COM3" becomes 2, and this is the value later passed to
                // SetBaud.
                _PortNum--;

                _BaudRate = (ushort)baudrate;
                // Starts from all 0xFF and overlays up to the first six chars of devRwPass, each
                // cut to its low byte, so "abc" gives 61 62 63 FF FF FF.
                _DevRwPass = new byte[6] { 255, 255, 255, 255, 255, 255 };
                if (!string.IsNullOrEmpty(devRwPass))
                {
                    char[] ischar = devRwPass.ToCharArray();
                    for (int i = 0; i < ischar.Length && i < 6; i++)
                    {
                        _DevRwPass[i] = (byte)ischar[i];
                    }
                }
            }
            catch (Exception ex)
            {
                // Leaves the reader disabled before rethrowing, so later operations fail in
                // PrepareRwCard instead of using half-set fields.
                _PortNum = -1;
                throw new ApplicationException("读卡器参数初始失败!\r\n\r\n" + ex.Message);
            }
        }
        /// <summary>
        /// 功能： 预准备读写卡
        /// </summary>
        /// <returns></returns>

        private void PrepareRwCard()
        {
            // Null selects the key set by Init.
            PrepareRwCard(null);
        }

        private void PrepareRwCard(byte[] keyPass)
        {
            short pflag = -1;
            if (_PortNum < 0) 
                throw new ApplicationException("读写器参数未初始!");

            // The steps run in a fixed order: baud rate, find card, load key. Each nonzero status
            // aborts with its code, and a failed key-file write is reported as -1.
            pflag = SetBaud(_PortNum, _BaudRate);
            if (pflag != 0)
            {
                throw new ApplicationException("读卡器初始化失败！编号：" + pflag);
            }

            pflag = TaxComm("RF_FIND_CARD", 0, 0);

            //装载读写密码
            if (pflag != 0)
            {
                throw new ApplicationException("寻卡失败！编号：" + pflag);
            }
           
            byte[] passBytes = keyPass == null ? _DevRwPass : keyPass;

            if (WriteFlie(filePath, passBytes))
            {
                pflag = TaxComm("RF_LOAD_PWD", 0, 0);
            }
            else
            {
                pflag = -1;
            }
            if (pflag != 0)
            {
                throw new ApplicationException("装载密码失败！编号：" + pflag);
            }
        }

        /// <summary>
        /// 功能：通过读写器制作查询礼品卡，写入读卡器的密码和出厂密码(以0x02开头)
        /// </summary>
        /// <param name="cardId"></param>
        public void MakCard(string cardId)
        {
            // The request is 0x02 followed by the six-byte device key from Init.
            byte[] buff = new byte[1 + 6];
            buff[0] = 0x02;
            Array.Copy(_DevRwPass, 0, buff, 1, _DevRwPass.Length);

            short pflag = -1;
            // Loads the all-0xFF key instead of the Init key before the key change is sent.
            PrepareRwCard(_KeyPassNull);

            if (WriteFlie(filePath, buff ))
            {
                pflag = TaxComm("RF_MODIFY_PWD_EX", 0, 0);
            }
            // If the file write fails, pflag stays -1, so that case throws too.
            if (pflag != 0)
            {
                throw new ApplicationException("制卡更改读写密码失败！编号：" + pflag);
            }
        }

        /// <summary>
        /// 功能：读取卡号
        /// </summary>
        /// <returns></returns>
        public string GetCardId()
        {
            //还是根据T2的协议，多4个字节，两个字节的偏移量（后面也会这样做）
            short pflag = -1;
            string ret = string.Empty;
            PrepareRwCard();

            // The request is 0x02 followed by slot 0x00. The other methods use slot 0x01 for the
            // amount and slot 0x02 for the password.
            if (WriteFlie(filePath, new byte[]{0x02, 0x00}))
            {
                pflag = TaxComm("RF_READ_CARD_EX", 0, 0);
            }

            if (pflag == 0)
            {
                byte[] data = null;
                if (ReadFlie(filePath, out data))
                {
                    string idTempStr = System.Text.Encoding.ASCII.GetString(data);
                    // Keeps the text up to the first NUL, so "1234\0\0ab" gives "1234". When the
                    // data starts with a NUL, only trailing NULs are removed, and data that is all
                    // NULs yields an empty string.
                    int zeroChar = idTempStr.IndexOf('\0');
                    if (zeroChar > 0)
                    {
                        idTempStr = idTempStr.Substring(0, zeroChar);
                    }
                    ret = idTempStr.TrimEnd('\0');
                }
                else
                {
                    // ReadFlie returns false for a missing reply file or any read error.
                    throw new ApplicationException("读卡号失败！编号：-1");
                }
            }
            else
            {
                throw new ApplicationException("读卡号失败！编号：" + pflag);
            }

            return ret;
        }

        /// <summary>
        /// 功能：将卡号写入卡 
        /// </summary>
        /// <param name="cardId">卡号（最大16位）</param>
        public void SetCardId(string cardId)
        {
            short pflag = -1;
            // A null cardId throws here. Longer ids are cut to 16 chars, and ASCII encoding turns
            // non-ASCII chars into '?'.
            cardId = cardId.Trim();
            if (cardId.Length> 16)
            {
                cardId = cardId.Substring(0, 16);
            }
            byte[] t = Encoding.ASCII.GetBytes(cardId);

            // Two header bytes plus a 16-byte field. Unused field bytes stay zero, and GetCardId
            // strips them when reading.
            byte[] buff = new byte[2+16];
            buff[0] = 0x02;
            buff[1] = 0x00;
            Array.Copy(t, 0, buff, 2, t.Length);

            PrepareRwCard();
            
            if (WriteFlie(filePath, buff))
            {
                pflag = TaxComm("RF_WRITE_CARD_EX", 0, 0);
            }
            if (pflag != 0)
            {
                throw new ApplicationException("写卡号失败！编号：" + pflag);
            }
        }
        /// <summary>
        /// 功能：读取卡密码
        /// </summary>
        /// <returns></returns>
        public string GetCardPass()
        {
            short pflag = -1;
            string ret = string.Empty;

            PrepareRwCard();
            if (WriteFlie(filePath, new byte[] { 0x02, 0x02 }))
            {
                pflag = TaxComm("RF_READ_CARD_EX", 0, 0);
            }

            if (pflag == 0)
            {
                byte[] data = null;
                if (ReadFlie(filePath, out data))
                {
                    // Removes NULs anywhere in the reply, not only at the end, then trims
                    // whitespace.
                    ret = Encoding.ASCII.GetString(data).Replace("\0", "").Trim();
                }
                else
                {
                    throw new ApplicationException("读卡密码失败！编号：-1");
                }
            }
            else
            {
                throw new ApplicationException("读卡密码失败！编号：" + pflag);
            }
            return ret;
        }
        /// <summary>
        ///  功能：将密码写入卡 
        /// </summary>
        /// <param name="cardId">卡号（必须预先知道）</param>
        /// <param name="password">密码（最大16位）</param>
        public void SetCardPass(string cardId, string password)
        {
            // Reads the id in its own prepare cycle and compares it ignoring case, so a different
            // card aborts before anything is written.
            string cid = GetCardId();
            if (!cid.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ApplicationException("要写的卡号与卡的卡号不一致，不能修改密码!");
            }

            // Uses the system default encoding, unlike SetCardId, and the 16-byte cap counts
            // encoded bytes, so a multi-byte char uses more than one.
            byte[] t = Encoding.Default.GetBytes(password.Trim());

            int len = 16;
            if (t.Length < 16) len = t.Length;

            if (password.Length > 16)
            {
                password = password.Substring(0, 16);
            }

            byte[] buff = new byte[2 + 16];
            buff[0] = 0x02;
            buff[1] = 0x02;
            Array.Copy(t, 0, buff, 2, len);

            short pflag = -1;
            PrepareRwCard();

            if (WriteFlie(filePath, buff))
            {
                pflag = TaxComm("RF_WRITE_CARD_EX", 0, 0);
            }
            if (pflag != 0)
            {
                throw new ApplicationException("写卡密码失败！编号：" + pflag);
            }
        }

        /// <summary>
        /// 功能：读取卡余额
        /// </summary>
        /// <returns></returns>
        public decimal GetCardAmt()
        {
            short pflag = -1;
            string ret = string.Empty;
            decimal amt = 0;
            PrepareRwCard();
            if (WriteFlie(filePath, new byte[] { 0x02, 0x01 }))
            {
                pflag = TaxComm("RF_READ_CARD_EX", 0, 0);
            }
            if (pflag == 0)
            {
                byte[] data = null;
                if (ReadFlie(filePath, out data))
                {
                    ret =  System.Text.Encoding.ASCII.GetString(data);
                    ret = ret.TrimEnd('\0');
                    // Undoes SetCardAmt: trailing NULs are dropped and Decrypt is applied before
                    // parsing.
                    ret = Decrypt(ret);

                    int amtInt = 0;
                    // A failed parse leaves 0, so unparseable data returns an amount of 0 without
                    // an exception. A stored 123450 reads as 12.345.
                    int.TryParse(ret, out amtInt);
                    amt = (decimal)amtInt / 10000;

                }
                else
                {
                    throw new ApplicationException("读卡金额失败！编号：-1");
                }
            }
            else 
            {
                throw new ApplicationException("读卡金额失败！编号：" + pflag);
            }
            return amt;
        }

        /// <summary>
        /// 功能：将金额写入卡
        /// </summary>
        /// <param name="cardId">卡号（必须预先知道）</param>
        /// <param name="amount">金额（保留4位小数）</param>
        /// <returns></returns>
        public void SetCardAmt(string cardId, decimal amount)
        {
            string cid = GetCardId();
            if (!cid.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ApplicationException("要写的卡号与卡的卡号不一致，不能修改余额!");
            }
            // Scales to ten-thousandths and truncates toward zero, so 12.34567 becomes 123456.
            // Amounts outside the int range make this decimal cast throw OverflowException.
            int amt2 = (int)(amount * 10000);
            // The encrypted text has as many chars as the int's string, at most 11, so it fits the
            // 16-byte field.
            string aStr = Encrypt(amt2.ToString());
            byte[] t = Encoding.Default.GetBytes(aStr);

            byte[] buff = new byte[2 + 16];
            buff[0] = 0x02;
            buff[1] = 0x01;

            int len = 16;
            if (t.Length < len)
            {
                len = t.Length;
            }
            Array.Copy(t, 0, buff, 2, len);

            short pflag = -1;
            PrepareRwCard();

            if (WriteFlie(filePath, buff))
            {
                pflag = TaxComm("RF_WRITE_CARD_EX", 0, 0);
            }
            if (pflag != 0)
            {
                throw new ApplicationException("写金额失败！编号：" + pflag);
            }
        }

        /// <summary>
        /// 功能：还原出厂模式，恢复初始状态 
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public void BlankOut(string cardId)
        {
            string cid = GetCardId();
            if (!cid.Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ApplicationException("写的卡号与卡的卡号不一致，不能修改!");
            }

            // Reverses MakCard: PrepareRwCard loads the Init key, then the card key is set back to
            // six 0xFF bytes.
            byte[] buff = new byte[1 + 6];
            buff[0] = 0x02;
            Array.Copy(_KeyPassNull, 0, buff, 1, _KeyPassNull.Length);

            short pflag = -1;
            PrepareRwCard();

            if (WriteFlie(filePath, buff))
            {
                pflag = TaxComm("RF_MODIFY_PWD_EX", 0, 0);
            }
            if (pflag != 0)
            {
                throw new ApplicationException("还原出厂读写密码失败！编号：" + pflag);
            }
        }

        private static bool WriteFlie(string filePath, byte[] data)
        {
            System.IO.FileStream fileStream = null;
            System.IO.BinaryWriter w = null;
            bool result = false;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // File.Create overwrites any earlier request or reply. Up to three tries, 100
                    // ms apart, are made for a writable stream.
                    fileStream = System.IO.File.Create(filePath);
                    if (fileStream.CanWrite)
                    {
                        break;
                    }
                    fileStream.Close();
                    System.Threading.Thread.Sleep(100);
                }
                w = new System.IO.BinaryWriter(fileStream);
                w.Write(data, 0, data.Length);
                w.Flush();

                fileStream.Flush();
                result = true;
            }
            catch (Exception)
            {
                // Any exception, including File.Create failing, yields false, and callers then
                // keep pflag at -1 and throw.
                result = false;
            }
            finally
            {
                if (w != null)
                {
                    w.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return result;
        }

        private static bool ReadFlie(string filePath,out byte[] data)
        {
            bool result = false;
            data = null;
            System.IO.FileStream fileStream = null;
            System.IO.BinaryReader r = null;
            System.IO.MemoryStream ms = null;
            try
            {
                // A missing file returns false and leaves data null.
                if (!System.IO.File.Exists(filePath)) 
                {
                    return result;
                }
                for (int i = 0; i < 3; i++)
                {
                    fileStream = System.IO.File.OpenRead(filePath);
                    if (fileStream.CanRead)
                    {
                        break;
                    }
                    fileStream.Close();
                    System.Threading.Thread.Sleep(100);
                }
                r = new System.IO.BinaryReader(fileStream);

                ms = new System.IO.MemoryStream();
                byte[] buff = new byte[1024];
                int readLen = 0;
                // Reads 1024-byte chunks until Read returns 0, so the whole reply is collected
                // whatever its size.
                do
                {
                    readLen = r.Read(buff, 0, buff.Length);
                    if (readLen > 0)
                    {
                        ms.Write(buff, 0, readLen);
                    }
                }
                while (readLen > 0);

                data = ms.ToArray();

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
                if (r != null)
                {
                    r.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true without any device or file I/O.
        /// </summary>
        public bool SetCardNumber(string cardId, int cardNum)
        {
            return true;
        }

        /// <summary>
        /// Like SetCardNumber, returns true without touching the reader.
        /// </summary>
        public bool SetIcrwPass()
        {
            return true;
        }

        #endregion

        public override string ToString()
        {
            return "T2收款机";
        }
    }
}

/*
 * Reads and writes a contactless card through native functions in dcrf32.dll. Init opens and
 * closes the device once to check the port and baud rate, and stores the key to use. Each card
 * operation opens the device again, runs PrepareRwCard to find the card and load and authenticate
 * a key, does one block read or write, and closes the device in finally. Address 8 holds the card
 * id and address 9 the amount, stored encrypted through EncryptionHelper as the amount times
 * 10000. Unsupported operations throw NotSupportedException.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// M1卡，迪宝D3的非接触式读写器
    /// </summary>
    public class D3_M1:IReadWriter
    {
        #region 接口DLL
        [DllImport("dcrf32.dll")]
        public static extern int dc_init(Int16 port, Int32 baud);
        [DllImport("dcrf32.dll")]
        public static extern Int16 dc_exit(Int32 icdev);
        [DllImport("dcrf32.dll")]
        public static extern Int16 dc_card_double(Int32 icdev, byte model, [Out]StringBuilder snr);
        [DllImport("dcrf32.dll")]
        public static extern Int32 dc_load_key(Int32 icdev, Int32 mode, Int32 secnr, StringBuilder nkey);
        [DllImport("dcrf32.dll")]
        public static extern Int32 dc_authentication(Int32 icdev, Int32 _Mode, Int32 _SecNr);
        [DllImport("dcrf32.dll")]
        public static extern Int32 dc_read(Int32 icdev,Int32 adr, [Out]StringBuilder sdata);
        [DllImport("dcrf32.dll")]
        public static extern Int32 dc_write(Int32 icdev, Int32 adr, [In]StringBuilder sdata);
        [DllImport("dcrf32.dll")]
        public static extern Int32 dc_load_key_hex(Int32 icdev, Int32 mode, Int32 secnr, String nkey);
        [DllImport("dcrf32.dll")]
        public static extern Int32 dc_authentication_pass_hex(Int32 icdev, Int32 _Mode, Int32 _SecNr, String nkey);
        #endregion

        /// <summary>
        /// The value is -1 until Init parses the port string; Init's catch also sets it back to -1.
        /// </summary>
        private Int16 _PortNum = -1;
        private Int32 _BaudRate = 115200;
        /// <summary>
        /// This flag chooses the hex load and authentication path in PrepareRwCard, which uses
        /// _DevRwPass as initialised.
        /// </summary>
        private Boolean _IsRwPassEmpty = false;
        private string _DevRwPass = "ffffffffffff";

        /// <summary>
        /// 初始化读卡器，采用同步等待方式
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudrate"></param>
        public void Init(string port, int baudrate, string devRwPass)
        {
            int icdev = -1;
            try
            {
                // A missing port, or "NONE" in any case, shows a message and returns without
                // touching the device.
                if (string.IsNullOrEmpty(port) || port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show(@"请先设置读卡器的接口数据!" , RetailGlobal.AppTitle);
                    return;
                }
                // A non-numeric port returns silently, and TryParse leaves _PortNum at 0 rather
                // than -1.
                if (!Int16.TryParse(port, out _PortNum))
                {
                    return;
                }
                _BaudRate = baudrate;
                // A negative handle means failure. _BaudRate has already been stored by this
                // point.
                icdev = dc_init(_PortNum, _BaudRate);
                if (icdev < 0)
                {
                    MsgBox.Show(@"初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    return;
                }
                // An empty key selects the hex path with the field's initial value; otherwise the
                // given key replaces it.
                if (string.IsNullOrEmpty(devRwPass))
                    _IsRwPassEmpty = true;
                else
                    _DevRwPass = devRwPass;
                // The device is closed at once; each card operation opens its own handle.
                dc_exit(icdev);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                this._PortNum = -1;
                throw new ApplicationException(Language.GetString("#0450") + "\r\n\r\n" + ex.Message);
            }
        }
        public void MakCard(string cardId)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// A negative handle or any nonzero native result becomes an ApplicationException. The
        /// caller logs it, rethrows it and closes the device in finally.
        /// </summary>
        private void PrepareRwCard(int icdev)
        {
            if (icdev < 0)
            {
                throw new ApplicationException(@"读写器初始化失败");
            }

            StringBuilder snr = new StringBuilder();
            // Mode 0 searches for a card and writes its serial into snr; the card must be in the
            // reader's field.
            if (dc_card_double(icdev, 0, snr) != 0)
            {
                throw new ApplicationException(@"寻卡失败，请将卡放置到刷卡区域");
            }
            if (_IsRwPassEmpty)
            {
                // The hex path loads the key and then authenticates sector 2, passing the hex key
                // again. The other path loads and authenticates sector 2 with the key as text.
                if (dc_load_key_hex(icdev, 0, 1, _DevRwPass) != 0)
                {
                    throw new ApplicationException(@"载入密码失败");
                }
                if (dc_authentication_pass_hex(icdev, 0, 2, _DevRwPass) != 0)
                {
                    throw new ApplicationException(@"卡验证密码失败");
                }
            }
            else
            {
                if (dc_load_key(icdev, 0, 2, new StringBuilder(_DevRwPass)) != 0)
                {
                    throw new ApplicationException(@"载入密码失败");
                }
                if (dc_authentication(icdev, 0, 2) != 0)
                {
                    throw new ApplicationException(@"卡验证密码失败");
                }
            }
        }

        public string GetCardId()
        {
            // Each call gets a fresh handle. A failed init is reported by PrepareRwCard, and
            // finally calls dc_exit only for a valid handle.
            int icdev = dc_init(_PortNum, _BaudRate);
            StringBuilder sdata = new StringBuilder();
            try
            {
                PrepareRwCard(icdev);

                if (dc_read(icdev, 8, sdata) != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                if (icdev >= 0)
                {
                    dc_exit(icdev);
                }
            }
            return sdata.ToString();
        }

        public void SetCardId(string cardId)
        {
            int icdev = dc_init(_PortNum, _BaudRate);
            try
            {
                PrepareRwCard(icdev);
                // The card id is written as text to address 8.
                if (dc_write(icdev, 8, new StringBuilder(cardId)) != 0)
                {
                    throw new ApplicationException(Language.GetString("#0457"));
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                if (icdev >= 0)
                {
                    dc_exit(icdev);
                }
            }
        }

        public string GetCardPass()
        {
            throw new NotSupportedException();
        }

        public void SetCardPass(string cardId, string password)
        {
            throw new NotSupportedException();
        }

        public Decimal GetCardAmt()
        {
            int icdev = dc_init(_PortNum, _BaudRate);
            decimal retValue = 0;
            try
            {
                PrepareRwCard(icdev);
                StringBuilder sdata = new StringBuilder();
                if (dc_read(icdev, 9, sdata) != 0)
                {
                    throw new ApplicationException(Language.GetString("#0462"));
                }
                // The text at address 9 is decrypted. Because the TryParse result is ignored, text
                // that does not parse leaves retValue at 0 instead of throwing.
                sdata = new StringBuilder(EncryptionHelper.Decrypt(sdata.ToString()));
                Decimal.TryParse(sdata.ToString(), out retValue);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                if (icdev >= 0)
                {
                    dc_exit(icdev);
                }
            }
            // This undoes the ×10000 scaling: a stored 1234500.00 reads back as 123.45.
            return retValue / 10000;
        }
        public void SetCardAmt(string cardId, Decimal amount)
        {
            int icdev = dc_init(_PortNum, _BaudRate);
            try
            {
                PrepareRwCard(icdev);
                StringBuilder sdata = new StringBuilder();
                if (dc_read(icdev, 8, sdata) != 0)
                {
                    throw new ApplicationException(Language.GetString("#0456"));
                }
                // 要写入金额的卡，必须和当前卡片相同
                if (!sdata.ToString().Equals(cardId.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApplicationException(Language.GetString("#0460"));
                }
                //金额字段在卡片上做加密处理，所以存储的时候取10000倍的整数
                string encodestr = EncryptionHelper.Encrypt((amount * 10000).ToString());
                if (dc_write(icdev, 9, new StringBuilder(encodestr)) != 0)
                {
                    throw new ApplicationException(Language.GetString("#0463"));
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                if (icdev >= 0)
                {
                    dc_exit(icdev);
                }
            }
        }

        public void BlankOut(string cardId)
        {
            throw new NotSupportedException();
        }
    }
}

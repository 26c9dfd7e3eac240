/*
 * Drives a serial IC-card reader for SLE4442 and SLE4428 memory cards through native calls into
 * sure32wc.dll, behind the IReadWriter interface. GetCardId does the main work. It opens and
 * powers the reader through anto_Init, verifies the card password in CheckIcrwPassSure, then reads
 * and unscrambles the stored card number. The card type code kept in _handCardType is set during
 * initialisation and picks both the reader mode and the password length used later, so
 * initialisation must run first. A card without the marker at zone 1, position 128 can be
 * converted: its old password is replaced and the marker is written. Most other card operations
 * throw NotSupportedException.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
 
namespace dotNetPOS.Libraries.Devices
{
    //摩冠JT-IC卡读卡器处理接口类
    public class RW_SURE_32WC : IReadWriter
    {
        /// <summary>
        /// Zero-based port index handed to init_com, taken from the digit in names such as COM3
        /// (giving 2). It stays -1 until an Init call parses a port.
        /// </summary>
        private int _portNum = -1;
        /// <summary>
        /// Card type code for sele_card: 42 for SLE4442, 43 for SLE4428. If the type string matches
        /// neither, it keeps its previous value (0 at first). The password checks also branch on
        /// this code.
        /// </summary>
        private int _handCardType = 0;
        #region 摩冠科技IC卡dll引用
        /// <summary>
        /// Native reader entry points return an int status. Callers treat 0 as success, and in the
        /// password paths they treat only negative values as failure. rd_str and chk_sc take a
        /// StringBuilder whose buffer the native side reads or fills, so callers size it before the
        /// call.
        /// </summary>
        [DllImport("sure32wc.dll")]
        public static extern int init_com(int comport);	//初始化串口通讯口
        [DllImport("sure32wc.dll")]
        public static extern int close_com();	//关闭串口通讯口
        [DllImport("sure32wc.dll")]
        public static extern int power_on();	//IC卡上电
        [DllImport("sure32wc.dll")]
        public static extern int power_off();	//IC卡止电
        [DllImport("sure32wc.dll")]
        public static extern int sele_card(int card_type);		//选择卡类型
        [DllImport("sure32wc.dll")]
        public static extern int inquire(ref string buff);		//查读器固件版本，成功 0
        [DllImport("sure32wc.dll")]
        public static extern int rd_str(int zone, int pos, int length, StringBuilder buff);		//按照位寻址方式读取IC卡中的数据
        [DllImport("sure32wc.dll")]
        public static extern int wr_str(int zone, int pos, int length, ref string buff);		//按照位寻址方式写入IC卡中的数据
        [DllImport("sure32wc.dll")]
        public static extern int rd_asc(int zone, int pos, int length, ref string buff);		//按照字节寻址方式读取IC卡中的数据
        [DllImport("sure32wc.dll")]
        public static extern int wr_asc(int zone, int pos, int length, ref string buff);		//按照字节寻址方式写入IC卡中的数据
        [DllImport("sure32wc.dll")]
        public static extern int chk_sc(int zone, int length, StringBuilder buff);		//写卡保护密码
        [DllImport("sure32wc.dll")]
        public static extern int wr_sc(ref string buff);		//写卡保护密码
        #endregion
        #region IReadWriter 成员
        /// <summary>
        /// Opens the port, selects the card type and powers the card, stopping at the first step
        /// whose status is non-zero. Parse or substring errors are logged and rethrown.
        /// </summary>
        public void Init(string port, int baudrate, string cardType)
        {
            //连接IC卡
            //参数COM1=1 COM2=2 COM3=3 此方法
            int flag = 0;
            switch (cardType)
            {
                case "SLE4442":
                    _handCardType = 42;
                    break;
                case "SLE4428":
                    _handCardType = 43;
                    break;
            }
            try
            {
                if (string.IsNullOrEmpty(port) ||
                    port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    return;
                }
                // Only the fourth character is read as the port digit: COM3 gives 3 - 1 = 2.
                _portNum = int.Parse(port.Substring(3, 1)) - 1;
                //打开串口
                flag = init_com(_portNum);
                // Each failing step closes the port before returning, so a half-opened reader is
                // not left behind.
                if (flag != 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    close_com();
                    return;
                }
                //选择骚卡类型
                flag = sele_card(_handCardType);
                if (flag != 0)
                {
                    MsgBox.Show("设置卡类型失败!", RetailGlobal.AppTitle);
                    close_com();
                    return;
                }
                //卡上电
                flag = power_on();
                if (flag != 0)
                {
                    MsgBox.Show("上电操作失败!", RetailGlobal.AppTitle);
                    close_com();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                if (flag >= 0)
                {
                    close_com();
                }
            }
        }
        /// <summary>
        /// Runs the same sequence as Init, but its finally block does not close the port. The
        /// reader therefore stays open and powered for the reads that follow. GetCardId relies on
        /// this and releases the reader itself, through exit_Ic or power_off and close_com.
        /// </summary>
        public void anto_Init(string port, int baudrate, string cardType)
        {
            //连接IC卡
            //参数COM1=1 COM2=2 COM3=3 此方法
            int flag = 0;
            switch (cardType)
            {
                case "SLE4442":
                    _handCardType = 42;
                    break;
                case "SLE4428":
                    _handCardType = 43;
                    break;
            }
            try
            {
                // A missing port or the value NONE only shows a prompt and returns without opening
                // the reader. GetCardId passes NONE when vip_com is unset.
                if (string.IsNullOrEmpty(port) ||
                    port.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
                {
                    MsgBox.Show("请先设置读卡器的接口数据!", RetailGlobal.AppTitle);
                    return;
                }
                _portNum = int.Parse(port.Substring(3, 1)) - 1;
                //打开串口
                flag = init_com(_portNum);
                if (flag != 0)
                {
                    MsgBox.Show("初始化读卡器接口失败!", RetailGlobal.AppTitle);
                    close_com();
                    return;
                }
                //选择骚卡类型
                flag = sele_card(_handCardType);
                if (flag != 0)
                {
                    MsgBox.Show("设置卡类型失败!", RetailGlobal.AppTitle);
                    close_com();
                    return;
                }
                //卡上电
                flag = power_on();
                if (flag != 0)
                {
                    MsgBox.Show("上电操作失败!", RetailGlobal.AppTitle);
                    close_com();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                if (flag >= 0)
                {
                }
            }
        }
        /// <summary>
        /// Releases the reader in the reverse order of anto_Init: card power first, then the port.
        /// </summary>
        public void exit_Ic()
        {
            power_off();
            close_com();
        }
        /// <summary>
        /// Verifies the card password so that later reads are allowed, choosing the scheme from the
        /// newicsystem system parameter. Unless that parameter is 1, the card keeps its fixed
        /// password and is only checked, never written. Otherwise the card must carry the marker at
        /// zone 1, position 128. A card lacking it can be converted after the user confirms, and
        /// for a marked card the new password is checked.
        /// </summary>
        public bool CheckIcrwPassSure()
        {
            string PassWord = "";
            PassWord.PadRight(10);
            int passNum = 0;
            int num = 0;
            string convertdate = Gfunc.GetDicValue(RetailGlobal.SysParm, "convertdate", "");
            string isNewic = Gfunc.GetDicValue(RetailGlobal.SysParm, "newicsystem", "");
            //兼容老系统IC卡 不写卡只校验
            if (string.IsNullOrEmpty(isNewic) || isNewic.Trim() != "1") { 
              // The length passed to chk_sc is half the password string length: six characters and
              // 3 for SLE4442, four characters and 2 for SLE4428. Any other card type leaves an
              // empty password and length 0.
              switch (_handCardType)
                    {
                        case 42:
                            PassWord = "FFFFFF";
                            passNum = 3;
                            break;
                        case 43:
                            PassWord = "FFFF";
                            passNum = 2;
                            break;
                    }
                    StringBuilder strFfff = new StringBuilder(PassWord);
                    num = chk_sc(0, passNum, strFfff);
                    // This path rejects any non-zero status, while the new-system check further
                    // down rejects only negative ones.
                    if (num != 0)
                    {
                        MsgBox.Show("密码校验失败FF!", RetailGlobal.AppTitle);
                        return false;
                    }
                    else
                        return true;
            }

            // The seven-space buffer gives rd_str room for the seven units read from zone 1,
            // position 128.
            string isSaid = new string(' ', 7);
            StringBuilder strSaid = new StringBuilder(isSaid);
            int iResult = rd_str(1, 128, 7, strSaid);
            if (iResult < 0)
            {
                MsgBox.Show("读卡数据失败!不能写卡!");
                return false;
            }

            // The card is refused when the marker is absent, or when convertdate is set and sorts
            // after today's server date in yyyyMMdd form. Both sides are fixed-width digit
            // strings, so the string compare orders them like dates.
            if (string.IsNullOrEmpty(strSaid.ToString()) || strSaid.ToString().Trim() != "CYDEVO" || (!string.IsNullOrEmpty(convertdate) && string.Compare(convertdate, RetailGlobal.Bll.GetServerDateTime().ToString("yyyyMMdd")) > 0) )
            {
                // Without a convertdate the user may convert the card. With one set, such cards
                // are refused outright.
                if (string.IsNullOrEmpty(convertdate))
                {
                    if (MsgBox.ShowYesNo("你的IC卡是新卡或是老版本系统发放的，如是老卡请确认是否将其转为当前系统发放的卡？\n注意：一经转换将不能再在原系统中使用，否则可能导致IC卡报废。\n是否继续？") == System.Windows.Forms.DialogResult.Yes)
                    {
                        return ConvertIcrwPassSure();
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    MsgBox.Show("非本系统所发卡!");
                    return false;
                }
            } 
            switch (_handCardType)
            {
                case 42:
                    PassWord = "XXXXXX";
                    passNum = 3;
                    break;
                case 43:
                    PassWord = "XXXX";
                    passNum = 2;
                    break;
            }
            StringBuilder strChk = new StringBuilder(PassWord);
            num = chk_sc(0, passNum, strChk);
            if (num < 0)
            {
                MsgBox.Show("密码校验失败36!", RetailGlobal.AppTitle);
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Converts a card to the new scheme in a fixed order. It refuses marked cards and blank
        /// cards, verifies the old password, then writes the new password (reading it back for
        /// SLE4428) and only then writes the marker. Writing the marker last means a card is never
        /// marked while it still holds the old password. If the marker write fails, the password
        /// has already been changed, as the message reports.
        /// </summary>
        bool ConvertIcrwPassSure()
        {
            string c_Buff;
            string strSaidstr;
            string sPassWord;

            int i_PassNum = 0;
            int i_Num = 0;
            sPassWord = "        ";
            strSaidstr = new string(' ', 7);
            StringBuilder strSaid = new StringBuilder(strSaidstr);
            byte[] strBuff12 = new byte[7] { Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' ') };
            if (rd_str(1, 128, 7, strSaid) < 0)
            {
                MsgBox.Show("读卡数据失败!不能写卡!");
                return false;
            }
            strSaidstr = strSaid.ToString();
            if (!string.IsNullOrEmpty(strSaidstr))
            {
                // An already-converted card returns false without a message.
                if (strSaidstr.Trim() == "CYDEVO")
                {
                    c_Buff = "这已经是当前系统发放的卡，无需转换，请换卡！";
                    return false;
                }
            }
            strSaidstr = new string(' ', 7);
            // Reads the area at position 32, where GetCardId later reads the card number, to tell
            // blank cards from used ones.
            if (rd_str(1, 32, 7, strSaid) < 0)
            {
                MsgBox.Show("读卡数据失败!不能写卡!");
                return false;
            }
            strSaidstr = strSaid.ToString();
            if (strSaidstr == "FFFFFFFFFFFFFF" || strSaidstr == "CYDEVO")
            {
                MsgBox.Show("空卡不能转换，请换卡！");
                return false;
            }
            switch (_handCardType)
            {
                case 42:
                    sPassWord = "FFFFFF";
                    i_PassNum = 3;
                    break;
                case 43:
                    sPassWord = "FFFF";
                    i_PassNum = 2;
                    break;
            }
            StringBuilder strffffs = new StringBuilder(sPassWord);
            i_Num = chk_sc(0, i_PassNum, strffffs);
            if (i_Num < 0)
            {
                MsgBox.Show("密码校验失败!");
                return false;
            }

            switch (_handCardType)
            {
                case 42:
                    sPassWord = "XXXXXX";
                    if (wr_sc(ref sPassWord) < 0)
                    {
                        MsgBox.Show("0 写卡失败！");
                        return false;
                    }
                    break;
                case 43:
                    sPassWord = "XXXX";
                    // For SLE4428 the password is written as data at position 1022 of zone 0, so
                    // the write is confirmed by reading it back and comparing.
                    if (wr_asc(0, 1022, 2, ref sPassWord) >= 0)
                    {
                        strSaidstr = "          ";
                        if (rd_asc(0, 1022, 2, ref strSaidstr) >= 0)
                        {
                            if (strSaidstr.Trim() == sPassWord)
                            {

                            }
                            else
                            {
                                MsgBox.Show("0 写卡失败！");
                                return false;
                            }
                        }
                        else
                        {
                            MsgBox.Show("1 写卡失败！");
                            return false;
                        }

                    }
                    else
                    {
                        MsgBox.Show("2 写卡失败！");
                        return false;
                    }
                    break;
                // Any card type other than 42 or 43 stops here, after the old password was
                // verified but before anything is written.
                default:
                    MsgBox.Show("卡类型不正确！");
                    return false;
            }
            strSaidstr = "CYDEVO";
            if (wr_str(1, 128, 7, ref strSaidstr) < 0)
            {
                MsgBox.Show("写卡密码成功，但写标志位失败！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Unscrambles a trimmed string of length n by shifting the character at index i down by
        /// 2*(n - i - 3), then reversing the result. For ABCD (n = 4) the shifts are 2, 0, -2 and
        /// -4, giving ?BEH, which is returned as HEB?.
        /// </summary>
        private string DdecryptWord(string sourceWord)
        {
            string strResult = string.Empty;
            int sLen = 0;
            char[] c = sourceWord.Trim().ToCharArray();
            sLen = c.Length;
            for (int i = 0; i < sLen; i++)
            {
                strResult = strResult + (char)(c[i] - 2 * (sLen - (i + 1) - 2)); ;
            }
            StringBuilder strRev = new StringBuilder(strResult.Length);
            for (int j = strResult.Length - 1; j >= 0; j--)
            {
                strRev.Append(strResult[j]);
            }
            strResult = strRev.ToString();
            return strResult;
        }
        public void MakCard(string cardId)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Reads the card number end to end. It opens the reader from the vip_com setting, passes
        /// the password check, reads 32 units from zone 1, position 32, unscrambles them and caps
        /// the result at 20 characters. Each failure powers off, closes the port and returns an
        /// empty string.
        /// </summary>
        public string GetCardId()
        {
            //必须校验密码，不然读取不了
            string input = string.Empty;
           // Falls back to NONE when the vip section has no vip_com entry, which anto_Init treats
           // as unconfigured.
           input =  IniFileHelper.GetLocalSysParam("vip", "vip_com", "NONE", RetailGlobal.InitFile).ToUpper();
           input = input.ToUpper();
            anto_Init(input, 9600, RetailGlobal.VipIcCardType);

            string Buff = "";
            string tmpBuff = "";
            // Capacity 32 matches the 32 units rd_str writes into this buffer.
            StringBuilder strId = new StringBuilder(Buff, 32);
            if (!CheckIcrwPassSure())
            {
                power_off();
                close_com();
                return "";
            }
            if (rd_str(1, 32, 32, strId) != 0)
            {
                MsgBox.Show("读卡号失败!不能读卡!", RetailGlobal.AppTitle);
                power_off();
                close_com();
                return "";
            }
            tmpBuff = strId.ToString();
            // Only the first 32 characters are unscrambled, and the shift formula uses the length
            // of that text after trimming.
            tmpBuff = DdecryptWord(tmpBuff.Substring(0, 32));
            if (!string.IsNullOrEmpty(tmpBuff))
            {
                tmpBuff = tmpBuff.Trim();
                // Cuts the number to 20 characters, then trims again in case the cut leaves
                // trailing spaces.
                if (tmpBuff.Length > 20)
                {
                    tmpBuff = tmpBuff.Substring(0, 20).Trim();
                }
            }
          
            exit_Ic();
            return tmpBuff;
        }
        public void SetCardId(string cardId)
        {
            throw new NotSupportedException();
        }
        public string GetCardPass()
        {
            throw new NotSupportedException();
        }
        public void SetCardPass(string cardId, string password)
        {
            throw new NotSupportedException();
        }
        public decimal GetCardAmt()
        {
            throw new NotSupportedException();
        }
        public void SetCardAmt(string cardId, decimal amount)
        {
        }
        public void BlankOut(string cardId)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}

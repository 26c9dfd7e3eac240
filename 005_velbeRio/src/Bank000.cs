/*
 * Turns a BankParm request into a fixed-width command string, builds a fixed-width reply from a
 * fixed prefix, the request's own code, amount and time, and random digits, and slices that reply
 * back into a BankParm. Request maps the transaction type to a one-letter code and calls CallMeth,
 * which does the building and slicing. After a successful C, D or R reply, CallMeth has
 * CreatePrint write a receipt to toprint.txt in the working directory. Memo links calls: a
 * successful reply returns the batch, reference and time fields joined by slashes, and a later D
 * or R request must send that same text back in Memo.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
namespace velbeRio
{
    public class Bank000:BankBase
    {
       

         #region //////////////构造函数
        public Bank000()
        {
            this.BankCode = "000";
            this.BankName = "SISS银联测试接口(ver:1.01)";
        }
        #endregion
      
        /// <summary>
        /// SignIn, Settle and both print types share code "0" and come back marked Settle. Any
        /// other value, None included, returns a result with only MessageText set, so Response
        /// keeps its default 0.
        /// </summary>
        public override BankParm Request(BankParm input)
        {
           
            switch (input.TransType)
            {                
                case TransType.Pay:
                    return CallMeth(input, "C");
                case TransType.Cancel:
                    return CallMeth(input, "D");
                case TransType.Return:
                    return CallMeth(input, "R");
                case TransType.Query:
                    return CallMeth(input, "I");
                case TransType.SignIn:
                case TransType.Settle:
                case TransType.PrintLast:
                case TransType.PrintTheTrans:
                    return CallMeth(input, "0");
               
                default:
                    {
                        BankParm output = new BankParm();
                        output.MessageText = "没有此接口";
                        return output;
                    }
            }
        }
        public BankParm CallMeth(BankParm input, string ls_transType)
        {
            BankParm returnInfo = new BankParm();
            // Response rises to 1 only when the reply code is "00"; every early return and any
            // other reply code leaves it at 0.
            returnInfo.Response = 0;

            string amount = String.Empty;
            //POS机号
            string posid = input.PosID.PadRight(10, ' ');
            //操作人工号
            string operater = input.OperID.PadRight(10, ' ');
            //打印文件
            string print_file = @"toprint.txt";
            string cparm = "";
            //返回值
            string vsRet = Util.Space(1024);
            StringBuilder buffer = new StringBuilder();
            buffer.Append(vsRet);
            //批次号，发卡行系统查询码，银联交易询证码
            string batchnum = "".PadRight(6, '0');
            string sysnum = "".PadRight(6, '0');
            string ycnum = "".PadRight(6, '0');
            //交易时间
            string stime = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0');
            stime = stime + DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');
            //系统参考号
            string card_tracenum = "".PadRight(12, '0');
            #region 拼consumeCommand
            switch (ls_transType)
            {
                case "C":
                    {
                        returnInfo.TransType = TransType.Pay;
                        // Amount in hundredths, left-padded to 12 digits: 12.34 becomes 1234 and
                        // then 000000001234. Convert.ToInt32 rounds a finer fraction to the
                        // nearest whole number and throws OverflowException past Int32.MaxValue,
                        // which is not caught here.
                        amount = Convert.ToInt32(input.Amount * 100).ToString().PadLeft(12, '0');

                        // Field widths are posid 10, operater 10, code 1, amount 12, batchnum,
                        // sysnum and ycnum 6 each, stime 14 and card_tracenum 12, for 77
                        // characters in all. PadRight only pads, so a PosID or OperID over 10
                        // characters widens its field.
                        cparm = posid + operater + ls_transType + amount + batchnum + sysnum + ycnum + stime + card_tracenum;
                        break;
                    }
                case "D":
                case "R":
                    {
                        returnInfo.TransType = TransType.Cancel;
                        DateTime dtCancel = DateTime.Now.Date;
                        DateTime dtRec = input.OperDate.Date;

                        stime = input.OperDate.Year.ToString() + input.OperDate.Month.ToString().PadLeft(2, '0') + input.OperDate.Day.ToString().PadLeft(2, '0');
                        stime = stime + input.OperDate.Hour.ToString().PadLeft(2, '0') + input.OperDate.Minute.ToString().PadLeft(2, '0') + input.OperDate.Second.ToString().PadLeft(2, '0');


                        // Whole days from the date part of OperDate to today: 0 for earlier today,
                        // 1 for yesterday, negative for a future date, and very large when
                        // OperDate was left at DateTime.MinValue.
                        int err_Cancel = (dtCancel - dtRec).Days;
                        // Memo needs at least five slash-separated fields in the order batchnum,
                        // sysnum, ycnum, stime, card_tracenum, which is the layout the success
                        // branch writes as urn. Extra fields are ignored, and fewer end the call
                        // with Response 0.
                        string[] sArray = input.Memo.Split('/');
                        if (sArray.Length >= 5)
                        {
                            batchnum = sArray[0];
                            sysnum = sArray[1];
                            ycnum = sArray[2];
                            stime = sArray[3];
                            card_tracenum = sArray[4];
                        }
                        else
                        {
                            returnInfo.MessageText = "系统调用参数有误，请联系软件供应商！";
                            return returnInfo;
                        }
                        amount = Convert.ToInt32(input.Amount * 100).ToString().PadLeft(12, '0');
                        // Only a 0-day difference keeps the requested code. Anything else, such as
                        // an original from yesterday (1), sends R and marks the result Return, so
                        // a D request for an older transaction goes out as a return.
                        if (err_Cancel >= 0 && err_Cancel < 1)
                        {
                            cparm = posid + operater + ls_transType + amount + batchnum + sysnum + ycnum + stime + card_tracenum;
                        }
                        else
                        {
                            returnInfo.TransType = TransType.Return;
                            cparm = posid + operater + "R" + amount + batchnum + sysnum + ycnum + stime + card_tracenum;
                            break;
                        }
                        break;
                    }
                case "I":
                    {                        
                        returnInfo.TransType = TransType.Query;
                        amount = "000000000000";
                        cparm = posid + operater + ls_transType + amount + batchnum + sysnum + ycnum + stime + card_tracenum;
                        break;
                    }
                case "0":
                    {
                        returnInfo.TransType = TransType.Settle;
                        amount = "000000000000";
                        cparm = posid + operater + ls_transType + amount + batchnum + sysnum + ycnum + stime + card_tracenum;
                        break;
                    }
                default:
                    {
                        //未知交易
                        returnInfo.MessageText = "没有此交易类型";
                        return returnInfo;
                    }
            }
            #endregion
            try
            {
                if (File.Exists(print_file) == true)
                {
                    File.Delete(print_file);
                }
                vsRet = buffer.ToString();
                Random r = new Random();
                // Random.Next(n) returns 0 to n-1 and PadRight fills with zeros on the right, so
                // each part has a fixed width. The parts are prefix 10, then 5 and 6, code 1,
                // amount 12, three random 6-digit parts, stime, and 12, which makes 78 characters
                // when stime has 14.
                vsRet = "0045635100" + r.Next(99999).ToString().PadRight(5, '0') + r.Next(999999).ToString().PadRight(6, '0');
                vsRet = vsRet + ls_transType + amount;
                vsRet = vsRet + r.Next(999999).ToString().PadRight(6, '0') + r.Next(999999).ToString().PadRight(6, '0') + r.Next(999999).ToString().PadRight(6, '0');
                vsRet = vsRet + stime + r.Next(Int32.MaxValue).ToString().PadRight(12, '0');
            }
            catch (Exception ex)
            {
                string se = "连接银联pos失败:" + ex.Message;
                System.Windows.Forms.MessageBox.Show(se);
                returnInfo.MessageText = se;
                return returnInfo;
            }
            if (vsRet.Length < 1)
            {
                returnInfo.MessageText = "返回的长度为0";
                return returnInfo;
            }
            else
            {
                // Only a reply starting with "00" is read further; any other code returns with
                // Response 0 and no MessageText.
                string code = vsRet.Substring(0, 2);
                if (code == "00")
                {
                    // For C, D and R the reply is cut at fixed offsets: card number 2 to 20,
                    // echoed code 21, amount 22 to 33, batchnumber, sysnumber and ycnumber 34 to
                    // 51, trans_time 52 to 65, recnumber 66 to 77. These line up with the layout
                    // built above when stime has 14 characters.
                    if (ls_transType == "C" || ls_transType == "D" || ls_transType == "R")
                    {

                        //数据返回
                        string cardnumber = vsRet.Substring(2, 19);
                        string moneyinfo_tp = vsRet.Substring(21, 1);
                        string moneyinfo = vsRet.Substring(22, 12);
                        string batchnumber = vsRet.Substring(34, 6);
                        string sysnumber = vsRet.Substring(40, 6);
                        string ycnumber = vsRet.Substring(46, 6);
                        string trans_time = vsRet.Substring(52, 14);
                        string recnumber = vsRet.Substring(66, 12);
                        // The amount field is in hundredths: 000000001234 becomes 12.34.
                        decimal money = Math.Round(Convert.ToDecimal(moneyinfo) / 100, 2);
                        // urn joins the same five fields in the order the D and R branch reads
                        // them from Memo, so the Memo returned here is what a later cancel or
                        // return sends back.
                        string urn = batchnumber + "/" + sysnumber + "/" + ycnumber + "/" + trans_time + "/" + recnumber;

                        returnInfo.Response = 1;
                        returnInfo.CardNo = cardnumber;
                        returnInfo.Amount = money;
                        returnInfo.ReferenceNo = batchnumber;
                        returnInfo.PrintFile = print_file;
                        returnInfo.OperID = input.OperID;
                        returnInfo.OperName = input.OperName;
                        returnInfo.Memo = urn;
                        returnInfo.MessageText = "";

                        CreatePrint(print_file,ls_transType, cardnumber , money, batchnumber);

                    }
                    else
                    {
                        returnInfo.Response = 1;
                        returnInfo.CardNo = "";
                        returnInfo.Amount = 0;
                        returnInfo.ReferenceNo = "";
                        returnInfo.PrintFile = print_file;
                        returnInfo.OperID = input.OperID;
                        returnInfo.OperName = input.OperName;
                        returnInfo.Memo = "";
                        returnInfo.MessageText = "";
                    }
                }
              

                return returnInfo;
            }
        }
        /// <summary>
        /// 生成打印模块
        /// </summary>
        public void CreatePrint(string filename,string trantype, string cardno, decimal amt, string refno)
        {
            string sLine = String.Empty;
            // The file is deleted first, so Append mode below starts an empty file holding only
            // this receipt.
            if (File.Exists(filename) == true)
            {
                File.Delete(filename);
            }
            FileStream fs = new FileStream(filename, System.IO.FileMode.Append, System.IO.FileAccess.Write);
            try
            {
                StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
                
                sLine = "商户号:*********";
                sw.WriteLine(sLine);
                sLine = "终端号:*********";
                sw.WriteLine(sLine);
                sLine = "交易类型:" + (trantype == "C" ? "消费" : "退货");
                sw.WriteLine(sLine);
                // Numbers longer than 10 characters keep the first 5 characters and everything
                // from index 10, with five asterisks between: 1234567890123456789 prints as
                // 12345*****123456789.
                sLine = "银行卡号:" + (cardno.Length > 10 ? cardno.Substring(0, 5) + "*****" + cardno.Substring(10) : cardno);
                sw.WriteLine(sLine);
                // The printed time is when the receipt is written, not trans_time from the reply.
                sLine = "交易日期:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                sw.WriteLine(sLine);
                sLine = "交易金额:" + amt.ToString();
                sw.WriteLine(sLine);
                sLine = "系统流水号:" + refno;
                sw.WriteLine(sLine);
                sLine = "客户签名:";
                sw.WriteLine(sLine);
                sw.Close();
                fs.Close();
            }
            finally
            {
                if (fs != null) fs.Dispose();
            }
        }
        
    }
}

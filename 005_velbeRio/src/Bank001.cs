/*
 * Sends card transactions to a bank POS terminal through a native library call and turns the
 * fixed-width reply into a BankParm. Request maps each transaction kind to a one-letter code, and
 * CallMeth builds a 77-character request from fixed-width fields, clears the old receipt file,
 * calls CreditTrans and reads the reply at fixed offsets. A void or refund needs input.Memo in the
 * same five-part slash format that a successful card transaction writes into the output Memo.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

/*
 * 交通银行pos
 */
namespace velbeRio
{
    //银行实现代码写在内部
    public class Bank001 : BankBase
    {
        /// <summary>
        /// The native code writes its reply into sb. CallMeth pre-fills sb with 1024 spaces so the
        /// marshalled buffer has that much room.
        /// </summary>
        [DllImport(@"c:\bankpos\bankpos.dll")]
        public static extern int CreditTrans(string strIn, StringBuilder sb);

        public Bank001()
        {
            this.BankCode = "001";
            this.BankName = "交通银联接口(ver:1.01)";
        }
        /// <summary>
        /// Sign-in, settle and both print kinds all send code "0", so the terminal gets the same
        /// request for each, and the output always reports Settle. Unknown kinds return a message
        /// and never reach the terminal.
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
                    return new BankParm { MessageText = "没有此接口" };
            }
        }

        /// <summary>
        /// The output keeps Response 0 unless the terminal's reply starts with "00". Early returns
        /// carry only a MessageText.
        /// </summary>
        public BankParm CallMeth(BankParm input, string ls_transType)
        {
            //ls_transtype 0:签到结算；C 消费;I 余额查询；D 消费撤销；R 退货;
            //消费撤销，退货需输入 消费时生成的凭证号、银行参考号、交易日期时间(YYYYMMDDhhmmss)

            BankParm oOutput = new BankParm();
            oOutput.Response = 0;

            string ls_transamt = string.Empty;//消费金额


            // PadRight only pads and never truncates, so the fields stay at their fixed positions
            // only while each ID is at most 10 characters.
            string ls_posid = input.PosID.PadRight(10, ' ');//银联pos机名称
            string ls_operid = input.OperID.PadRight(10, ' ');//操作员工号

            string strFile = @"c:\bankpos\toprint.txt";//打印小票路径
            //拼串
            //交易
            string ls_bankIn = "";
            //交易返回
            string strOut = Util.Space(1024);


            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(strOut);

            // These zero fields are placeholders. Only a void or refund replaces them with values
            // taken from input.Memo.
            string ls_voche = "".PadRight(6, '0');
            string ls_banref = "".PadRight(6, '0');
            string ls_oldDate = "".PadRight(6, '0');
            //交易日期
            string ls_transdate = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0');
            ls_transdate += DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');

            string as_Ref = "".PadRight(12, '0');

            //ls_transtype 消费：C ；退货：R ；消费撤销：D; 查询：I ；签到，结算等：0 ；

            switch (ls_transType)
            {
                case "C":
                    oOutput.TransType = TransType.Pay;
                    // The amount is sent in cents as 12 digits. For example, 12.34 becomes 1234
                    // and then "000000001234".
                    ls_transamt = Convert.ToInt32((input.Amount * 100)).ToString().PadLeft(12, '0');
                    // Field widths are 10+10+1+12+6+6+6+14+12, which gives 77 characters in total.
                    ls_bankIn = ls_posid + ls_operid + ls_transType + ls_transamt + ls_voche + ls_banref + ls_oldDate + ls_transdate + as_Ref;
                    break;
                case "D":
                case "R":
                    oOutput.TransType = TransType.Cancel;
                    //获取系统日期
                    DateTime ld_sysdate = DateTime.Now.Date;
                    DateTime ld_transdata = input.OperDate;

                    // This value, built from OperDate, is replaced by field 3 of the memo once the
                    // memo passes the check below.
                    ls_transdate = ld_transdata.Year.ToString() + ld_transdata.Month.ToString().PadLeft(2, '0') + ld_transdata.Day.ToString().PadLeft(2, '0');
                    ls_transdate += ld_transdata.Hour.ToString().PadLeft(2, '0') + ld_transdata.Minute.ToString().PadLeft(2, '0') + ld_transdata.Second.ToString().PadLeft(2, '0');
                    //取值
                    string[] strExtraInfos = input.Memo.Split('/');
                    if (strExtraInfos.Length < 5)
                    {
                        oOutput.MessageText = "系统调用参数有误，请联系软件供应商！";
                        return oOutput;
                    }
                    else
                    {
                        ls_voche = strExtraInfos[0];
                        ls_banref = strExtraInfos[1];
                        ls_oldDate = strExtraInfos[2];
                        ls_transdate = strExtraInfos[3];
                        as_Ref = strExtraInfos[4];
                    }


                    // Whole calendar days between the original sale and today: a sale earlier
                    // today becomes a void, older sales become a refund.
                    int ls_days = (ld_sysdate - ld_transdata.Date).Days;
                    ls_transamt = Convert.ToInt32((input.Amount * 100)).ToString().PadLeft(12, '0');
                    // If the sale was today (days 0), the original letter D or R is sent with
                    // TransType Cancel. A sale from yesterday gives days 1 and takes the else
                    // branch, which sends "R" as a Return.
                    if (ls_days == 0 || (ls_days >= 0 && ls_days < 1))//交易撤销
                    {
                        ls_bankIn = ls_posid + ls_operid + ls_transType + ls_transamt + ls_voche + ls_banref + ls_oldDate + ls_transdate + as_Ref;
                    }
                    else //退货
                    {
                        oOutput.TransType = TransType.Return;
                        ls_bankIn = ls_posid + ls_operid + "R" + ls_transamt + ls_voche + ls_banref + ls_oldDate + ls_transdate + as_Ref;
                    }
                    break;
                case "I":
                    oOutput.TransType = TransType.Query;
                    ls_transamt = "000000000000";
                    ls_bankIn = ls_posid + ls_operid + ls_transType + ls_transamt + ls_voche + ls_banref + ls_oldDate + ls_transdate + as_Ref;
                    break;
                case "0":
                    oOutput.TransType = TransType.Settle;
                    ls_transamt = "000000000000";
                    ls_bankIn = ls_posid + ls_operid + ls_transType + ls_transamt + ls_voche + ls_banref + ls_oldDate + ls_transdate + as_Ref;
                    break;
                default:
                    oOutput.MessageText = "没有此交易类型";
                    return oOutput;
            }

            //调用银联pos
            try
            {
                // The previous receipt is removed before every call. On success, the same path is
                // returned in PrintFile.
                if (File.Exists(strFile))
                {
                    File.Delete(strFile);
                }
                // Exceptions here, such as a missing DLL, are shown in a message box and returned
                // as MessageText instead of propagating.
                CreditTrans(ls_bankIn, sb);
                strOut = sb.ToString();
            }
            catch (Exception e)
            {
                string ls_errorMsg = "连接银联pos失败:" + e.Message;
                MessageBox.Show(ls_errorMsg);
                oOutput.MessageText = ls_errorMsg;
                return oOutput;
            }
            if (strOut.Length < 1)
            {
                oOutput.MessageText = "返回的长度为0";
                return oOutput;
            }

            // Any code other than "00" leaves Response at 0, and no message is set here.
            string ls_response = strOut.Substring(0, 2);
            if (ls_response == "00")
            {
                if (ls_transType == "C" || ls_transType == "D" || ls_transType == "R")
                {
                    // The reply fields sit at fixed offsets and need at least 78 characters. A
                    // shorter reply makes Substring throw ArgumentOutOfRangeException, which this
                    // method does not catch.
                    string ls_cardnumber = strOut.Substring(2, 19);//卡号
                    string ls_settle = strOut.Substring(21, 1);//结算标志
                    string ls_retamt = strOut.Substring(22, 12);//交易金额
                    string ls_oldref = strOut.Substring(34, 6);//原凭证号
                    string ls_new_ref = strOut.Substring(40, 6);//凭证号
                    string ls_retbanref = strOut.Substring(46, 6);//参考号
                    string ls_rettransdate = strOut.Substring(52, 14);//交易日期
                    string ls_refs = strOut.Substring(66, 12);//全流水号
                    // The amount comes back in cents, so "000000001234" becomes 12.34.
                    decimal ld_amt = Math.Round(Convert.ToDecimal(ls_retamt) / 100, 2);

                    //格式：原票据号/票据号/参号/交易时间(格式yyyyMMddHHmmss)/系统参考号
                    string ls_memo = ls_oldref + "/" + ls_new_ref + "/" + ls_retbanref + "/" + ls_rettransdate + "/" + ls_refs;

                    oOutput.Response = 1;
                    oOutput.CardNo = ls_cardnumber;
                    oOutput.Amount = ld_amt;
                    oOutput.ReferenceNo = ls_oldref;
                    oOutput.PrintFile = strFile;
                    oOutput.OperID = input.OperID;
                    oOutput.OperName = input.OperName;
                    oOutput.Memo = ls_memo;
                    oOutput.MessageText = "";
                }
                else //交易执行成功
                {
                    // Query and code-"0" transactions carry no card data, so only the success
                    // flag, the operator and the receipt path are filled in.
                    oOutput.Response = 1;
                    oOutput.CardNo = "";
                    oOutput.Amount = 0;
                    oOutput.ReferenceNo = "";
                    oOutput.PrintFile = strFile;
                    oOutput.OperID = input.OperID;
                    oOutput.OperName = input.OperName;
                    oOutput.Memo = "";
                    oOutput.MessageText = "";
                }
            }
            return oOutput;
        }
    }
}

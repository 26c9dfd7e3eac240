/*
 * Runs card transactions for another bank through misposTrans in KeeperClient.dll. Requests use a
 * 751-character fixed layout followed by 20-character register and cashier fields, and replies are
 * read as 1460 characters. The public methods map menu items, sales and refunds to two-digit
 * codes, and every path goes through the private misposTrans1 overload. That overload shows the
 * sale or refund dialogs, builds the request, calls the DLL, keeps a copy of the reply in
 * returnbankgh123.txt, logs it, parses the Bank record and prints ICBCPRTTKT.txt. ib_sign_in and
 * ib_print are reset on every call and set only after reply code 00. A sale stores a three-part
 * memo that a later refund splits to rebuild the original transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using dotNetPOS.Libraries.Models;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;//处理非托管代码的工具
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /*
    * 工行
    * 调用DDL方式： c:\gmc\KeeperClient.dll
    * */
    public class Bank25 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Bound under the name misposTrans1, the same name as the private transaction method; C#
        /// picks between them by argument types (string and StringBuilder here, decimals and
        /// strings there).
        /// </summary>
        [DllImport("c:\\gmc\\KeeperClient.dll", EntryPoint = "misposTrans")]
        static extern int misposTrans1(string strIn, StringBuilder strOut);

        /*
         * 工行
         * * */
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string bankfunc = string.Empty;
            string typeid = string.Empty;
            // SelectUnionPayFunc fills both by reference; typeid is passed on only for item 5, and
            // an unmatched bankfunc does nothing.
            this.SelectUnionPayFunc(ref bankfunc, ref typeid);

            switch (bankfunc)
            {
                case "1":
                    this.misposTrans1(0, 0, "09", flowNo, cashNo, cashierNo);
                    // misposTrans1 clears ib_sign_in first and sets it only when code 09 gets
                    // reply 00, so the message reflects this attempt alone.
                    if (this.ib_sign_in == true)
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到成功。", "提示");
                    else
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到失败", "提示");
                    break;
                case "2":
                    this.misposTrans1(0, 0, "10", flowNo, cashNo, cashierNo);
                    break;
                case "3":
                    this.misposTrans1(0, 0, "15", flowNo, cashNo, cashierNo);
                    break;
                case "4":
                    // Item 4 queries with no reference. Item 5 passes the typeid from
                    // SelectUnionPayFunc, which is zero-padded to 8 characters and placed at
                    // offset 208 of the request.
                    this.misposTrans1(0, 0, "13", "", cashNo, cashierNo);
                    break;
                case "5":
                    this.misposTrans1(0, 0, "13", typeid, cashNo, cashierNo);
                    break;
            }
        }
        /*
        * 银行卡付款
        * 返回Models.Paydetail
        * */
        public dotNetPOS.Libraries.Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Code 05 may be replaced by 21, 12 or 41, depending on the payment kind chosen in the
            // dialog.
            Bank model = this.misposTrans1(sumCount, sumPay, "05", "", cashNo, cashierNo);
            return model;
        }
        /*
        * 银行卡退货
        * 返回Models.Paydetail
        * */
        public dotNetPOS.Libraries.Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank model = this.misposTrans1(sumCount, sumPay, "04", flowNo, cashNo, cashierNo);
            return model;
        }


        /// <summary>
        /// Builds and sends one request for the code in type and returns a Bank record that stays
        /// empty (amount 0) unless the reply code is 00. Early returns from the dialogs or refund
        /// checks skip the DLL call.
        /// </summary>
        private Bank misposTrans1(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            Bank model = new Bank();
            string bs;
            decimal dj = sumCount;
            string systranno = refNo;
            string typeid = type;
            string msg_in = "";
            string msg_out = Space(2048);
            // Both are fixed at 20 characters and always form the last 40 characters of a request.
            string cashno = cashNo.PadRight(20, ' ');
            string cashierno = cashierNo.PadRight(20, ' ');
            // Records the payment kind picked (0 normal, 1 quick, 2 instalment, 3 points) so that
            // the memo after a successful reply can name it; the refund branch reads that name
            // back.
            decimal fqfkflag = 0;
            //工行没有签到、结算
            ib_sign_in = false;
            ib_print = false;


            //支付串初始化
            model.Card_no = "";
            model.Pay_way = "CRD";//付款方式
            model.Pay_amount = 0;
            model.Memo = "";
            model.Coin_no = "RMB";
            model.Coint_rate = 1;

            switch (typeid)
            {
                case "05": //销售
                    dj = sumCount;
                    if (dj <= 0)
                        return model;

                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            dj = (dj * 100 - dj * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            dj = (dj * 100 - dj * 100 % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.05M)
                        {
                            decimal wp2 = dj;
                            dj = wp2;
                        }
                        if (RetailGlobal.PosDctMax == 0.5M)
                        {
                            decimal wp2 = dj;
                            dj = wp2;
                        }
                    }

                    decimal sumpay = sumPay;
                    decimal curr_money = dj - sumpay;

                    // Besides the amount, the dialog returns the payment kind in ReturnWay and the
                    // instalment count in ReturnFenqi.
                    dotNetPOS.Libraries.BLL.FrmPayWayNew dform = new dotNetPOS.Libraries.BLL.FrmPayWayNew("CRD", curr_money, false);
                    dform.ShowDialog();

                    curr_money =dform.ReturnMoney;

                    if (curr_money <= 0)
                        return model;
                    // Amount in fen, 12 digits: 12.30 becomes 000000001230.
                    string retptap = Convert.ToInt32(curr_money * 100).ToString().PadLeft(12, '0');
                    decimal retutype = dform.ReturnWay;
                    string retptyperequent = dform.ReturnFenqi;
                    if (retptyperequent == "")
                    {

                    }
                    else
                    {
                        // "6" becomes "06".
                        retptyperequent = retptyperequent.Trim().PadLeft(2, '0');
                    }
                    // If ReturnWay is none of 0 to 3, msg_in stays empty and typeid stays 05.
                    if (retutype == 0)//普通交易
                    {
                        typeid = "05"; //交易码 2

                        // Code (2), 4 spaces, the amount at offset 6, then 733 spaces, giving 751
                        // characters before the register and cashier fields.
                        msg_in = typeid + Space(4) + retptap + Space(733) + cashno + cashierno;
                        fqfkflag = 0;
                    }
                    if (retutype == 1)//快速付款
                    {
                        typeid = "21";

                        msg_in = typeid + Space(4) + retptap + Space(733) + cashno + cashierno;
                        fqfkflag = 1;
                    }
                    if (retutype == 2)//分期付款
                    {
                        typeid = "12";
                        // 4 + 12 + 219 places the two-digit instalment count at offset 237; with
                        // the 512 spaces after it, the total is again 751.
                        msg_in = typeid + Space(4) + retptap + Space(219) + retptyperequent + Space(512) + cashno + cashierno;
                        fqfkflag = 2;
                    }
                    if (retutype == 3)//积分消费
                    {
                        typeid = "41";
                        msg_in = typeid + Space(4) + retptap + Space(733) + cashno + cashierno;
                        fqfkflag = 3;
                    }
                    break;
                case "04"://退货

                    //退货类别为B
                    model.Sell_way = "B";
                    model.Pay_way = "CRD";
                    model.Card_no = "";
                    model.Coin_no = "RMB";
                    model.Coint_rate = 1;
                    model.Pay_amount = 0;
                    model.Memo = "";

                    dj = sumCount;
                    sumpay = sumPay;
                    curr_money = dj - sumpay;


                    //退货需要输入大销售单单号
                    dotNetPOS.Libraries.BLL.FrmSysTranno trannoDialog = new dotNetPOS.Libraries.BLL.FrmSysTranno(systranno);
                    trannoDialog.ShowDialog();
                    string tranno = trannoDialog.returnNO;
                    bs = tranno + '%';

                    Dictionary<string, string> dic = RetailGlobal.Bll.GetFlowMoney(systranno, bs);
                    if (dic == null)
                    {
                        return model;
                    }
                    // An empty original date ends the refund with a message and the empty record.
                    if (dic["oper_date"].ToString() == "")
                    {
                        MessageBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return model;
                    }
                    int flagday = 0;
                    decimal curr_forFlow = Convert.ToDecimal(dic["pay_amount"]);
                    DateTime flowDate = Convert.ToDateTime(dic["oper_date"]).Date;
                    DateTime nowDate = DateTime.Now.Date;
                    int balDay = (nowDate - flowDate).Days;
                    // balDay is 0 only for a sale dated today; such a refund must equal the
                    // original card amount, while later refunds may be any amount up to it.
                    if (balDay >= 0 && balDay < 1)
                    {
                        flagday = 1;
                    }

                    if (curr_forFlow >= Math.Abs(curr_money))
                    {
                        if (flagday == 1 && curr_forFlow != Math.Abs(curr_money))
                        {
                            MessageBox.Show("当天撤消银联卡付款，必须全退！");
                            return model;
                        }
                    }
                    else
                    {
                        MessageBox.Show("当前退货金额" + Math.Abs(curr_money).ToString("###,##0.00") + "大于原单号为" + systranno + "]的小票对应CRD的付款金额" + curr_forFlow.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return model;
                    }


                    // The memo read here is "amount/sequence/payment-kind" as written by a sale
                    // below; records with fewer than three parts take the else branch.
                    string[] splitfor = dic["memo"].Split(new Char[] { '/' });
                    string xzcardno;
                    string rethpsvrseq = "";
                    string rettype;
                    if (splitfor.Length > 2)
                    {
                        xzcardno = splitfor[0];//卡号
                        rethpsvrseq = splitfor[1];//流水号
                        rettype = splitfor[2];//备注
                    }
                    else
                    {
                        MessageBox.Show("系统流水号" + tranno + "有误！", RetailGlobal.AppTitle);
                        return model;
                    }
                    // The first memo part is left-padded to 8 ("123" becomes "00000123") and the
                    // sequence to 15.
                    xzcardno = xzcardno.Trim().PadLeft(8, '0');
                    rethpsvrseq = rethpsvrseq.Trim().PadLeft(15, '0');


                    string origdate;
                    int oDate = flowDate.Year;
                    // Original sale date as yyyyMMdd.
                    origdate = oDate.ToString() + flowDate.Month.ToString().PadLeft(2, '0') + flowDate.Day.ToString().PadLeft(2, '0');  //原交易日期

                    retptap = Convert.ToInt32(Math.Abs(curr_money) * 100).ToString().PadLeft(12, '0');


                    // A points refund on a later day uses code 42; every other refund uses 04.
                    // Only the layout depends on the day: same day sends the first memo part
                    // alone, a later day adds the sequence.
                    if (rettype == "积分消费")
                    {

                        if (flowDate == nowDate)
                        {
                            typeid = "04";
                            // 2 + 4 + 12 + 12 puts the date at offset 30; 170 spaces bring the
                            // first memo part to offset 208, and 535 spaces complete 751
                            // characters.
                            msg_in = typeid + Space(4) + retptap + Space(12) + origdate + Space(170) + xzcardno + Space(535) + cashno + cashierno;
                        }
                        else
                        {
                            typeid = "42";
                            // After the first memo part come 6 spaces, then the 15-character
                            // sequence at offset 222, then 514 spaces, keeping the 751-character
                            // length.
                            msg_in = typeid + Space(4) + retptap + Space(12) + origdate + Space(170) + xzcardno + Space(6) + rethpsvrseq + Space(514) + cashno + cashierno;
                        }


                    }
                    else
                    {
                        if (flowDate == nowDate)
                        {
                            typeid = "04";
                            msg_in = typeid + Space(4) + retptap + Space(12) + origdate + Space(170) + xzcardno + Space(535) + cashno + cashierno;
                        }
                        else
                        {
                            typeid = "04";
                            msg_in = typeid + Space(4) + retptap + Space(12) + origdate + Space(170) + xzcardno + Space(6) + rethpsvrseq + Space(514) + cashno + cashierno;


                        }
                    }//end积分消费与否

                    break;
                case "10":
                case "13"://查询
                    string emptytranno = "000000000000";
                    // Without a reference the query matches the utility layout; with one, the
                    // reference sits at offset 208, where a refund puts the first memo part.
                    if (refNo == "")
                    {
                        msg_in = typeid + Space(4) + emptytranno + Space(733) + cashno + cashierno;
                    }
                    else
                    {
                        refNo = refNo.Trim().PadLeft(8, '0');

                        msg_in = typeid + Space(4) + emptytranno + Space(190) + refNo + Space(535) + cashno + cashierno;
                    }
                    break;
                case "09":
                case "15"://银联补打
                case "52":
                    // Codes 09, 15 and 52 send only the code, a zero amount and blanks.
                    emptytranno = "000000000000";
                    msg_in = typeid + Space(4) + emptytranno + Space(733) + cashno + cashierno;
                    break;
            }


            try
            {
                
                // The receipt file is removed before the call, so a file from an earlier
                // transaction is gone when PrintBank is given its name below.
                File.Delete(Application.StartupPath + "\\ICBCPRTTKT.txt");
                
                StringBuilder sb_msg_out = new StringBuilder(msg_out);
                misposTrans1(msg_in, sb_msg_out);
                msg_out = sb_msg_out.ToString();
                
                 // Each call replaces returnbankgh123.txt with the raw reply plus a fixed suffix.
                 if (File.Exists(Application.StartupPath + "\\returnbankgh123.txt")) 
                 {
                     File.Delete(Application.StartupPath + "\\returnbankgh123.txt");
                    File.WriteAllText(Application.StartupPath + "\\returnbankgh123.txt", msg_out + "工行银行测试日志");
                    
                 }
                else 
                 {
                     File.WriteAllText(Application.StartupPath + "\\returnbankgh123.txt", msg_out + "工行银行测试日志");
                 };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MessageBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            // Runs after the try, so it also logs when the call threw; msg_out is then still 2048
            // spaces.
            bank2file(msg_in + "||" + msg_out, false);

            //开始拆分结果
            if (msg_out.Length < 1)
                return model;
            // Padding lets the 100-character message at offset 1360 be read even from a shorter
            // reply.
            msg_out = msg_out.PadRight(1460, ' ');

            string retcode = "";  //响应代码 2
            string retmsg = "";  //响应消息 100
            string traccouts = "";  //卡号 19
            string retbatchno = "";  //交易金额 12
            string hppayamt = "";
            string hpsvrseq = "";  //系统参考号 15
            // For 15 only the code is read, so on failure the message shows no reason, and on
            // success the empty amount field becomes 0 below.
            if (typeid == "15")//签到冲正补单
            {
                retcode = msg_out.Substring(218, 2); //响应代码 2
            }
            else
            { 
                retcode = msg_out.Substring(218, 2); //响应代码 2
                retmsg = msg_out.Substring(1360, 100); //响应消息 100
                traccouts = msg_out.Substring(2, 19); //卡号 19
                // This 12-character field at offset 21 is the one converted into the payment
                // amount.
                retbatchno = msg_out.Substring(21, 12); //交易金额 12
                hppayamt = msg_out.Substring(204, 8);
                hpsvrseq = msg_out.Substring(220, 15); //系统参考号 15
            }
      
            if (retcode == "00") //交易为成功，才可以拆分其它结果
            {         
                RetailGlobal.Bll.WriteSysLog("银联接口交易成功");
                // 09 and 10 succeed without filling the record; only 09 sets ib_sign_in.
                if (typeid == "09" || typeid == "10")//白名单签到
                {
                    if (typeid == "09")
                       { ib_sign_in = true; }
                }
                else
                {
                    if (retbatchno.Length == 0 || retbatchno == "")
                    {
                        retbatchno = "0";
                    }

                    // "000000001230" gives 12.30.
                    decimal hppayamts = Math.Round(Convert.ToDecimal(retbatchno) / 100, 2);  //付款金额
                    // The memo joins the 8 characters at offset 204 and the 15-character sequence
                    // at offset 220. Sale codes append the payment-kind name as a third part,
                    // which the refund branch requires.
                    string hpsvrseqs = hppayamt + '/' + hpsvrseq; //系统参考号 15
                    if (typeid == "05" || typeid == "21" || typeid == "12" || typeid == "41")
                    {
                        if (fqfkflag == 0)
                        {
                            hpsvrseqs = hppayamt + '/' + hpsvrseq + '/' + "普通付款";
                        }
                        if (fqfkflag == 1)
                        {
                            hpsvrseqs = hppayamt + '/' + hpsvrseq + '/' + "快速付款";
                        }
                        if (fqfkflag == 2)
                        {
                            hpsvrseqs = hppayamt + '/' + hpsvrseq + '/' + "分期付款";
                        }
                        if (fqfkflag == 3)
                        {
                            hpsvrseqs = hppayamt + '/' + hpsvrseq + '/' + "积分消费";
                        }

                    }
                    // The card number is the 19 characters at offset 2.
                    model.Card_no = traccouts;
                    model.Pay_way = "CRD";
                    model.Pay_amount = hppayamts;//付款金额
                    model.Memo = hpsvrseqs;
                    model.Coin_no = "RMB";
                    model.Coint_rate = 1;
                    ib_print = true;
                }
            } else {
               MessageBox.Show("交易失败 代码: " + retcode + " 原因：" + retmsg, RetailGlobal.AppTitle);
            }
            string filename = "ICBCPRTTKT.txt";
            // Printing runs whether or not the reply was 00; codes 09, 10, 42 and 52 are not
            // printed.
            switch (typeid)
            {
                case "05": PrintBank(filename, ""); break;
                case "04": PrintBank(filename, ""); break;
                case "13": PrintBank(filename, ""); break;//查询                
                case "15": PrintBank(filename, ""); break;//银联补打 补单

                                                          //工银卡 增加3种方式
                case "12": PrintBank(filename, ""); break;//分期付款
                case "21": PrintBank(filename, ""); break;//快捷支付
                case "41": PrintBank(filename, ""); ; break;//积分消费
            }

            return model;
        }

    }
}

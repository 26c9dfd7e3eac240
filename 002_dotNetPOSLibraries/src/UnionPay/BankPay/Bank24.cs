/*
 * Runs card transactions for one bank through the native CARDPAY entry point in sPosDll.dll, using
 * fixed-width text requests and replies. The public methods pick a transaction code (S01 sale, V01
 * refund, or a utility code from the function menu), and every path goes through AbcCARDPAY.
 * AbcCARDPAY builds the request, shows the amount or original-ticket dialogs, calls the DLL, logs
 * the exchange, parses the reply into a Bank record and prints the receipt file. It resets the
 * inherited ib_sign_in and ib_print flags on each call, and ib_print becomes true only after a
 * reply with code 00. A successful sale stores its "sequence/track" memo, which a later refund
 * reads back from the stored flow record.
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
     * 杭州银行
     * 调用银联方式： sPosDll.dll
     * */
    public class Bank24 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Receives the finished request; the reply is read back from strOut once the call returns.
        /// </summary>
        [DllImport("sPosDll.dll", EntryPoint = "CARDPAY")]
        static extern int CARDPAY(string strIn, StringBuilder strOut);

        /*
         * 杭州银行
         * * */
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string bankfunc = string.Empty;
            string typeid = string.Empty;
            // SelectUnionPayFunc fills both values by reference; bankfunc picks the menu item, and
            // typeid is passed on only for item 5. Any other bankfunc value, including empty, does
            // nothing.
            this.SelectUnionPayFunc(ref bankfunc, ref typeid);

            switch (bankfunc)
            {
                case "1":
                    this.AbcCARDPAY(0, 0, "X01", flowNo, cashNo, cashierNo);
                    break;
                case "2":
                    this.AbcCARDPAY(0, 0, "B01", flowNo, cashNo, cashierNo);
                    break;
                case "3":
                    MsgBox.Show("此接口不支持该功能","提示！");
                    break;
                case "4":
                    this.AbcCARDPAY(0, 0, "P01", flowNo, cashNo, cashierNo);
                    break;
                case "5":
                    this.AbcCARDPAY(0, 0, "P02", typeid, cashNo, cashierNo);
                    break;
            }
        }
        /*
        * 银行卡付款
        * 返回Models.Paydetail
        * */
        public dotNetPOS.Libraries.Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Code S01 makes AbcCARDPAY ask the cashier for the amount and send a sale.
            Bank model = this.AbcCARDPAY(sumCount, sumPay, "S01", flowNo, cashNo, cashierNo);
            return model;
        }
        /*
        * 银行卡退货
        * 返回Models.Paydetail
        * */
        public dotNetPOS.Libraries.Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank model = this.AbcCARDPAY(sumCount, sumPay, "V01", flowNo, cashNo, cashierNo);
            return model;
        }

        /// <summary>
        /// Builds one request for the code in type, sends it and returns a Bank record whose
        /// Pay_amount stays 0 and Card_no empty unless the reply code is 00. The early returns
        /// (zero amount, zero dialog entry, failed refund checks) hand back that empty record
        /// without calling the DLL. refNo is the original flow number used to look up the sale for
        /// a refund.
        /// </summary>
        private Bank AbcCARDPAY(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            Bank model = new Bank();
            string bs;
            decimal dj = sumCount;
            string systranno = refNo;
            string typeid = type;
            string msg_in = "";
            // The reply buffer is 2048 spaces so the native call has room to write; a shorter
            // reply is padded to 88 characters before it is parsed.
            string msg_out = Space(2048);
            // Register and cashier numbers are fixed at 10 and 6 characters and always end the
            // request.
            string cashno = cashNo.PadRight(10, ' ');
            string cashierno = cashierNo.PadRight(6, ' ');
            //杭州银行没有签到、结算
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
                case "S01"://销售
                    dj = sumCount;
                    if (dj <= 0)
                        return model;

                    // Rounding to the till's smallest unit applies only when payment is not forced
                    // to the full sale total.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // Drops the fen digit: 12.37 gives 1237 − 7 = 1230, then 12.30.
                            dj = (dj * 100 - dj * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            // Keeps whole fen: 12.37 stays 12.37.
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
                    // The amount still owed is offered in FrmPayWay, and the cashier's entry
                    // replaces it.
                    decimal curr_money = dj - sumpay;

                    dotNetPOS.Libraries.BLL.FrmPayWay dform = new dotNetPOS.Libraries.BLL.FrmPayWay("CRD", curr_money, false);
                    dform.ShowDialog();

                    curr_money = dform.ReturnMoney;

                    // A zero or negative entry ends here with the empty record.
                    if (curr_money <= 0)
                        return model;
                    // Amount in fen, left-padded to 12 digits: 12.30 becomes 000000001230. The
                    // request is code (3) + amount (12) + 18 spaces + register (10) + cashier (6),
                    // 49 characters in all.
                    string retptap = Convert.ToInt32(curr_money * 100).ToString().PadLeft(12, '0');
                    msg_in = typeid + retptap + Space(18) + cashno + cashierno;
                    break;
                case "V01"://退货
                    //退货
                    model.Sell_way = "B";
                    model.Pay_way = "CRD";
                    model.Card_no = "";
                    model.Coin_no = "RMB";
                    model.Coint_rate = 1;
                    model.Pay_amount = 0;
                    model.Memo = "";

                    dj = sumCount;
                    sumpay = sumPay;
                    // curr_money is used only as an absolute value below, so a negative return
                    // total still works.
                    curr_money = dj - sumpay;

                    //退货需要输入大销售单单号
                    dotNetPOS.Libraries.BLL.FrmSysTranno trannoDialog = new dotNetPOS.Libraries.BLL.FrmSysTranno(systranno);
                    trannoDialog.ShowDialog();
                    string tranno = trannoDialog.returnNO;
                    bs = tranno + '%';

                    // The cashier-entered ticket number with '%' appended goes with the flow
                    // number to GetFlowMoney; a null result ends the refund with no message.
                    Dictionary<string, string> dic = RetailGlobal.Bll.GetFlowMoney(systranno, bs);
                    if (dic == null)
                    {
                        return model;
                    }

                    int flagday = 0;
                    decimal curr_forFlow = Convert.ToDecimal(dic["pay_amount"]);
                    DateTime flowDate = Convert.ToDateTime(dic["oper_date"]).Date;
                    DateTime nowDate = DateTime.Now.Date;
                    // balDay is 0 only when the original sale is dated today. That same-day void
                    // must refund exactly the original card amount, while later days allow any
                    // amount up to it.
                    int balDay = (nowDate - flowDate).Days;
                    if (balDay >= 0 && balDay < 1)
                    {
                        flagday = 1;
                    }

                    if (curr_forFlow >= Math.Abs(curr_money))
                    {
                        if (flagday == 1 && curr_forFlow != Math.Abs(curr_money))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return model;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(curr_money).ToString("###,##0.00") + "大于原单号为" + systranno + "]的小票对应CRD的付款金额" + curr_forFlow.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return model;
                    }

                    // The stored memo has the form "sequence/track" written by a successful sale
                    // below; a memo without '/' takes the else branch.
                    string[] splitfor = dic["memo"].Split(new Char[] { '/' });
                    string xzcardno;
                    string rethpsvrseq;
                    if (splitfor.Length > 1)
                    {
                        xzcardno = splitfor[0];
                        rethpsvrseq = splitfor[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + tranno + "有误！", RetailGlobal.AppTitle);
                        return model;
                    }
                    // "123" becomes "123000"; the sequence part is right-padded with zeros to 12
                    // characters.
                    xzcardno = xzcardno.Trim().PadRight(6, '0');
                    rethpsvrseq = rethpsvrseq.Trim().PadRight(12, '0');

                    // Month and day of the original sale, each padded to two digits (MMdd).
                    string origdate = flowDate.Month.ToString().PadLeft(2, '0') + flowDate.Day.ToString().PadLeft(2, '0');  //原交易日期

                    retptap = Convert.ToInt32(Math.Abs(curr_money) * 100).ToString().PadLeft(12, '0');

                    // Same day sends V01 with the first memo part; a later day switches to R01
                    // with the sequence and original MMdd, and R01 is then the code used for
                    // printing.
                    if (balDay >= 0 && balDay < 1)
                    {
                        typeid = "V01";
                        msg_in = typeid + retptap + xzcardno + cashno + cashierno;
                    }
                    else
                    {
                        typeid = "R01";
                        msg_in = typeid + retptap + rethpsvrseq + origdate + cashno + cashierno;
                    }
                    break;
                case "B01":
                case "P01":
                case "P02":
                case "X01":
                    // Utility codes send twelve zeros as the amount, in the same layout as a sale.
                    string emptytranno = "000000000000";
                    msg_in = typeid + emptytranno + Space(18) + cashno + cashierno;
                    break;
            }

            try
            {
                
                // The receipt file is removed before the call, so a file left by an earlier
                // transaction is gone when PrintBank is given toprint.txt below.
                File.Delete(System.Windows.Forms.Application.StartupPath + "\\toprint.txt");

                StringBuilder sb_msg_out = new StringBuilder(msg_out);
                CARDPAY(msg_in, sb_msg_out);
                msg_out = sb_msg_out.ToString();
                // Request and reply are written together, separated by "||".
                bank2file(msg_in + "||" + msg_out, false);
            } 
            catch (Exception ex)
            {
                // If the call throws, msg_out keeps its 2048 spaces, so the parsing below reads a
                // blank code and shows the failure message.
                Logger.Error(ex);
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }

            //开始拆分结果
            if (msg_out.Length < 1)
                return model;
            // Makes sure the fixed header fields, which end at offset 88, exist even in a short
            // reply.
            msg_out = msg_out.PadRight(88, ' ');

            string retcode;  //响应代码 2
            string retmsg;  //响应消息r 36
            string rettype;  //交易类型 3
            string batchno;  //批次号 10
            string skey;    //外部系统参考码 19
            string track2;  //二磁道数据 12

            retcode = msg_out.Substring(0, 2); //响应代码 2
            retmsg = msg_out.Substring(2, 36); //响应消息r 36
            rettype = msg_out.Substring(38, 3); //交易类型 3
            batchno = msg_out.Substring(41, 10); //批次号 10
            skey = msg_out.Substring(51, 19); //外部系统参考码 19
            // track2, 12 characters at offset 70, is what gets converted to the payment amount in
            // fen below.
            track2 = msg_out.Substring(70, 12); //二磁道数据 12

            string hpsvrseq = "";
            string hptrack3 = "";
            if (retcode == "00")
            {
                //交易为成功，才可以拆分下面的结果
                string re_other = msg_out.Substring(88); //其它返回

                // Everything after offset 88 is a '|'-separated list; fields 10 and 13 become the
                // memo parts, so a non-empty tail needs at least 14 fields.
                if (re_other == "")
                {
                    hpsvrseq = "";
                    hptrack3 = "";
                }
                else
                {
                    string[] re_array = re_other.Split('|');
                    hpsvrseq = re_array[10];
                    hptrack3 = re_array[13];
                }
                RetailGlobal.Bll.WriteSysLog("银联接口交易成功");

                if (track2.Length == 0 || track2 == "")
                {
                    track2 = "0";
                }

                // "000000001230" gives 1230 / 100 = 12.30.
                decimal hppayamt = Math.Round(Convert.ToDecimal(track2) / 100, 2);  //付款金额
                string memo = hpsvrseq + '/' + hptrack3;

                // skey, 19 characters at offset 51, is stored as the card number.
                model.Card_no = skey;//银行凭证号
                model.Pay_way = "CRD";//付款方式			
                model.Pay_amount = hppayamt;//付款金额
                model.Memo = memo;
                model.Coin_no = "RMB";//编号
                model.Coint_rate = 1;//币种rate
                ib_print = true;
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + retcode + " 原因：" + retmsg, RetailGlobal.AppTitle);
            }

            string filename = "toprint.txt";
            // Printing for these codes runs whether or not the reply code was 00; B01 and X01 are
            // not printed.
            switch (typeid)
            {
                case "S01":
                case "V01":
                case "R01":
                case "P01":
                case "P02":
                    PrintBank(filename, "");
                    break;
            }



            return model;
        }
    }
}

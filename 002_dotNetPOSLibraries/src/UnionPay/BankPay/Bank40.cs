/*
 * Drives a card terminal through a proxy DLL that takes one fixed-position text command and writes
 * its reply into a text buffer. It maps sign-in, sale, refund, last-result query, reprint and
 * manual-ticket refund to one-letter commands. The three public methods pass a letter to PosProxy,
 * which builds the request, opens a channel with PosProxyInit2, trades once, reads the reply at
 * fixed offsets and closes the channel. A 00 reply fills the Models.Bank line with card, amount
 * and a "trace/reference" memo and sets ib_print, plus ib_sign_in for sign-in. Any other outcome
 * leaves a zero-amount CRD line. Refunds first look up the original payment and its stored memo.
 */
#region 工具类命名空间
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
#endregion

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 银联POS接口方法
    /// </summary>
    public class Bank40 : UnionPayBase, IUnionPay
    {
        #region 银联刷卡外部方法
        /// <summary>
        /// 打开POS通道
        /// </summary>
        /// <returns></returns>
        [DllImport("XgdProxy.dll", EntryPoint = "PosProxyInit2")]
        static extern int PosProxyInit2();

        /// <summary>
        /// 关闭POS通道
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        [DllImport("XgdProxy.dll", EntryPoint = "PosProxyUninit2")]
        static extern int PosProxyUninit2(int handle);

        /// <summary>
        /// POS交易
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="strIn"></param>
        /// <param name="strOut"></param>
        /// <returns></returns>
        [DllImport("XgdProxy.dll", EntryPoint = "PosProxyDoTrade2")]
        static extern int PosProxyDoTrade2(int handle, string strIn, StringBuilder strOut);
        #endregion

        #region 接口方法
        /// <summary>
        /// 操作模式选择
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string sType = string.Empty;
            string sCancelNO = string.Empty;
            SelectUnionPayFunc(ref sType, ref sCancelNO);

            // Menu choices map to commands: 1 to L, 2 to Q, 3 to T and 4 to p; choice 5 and any
            // other choice do nothing.
            switch (sType)
            {
                case "1":
                    PosProxy(0, 0, "L", "");
                    //签到
                    if (ib_sign_in == true)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":  //预留
                    PosProxy(0, 0, "Q", "");
                    break;
                case "3": //预留
                    PosProxy(0, 0, "T", "");
                    break;
                case "4": //手工输入小票号退货
                    PosProxy(0, 0, "p", "");
                    break; ;
                case "5":
                    break;
            }

        }

        /// <summary>
        /// 选择支付方式-------刷卡
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sellWay"></param>
        /// <returns></returns>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // flowNo is needed here because the sale command carries a shortened form of the
            // ticket number in p3.
            Models.Bank bankData = PosProxy(sumCount, sumPay, "S", flowNo);
            return bankData;
        }

        /// <summary>
        /// 选择支付方式-------退货
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sellWay"></param>
        /// <returns></returns>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // The refund command uses flowNo both to look up the original payment and to build p3.
            Models.Bank bankData = PosProxy(sumCount, sumPay, "R", flowNo);
            return bankData;
        }
        #endregion
        #region 调用控件方法
        /// <summary>
        /// POS接口(银联)
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private Models.Bank PosProxy(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            Models.Bank bankData = new Models.Bank();
            decimal amount = sumCount;
            string crmNO;
            string strIn = "";
            ///字符缓冲区大小
            string strOut = Space(1024);
            ///交易指令
            string setType = type;

            //==========发送参数格式==========
            ///发送交易指令固定为1
            string p1 = "1";
            ///实付金额
            string p2 = "000000000000";
            ///原商户参考号
            string p3 = "000000000000";
            ///原系统跟踪号
            string p4 = "000000";
            ///原交易参考号
            string p5 = "000000000000";
            ///原交易日期
            string p6 = "0000";

            bankData.Card_no = "";
            bankData.Pay_way = "CRD";
            bankData.Pay_amount = 0;
            bankData.Memo = "";
            bankData.Coin_no = "RMB";
            bankData.Coint_rate = 1M;

            // Each request is the letter followed by p1 through p6, which is 48 characters when
            // every field keeps its width (1+1+12+12+6+12+4). Commands other than S and R send the
            // zero defaults.
            switch (type)
            {
                case "L":
                    //签到
                    strIn = "L" + p1 + p2 + p3 + p4 + p5 + p6;
                    break;
                case "S":
                    // A zero or negative total means nothing to charge, so the channel is never
                    // opened.
                    if (sumCount <= 0)
                        return bankData;

                    if (RetailGlobal.IsPayAsSaleTotalAmt != true)
                    {
                        decimal tempSumCount;
                        // Drops the fen digit, e.g. 12.37 becomes (1237 - 7) / 100 = 12.30.
                        if (RetailGlobal.PosDctMax == 0.1m)    //均为1角
                        {
                            amount = ((amount * 100 - amount * 100 % 10)) / 100; //传值是分
                        }
                        // Cuts to whole fen, which leaves an amount with at most two decimals
                        // unchanged.
                        if (RetailGlobal.PosDctMax == 0.01m)   //均为1分
                        {
                            amount = ((amount * 100 - amount * 100 % 1)) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.05m)
                        {
                            tempSumCount = amount;
                            amount = tempSumCount;
                        }
                        if (RetailGlobal.PosDctMax == 0.5m)
                        {
                            tempSumCount = amount;
                            amount = tempSumCount;
                        }
                    }
                    decimal sumPayed = sumPay;
                    // The remainder after what is already tendered is offered as the default; the
                    // cashier's entry in ReturnMoney replaces it.
                    decimal modePayAmount = amount - sumPayed;
                    FrmPayWayNew frm = new FrmPayWayNew("CRD", modePayAmount, false);
                    frm.ShowDialog();
                    modePayAmount = frm.ReturnMoney;
                    decimal returnWay = frm.ReturnWay;
                    if (modePayAmount <= 0)
                        return bankData;

                    // Keeps characters 0-1 and 4-13 of the ticket number, 12 in all, e.g.
                    // "AB12CDEFGHIJKL" gives "ABCDEFGHIJKL"; the ticket number must be at least 14
                    // characters, or Substring throws.
                    p3 = refNo.Substring(0, 2) + refNo.Substring(4, 10);
                    // Yuan to fen with Convert.ToInt32 rounding, padded to twelve digits, e.g.
                    // 70.50 gives "000000007050".
                    int idiff = Convert.ToInt32(modePayAmount * 100);//先转化为分
                    p2 = idiff.ToString().PadLeft(12, '0');
                    strIn = "S" + p1 + p2 + p3 + p4 + p5 + p6;
                    break;
                case "R":
                    //退货
                    bankData.Sell_way = "B";
                    bankData.Pay_way = "CRD";
                    bankData.Card_no = "";
                    bankData.Coin_no = "RMB";
                    bankData.Coint_rate = 1M;
                    bankData.Pay_amount = 0;
                    bankData.Memo = "";

                    // p3 holds the full ticket number only for the lookup below; it is shortened
                    // to 12 characters before sending.
                    p3 = refNo;
                    amount = sumCount;
                    decimal amountRT = sumPay;
                    // Only the absolute value of diff is used, so a negative total refunds its
                    // magnitude.
                    decimal diff = amount - amountRT;
                    //获取该原会员系统流水信息
                    FrmSysTranno frmno = new FrmSysTranno(p3);
                    frmno.ShowDialog();
                    p4 = frmno.returnNO;
                    crmNO = p4 + '%';
                    Dictionary<string, string> fskyResult = RetailGlobal.Bll.GetFlowMoney(p3, crmNO);
                    if (fskyResult == null)
                    {
                        return bankData;
                    }
                    //判断是否有没有找到凭证
                    if (fskyResult["oper_date"].ToString() == "")
                    {
                        MsgBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bankData;
                    }
                    int pos = 0;
                    DateTime operDate = new DateTime();
                    operDate = Convert.ToDateTime(fskyResult["oper_date"]).Date;
                    decimal betweenMoney = Convert.ToDecimal(fskyResult["pay_amount"]);
                    DateTime nowDate = DateTime.Now.Date;
                    // pos becomes 1 only when the original payment date equals today's date.
                    if (operDate == nowDate)
                    {
                        pos = 1;
                    }
                    // The refund may not exceed the original card amount, and a same-day refund
                    // must equal it exactly. For an original of 100: 60 today is rejected, 60 on a
                    // later day is allowed, and 120 is always rejected.
                    if (betweenMoney >= Math.Abs(diff))
                    {
                        if (pos == 1 && betweenMoney != Math.Abs(diff))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bankData;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(diff).ToString("###,##0.00") + "大于原单号为"
                            + p3 + "]的小票对应CRD的付款金额" + betweenMoney.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bankData;
                    }
                    // The stored memo "trace/reference" supplies the original trace in p4 and the
                    // reference in p5; a memo without '/' is rejected.
                    string[] fskyRe = fskyResult["memo"].Split('/');
                    if (fskyRe.Length > 1)
                    {
                        p4 = fskyRe[0];
                        p5 = fskyRe[1];  //旧流水号---POS中心的交易号
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + p4 + "有误！", RetailGlobal.AppTitle);
                        return bankData;
                    }
                    // Same 12-character shortening as in the sale path, with the same 14-character
                    // minimum.
                    p3 = refNo.Substring(0, 2) + refNo.Substring(4, 10);
                    //原交易日期
                    string payMonth_new = operDate.Month.ToString().PadLeft(2, '0');
                    string payDay_new = operDate.Day.ToString().PadLeft(2, '0');
                    // Original date as MMdd, e.g. 5 March gives "0305".
                    p6 = payMonth_new + payDay_new;
                    //退货金额
                    int idiff_new = Convert.ToInt32(Math.Abs(diff) * 100);//先转化为分
                    p2 = idiff_new.ToString().PadLeft(12, '0');
                    // U is sent for a same-day original and R otherwise; both carry amount,
                    // ticket, trace, reference and date.
                    if (pos == 1)
                    {
                        strIn = "U" + p1 + p2 + p3 + p4 + p5 + p6;
                    }
                    else
                    {
                        strIn = "R" + p1 + p2 + p3 + p4 + p5 + p6;
                    }
                    break;
                case "Q":
                    //查询上笔交易结果
                    strIn = "Q" + p1 + p2 + p3 + p4 + p5 + p6;
                    break; ;
                case "T":
                    //POS打印上笔凭证(打印上一笔失败后调用此功能)
                    strIn = "T" + p1 + p2 + p3 + p4 + p5 + p6;
                    break;
                case "p":
                    //手工输入小票号方式退货
                    strIn = "p" + p1 + p2 + p3 + p4 + p5 + p6;
                    break; ;
                default:
                    return bankData;
            }
            //初始化
            int handle = PosProxyInit2();
            try
            {
                //调用接口方法
                StringBuilder sr = new StringBuilder(strOut);
                PosProxyDoTrade2(handle, strIn, sr);
                strOut = sr.ToString();
            }
            catch (Exception ex)
            {
                // On an exception the buffer keeps its initial content, so the reply check below
                // fails and the failure message follows.
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            //发卡行应答码
            string sCode = strOut.Substring(12, 2);
            //流水号
            string sFlowNo = strOut.Substring(37, 6);
            //卡号
            string sCardNo = strOut.Substring(47, 20);
            //成功交易发送金额
            string sAmt1 = strOut.Substring(83, 12);
            //系统参考号
            string PosRefNo = strOut.Substring(95, 12);
            // Reply fields sit at fixed offsets: code at 12-13, trace at 37-42, card at 47-66,
            // amount at 83-94 and reference at 95-106, so the reply must be at least 107
            // characters. Only code 00 counts as success.
            if (sCode == "00")
            {
                if (type == "L") //签到
                    ib_sign_in = true;

                decimal totalAmout1 = 0;
                if (sAmt1.Trim() == "")
                {
                    sAmt1 = "000000000000";  //防止没值
                }
                // The recorded amount comes from the device reply, e.g. "000000007050" gives
                // 70.50.
                totalAmout1 = Math.Round(Convert.ToDecimal(sAmt1) / 100, 2);  //还原
                // Trace and reference joined with '/', the shape the refund path later splits.
                string Memo = sFlowNo + '/' + PosRefNo;
                bankData.Card_no = sCardNo;
                bankData.Pay_way = "CRD";
                bankData.Pay_amount = totalAmout1;
                bankData.Memo = Memo;
                bankData.Coin_no = "RMB";
                bankData.Coint_rate = 1M;
                ib_print = true;
            }
            else
            {
                // The failure message shows the two-character reply code.
                MsgBox.Show("交易失败 代码: " + sCode, RetailGlobal.AppTitle);
            }
            string filePath = "";
            string savePath = "";
            // For S, R, T and p, print.txt in the application folder is printed and then deleted,
            // whether or not the trade succeeded; File.Delete does not throw if the file is
            // missing. L and Q print nothing.
            switch (type)
            {
                //实时
                case "S":
                case "R":
                case "T":
                case "p":
                    filePath = "print.txt";
                    savePath = Application.StartupPath + "\\" + filePath;
                    PrintBank(savePath, "");
                    File.Delete(savePath);
                    break;
            }
            //关闭POS通道
            PosProxyUninit2(handle);
            // The channel is already closed at this point, so every path that reached the device
            // releases it before returning.
            return bankData;
        }
        #endregion
    }
}

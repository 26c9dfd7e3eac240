/*
 * Drives a bank card terminal through the single MisPosInterface export of KeeperClient.DLL.
 * SelectBankFunc turns a menu choice into a service code, SelectCardPay sends a sale as S1 and
 * SelectCardRET sends a refund as S2, and all three go through the private MisPosInterface
 * overload. That method fills the fixed-width request and asks the cashier, through modal forms,
 * for the amount or for the original sale's system flow number. It then calls the terminal and
 * turns a 00 reply into a Bank record whose Memo holds trace/host trace. Refunds read that memo
 * back through RetailGlobal.Bll.GetFlowMoney, and the inherited ib_sign_in and ib_print flags hold
 * the outcome of the latest call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;
using System.Runtime.InteropServices;
//
//金牌（使用MisPosInterface）
//
namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank12 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Native entry point that takes the request struct and fills the response struct, both by
        /// reference. The private managed MisPosInterface below has the same name and differs only
        /// in its parameter list.
        /// </summary>
        [DllImport("KeeperClient.DLL", EntryPoint = "MisPosInterface")]
        private static extern int MisPosInterface(ref InputData1 input, ref OutputData1 ouput);

        /// <summary>
        /// 八形态银联
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo,string flowNo)
        {
            string sBank = string.Empty;
            string sOriFlowNo = string.Empty;
            //形成选择工行pos输入框
            //1：签到；2：签退;3:小票重打，4:表示操作员清机(只有万像四代机能用)5:表示POS脱机状态特殊处理.
            SelectUnionPayFunc(ref sBank, ref sOriFlowNo);
            // Menu choices map to terminal codes: 1 is Q1, 2 is S4, 3 is Q2, and both 4 and 5 are
            // Q3. Choice 5 differs only in passing the original flow number, which MisPosInterface
            // copies into oldPostrace. Any other choice sends nothing.
            switch (sBank)
            {
                case "1":   //签到
                    MisPosInterface(0.0m, 0.0m, "Q1", "");
                    // The Q1 call clears ib_sign_in before sending and sets it only on a 00 reply,
                    // so this reports the call just made.
                    if (ib_sign_in == true)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":   //签退
                    MisPosInterface(0.0m, 0.0m, "S4", "");
                    break;
                case "3":   //打印
                    MisPosInterface(0.0m, 0.0m, "Q2", "");
                    break;
                case "4":   //清机
                    MisPosInterface(0.0m, 0.0m, "Q3", "");
                    break;
                case "5":   //脱机
                    MisPosInterface(0.0m, 0.0m, "Q3", sOriFlowNo);
                    break;
            }
        }

        /// <summary>
        /// 扣款
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="sellWay"></param>
        /// <param name="?"></param>
        /// <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank bank = new Bank();
            // The amount actually charged comes from the cashier's dialog inside MisPosInterface.
            // A Bank with Pay_amount 0 comes back when the total is not positive, the dialog
            // returns zero or less, or the terminal declines.
            bank = MisPosInterface(sumCount, sumPay, "S1", "");
            return bank;
        }
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="sellWay"></param>
        /// <param name="?"></param>
        /// <returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank bank = new Bank(); ;
            // MisPosInterface looks up the original card payment and may switch the request to S3
            // for a sale from an earlier day. It returns Pay_amount 0 whenever a check fails.
            bank = MisPosInterface(sumCount, sumPay, "S2", flowNo);
            return bank;
        }

        #region  调用动态库 返回银联pos数据
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sumCount">交易金额（转销金额）</param>
        /// <param name="sumPay">付款方式金额</param>
        /// <param name="type">交易类型 有收发具体交易见Bank Son部分</param>
        /// <param name="refNo">退货的流水号</param>
        /// <returns></returns>
        private Bank MisPosInterface(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            InputData1 struct_in = new InputData1();
            OutputData1 struct_out = new OutputData1();
            Bank bank = new Bank();
            decimal bank_sumcount = sumCount;
            string bank_ref_no = refNo;
            string bankType = type;
            // The register and cashier numbers come from RetailGlobal, not from the cashNo and
            // cashierNo parameters of the public methods.
            string bcCashNo = RetailGlobal.CashNo;
            string bcCashierNo = RetailGlobal.CashierNo;

            //送到POS的输入数据
            struct_in.transType = type;
            struct_in.MisTrace = "000000";
            // Both identifiers are trimmed and right-padded with spaces to 20 characters for the
            // fixed-width request fields.
            struct_in.cashPcNum = bcCashNo.Trim() + Space(20 - bcCashNo.Trim().Length)  ;
            struct_in.cashierNum = bcCashierNo.Trim() + Space(20 - bcCashierNo.Trim().Length);

            // These values are reset on every call, so any early return hands back a zero-amount
            // CRD record in RMB at rate 1.
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0.0m;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            switch (type)
            {
                case "Q1": //签到
                case "Q2": //打印
                case "S4": //签退
                case "Q6":
                    if (type == "Q1")
                    {
                        // The flag is cleared before sending so that a failed or unreachable
                        // sign-in leaves it false.
                        this.ib_sign_in = false;
                    }
                    break;
                case "Q3":
                    // Q3 carries refNo as the original trace. It is empty for the clean-machine
                    // menu choice and holds the entered original flow number for the offline
                    // choice.
                    struct_in.oldPostrace = refNo;
                    break;
                case "S1": //消费
                    if (sumCount <= 0)
                        return bank;
                    //消费金额以刷卡金额为准
                    //解决金驰POS机端口控制数字取整异常情况，按LED显示出
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1m)
                        {
                            // With a 0.1 step the total is cut down to whole jiao: 12.37 gives
                            // 1237 - 7 = 1230, so 12.30.
                            bank_sumcount = (bank_sumcount * 100 - bank_sumcount * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01m)
                        {
                            // With a step of 0.01, this keeps whole fen: 12.37 stays 12.37.
                            bank_sumcount = (bank_sumcount * 100 - bank_sumcount * 100 % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.005m)
                        {
                            var temp = bank_sumcount;
                            bank_sumcount = temp;
                        }
                        if (RetailGlobal.PosDctMax == 0.05m)
                        {
                            var temp = bank_sumcount;
                            bank_sumcount = temp;
                        }
                    }
                    decimal dbPayAmt = sumPay;
                    // The dialog starts from the remaining balance: a 12.30 total with 5.00
                    // already paid offers 7.30.
                    decimal dbReturn = bank_sumcount - dbPayAmt;
                    //输入da金额框
                    FrmPayWayNew frm = new FrmPayWayNew("CRD", dbReturn, false);
                    frm.ShowDialog();
                    dbReturn = frm.ReturnMoney;
                    decimal bankType1 = frm.ReturnWay;
                    // A cancelled or zero entry returns before anything reaches the terminal.
                    if (dbReturn <= 0) return bank;
                    // The amount is sent as whole fen in 12 digits: 7.30 becomes 730 and then
                    // 000000000730. Convert.ToInt32 rounds half to even and throws
                    // OverflowException beyond int range.
                    decimal dbAmount = Convert.ToInt32(dbReturn * 100);
                    string sAmount = dbAmount.ToString().PadLeft(12, '0');
                    struct_in.transAmount = sAmount;

                    if (bankType1 == 0)
                    {
                        bankType = "S1";
                    }
                    if (bankType1 == 1)
                    {
                        bankType = "S7";
                    }
                    if (bankType1 == 3)
                    {
                        bankType = "L3";
                    }
                    break;
                case "S2":
                case "S3":
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0.0m;
                    bank.Memo = "";

                    decimal dbPayAmt1 = sumPay;
                    // For a refund this difference is normally negative, so every use below takes
                    // Math.Abs.
                    decimal dbReturn1 = bank_sumcount - dbPayAmt1;

                    FrmSysTranno frmTranno = new FrmSysTranno(bank_ref_no);
                    frmTranno.ShowDialog();
                    string trano = frmTranno.returnNO;
                    string pos_trano = trano + '%';

                    //取得原始单据信息
                    //pos流水号，pos交易日期，和pos主机流水号
                    Dictionary<string, string> retStr = RetailGlobal.Bll.GetFlowMoney(bank_ref_no, pos_trano);

                    // GetFlowMoney supplies the original payment's oper_date, pay_amount and memo.
                    // A null result or an empty oper_date ends the refund with no terminal call.
                    if (retStr == null) return bank;
                    if (retStr["oper_date"].ToString() == "")
                    {
                        MsgBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    int isRefundSame = 0;//0表示当天取消 1表示不是
                    DateTime pos_date = new DateTime();
                    pos_date = Convert.ToDateTime(retStr["oper_date"]).Date;
                    decimal pay_amt = Convert.ToDecimal(retStr["pay_amount"]);
                    DateTime now_date = System.DateTime.Now.Date;
                    // The flag becomes 1 when the original sale's date equals today's date.
                    if (pos_date == now_date)
                        isRefundSame = 1;
                    // The refund may not exceed the original card amount, and a same-day refund
                    // must equal it. With 100.00 paid, refunding 40.00 is refused on the same day
                    // but allowed for an older sale, and 120.00 is refused either way.
                    if (pay_amt >= Math.Abs(dbReturn1))
                    {
                        if (isRefundSame == 1 && pay_amt != Math.Abs(dbReturn1))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(dbReturn1).ToString("###,##0.00") + "大于原单号为" + bank_ref_no + "]的小票对应CRD的付款金额" + pay_amt.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }

                    // The memo was stored on a successful reply as original trace, '/', host
                    // trace. A memo without '/' stops the refund.
                    string[] memos = retStr["memo"].Split('/');
                    string sPosNo, sRrn;
                    if (memos.Length > 1)
                    {
                        sPosNo = memos[0];
                        sRrn = memos[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + trano + "有误！", RetailGlobal.AppTitle);
                        return bank;
                    }

                    // The original date is sent as eight digits: year, then zero-padded month and
                    // day.
                    string sTransDate = pos_date.Year.ToString() + pos_date.Month.ToString().PadLeft(2, '0') + pos_date.Day.ToString().PadLeft(2, '0');

                    decimal dbAmount1 = Convert.ToInt32(Math.Abs(dbReturn1) * 100);
                    string sAmount1 = dbAmount1.ToString().PadLeft(12, '0');
                    struct_in.transAmount = sAmount1;

                    // The trace takes the first two characters of bank_ref_no and the four
                    // starting at index 10. bank_ref_no therefore needs at least 14 characters, or
                    // Substring throws.
                    struct_in.MisTrace = bank_ref_no.Substring(0,2) + bank_ref_no.Substring(10, 4);
                    struct_in.oldPostrace = sPosNo;
                    // A same-day refund stays S2 with only the original trace. An earlier sale
                    // switches to S3 and also sends the host trace and original date.
                    if(pos_date != now_date) //不同一天
                    {
                        struct_in.oldHostTrace = sRrn;
                        struct_in.oldTransDate = sTransDate;
                        struct_in.transType = "S3";
                    }
                    break;
                default:
                    return bank;
            }

            //送到POS机中，交易。
            try
            {
                // A failed call is only reported; the method goes on to read struct_out as it
                // stands.
                MisPosInterface(ref struct_in, ref struct_out);
            }
            catch (System.Exception e)
            {
                MsgBox.Show("连接银联pos失败:" + e.Message, RetailGlobal.AppTitle);
            }

            //银联付款 po 返回应答码
            string sRspCode = struct_out.rspCode;
            string sRspMsg = struct_out.rspMsg;
            string sCardNo = struct_out.transCardNum;
            string sOldPostrace = struct_out.oldposTraceNum;
            string sHostTrace = struct_out.hostTrace;
            string sAmount2 = "";
            // The booked amount is the amount this method sent, not a value read back from the
            // terminal. Other types book zero.
            if (type == "S1" || type == "S2" || type == "S3")
            {
                sAmount2 = struct_in.transAmount;
            }
            if (sAmount2.Trim() == "")
                sAmount2 = "000000000000";
            // Only code 00 fills the Bank record. Any other code keeps the zero-amount defaults
            // and shows the terminal's message.
            if (sRspCode == "00")//交易成功
            {
                if (bankType == "Q1") this.ib_sign_in = true;

                decimal dbYl_amount = 0;
                // For example, 000000000730 divided by 100 books 7.30.
                dbYl_amount = Math.Round(Convert.ToDecimal(sAmount2) / 100, 2);
                // A later refund splits this memo on '/'.
                string memo1 = sOldPostrace + "/" + sHostTrace;
                bank.Card_no = sCardNo;
                bank.Pay_way = "CRD";
                bank.Pay_amount = dbYl_amount;
                bank.Memo = memo1;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                ib_print = true;
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + sRspMsg, RetailGlobal.AppTitle);
            }

            // Every type except sign-in and sign-out prints the slip file the terminal wrote, only
            // when this call succeeded (Q3 prints in any case).
            switch (type)
            {
                case "Q1":
                case "S4":
                    break;
                case "Q2":                   
                    string sFile = "xyprint.txt";
                    PrintBank(sFile,"");
                    break;
                case "Q3":
                    ib_print = true;
                    string sFile1 = "xyprint.txt";
                    PrintBank(sFile1, "");
                    break;
                default:
                    string sFile2 = "xyprint.txt";
                    PrintBank(sFile2,"");
                    break;
            }

            return bank;
        }

        #endregion
    }
}

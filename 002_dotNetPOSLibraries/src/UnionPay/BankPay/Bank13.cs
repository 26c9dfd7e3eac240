/*
 * Drives a card terminal through the DoTrans export of posmis.DLL, in one of two signatures chosen
 * by Bank.Bank_no. SelectBankFunc maps menu choices to service codes, SelectCardPay sends a sale
 * as 22 and SelectCardRET sends a refund as 25, and all of them go through BcasDotrans. That
 * method pads the register and cashier numbers to 8 characters and gathers the amount, or the
 * original sale's trace, RRN and date, through modal forms and GetFlowMoney. It then sends the
 * request and builds a Bank record from a 00 reply, with Memo set to trace/RRN. The refund path
 * depends on that memo format, and ib_sign_in and ib_print hold the outcome of the latest call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;
using System.Runtime.InteropServices;
//
//宝利康pos
//
namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank13 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Both imports bind the same DoTrans entry. DoTrans_new adds a parameter-file buffer, and
        /// BcasDotrans chooses between them by Bank.Bank_no.
        /// </summary>
        [DllImport("posmis.DLL", EntryPoint = "DoTrans")]
        private static extern uint DoTrans(ref req_msg_null str_input, ref rsp_msg_null str_output);
        [DllImport("posmis.DLL", EntryPoint = "DoTrans")]
        private static extern uint DoTrans_new(ref req_msg_null str_input, ref rsp_msg_null str_output, StringBuilder ParamFileName);

        /// <summary>
        /// 银联
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string sBank = string.Empty;
            string sOriFlowNo = string.Empty;
            //形成选择pos输入框
            //1：签到；2：签退;3:小票重打，4表示操作员清机5表示断机脱机系统特殊处理
            SelectUnionPayFunc(ref sBank, ref sOriFlowNo);

            // Choices map to codes: 00 sign-in, 03 sign-out, 02 reprint, A0 clean and A1 offline.
            // A0 passes the sale's flowNo, and A1 passes the original flow number entered in the
            // menu dialog.
            switch (sBank)
            {
                case "1":   //签到
                    BcasDotrans(0.0m, 0.0m, "00", flowNo, cashNo, cashierNo);
                    // ib_sign_in is cleared before a 00 request and set only on a 00 reply.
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
                    BcasDotrans(0.0m, 0.0m, "03", flowNo, cashNo, cashierNo);
                    break;
                case "3":   //打印
                    BcasDotrans(0.0m, 0.0m, "02", flowNo, cashNo, cashierNo);
                    break;
                case "4":   //清机
                    BcasDotrans(0.0m, 0.0m, "A0", flowNo, cashNo, cashierNo);
                    break;
                case "5":   //脱机
                    BcasDotrans(0.0m, 0.0m, "A1", sOriFlowNo, cashNo, cashierNo);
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
            Bank bank;
            // The sale is sent with no reference number. A zero-amount Bank comes back when the
            // total is not positive, the dialog is cancelled or the terminal declines.
            bank = BcasDotrans(sumCount, sumPay, "22", "", cashNo, cashierNo);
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
            Bank bank;
            // BcasDotrans switches this code to 23 when the original sale is from today.
            bank = BcasDotrans(sumCount, sumPay, "25", flowNo, cashNo, cashierNo);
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
        private Bank BcasDotrans(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            req_msg_null struct_in = new req_msg_null();
            rsp_msg_null struct_out = new rsp_msg_null();

            Bank bank = new Bank();

            string pcId, opNo;
            decimal bank_sumcount = sumCount;
            string bank_ref_no = refNo;

            // Shorter values are trimmed and right-padded with spaces to 8 characters, so "12"
            // gets six spaces. Values of 8 or more characters keep their first 8 characters,
            // untrimmed.
            if (cashNo.Length < 8)
            {
                pcId = cashNo.Trim() + Space(8 - cashNo.Trim().Length);
            }
            else
            {
                pcId = cashNo.Substring(0, 8);
            }
            if (cashierNo.Length < 8)
            {
                opNo = cashierNo.Trim() + Space(8 - cashierNo.Trim().Length);
            }
            else
            {
                opNo = cashierNo.Substring(0, 8);
            }

            decimal dbPayAmt = sumPay;
            // The remaining balance is the dialog's starting amount for a sale and, through
            // Math.Abs, the refund amount.
            decimal dbReturn = bank_sumcount - dbPayAmt;
            // Only the refund branch changes sTranType. Its value is what is sent, and it drives
            // the success and printing steps.
            string sTranType = type;

            // These values are reset on every call, so each early return yields a zero-amount CRD
            // record in RMB.
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0.0m;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            switch (type)
            {
                case "22":
                    //消费
                    if (sumCount <= 0) return bank;
                    //解决金驰POS机端口控制数字取整异常情况，按LED显示出
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1m)
                        {
                            bank_sumcount = (bank_sumcount * 100 - bank_sumcount * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01m)
                        {
                            bank_sumcount = (bank_sumcount * 100 - bank_sumcount * 100 % 100) / 100;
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
                    FrmPayWay frm = new FrmPayWay("CRD", dbReturn, false);
                    frm.ShowDialog();
                    dbReturn = frm.ReturnMoney;
                    // Zero or a cancelled entry stops before the terminal is called.
                    if (dbReturn <= 0) return bank;
                    // The amount is sent as whole fen padded to 12 digits: 45.60 becomes 4560 and
                    // then 000000004560. Convert.ToInt32 throws OverflowException beyond int
                    // range.
                    decimal dbAmount = Convert.ToInt32(dbReturn * 100);
                    string sAmount = dbAmount.ToString().PadLeft(12, '0');
                    struct_in.szamount = sAmount;
                    struct_in.szecrtid = pcId;
                    struct_in.szecruid = opNo;
                    break;
                case "23":
                case "25":
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0.0m;
                    bank.Memo = "";

                    FrmSysTranno frmTranno = new FrmSysTranno(bank_ref_no);
                    frmTranno.ShowDialog();
                    string trano = frmTranno.returnNO;
                    string pos_trano = trano + '%';

                    Dictionary<string, string> retStr = RetailGlobal.Bll.GetFlowMoney(bank_ref_no, pos_trano);
                    // GetFlowMoney supplies the original payment's oper_date, pay_amount and memo;
                    // with no record the refund stops.
                    if (retStr == null) return bank;

                    int isRefundSame = 0;//0表示当天取消 1表示不是
                    decimal pay_amt = Convert.ToDecimal(retStr["pay_amount"]);
                    DateTime pos_date = Convert.ToDateTime(retStr["oper_date"]);
                    DateTime now_date = System.DateTime.Now.Date;
                    DateTime vDate = pos_date.Date;
                    // This counts whole days since the original sale. 0 means same day and turns
                    // the request into 23; one day or more, or a negative count, keeps 25.
                    int days = (now_date - vDate).Days;
                    if (days >= 0 && days < 1)
                    {
                        isRefundSame = 1;
                        sTranType = "23";
                    }
                    // The refund may not exceed the original card amount, and a same-day
                    // cancellation must equal it. For example, 80.00 against 100.00 is refused
                    // today but allowed for an older sale.
                    if (pay_amt >= Math.Abs(dbReturn))
                    {
                        if (isRefundSame == 1 && pay_amt != Math.Abs(dbReturn))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(dbReturn).ToString("###,##0.00") + "大于原单号为" + bank_ref_no + "]的小票对应CRD的付款金额" + pay_amt.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }

                    // The memo was stored on a successful reply as trace/RRN. Without a '/' the
                    // refund stops.
                    string[] memos = retStr["memo"].Split('/');
                    string sPosNo, sRRN;
                    if (memos.Length > 1)
                    {
                        sPosNo = memos[0];
                        sRRN = memos[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + trano + "有误！", RetailGlobal.AppTitle);
                        return bank;
                    }

                    string sMemo = retStr["memo"];
                    // The original date is sent as four digits: zero-padded month, then day.
                    string sTransDate = pos_date.Month.ToString().PadLeft(2, '0') + pos_date.Day.ToString().PadLeft(2, '0');
                    decimal dbAmount1 = Convert.ToInt32(Math.Abs(dbReturn) * 100);
                    string sAmount1 = dbAmount1.ToString().PadLeft(12, '0');
                    // Leading zeros pad the RRN to 12 digits and the trace to 6, so trace 123
                    // becomes 000123.
                    sRRN = sRRN.PadLeft(12, '0');
                    sPosNo = sPosNo.PadLeft(6, '0');
                    struct_in.szamount = sAmount1;
                    struct_in.szorgdate = sTransDate;
                    struct_in.szorgtrace = sPosNo;
                    struct_in.szorgrrn = sRRN;
                    struct_in.szecrtid = pcId;
                    struct_in.szecruid = opNo;
                    break;
                case "00":
                case "01":
                case "02":
                case "03": //绑定代码
                    // Clearing the flag first means a failed sign-in leaves it false.
                    if (sTranType == "00")
                    {
                        //签到
                        this.ib_sign_in = false;
                    }
                    struct_in.szecrtid = pcId;
                    struct_in.szecruid = opNo;
                    break;
                case "A0": //清机 绑定代码
                case "A1": //脱机 绑定代码                 
                    string szorgtrace;
                    // A0 and A1 send refNo as a six-digit trace, zero-padded on the left. An empty
                    // or blank refNo sends 000000.
                    if (refNo.Trim().Length > 0)
                    {
                        szorgtrace = refNo.PadLeft(6, '0');
                    }
                    else
                    {
                        szorgtrace = "000000";
                    }
                    struct_in.szorgtrace = szorgtrace;
                    struct_in.szecrtid = pcId;
                    struct_in.szecruid = opNo;
                    break;
                default:
                    return bank;
            }

            // This 1024-space buffer is handed only to DoTrans_new.
            StringBuilder ParamFileName = new StringBuilder(Space(1024));

            struct_in.sztranstype = sTranType;
            //送到POS机中，交易。
            if (Bank.Bank_no == "13")
            {
                DoTrans(ref struct_in, ref struct_out);
            }
            else
            { //15新系统宝利康银联远场安装目录执行文件 返回参数
                DoTrans_new(ref struct_in, ref struct_out, ParamFileName);
            }
            //银联付款 pos 返回应答码
            string sRspCode = struct_out.szrspcode.ToString();
            string sreMesg = struct_out.szrspmsg.ToString();
            string sAmount2 = struct_out.szamount.ToString();
            string sCardNo = struct_out.szcardno.ToString();
            string sRetRRN = struct_out.szrrn.ToString();
            string sTraceNo = struct_out.sztraceno.ToString();
            if (sRspCode == "00")
            {
                // The booked amount comes from the terminal's reply in fen: 000000004560 gives
                // 45.60.
                decimal dbYl_amount = Math.Round(Convert.ToDecimal(sAmount2) / 100, 2);
                // The refund branch splits this trace/RRN memo on '/'.
                string memo = sTraceNo + '/' + sRetRRN;
                bank.Card_no = sCardNo;
                bank.Pay_way = "CRD";
                bank.Pay_amount = dbYl_amount;
                bank.Memo = memo;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                // A successful sign-in sets ib_sign_in instead of ib_print. A failed sign-in shows
                // no message here and leaves that to SelectBankFunc.
                if (sTranType != "00")
                {
                    ib_print = true;
                }
                else
                {
                    this.ib_sign_in = true;
                }
            }
            else
            {
                if (sTranType != "00")
                {
                    MsgBox.Show("交易失败 代码: " + sRspCode + " 原因：" + sreMesg, RetailGlobal.AppTitle);
                }
            }

            // Of the codes this method sends, only 00 skips printing. Every other code calls
            // PrintBank on trans.rpt, whether or not the reply was 00.
            switch (sTranType)
            {
                case "00":
                case "10":
                case "12":
                case "33":
                case "34":
                    break;
                case "02":
                    string sFile = "trans.rpt";
                    PrintBank(sFile, "");
                    break;
                default:
                    string sFile2 = "trans.rpt";
                    PrintBank(sFile2, "");
                    break;
            }

            return bank;
        }

        #endregion
    }
}

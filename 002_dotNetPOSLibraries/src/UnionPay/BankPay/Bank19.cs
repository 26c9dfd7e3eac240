/*
 * Runs bank-card sign-in, sign-out, payment, refund and reprint against an ALLINPAY MisPos
 * terminal reached through COM objects created from ProgIDs. The public methods turn a cashier
 * choice or a sale into a numeric request code and pass it to MisPos. MisPos may ask the cashier
 * for an amount or an original transaction number, and maps the code to the terminal's TransType.
 * It then writes every request field, runs TransProcess, and copies the accepted result into the
 * returned Bank. Sign-in state is shared through RetailGlobal.IsSignin and the base flags
 * ib_sign_in and ib_print, and payment and refund sign in first when IsSignin is false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// Implements IUnionPay on top of UnionPayBase, whose ib_sign_in and ib_print flags it sets and
    /// whose SelectUnionPayFunc and PrintBank it calls.
    /// </summary>
    public class Bank19 : UnionPayBase, IUnionPay
    {
        #region 接口

        /// <summary>
        /// 选择银联交易-签到－签退
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string yhTranType = string.Empty;
            string reprintFlowNo = string.Empty;
            // SelectUnionPayFunc fills both refs from the cashier's choice; any value other than
            // "1" to "5", including an empty one, falls through the switch without contacting the
            // terminal.
            SelectUnionPayFunc(ref yhTranType, ref reprintFlowNo);

            switch (yhTranType)
            {
                case "1":
                    this.MisPos(0, 0, "1", flowNo, cashNo, cashierNo);

                    // ib_sign_in is cleared by MisPos before a sign-in request and set again only
                    // when the terminal answers "00", so this message reflects the call just made.
                    if (base.ib_sign_in)
                    {
                        RetailGlobal.IsSignin = true;
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else MsgBox.Show("签到失败", "提示");

                    break;

                case "2":

                    this.MisPos(0, 0, "18", flowNo, cashNo, cashierNo);

                    break;

                case "3":

                    this.MisPos(0, 0, "14", flowNo, cashNo, cashierNo);
                    // IsSignin is cleared whatever the terminal answered, so the next payment or
                    // refund signs in again before its own request.
                    RetailGlobal.IsSignin = false;
                    break;

                case "4":
                    this.MisPos(0, 0, "16", "", cashNo, cashierNo);
                    break;

                case "5":
                    // MisPos turns "16_1" into terminal type 16 and sends reprintFlowNo as
                    // OldTraceNumber, while case "4" sends type 16 with no trace number.
                    this.MisPos(0, 0, "16_1", reprintFlowNo, cashNo, cashierNo);
                    break;
            }
        }

        /// <summary>
        /// 刷卡付款
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // IsSignin is set to true without checking ib_sign_in, so a failed automatic sign-in
            // is not retried until a sign-out clears the flag.
            if (!RetailGlobal.IsSignin)
            {
                this.MisPos(sumCount, sumPay, "1", flowNo, cashNo, cashierNo);
                RetailGlobal.IsSignin = true;
            }
            // When the cashier cancels or the terminal declines, the result still comes back, with
            // Pay_amount 0 and an empty Card_no.
            Bank irt = this.MisPos(sumCount, sumPay, "2", flowNo, cashNo, cashierNo);

            return irt;
        }

        /// <summary>
        /// 刷卡退款(撤销)
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank irt=null;
            if (!RetailGlobal.IsSignin)
            {
                this.MisPos(sumCount, sumPay, "1", flowNo, cashNo, cashierNo);
                RetailGlobal.IsSignin = true;
            }
            // The refund path in MisPos chooses between a same-day void and a later refund from
            // the original bill's date.
            irt = this.MisPos(sumCount, sumPay, "4", flowNo, cashNo, cashierNo);
            return irt;
        }


        /// <summary>
        /// 通商金卡接口
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <param name="refNo"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns></returns>
        private Bank MisPos(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            System.Type req = null;
            System.Type rep = null;
            System.Type InAgent = null;

            object objInRequest = null;
            object objInRepose = null;
            object objInAgent = null;

            // These defaults are what every early return and every declined or failed request
            // hands back, so Pay_amount 0 means no money moved.
            Bank bank = new Bank();
            bool succeeded = false;
            decimal dbPaid = sumCount;

            string TermNumber = cashNo;
            string StoreNumber = RetailGlobal.BranchNo;
            string Operator = cashierNo;
            string CardNumber = "";
            // CardType is the same for every request; fields a transaction does not use are sent
            // as empty strings.
            string CardType = "01";

            string TransType = "";
            string Amount = "";
            string OldTraceNumber = "";
            string AuthNumber = "";
            string HostserialNumber = "";
            string TransDate = "";
            string ExpireDate = "";
            string Memo = "";
            string TransCheck = "";

            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            switch (type)
            {
                // 支付
                case "2":

                    // A zero or negative total returns the default Bank before any dialog is
                    // shown.
                    if (sumCount <= 0) return bank;

                    //是不是有金额
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        // With PosDctMax 0.1 the fen digit is dropped: 12.37 gives 1237 - 7 =
                        // 1230, then 12.30.
                        if (RetailGlobal.PosDctMax == 0.1m)
                        {
                            dbPaid = (dbPaid * 100
                                         - dbPaid * 100
                                             % 10) / 100; //xx.x0 角位应该为零
                        }
                        if (RetailGlobal.PosDctMax == 0.01m)
                        {
                            // With PosDctMax 0.01 the amount keeps whole fen, for example 12.37
                            // stays 12.37.
                            dbPaid = (dbPaid * 100
                                         - dbPaid * 100
                                              % 1
                                         ) / 100;
                        }

                        // With PosDctMax 0.05 or 0.5 the amount is left as computed.
                        if (RetailGlobal.PosDctMax == 0.05m)
                        {
                            dbPaid = dbPaid;
                        }
                        if (RetailGlobal.PosDctMax == 0.5m)
                        {
                            dbPaid = dbPaid;
                        }
                    }

                    decimal paidMoney = sumPay;

                    // needMoney is what is still unpaid, for example 100 due with 30 already paid
                    // leaves 70. The amount FrmPayWay returns in ReturnMoney replaces it and is
                    // the amount charged.
                    decimal needMoney = dbPaid - paidMoney;

                    FrmPayWay fPayWay = new FrmPayWay("CRD", needMoney, false);

                    fPayWay.ShowDialog();

                    needMoney = fPayWay.ReturnMoney;

                    // Zero or less from the dialog ends the payment without calling the terminal.
                    if (needMoney <= 0)
                    {
                        return bank;
                    }

                    string strAmount = needMoney.ToString();
                    Amount = strAmount;

                    type = "02";
                    TransType = type;

                    refNo = Gfunc.GetFlowNo();

                    // The flow number must be at least 14 characters long. Because this runs
                    // outside the try block, a shorter one throws out of MisPos. TransCheck is the
                    // 14-digit timestamp plus these 6 characters, 20 characters in all.
                    refNo = refNo.Substring(0, 2) + refNo.Substring(10, 4);
                    TransCheck = DateTime.Now.ToString("yyyyMMddHHmmss") + refNo;
                    break;

                // 退货
                case "4":
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";

                    // sumCount and sumPay are recomputed here because the refund needs its own
                    // difference; only its absolute value is used below, so its sign does not
                    // matter.
                    dbPaid = sumCount;

                    paidMoney = sumPay;

                    needMoney = dbPaid - paidMoney;

                    FrmSysTranno sTranno = new FrmSysTranno(refNo);
                    sTranno.ShowDialog();

                    string sysNo = sTranno.returnNO;
                    // Memo is used for the flow lookup and is also sent to the terminal as the
                    // Memo field of the refund request.
                    Memo = sysNo + '%';
                    Dictionary<string, string> dt = RetailGlobal.Bll.GetFlowMoney(refNo, Memo);

                    // A null result means no stored card payment matched, and the refund stops
                    // with the default Bank.
                    if (dt == null) return bank;

                    ////检查退货的是当日有效的交行联POS付款小票
                    int day_void = 0;
                    decimal net_amount = Convert.ToDecimal(dt["pay_amount"]);
                    DateTime true_time = Convert.ToDateTime(dt["oper_date"]);
                    DateTime date_server = DateTime.Now.Date, date_bill = true_time.Date;
                    // days counts calendar dates between the bill and today: a bill from earlier
                    // today gives 0 and counts as same-day, while one from yesterday gives 1 and
                    // takes the refund path.
                    int days = (date_server - date_bill).Days;
                    if (0 <= days && days < 1)
                    {
                        day_void = 1;
                    }

                    // Example: with 100 paid by card, a same-day refund of 40 is refused because
                    // it must be full, the same 40 on a later day is allowed, and 120 is refused
                    // on any day.
                    if (net_amount >= Math.Abs(needMoney))
                    {
                        if (day_void == 1 && net_amount != Math.Abs(needMoney))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(needMoney).ToString("###,##0.00") +
                                    "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + net_amount.ToString("###,##0.00") +
                                    "，不能撤消银联卡付款！");

                        return bank;
                    }
                    // The stored memo has the form written by a successful transaction below,
                    // voucher number then system reference number separated by '/'. Without a '/'
                    // the refund is refused.
                    string[] memo = dt["memo"].Split('/');

                    string strNO, strInterRetrRefNum;

                    if (memo.Length > 1)
                    {
                        strNO = memo[0];
                        strInterRetrRefNum = memo[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + sysNo + "有误！", RetailGlobal.AppTitle);
                        return bank;
                    }

                    refNo = dt["memo"];

                    // The original date is built as yyyyMMdd, with month and day padded to two
                    // digits, so March becomes "03".
                    string strDate = true_time.Year.ToString() + true_time.Month.ToString().PadLeft(2, '0') + true_time.Day.ToString().PadLeft(2, '0');

                    strAmount = Math.Abs(needMoney).ToString();

                    // A same-day void (03) needs only the original voucher number. A later refund
                    // (04) needs the system reference number and the original date instead.
                    if (0 <= days && days < 1) //需要撤销
                    {
                        type = "03";
                        OldTraceNumber = strNO; //原凭证号
                    }
                    else
                    {
                        type = "04"; //退货标识
                        HostserialNumber = strInterRetrRefNum; //原系统参考号
                        TransDate = strDate; //原交易日期

                    }

                    Amount = strAmount;

                    TransType = type;

                    // The refund gets a fresh TransCheck, built the same way as in the payment
                    // branch, so this flow-number length rule also applies here.
                    refNo = Gfunc.GetFlowNo();

                    refNo = refNo.Substring(0, 2) + refNo.Substring(10, 4);
                    TransCheck = DateTime.Now.ToString("yyyyMMddHHmmss") + refNo;

                    break;

                // 签到
                case "1":
                case "18":
                case "16":
                // 签退
                case "14":
                    // Clearing the flag first means a failed or thrown sign-in leaves ib_sign_in
                    // false.
                    if (type == "1")
                    {
                        base.ib_sign_in = false;
                    }

                    TransType = type;

                    break;

                // 重打
                case "16_1":
                    // The reprint is sent to the terminal as type 16, with the chosen flow number
                    // as the original trace number.
                    type = "16";
                    OldTraceNumber = refNo;

                    TransType = type;

                    break;

                default:
                    // Unknown codes return the default Bank without creating any COM object.
                    return bank;
            }


            // If a ProgID is not registered, GetTypeFromProgID returns null and CreateInstance
            // throws. The catch below logs it, and the default Bank comes back with no slip
            // printed.
            try
            {
                //建立系统对象
                req = Type.GetTypeFromProgID("ALLINPAY.RequestData");
                rep = Type.GetTypeFromProgID("ALLINPAY.ResponseData");
                InAgent = Type.GetTypeFromProgID("ALLINPAY.MisPos");

                // 建立系统对象实例 
                objInRequest = Activator.CreateInstance(req);
                objInRepose = Activator.CreateInstance(rep);
                objInAgent = Activator.CreateInstance(InAgent);

                //传输接口定义数据 InRequest
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "PosNumber", TermNumber });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "StoreNumber", StoreNumber });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "Operator", Operator });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "CardNumber", CardNumber });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "CardType", CardType });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "TransType", TransType });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "Amount", Amount });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "OldTraceNumber", OldTraceNumber });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "AuthNumber", AuthNumber });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "HostserialNumber", HostserialNumber });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "TransDate", TransDate });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "ExpireDate", ExpireDate });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "Memo", Memo });
                InAgent.InvokeMember("PutValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRequest, new object[] { "TransCheck", TransCheck });

                // TransProcess sends the request to the terminal and fills the response object
                // that the GetValue calls read next.
                InAgent.InvokeMember("TransProcess",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInAgent, new Object[] { objInRequest, objInRepose });

                string rejcode = InAgent.InvokeMember("GetValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRepose, new object[] { "RejCode" }).ToString(); //返回码
                string rejcodeExplain = InAgent.InvokeMember("GetValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRepose, new object[] { "RejCodeExplain" }).ToString(); //返回码解释
                string strAmt = InAgent.InvokeMember("GetValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRepose, new object[] { "Amount" }).ToString(); //交易金额
                string resCardNumber = InAgent.InvokeMember("GetValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRepose, new object[] { "CardNumber" }).ToString(); //卡号
                string PosTraceNumber = InAgent.InvokeMember("GetValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRepose, new object[] { "PosTraceNumber" }).ToString(); //凭证号
                string resHostSerialNumber = InAgent.InvokeMember("GetValue",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, objInRepose, new object[] { "HostSerialNumber" }).ToString(); //系统参考号

                decimal bank_used = 0;
                // Only reject code "00" counts as accepted; anything else leaves the Bank at its
                // defaults.
                if (rejcode == "00")
                {
                    // Only payment, void and refund carry a money amount, rounded to two places.
                    // Sign-in, sign-out and reprint report Pay_amount 0.
                    if (type == "02" || type == "03" || type == "04")
                    {
                        //金额
                        bank_used = Math.Round(Convert.ToDecimal(strAmt), 2);
                    }
                    //交易流水号
                    string Memo_Bank = PosTraceNumber + '/' + resHostSerialNumber;
                    bank.Card_no = resCardNumber;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = bank_used;
                    bank.Memo = Memo_Bank;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    // type is still "1" here because sign-in is not remapped, so only an accepted
                    // sign-in sets ib_sign_in.
                    if (type == "1")
                        base.ib_sign_in = true;
                    base.ib_print = true;
                    succeeded = true;
                }
                else//交易拒绝
                {
                    // A declined request shows the terminal's code and explanation, and succeeded
                    // stays false so no slip is printed.
                    dotNetPOS.Libraries.Common.MsgBox.Show("交易失败 代码: " + rejcode + " 原因：" + rejcodeExplain, dotNetPOS.Libraries.Common.RetailGlobal.AppTitle);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the COM calls are logged and not rethrown, so the caller gets
                // the default Bank.
                Logger.Error(e);
            }
            finally
            {
                objInRequest = null;
                objInRepose = null;
                objInAgent = null;
                req = null;
                rep = null;
                InAgent = null;
            }

            // This switches on the remapped type. Sign-in and "18" never print. Every other type
            // prints the slip file from the fixed path when card printing is switched on and the
            // terminal accepted the transaction.
            switch (type)
            {
                case "1":
                case "18":
                    break;
                default:
                    if (succeeded && RetailGlobal.IsUseYLK && Bank.Card_inter == "1" && Bank.Print_card == "1")
                    {
                        string filepath = "C:\\ALLINPAY\\ALLINPAY\\Print.txt";
                        PrintBank(filepath, "PATH");
                    }
                    break;
            }
            // The caller can tell an accepted money transaction by a non-zero Pay_amount and a
            // Memo holding the voucher/reference pair.
            return bank;
        }

        #endregion
    }

}

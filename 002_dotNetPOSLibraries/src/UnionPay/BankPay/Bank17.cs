/*
 * Runs card sales, refunds and terminal functions through a native library that exchanges two
 * marshalled structures rather than a string. SelectBankFunc turns a menu choice from
 * SelectUnionPayFunc into a YBMisPos type code and passes the returned FlowNo for P1 and P2;
 * SelectCardPay and SelectCardRET use types "22" and "23". YBMisPos fills MSG_POSMISDEF, calls
 * Ecr_Dll_Trans, reads the reply fields from DATA_STRUCT into a Bank record, and then prints a
 * file or opens a query form depending on the type. Every early exit or failed reply returns a
 * record with Pay_amount 0, and ib_sign_in is set only after a successful "00" request.
 */
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank17 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Entry point loaded from a fixed absolute path. Both structures are passed by reference:
        /// the first carries the request, and the second receives the reply.
        /// </summary>
        [DllImport(@"c:\r-pos\bin\YBMISPOS.dll", EntryPoint = "Ecr_Dll_Trans")]
        private static extern uint Ecr_Dll_Trans(ref MSG_POSMISDEF input, ref DATA_STRUCT  ouput);
        #region - YBMisPos POS银联接口 -
        /// <summary>
        /// Choice "4" does nothing. Choice "1" signs in with type 00 and reports the result from
        /// ib_sign_in. Choices "5" and "6" forward the FlowNo returned by SelectUnionPayFunc as the
        /// old trace of P1 and P2.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string cKind = string.Empty;
            string FlowNo = string.Empty;
            SelectUnionPayFunc(ref cKind, ref FlowNo);
            switch (cKind)
            {
                case "1":
                    YBMisPos(0, 0, "00", "");
                    if (!ib_sign_in)
                    {
                        MsgBox.Show("签到失败", "提示");
                        return;
                    }
                    MsgBox.Show("签到成功。", "提示");
                    return;
                case "2":
                    YBMisPos(0, 0, "03", "");
                    return;
                case "3":
                    YBMisPos(0, 0, "02", "");
                    return;
                case "4":
                    return;
                case "5":
                    YBMisPos(0, 0, "P1", FlowNo);
                    return;
                case "6":
                    YBMisPos(0, 0, "P2", FlowNo);
                    return;
            }
        }

        /// <summary>
        /// 消费交易
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Type 22 asks the cashier for the card amount against the unpaid remainder; flowNo is
            // read only by the refund path.
            Bank myBank = YBMisPos(sumCount, sumPay, "22", flowNo);
            return myBank;
        }

        /// <summary>
        /// 退货交易
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Type 23 starts the refund lookup; the request stays 23 for a same-day refund and
            // becomes 25 for a later one.
            Bank myBank = YBMisPos(sumCount, sumPay, "23", flowNo);
            return myBank;
        }

        /// <summary>
        /// YBMisPos POS银联接口
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <param name="refNo"></param>
        /// <returns></returns>
        private Bank YBMisPos(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            // Request and reply structures start at their default values, so any field not set
            // below is sent with its default.
            MSG_POSMISDEF InIn;
            InIn = new MSG_POSMISDEF();
            DATA_STRUCT OutOut;
            OutOut = new DATA_STRUCT();
            Bank myBank = new Bank();
            decimal money = sumCount;
            int intTemp;

            string str_sInParam = refNo, transType = type;
            string cashierno = RetailGlobal.CashNo;
            // The operator number comes from RetailGlobal.CashierNo rather than a parameter and is
            // cut or space-padded to exactly 7 characters: 12345678 becomes 1234567, and 42
            // becomes 42 followed by five spaces.
            string oper_id = RetailGlobal.CashierNo;
            if (oper_id.Length >= 7)
            {
                oper_id = oper_id.Substring(0, 7);
            }
            else
            {
                oper_id = oper_id.PadRight(7, ' ');
            }
            transType = type;
            // Cleared on every call and set again only on a 00 reply; ib_sign_in, by contrast, is
            // reset only for the sign-in type.
            ib_print = false;

            myBank.Card_no = "";
            myBank.Pay_way = "CRD";
            myBank.Pay_amount = 0;
            myBank.Memo = "";
            myBank.Coin_no = "RMB";
            myBank.Coint_rate = 1;

            switch (transType)
            {
                case "23":

                    myBank.Sell_way = "B";
                    myBank.Pay_way = "CRD";
                    myBank.Card_no = "";
                    myBank.Coin_no = "RMB";
                    myBank.Coint_rate = 1;
                    myBank.Pay_amount = 0;
                    myBank.Memo = "";

                    money = sumCount;

                    decimal sum_pay_amount;
                    sum_pay_amount = sumPay;
                    // money becomes the refund amount, sumCount minus sumPay. The checks below use
                    // its absolute value, so -50.00 is treated as 50.00.
                    money = money - sum_pay_amount;
                    FrmSysTranno frmSysTranno = new FrmSysTranno(refNo);
                    frmSysTranno.ShowDialog();
                    string returnTranno = frmSysTranno.returnNO;


                    // The cashier enters or confirms the original sale's system transaction
                    // number, and a % is appended to it before it goes to GetFlowMoney together
                    // with refNo.
                    str_sInParam = returnTranno + '%';


                    // A null result ends the refund with the empty record. Otherwise the
                    // dictionary must hold the original CRD pay amount, operation date and memo.
                    Dictionary<string, string> dic = RetailGlobal.Bll.GetFlowMoney(refNo, str_sInParam);
                    decimal pay_amount;
                    DateTime oper_date;
                    DateTime dtOldDate;
                    DateTime dtNow;
                    string[] memo;
                    int dateDiff;
                    string loadMemo1;
                    string loadMemo2;
                    string PreAuthNum2;
                    string BizDateNew2;
                    string PayAmtNew;
                    int returnType = 0;

                    if (dic != null)
                    {
                        pay_amount = Convert.ToDecimal(dic[RetailTableHeadersField.FlowBank.Pay_amount]);
                        oper_date = Convert.ToDateTime(dic[RetailTableHeadersField.FlowBank.Oper_date]);
                        dtNow = DateTime.Now.Date;
                        dtOldDate = oper_date.Date;
                        // Whole days from the original sale date to today. Only 0 counts as
                        // same-day; any other value, including a negative one, takes the later-day
                        // branch.
                        dateDiff = (dtNow - dtOldDate).Days;
                        if (dateDiff >= 0 && dateDiff < 1)
                        {
                            returnType = 1; //当天退
                        }
                        // The refund must not exceed the original card amount, and a same-day
                        // refund must equal it. An original 100.00 with a 60.00 refund is refused
                        // today but accepted on a later day.
                        if (pay_amount >= Math.Abs(money))
                        {
                            if (returnType == 1
                                &&
                                pay_amount != Math.Abs(money))
                            {
                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return myBank;
                            }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(money).ToString("###,##0.00") + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + pay_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return myBank;
                        }
                        // The memo is the authNum/refNra pair this class stores on success:
                        // memo[0] becomes the old trace and memo[1] the old reference number.
                        // Without a slash the refund stops.
                        memo = dic[RetailTableHeadersField.FlowBank.Memo].Split('/');
                        if (memo.Length > 1)
                        {
                            loadMemo1 = memo[0];
                            loadMemo2 = memo[1];
                        }
                        else
                        {
                            MsgBox.Show("系统流水号" + returnTranno + "有误！", RetailGlobal.AppTitle);
                            return myBank;
                        }
                        // Zero right-padding fixes the old trace at 6 characters and the old
                        // reference at 12.
                        PreAuthNum2 = loadMemo1.Trim().PadRight(6, '0');
                        BizDateNew2 = loadMemo2.Trim().PadRight(12, '0');
                        // Amount in fen, left-padded to 12 digits: 12.34 becomes 000000001234.
                        intTemp = Convert.ToInt32(Math.Abs(money) * 100);
                        PayAmtNew = intTemp.ToString().PadLeft(12, '0');
                        if (dateDiff >= 0 && dateDiff < 1)
                        {
                            // A same-day refund keeps type 23 and identifies the original sale by
                            // its old trace alone.
                            transType = "23"; //当天退
                            InIn.Amount = PayAmtNew;
                            InIn.OldTrace = PreAuthNum2;
                        }
                        else
                        {
                            // A later refund uses type 25 and also sends the original month and
                            // day as MMdd (month 3, day 5 gives 0305) plus the old reference.
                            transType = "25"; //隔天退
                            InIn.Amount = PayAmtNew;
                            InIn.OldDate = (oper_date.Month).ToString().PadLeft(2, '0') + (oper_date.Day).ToString().PadLeft(2, '0');
                            InIn.OldRrn = BizDateNew2;
                            InIn.OldTrace = PreAuthNum2;
                        }
                    }
                    else
                    {
                        return myBank;
                    }
                    break;
                case "22":
                    transType = "22";//消费
                    // The sale total is checked before rounding; a zero or negative total returns
                    // the empty record.
                    if (sumCount <= 0)
                        return myBank;
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        // With PosDctMax 0.1, 12.34 becomes 12.30. With 0.01, it stays 12.34.
                        if (RetailGlobal.PosDctMax == (decimal)0.1) { money = (((money * 100) - (money * 100) % 10) / 100); }
                        if (RetailGlobal.PosDctMax == (decimal)0.01) { money = (((money * 100) - (money * 100) % 1) / 100); }
                        if (RetailGlobal.PosDctMax == (decimal)0.005) { decimal ddd = money; money = ddd; }
                        if (RetailGlobal.PosDctMax == (decimal)0.05) { decimal aaa = money; money = aaa; }
                    }
                    decimal sumpayamount = sumPay;
                    // The unpaid remainder goes to the FrmPayWay dialog, which returns the amount
                    // actually charged to the card.
                    decimal sumpay = money - sumpayamount;
                    FrmPayWay myForm2 = new FrmPayWay("CRD", sumpay, false);
                    myForm2.ShowDialog();
                    sumpay = myForm2.ReturnMoney;
                    // Cancelling or returning zero ends the sale without calling the terminal.
                    if (sumpay <= 0)
                        return myBank;
                    // Fen conversion as in the refund path: 45.60 becomes 000000004560.
                    intTemp = Convert.ToInt32(sumpay * 100);
                    string str_sMoney = intTemp.ToString().PadLeft(12, '0');

                    InIn.Amount = str_sMoney;

                    break;
                case "02":
                    transType = "02";
                    break;
                case "03":
                    transType = "03";
                    break;
                case "00":
                    transType = "00";//签到交易
                    // Cleared before the sign-in request, so only this call's 00 reply can set it
                    // again.
                    ib_sign_in = false;
                    break;
                case "P1":
                    transType = "P1"; //收银机参数下载
                    // P1 and P2 send the caller's refNo in the old-trace field.
                    InIn.OldTrace = refNo;
                    break;
                case "P2":
                    transType = "P2";
                    InIn.OldTrace = refNo;
                    break;
                default:
                    return myBank;
            }
            // The type and the 7-character operator are the only fields set for every request.
            InIn.TransType = transType;
            InIn.OperNum = oper_id;
            
            // An exception is logged and shown, and execution still goes on to read the reply
            // structure.
            try
            {
                Ecr_Dll_Trans(ref InIn, ref OutOut);
            }
            catch (Exception ex)
            { 
                Logger.Error(ex);
                MsgBox.Show("连接银联pos失败！", RetailGlobal.AppTitle);
            }

            //返回码
            string rspCode = OutOut.RspCode.ToString();
            //代码对应的描述
            string rspMsg = OutOut.RspMsg.ToString();
            //交易金额
            string transAmount = OutOut.TransAmount.ToString();
            //卡号
            string cardNo = OutOut.TransCardNum.ToString();
            //出票单号
            string refNra = OutOut.RefNo.ToString();
            //授权码
            string authNum = OutOut.PosTraceNum.ToString();
            // Only reply code 00 fills the record. Any other code keeps Pay_amount at 0.
            if (rspCode == "00")
            {

                decimal pay_amount3 = 0;
                // Types 00, P2 and 02 keep the amount at 0. The others divide the fen amount by
                // 100, so 1234 gives 12.34.
                if (transType == "00" || transType == "P2" || transType== "02")
                {

                }
                else
                {
                    pay_amount3 = Math.Round(Convert.ToDecimal(transAmount) / 100, 2);
                }
                // The memo puts the trace before the reference; the refund path splits it in that
                // order into OldTrace and OldRrn.
                string memo3 = authNum + "/" + refNra;
                myBank.Card_no = cardNo;
                myBank.Pay_way = "CRD";
                myBank.Pay_amount = pay_amount3;
                myBank.Memo = memo3;
                myBank.Coin_no = "RMB";
                myBank.Coint_rate = 1;
                if (transType == "00")
                {
                    ib_sign_in = true;
                }
                ib_print = true;
            }
            else
            {
                // A failed sign-in shows no message here, because SelectBankFunc reports it from
                // ib_sign_in.
                if (transType == "00")
                {

                }
                else
                {
                    MsgBox.Show("交易失败 代码: " + rspCode + " 原因：" + rspMsg, RetailGlobal.AppTitle);
                }
            }
            string strFileName = "C:\\r-pos\\print\\prtinv.txt";
            // Runs whatever the reply code was: 00 and 03 print nothing, P2 opens FrmBankQuery
            // only on a 00 reply, 02 prints settfile.txt, and every other type prints prtinv.txt.
            switch (transType)
            {
                case "00":
                    break;
                case "03":
                    break;
                case "P2":
                    if (rspCode == "00")
                    {
                        FrmBankQuery myFormQuery = new FrmBankQuery();
                        myFormQuery.ShowDialog();
                    }
                    break;
                case "02":
                    strFileName = "C:\\r-pos\\print\\settfile.txt";
                    PrintBank(strFileName, "PATH");
                    break;
                default:
                    PrintBank(strFileName, "PATH");
                    break;
            }
            return myBank;
        }
        #endregion
    }
}

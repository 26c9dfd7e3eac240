/*
 * Drives bank card terminals for the POS in two ways: Bank37 through the ALLINPAY COM request,
 * terminal and response objects, and Bank38 through functions exported by BankEMV.dll. In each
 * class, SelectCardPay and SelectCardRET go through one transaction method. That method asks the
 * operator for the card amount or the original number and, for returns, looks up the original card
 * payment through GetFlowMoney and checks the amount and date. It then calls the terminal and
 * fills a Models.Bank record. Early exits hand back a record with Pay_amount 0, and the Memo
 * stored after a successful sale is what a later return reads back. SelectBankFunc routes the
 * maintenance menu choices, and the inherited ib_sign_in and ib_print flags are cleared at the
 * start of each transaction and set on success.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using System.Collections.Generic;

namespace dotNetPOS.Libraries.UnionPay.BankPay {
    /// <summary>
    /// 通联
    /// </summary>
    public class Bank37 : UnionPayBase, IUnionPay {
        /// <summary>
        /// 记录公共日志
        /// </summary>
        /// <param name="log"></param>
        public static void WriteLog(string log) {
            // Appends the raw UTF-8 bytes of log to the fixed file D:\outPUT.txt and creates the
            // file on first use. No newline is added, so consecutive entries run together unless
            // the caller includes one. Any exception is swallowed, such as a missing drive or a
            // locked file, so logging cannot interrupt a payment.
            try {
                System.IO.FileStream fs;
                if (System.IO.File.Exists(@"D:\outPUT.txt"))
                    fs = System.IO.File.Open(@"D:\outPUT.txt", System.IO.FileMode.Append);
                else
                    fs = System.IO.File.Create(@"D:\outPUT.txt");
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(log);
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                fs.Close();
                fs.Dispose();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 通联银联参数配置
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo) {
            // SelectUnionPayFunc, inherited from UnionPayBase, fills tp_type with the operator's
            // menu choice. Each choice maps to an ALLINPAY type code: 1 to "1", 2 to "7", 3 to
            // "14" and 4 to "16", while 5 does nothing.
            string tp_type = string.Empty;
            string bank_name = string.Empty;
            SelectUnionPayFunc(ref tp_type, ref bank_name);
            switch (tp_type) {
                case "1"://签到
                    ALLINPAY(0m, 0m, "1", flowNo, cashNo, cashierNo);
                    // ib_sign_in is a base-class field that ALLINPAY clears at its start and sets
                    // only when the sign-in call succeeds, so it must be read right after that
                    // call.
                    if (ib_sign_in) {
                        MsgBox.Show("签到成功。", "提示");
                    } else {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2"://对账
                    ALLINPAY(0m, 0m, "7", flowNo, cashNo, cashierNo);
                    break;
                case "3"://打印结算单
                    ALLINPAY(0m, 0m, "14", flowNo, cashNo, cashierNo);
                    break;
                case "4":
                    // Unlike the other choices, type 16 is sent with an empty reference instead of
                    // the flow number.
                    ALLINPAY(0m, 0m, "16", "", cashNo, cashierNo);
                    break;
                case "5"://冲正
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 通联
        /// </summary>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay) {
            // A sale has no reference number. ALLINPAY itself asks for the card amount, and a
            // cancelled prompt yields a record with Pay_amount 0.
            WriteLog("开始调用销售：");
            Models.Bank bank = ALLINPAY(sumCount, sumPay, "2", "", cashNo, cashierNo);
            return bank;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay) {
            // flowNo is the original receipt's flow number, which ALLINPAY uses to find the
            // original card payment and to prefill the prompt for the original number.
            Models.Bank bank = ALLINPAY(sumCount, sumPay, "3", flowNo, cashNo, cashierNo);// 银联退货的时候 取消退货
            return bank;
        }

        /// <summary>
        /// 银联客户端新接口,该控件会弹出窗口打印小票
        /// </summary>
        /// <param name="adec_sumcount">消费总金额</param>
        /// <param name="adec_sumpay">小票中其它支付方式的金额总和</param>
        /// <param name="as_type">1：签到 2：消费 7：复打 14：对账3：撤消 16：银联返回参数</param>
        /// <param name="as_refno">撤消则填写‘原系统流水号’</param>
        /// <returns></returns>
        public Models.Bank ALLINPAY(decimal adec_sumcount, decimal adec_sumpay, string as_type, string as_refno, string as_cashno, string as_cashierno) {
            //字段解释
            //PosNumber:终端号8位
            //StoreNumber:商户号15位
            //Operator:操作员号8位
            //TransType:交易类型2位 2：消费 3：撤消 7：复打 14：对账
            //CardType:卡类型2位 01：借记卡  02：贷记卡
            //Amount:消费12位12、11元填”000000001200”
            //OldTraceNumber:退货原凭证号6位例如：DTJ301007的原凭证号为333，那么传送值“000333”
            //HostSerialNumber:退货原参考号12位
            //TransDate:退货原交易日期例如：交易日期为2004年4月17日的退货交易，该值是：“0417”，退货,查询交易不对
            //RejCode:响应码2位“00”表示通讯正常成功,其它值为失败
            //PosTraceNumber:交易流水号6位
            ALLINPAY.RequestData tobj_RequestData = new ALLINPAY.RequestDataClass();
            // The three COM objects form one exchange: fields are put into the request,
            // TransProcess fills the response, and GetValue reads it back.
            ALLINPAY.MisPos tobj_MisPos = new ALLINPAY.MisPosClass();
            ALLINPAY.ResponseData tobj_ResponseData = new ALLINPAY.ResponseDataClass();
            WriteLog("ALLINPAY：");
            // bank starts as an empty CRD/RMB record with zero amount. Every early return below
            // hands this record back, so a caller can read Pay_amount 0 as no card payment made.
            Models.Bank bank = new Models.Bank();
            //-------
            string ls_ref;
            decimal ldec_pay = adec_sumcount;
            string ls_cardno;
            string ls_refno = as_refno;
            string ls_type = as_type;
            string ls_printname = @"";
            string ls_printfilename = "print.txt"; //生成打印文件路径
            string strZero = Space(1024);
            // Terminal and operator numbers are trimmed and right-padded with spaces to 8
            // characters, e.g. "12" becomes "12" plus six spaces. Longer values are not cut.
            string ls_cashno = as_cashno.Trim().PadRight(8, ' '); //机号
            string ls_cashierno = as_cashierno.Trim().PadRight(8, ' '); //收银员			

            #region" 申明临时变量 "
            string ls_flownow = string.Empty;	//流水号
            // Both flags are cleared before any branch runs, so any early return leaves them
            // false.
            ib_sign_in = false;
            ib_print = false;
            #endregion

            #region" 初始化数据 "
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;
            #endregion
            long result = 0;

            #region" 构造报文 "
            DateTime dtNow = DateTime.Now;
            // GetFlowNo must return at least 14 characters, because Substring(10, 4) below throws
            // ArgumentOutOfRangeException otherwise, before anything is sent.
            ls_flownow = Common.Gfunc.GetFlowNo();
            WriteLog("ls_flownow：" + ls_flownow);
            // tempD joins the date as yyyyMMdd, the unpadded hour, minute and second, and four
            // characters of the flow number. It is written to the log.
            String tempD = dtNow.Year.ToString() + dtNow.Month.ToString().PadLeft(2, '0') + dtNow.Day.ToString().PadLeft(2, '0');
            tempD += dtNow.Hour.ToString() + dtNow.Minute.ToString() + dtNow.Second.ToString();
            tempD += ls_flownow.Substring(10, 4);
            WriteLog(tempD);
            switch (ls_type) {
                case "2": //消费
                    ldec_pay = adec_sumcount; //此处需要总的消费额
                    // A zero or negative sale total ends here without contacting the terminal.
                    if (ldec_pay <= 0) return bank;

                    // When a sale need not be paid at its full total, the total is cut down to the
                    // unit given by PosDctMax and is not rounded up. For example, with 0.10,
                    // 123.47 gives (12347 - 7) / 100 = 123.40.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt) {
                        if (RetailGlobal.PosDctMax == 0.10m) {
                            ldec_pay = (ldec_pay * 100 - ldec_pay * 100 % 10) / 100;
                        }

                        if (RetailGlobal.PosDctMax == 0.01m) {
                            // With PosDctMax 0.01 the total keeps whole fen, e.g. 123.47 stays
                            // 123.47.
                            ldec_pay = (ldec_pay * 100 - ldec_pay * 100 % 1) / 100;
                        }
                    }


                    decimal sumPay = adec_sumpay; //其它付款
                    // The amount proposed for the card is what other payments leave, e.g. a total
                    // of 123.40 with 20.00 already paid gives 103.40. FrmPayWay lets the operator
                    // confirm or change it, and a ReturnMoney of 0 or less cancels.
                    decimal sumReturnAmt = ldec_pay - sumPay;
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", sumReturnAmt,false);
                    frmPayWay.ShowDialog();
                    sumReturnAmt = frmPayWay.ReturnMoney;
                    if (sumReturnAmt <= 0) return bank;
                    // The amount is sent in fen as 12 zero-padded digits: 103.40 becomes 10340 and
                    // then "000000010340". Convert.ToInt32 throws OverflowException above
                    // int.MaxValue fen, and this line lies outside the try around the terminal
                    // call.
                    int tempA = Convert.ToInt32(sumReturnAmt * 100);//金额结算成为分发送
                    ls_ref = tempA.ToString().PadLeft(12, '0');

                    tobj_RequestData.PutValue("PosNumber", ls_cashno); //机号
                    //商户号15位;不用传递改值，系统自动获取
                    tobj_RequestData.PutValue("StoreNumber", RetailGlobal.BranchNo);
                    //收银员（操作员号8位）
                    tobj_RequestData.PutValue("Operator", ls_cashierno);
                    // Every request built in this method uses card type "01".
                    tobj_RequestData.PutValue("TransType", "2"); //交易类型2位，表示消费
                    tobj_RequestData.PutValue("CardType", "01"); //卡类别2位，借方卡
                    tobj_RequestData.PutValue("Amount", ls_ref); //消费金额
                    break;
                case "3": //撤消

                    // Returns mark the record with Sell_way "B"; the other fields repeat the
                    // defaults.
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";
                    ldec_pay = adec_sumcount; //此处需要总的消费额
                    decimal sumPay1 = adec_sumpay; //其它付款
                    decimal sumReturnAmt1 = ldec_pay - sumPay1;
                    // FrmSysTranno starts from the receipt's flow number, and returnNO is what the
                    // operator enters. With '%' appended, that entry goes to GetFlowMoney together
                    // with the flow number to fetch the original payment's pay_amount, oper_date
                    // and memo. A null result aborts the return.
                    FrmSysTranno Frm = new FrmSysTranno(ls_refno);
                    Frm.ShowDialog();
                    string strDate = Frm.returnNO;
                    string strBnkName = strDate + '%'; //构建回传参数查询银联消费交易


                    Dictionary<string, string> dicM = RetailGlobal.Bll.GetFlowMoney(ls_refno, strBnkName);//构建回传参数查询银联消费交易
                    if (dicM == null) return bank;
                    int sameDate = 0;
                    decimal funPayMoney = Convert.ToDecimal(dicM["pay_amount"]);
                    DateTime opDate = Convert.ToDateTime(dicM["oper_date"]).Date;
                    DateTime nowDate = DateTime.Now.Date;
                    // Both dates are cut to midnight, so inter is a whole day count and sameDate
                    // is 1 only for a payment made today. A negative count leaves sameDate at 0.
                    int inter = (nowDate - opDate).Days;
                    if (inter >= 0 && inter < 1) {
                        sameDate = 1;
                    }

                    // The comparison uses the absolute return amount. With an original card
                    // payment of 100.00: returning 60.00 today is refused because same-day cancels
                    // must be full, returning 60.00 on a later day passes, and returning 120.00 on
                    // any day is refused by the else branch.
                    if (funPayMoney >= Math.Abs(sumReturnAmt1)) {
                        if (sameDate == 1 && funPayMoney != Math.Abs(sumReturnAmt1)) {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    } else {
                        MsgBox.Show("当前退货金额" + Math.Abs(sumReturnAmt1).ToString("###,##0.00") + "大于原单号为" + ls_refno + "]的小票对应CRD的付款金额" + funPayMoney.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }
                    // memo holds what a successful call below stored as
                    // PosTraceNumber/HostSerialNumber. So refNoS[0] is the original voucher number
                    // and refNoS[1] the original reference number, which is kept in ls_cardno. A
                    // memo without '/' aborts the return.
                    string tempRefno = dicM["memo"];
                    string[] refNoS = tempRefno.Split('/');
                    if (refNoS.Length > 1) {
                        ls_ref = refNoS[0];
                        ls_cardno = refNoS[1];
                    } else {
                        MessageBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    // The voucher number is padded to 6 digits and the reference number to 12,
                    // e.g. "333" becomes "000333".
                    string tempRef = ls_ref.Trim().PadLeft(6, '0');
                    ls_cardno = ls_cardno.Trim().PadLeft(12, '0');
                    // sumReturnAmt1 can be negative on a return receipt, so the amount sent uses
                    // its absolute value, as the comparisons above do.
                    int tempNumber = Convert.ToInt32(Math.Abs(sumReturnAmt1) * 100);//金额结算成为分发送
                    // From here on, ls_ref holds the 12-digit fen amount; the voucher number stays
                    // in tempRef.
                    ls_ref = tempNumber.ToString().PadLeft(12, '0');

                    // origDate is the MMdd of the original payment, e.g. 17 April gives "0417".
                    // Only the later-day branch sends it.
                    int month = opDate.Month;
                    string tempMonth = month.ToString().PadLeft(2, '0');
                    int day = opDate.Day;
                    string tempday = day.ToString().PadLeft(2, '0');
                    string origDate = tempMonth + tempday;
                    // Same-day payments are cancelled with TransType 3 and identified by voucher
                    // number. Earlier payments are refunded with TransType 4 and identified by
                    // reference number plus original date.
                    if (opDate == nowDate)					//对于消费交易的撤消原始批次号、原始系统票据号、原始交易日期必须取消费交易的返回值
                    {
                        tobj_RequestData.PutValue("PosNumber", ls_cashno); //机号
                        //商户号15位;不用传递改值，系统自动获取
                        tobj_RequestData.PutValue("StoreNumber", RetailGlobal.BranchNo);
                        //收银员（操作员号8位）
                        tobj_RequestData.PutValue("Operator", ls_cashierno);
                        tobj_RequestData.PutValue("TransType", "3"); //交易类型2位，表示撤消
                        tobj_RequestData.PutValue("CardType", "01"); //卡类别2位，借方卡
                        tobj_RequestData.PutValue("Amount", ls_ref); // 退货金额
                        tobj_RequestData.PutValue("OldTraceNumber", tempRef);//原交易凭证号						
                    } else {

                        tobj_RequestData.PutValue("PosNumber", ls_cashno); //机号
                        //商户号15位;不用传递改值，系统自动获取
                        tobj_RequestData.PutValue("StoreNumber", RetailGlobal.BranchNo);
                        //收银员（操作员号8位）
                        tobj_RequestData.PutValue("Operator", ls_cashierno);
                        tobj_RequestData.PutValue("TransType", "4"); //交易类型2位，表示退货
                        tobj_RequestData.PutValue("CardType", "01"); //卡类别2位，借方卡
                        tobj_RequestData.PutValue("Amount", ls_ref); // 退货金额
                        tobj_RequestData.PutValue("HostSerialNumber", ls_cardno);//原交易参考号
                        tobj_RequestData.PutValue("TransDate", origDate);//原交易日期
                    }
                    break;
                case "7":
                case "1":
                    // Type 7 and sign-in type 1 send only the type and card fields, with no
                    // terminal, store or operator numbers.
                    tobj_RequestData.PutValue("TransType", ls_type); //交易类型2位
                    tobj_RequestData.PutValue("CardType", "01"); //卡类别2位

                    // Sign-in starts as failed and is only set true after TransProcess returns 0
                    // with RejCode "00" below.
                    if (ls_type == "1") {
                        ib_sign_in = false;
                    }
                    break;
                case "16":
                    // Type 16 likewise sends only the type and card fields.
                    tobj_RequestData.PutValue("TransType", ls_type); //交易类型2位
                    tobj_RequestData.PutValue("CardType", "01"); //卡类别2位
                    break;
                case "14": //对账
                    // Settlement type 14 also sends the terminal, store and operator numbers.
                    tobj_RequestData.PutValue("TransType", ls_type); //交易类型2位
                    tobj_RequestData.PutValue("CardType", "01"); //卡类别2位
                    tobj_RequestData.PutValue("PosNumber", ls_cashno); //机号
                    //商户号15位;不用传递改值，系统自动获取
                    tobj_RequestData.PutValue("StoreNumber", RetailGlobal.BranchNo);
                    //收银员（操作员号8位）
                    tobj_RequestData.PutValue("Operator", ls_cashierno);
                    break;
                default:
                    // Any type not listed returns the blank record without contacting the
                    // terminal.
                    return bank;
            }

            #endregion
            //构造报文-END----------------------------//

            #region 调用COM
            try {
                // Before each terminal call, str_inbankgh123.txt in the startup folder is replaced
                // with a fixed log text; ls_printname is empty here.
                if (System.IO.File.Exists(Application.StartupPath + @"\" + "str_inbankgh123.txt")) {
                    System.IO.File.Delete(Application.StartupPath + @"\" + "str_inbankgh123.txt");
                    System.IO.File.WriteAllText(Application.StartupPath + @"\" + "str_inbankgh123.txt", ls_printname + "银行测试日志");
                } else {
                    System.IO.File.WriteAllText(Application.StartupPath + @"\" + "str_inbankgh123.txt", ls_printname + "银行测试日志");
                }
                // print.txt, the name later handed to PrintBank, is removed before the terminal
                // runs, so no receipt from an earlier transaction is left under that name.
                // File.Delete does not throw when the file is absent.
                System.IO.File.Delete(Application.StartupPath + @"\" + "print.txt");
                // Any exception in this block, including COM errors, shows a connection failure
                // and returns the blank record.
                result = tobj_MisPos.TransProcess(tobj_RequestData, tobj_ResponseData);
                WriteLog("return_long:" + result);
            } catch (Exception) {
                MsgBox.Show("连接银联pos失败！");
                return bank;
            }
            // A nonzero result means the call itself failed; the terminal's explanation text is
            // appended to the code in the message.
            if (result != 0) {
                string tmp = tobj_ResponseData.GetValue("RejCodeExplain");
                MsgBox.Show("调用失败！错误代码：" + result + tmp);
                return bank;
            }
            string RejCode = "";
            string card = "";
            string TraceNumber = "";//凭证号			
            string AuthCode = ""; // 参考号
            string Amount = "";  // 金额
            string Tips = "";

            // Sign-in counts as done once the call returns 0 and the terminal answers RejCode "00".
            if (ls_type == "1" && tobj_ResponseData.GetValue("RejCode") == "00") {
                ib_sign_in = true;
            }

            RejCode = tobj_ResponseData.GetValue("RejCode");
            card = tobj_ResponseData.GetValue("CardNumber");
            TraceNumber = tobj_ResponseData.GetValue("PosTraceNumber");
            AuthCode = tobj_ResponseData.GetValue("HostSerialNumber");
            Amount = tobj_ResponseData.GetValue("Amount");
            Tips = tobj_ResponseData.GetValue("RejCodeExplain");
            // Only RejCode "00" fills the record. Amount comes back in fen, so "000000010340"
            // gives 10340 / 100 = 103.40, and an empty Amount becomes 0. Memo is stored as
            // voucher/reference, the form the return branch splits on '/'.
            if (RejCode == "00") {
                string strRetD;
                if ((Amount.Length == 0 || Amount == ""))
                    Amount = "0";
                decimal tempAdecSumPay = Math.Round(Convert.ToDecimal(Amount) / 100, 2);
                strRetD = TraceNumber + "/" + AuthCode;

                bank.Card_no = card;
                bank.Pay_way = "CRD";
                bank.Pay_amount = tempAdecSumPay;
                bank.Memo = strRetD;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                ib_print = true;
            } else {
                // A failed sign-in shows no message here, because SelectBankFunc reports the
                // sign-in result itself.
                if (!ls_type.Equals("1")) {
                    MsgBox.Show("交易失败 代码: " + RejCode + " 原因：" + Tips, RetailGlobal.AppTitle);
                }
            }
            // These types print a receipt whether or not RejCode was "00"; sign-in type 1 prints
            // nothing.
            switch (ls_type) {
                case "2"://消费
                case "3"://撤消
                case "4"://复打
                case "7"://复打上一笔
                case "14"://对账
                case "16":
                    PrintBank(ls_printfilename, "");
                    break;
            }
            return bank;
            #endregion
        }
    }

    /// <summary>
    /// Takes card payments through native functions in BankEMV.dll. The sale, cancel and refund
    /// calls return a '|'-separated result string, while the maintenance calls return nothing.
    /// </summary>
    public class Bank38 : UnionPayBase, IUnionPay {
        #region API加载

        /// <summary>
        /// 执行销售交易/// </summary>
        /// <param name="串口原参数"></param>
        /// <returns></returns>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankSale")]
        static extern StringBuilder emv_api_BankSale(String tmp);

        /// <summary>
        /// 撤销交易
        /// </summary>
        /// <param name="串口原参数"></param>
        /// <param name="原交易参考号">传给pos机</param>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankCan")]
        static extern StringBuilder emv_api_BankCan(String tmp, String p_cs);

        /// <summary>
        /// 退货交易/// </summary>
        /// <param name="串口原参数"></param>
        /// <param name="原交易参考号">传给pos机</param>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankRefund")]
        static extern StringBuilder emv_api_BankRefund(String tmp, String p_cs);


        /// <summary>
        /// 执行签到交易/// </summary>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankSignon")]
        static extern void emv_api_BankSignon();
        /// <summary>
        /// 执行查询交易/// </summary>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankBalance")]
        static extern void emv_api_BankBalance();
        /// <summary>
        /// 执行参数交易/// </summary>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankSetup")]
        static extern void emv_api_BankSetup();
        /// <summary>
        /// 重打印上笔交易/// </summary>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankReprintlast")]
        static extern void emv_api_BankReprintlast();
        /// <summary>
        /// 查询EMV交易记录/// </summary>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_BankQuerylog")]
        static extern void emv_api_BankQuerylog();
        /// <summary>
        /// 结算交易/// </summary>
        [DllImport(@"BankEMV.dll", EntryPoint = "emv_api_Settlement")]
        static extern void emv_api_Settlement();
        #endregion
        /// <summary>
        /// 农行银联参数配置
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo) {
            string tp_type = string.Empty;
            string bank_name = string.Empty;
            // Maintenance choices call the DLL directly. Exceptions, such as a missing DLL or
            // entry point, are logged and not shown to the operator.
            SelectUnionPayFunc(ref tp_type, ref bank_name);

            switch (tp_type) {
                case "1"://签到
                    try {
                        emv_api_BankSignon();
                    } catch (Exception ex) {
                        Logger.Error(ex);
                    }
                    break;
                case "2"://对账
                    try {
                        emv_api_BankBalance();
                    } catch (Exception ex) {
                        Logger.Error(ex);
                    }
                    break;
                case "3"://打印结算单
                    try {
                        emv_api_Settlement();
                    } catch (Exception ex) {
                        Logger.Error(ex);
                    }
                    break;
                case "4":
                    try {
                        emv_api_BankReprintlast();
                    } catch (Exception ex) {
                        Logger.Error(ex);
                    }
                    break;
                case "5"://冲正
                    MsgBox.Show("该接口不支持该功能！");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Receipt file name for PrintBank. While it is empty, both the deletion before a
        /// transaction and the printing after it are skipped.
        /// </summary>
        string is_printfilename = string.Empty;
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay) {
            // A sale uses outer type "00" with no reference; BankEMV_API turns it into internal
            // type "0".
            Models.Bank bank = BankEMV_API(sumCount, sumPay, "00", "", cashNo, cashierNo);
            return bank;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay) {
            // A return uses outer type "02" with the original flow number; BankEMV_API chooses
            // between cancel and refund.
            Models.Bank bank = BankEMV_API(sumCount, sumPay, "02", flowNo, cashNo, cashierNo);
            return bank;
        }

        /// <summary>
        /// Follows the same steps as Bank37.ALLINPAY, but sends the amount to the DLL as a yuan
        /// string. Before the call, it rewrites the type to "0" for a sale, "1" for a cancel or "2"
        /// for a refund.
        /// </summary>
        public Models.Bank BankEMV_API(decimal adec_sumcount, decimal adec_sumpay, string as_type, string as_refno, string as_cashno, string as_cashierno) {
            Models.Bank bank = new Models.Bank();
            string ls_strpay = string.Empty;
            string ls_strcardno = string.Empty;


            #region 变量的申明和初始化

            decimal ldec_pay = adec_sumcount;
            string ls_refno = as_refno;
            string ls_type = as_type;
            // strZero first holds the value from Space(1024) and later the DLL's reply. If the DLL
            // call throws, it keeps the Space(1024) value and the checks after the call decide the
            // outcome.
            string strZero = Space(1024);
            string ls_cashno = as_cashno.Trim().PadRight(8, ' '); //机号
            string ls_cashierno = as_cashierno.Trim().PadRight(8, ' '); //收银员			
            ib_sign_in = false;
            ib_print = false;

            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            #endregion 变量的申明和初始化

            switch (ls_type) {
                case "00" :
                    ldec_pay = adec_sumcount; //此处需要总的消费额
                    if (ldec_pay <= 0) return bank;

                    // Uses the same truncation as the Bank37 sale: with PosDctMax 0.10, 56.78
                    // becomes 56.70.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt) {
                        if (RetailGlobal.PosDctMax == 0.10m) {
                            ldec_pay = (ldec_pay * 100 - ldec_pay * 100 % 10) / 100;
                        }

                        if (RetailGlobal.PosDctMax == 0.01m) {
                            ldec_pay = (ldec_pay * 100 - ldec_pay * 100 % 1) / 100;
                        }
                    }

                    decimal salePay = adec_sumpay; //其它付款
                    decimal saleAmt = ldec_pay - salePay;
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", saleAmt, false);
                    frmPayWay.ShowDialog();
                    saleAmt = frmPayWay.ReturnMoney;
                    if (saleAmt <= 0) return bank;
                    // The DLL takes yuan with two decimals, e.g. 56.7 becomes "56.70", rather than
                    // a fen count.
                    ls_strpay = saleAmt.ToString("0.00");
                    ls_type = "0";
                    break;
                case "02":
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";
                    ldec_pay = adec_sumcount; //此处需要总的消费额
                    decimal sumPay = adec_sumpay; //其它付款
                    decimal sumReturnAmt = ldec_pay - sumPay;
                    FrmSysTranno Frm = new FrmSysTranno(ls_refno);
                    Frm.ShowDialog();
                    // Unlike in Bank37, the lookup pattern is the fixed "EMVBankPay%", which
                    // matches the Memo a successful call below stores. The operator's entry in
                    // FrmSysTranno is used later as the reference passed to the DLL.
                    string strDate = "EMVBankPay%";
                    Dictionary<string, string> dicM = RetailGlobal.Bll.GetFlowMoney(ls_refno, strDate);//构建回传参数查询银联消费交易
                    if (dicM == null)
                        return bank;

                    int sameDate = 0;
                    decimal funPayMoney = Convert.ToDecimal(dicM["pay_amount"]);
                    DateTime opDate = Convert.ToDateTime(dicM["oper_date"]).Date;
                    DateTime nowDate = DateTime.Now.Date;
                    int inter = (nowDate - opDate).Days;
                    if (inter >= 0 && inter < 1) {
                        sameDate = 1;
                    }

                    // Within the original card amount the request becomes a cancel on the same day
                    // and a refund on a later day; the else branch returns before anything is sent.
                    if (funPayMoney >= Math.Abs(sumReturnAmt)) {
                        ls_type = sameDate == 1 ? "1" : "2";
                        if (sameDate == 1 && funPayMoney != Math.Abs(sumReturnAmt)) {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    } else {
                        ls_type = "2";
                        MsgBox.Show("当前退货金额" + Math.Abs(sumReturnAmt).ToString("###,##0.00") + "大于原单号为" + ls_refno + "]的小票对应CRD的付款金额" + funPayMoney.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }
                    // A record written by this class carries memo "EMVBankPay", so the only check
                    // here is that memo is not empty.
                    ls_strcardno = dicM["memo"];
                    if (ls_strcardno == "") {
                        MessageBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    // The return amount is sent as positive yuan text, e.g. -30 gives "30.00".
                    // ls_refno becomes the number the operator typed, which the DLL receives as
                    // the original reference.
                    ls_strpay = Math.Abs(sumReturnAmt).ToString("0.00");
                    ls_refno = Frm.returnNO;
                    break;
                default:
                    return bank;
            }

            try {
                if (!string.IsNullOrEmpty(is_printfilename)) {
                    if (System.IO.File.Exists(Application.StartupPath + @"\" + is_printfilename)) {
                        System.IO.File.Delete(Application.StartupPath + @"\" + is_printfilename);
                    }
                }
                StringBuilder tmp = new StringBuilder(strZero);
                switch (ls_type) {
                    case "0":
                        tmp = emv_api_BankSale(ls_strpay);
                        break;
                    case "1":
                        tmp = emv_api_BankCan(ls_strpay, ls_refno);
                        break;
                    case "2":
                        tmp = emv_api_BankRefund(ls_strpay, ls_refno);
                        break;
                    default:
                        MessageBox.Show("内部参数错误！", RetailGlobal.AppTitle);
                        return bank;
                }
                strZero = tmp.ToString();
            } catch (Exception ex) {
                Logger.Error(ex);
                MsgBox.Show("银联pos交易失败！");
            }
            // An empty reply stops here with the blank record.
            if (strZero.Length < 1) {
                MsgBox.Show("交易失败!错误信息见在银联pos机上。", RetailGlobal.AppTitle);
                return bank;
            }
            //请求参数：pos机串口参数|交易类型|交易金额|原系统流水号
            //返回参数：交易结果|交易卡号|系统日志号|交易金额
            string retCode = "";
            string retMemo = "";
            //交易结果|交易卡号|系统日志号|交易金额
            string[] getStr = strZero.Split('|');
            // The reply must split into exactly four fields: result, card number, system log
            // number and amount. A missing field or an extra '|' is rejected.
            if (getStr.Length != 4) {
                MsgBox.Show("交易失败!接口定义的返回值有误。", RetailGlobal.AppTitle);
                return bank;
            }
            // Index 1 is the card number, index 2 the system log number.
            retCode = getStr[2];
            retMemo = getStr[3];
            // Success is recognised by the reply containing "|交易成功" anywhere. The amount field is
            // in yuan, e.g. "56.70" gives 56.70, and a non-numeric amount makes Convert.ToDecimal
            // throw out of this method.
            if (strZero.Contains("|交易成功")) {
                RetailGlobal.Bll.WriteSysLog("农行银联接口交易成功");
                if ((retMemo.Length == 0 || retMemo == ""))
                    retMemo = "0";
                decimal tempAdecSumPay = Math.Round(Convert.ToDecimal(retMemo), 2);
                // Memo is set to the marker "EMVBankPay", which the return branch searches for
                // with "EMVBankPay%".
                string strRetD = "EMVBankPay";

                bank.Card_no = getStr[1];
                bank.Pay_way = "CRD";
                bank.Pay_amount = tempAdecSumPay;
                bank.Memo = strRetD;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                ib_print = true;
            } else {
                MsgBox.Show("交易失败!错误信息见在银联pos机上。", RetailGlobal.AppTitle);
            }
            // Unlike in Bank37, printing happens only when is_printfilename is set, after success
            // or failure alike.
            if(!string.IsNullOrEmpty(is_printfilename))
            PrintBank(is_printfilename, "");
            return bank;
        }


    }

}

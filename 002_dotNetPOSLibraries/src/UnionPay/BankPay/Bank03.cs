/*
 * Drives a bank card terminal through the native Abmcs call, which takes one '|'-delimited request
 * string and writes a '|'-delimited reply into a buffer. SelectBankFunc maps a menu choice to a
 * one-letter transaction code, SelectCardPay passes "0" and SelectCardRET passes "4", and all of
 * them go through AbChinaMisPos. AbChinaMisPos builds the request, asks the cashier for amounts or
 * the original transaction through dialogs, calls the terminal, parses the reply into a Bank
 * record and prints the ticket file the terminal leaves. WriteYLKLog traces each call in a text
 * log beside the bill file. ib_sign_in and ib_print are reset on every call and set only on
 * success.
 */
using dotNetPOS.Libraries;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 银联农行
    /// </summary>
    public class Bank03 : UnionPayBase, IUnionPay
    {
        #region 共用成员
        /// <summary>
        /// 农行接口dll中方法
        /// </summary>
        /// <param name="strIn">发送参数</param>
        /// <param name="strOut">返回参数</param>
        /// <returns>返回参数</returns>
        [DllImport("ChaseInterface.dll")]
        static extern int Abmcs(string strIn, StringBuilder strOut);
        #endregion

        #region 选择银联pos方法
        /// <summary>
        /// 银联pos
        /// </summary>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        /// <returns></returns>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            // type holds the chosen menu item and flow holds a ticket number, which the reprint
            // and "8" choices pass on. An unmatched choice does nothing.
            string type = string.Empty;
            string flow = string.Empty;
            SelectUnionPayFunc(ref type, ref flow);
            switch (type)
            {
                case "1"://签到
                    AbChinaMisPos(0, 0, "L", flowNo, cashNo, cashierNo);
                    // AbChinaMisPos clears ib_sign_in on every call and sets it only when "L" gets
                    // a "00" reply. It shows no failure message for sign-in, which leaves the
                    // reporting to this method.
                    if (ib_sign_in == true)
                    {
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2"://签退
                    AbChinaMisPos(0, 0, "7", flowNo, cashNo, cashierNo);
                    break;
                case "3"://交易明细
                    AbChinaMisPos(0, 0, "9", flowNo, cashNo, cashierNo);
                    break;
                case "4"://商户余额
                    // Code "D" sends only the operator and machine numbers, so the empty reference
                    // is never read.
                    AbChinaMisPos(0, 0, "D", "", cashNo, cashierNo);
                    break;
                case "5"://重打印
                    // The "8" branch turns this ticket number into the stored memo of its card
                    // payment and sends that memo as the reference field.
                    AbChinaMisPos(0, 0, "8", flow, cashNo, cashierNo);
                    break;
                case "8":
                    AbChinaMisPos(0, 0, "Z", flow, cashNo, cashierNo);
                    break;
            }
        }
        #endregion

        #region 银联pos选择调用方法
        /// <summary>
        /// 银联销售
        /// </summary>
        /// <param name="sumCount">实际价格</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        /// <param name="sellWay">销售方式</param><returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A sale has no original transaction. A cancelled or rejected sale returns a record
            // with Pay_amount 0.
            Bank bk = AbChinaMisPos(sumCount, sumPay, "0", "", cashNo, cashierNo);
            return bk;
        }

        /// <summary>
        /// 银联退货
        /// </summary>
        /// <param name="sumCount">实际价格</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        /// <param name="sellWay">销售方式</param><returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // flowNo is the original ticket number. The refund branch uses it to find the original
            // card payment and to apply the limits.
            Bank bk = AbChinaMisPos(sumCount, sumPay, "4", flowNo, cashNo, cashierNo);

            return bk;
        }
        #endregion

        #region 银联机构通讯方法，调用接口
        /// <summary>
        /// 记录农行银联接口交互日志
        /// </summary>
        /// <param name="strLog"></param>
        public static void WriteYLKLog(string strLog)
        {
            // This appends one line, stamped to the millisecond, to ylk_log.txt and creates the
            // folder if needed. Empty text writes nothing.
            if (strLog == string.Empty) return;

            FileStream fileStream = null;
            StreamWriter streamwriter = null;
            try
            {
                // The folder is everything before the last backslash of BillFile. If BillFile has
                // no backslash, Substring throws; that error, like any other here, is caught, so
                // logging cannot interrupt a transaction.
                string abspath = RetailGlobal.BillFile.Substring(0, RetailGlobal.BillFile.LastIndexOf("\\"));
                if (!Directory.Exists(abspath))
                {

                    Directory.CreateDirectory(abspath);

                }
                string file = abspath + "\\ylk_log.txt";
                fileStream = new FileStream(file, FileMode.Append, FileAccess.Write);
                streamwriter = new StreamWriter(fileStream);
                streamwriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strLog);
                streamwriter.Close();
                fileStream.Close();
            }
            catch
            {
                if (streamwriter != null) streamwriter.Close();
                if (fileStream != null) fileStream.Close();
            }
        }
        /// <summary>
        /// 农行银联接口调用方法
        /// </summary>
        /// <param name="sumCount">商品价格</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="tyep">刷卡方式</param>
        /// <param name="refNo">原单号</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <returns></returns>
        private Bank AbChinaMisPos(decimal sumCount, decimal sumPay, string tyep, string refNo, string cashNo, string cashierNo)
        {
            #region 农行银联pos参数定义及说明
            decimal sumCountMonery;
            sumCountMonery = sumCount;//实际金额
            string icbcrefno_old = refNo;//原单号

            //参数声明
            string type = tyep;
            string sItemName = "";//发送参数

            // The reply buffer starts as 1024 spaces. If the native call throws, the buffer stays
            // blank, splits into one field, and the call ends with the blank record.
            string sOut = Space(1024);//数据返回参数

            string terminfo0 = cashNo;//机号
            string terminfo1 = cashierNo;	//操作员编号，平台客户定义，一般为收银员编号

            decimal monery;
            string era, oldRefNo, pos_no;
            decimal old_money;
            #endregion

            #region 银联接口参数获取
            ib_sign_in = false;//因为农行卡必须分别签到，所以要重新格式化是否签到
            ib_print = false;
            Bank bk = new Bank();

            // The record starts blank, with CRD, RMB and rate 1, so every early return gives
            // Pay_amount 0 and an empty card number.
            bk.Card_no = "";
            bk.Pay_way = "CRD";
            bk.Pay_amount = 0;
            bk.Memo = "";
            bk.Coin_no = "RMB";
            bk.Coint_rate = 1;
            switch (tyep)
            {
                case "0": //消费
                    sumCountMonery = sumCount;//实际金额
                    // A sale with nothing to pay returns the blank record without showing any
                    // dialog.
                    if (sumCountMonery <= 0) return bk;
                    // When the payment need not equal the sale total, the total is cut down to the
                    // step given by PosDctMax.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1m)
                        {
                            // This truncates to whole jiao. For example, 8.96 gives 896 - 6 = 890,
                            // which becomes 8.90.
                            sumCountMonery = ((sumCountMonery * 100 - (sumCountMonery * 100) % 10) / 100);
                        }
                        if (RetailGlobal.PosDctMax == 0.01m)
                        {
                            // This keeps whole fen and drops anything smaller. For example, 8.963
                            // gives 896.3 - 0.3 = 896, which becomes 8.96.
                            sumCountMonery = ((sumCountMonery * 100 - (sumCountMonery * 100) % 1) / 100);
                        }
                        if (RetailGlobal.PosDctMax == 0.05m)
                        {
                            decimal _moneyCount = sumCountMonery;
                            sumCountMonery = _moneyCount;
                        }
                        if (RetailGlobal.PosDctMax == 0.5m)
                        {
                            decimal _moneyCount = sumCountMonery;
                            sumCountMonery = _moneyCount;
                        }
                    }
                    decimal spay = sumPay;
                    decimal _monery = sumCountMonery - spay;
                    // The dialog opens with the amount still due, and ReturnMoney holds the amount
                    // the cashier confirms. Zero or less ends the call.
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", _monery, false);
                    frmPayWay.ShowDialog();
                    _monery = frmPayWay.ReturnMoney;
                    if (_monery <= 0)
                    {
                        return bk;
                    }
                    // For example, 12.30 becomes 1230 fen and is sent as "000000001230".
                    monery = Convert.ToInt32(_monery * 100);//转换成分金额
                    string amount = monery.ToString().PadLeft(12, '0');//金额，前补0，金额单位为分
                    // The request fields are: type, amount, operator, an empty field, reference
                    // and machine number, each followed by '|'. With operator "01" and machine
                    // "3", a 12.30 sale sends "0|000000001230|01|||3|".
                    sItemName = "0|" + amount + "|" + terminfo1 + "|||" + cashNo + "|";
                    break;
                case "4"://退货
                    // Sell_way is set to "B" before any check, so every record this branch returns
                    // carries it.
                    bk.Sell_way = "B";
                    bk.Pay_way = "CRD";
                    bk.Card_no = "";
                    bk.Coin_no = "RMB";
                    bk.Coint_rate = 1;
                    bk.Pay_amount = 0;
                    bk.Memo = "";
                    sumCountMonery = sumCount;
                    spay = sumPay;
                    _monery = sumCountMonery - spay;
                    // The dialog starts from the original ticket number, and returnNO holds the
                    // system serial the cashier enters. That serial, with '%' appended, and the
                    // ticket number select the original payment row. A null row ends the call.
                    FrmSysTranno tranno = new FrmSysTranno(icbcrefno_old);
                    tranno.ShowDialog();
                    string sys_flow_no = tranno.returnNO;
                    era = string.Concat(sys_flow_no, '%');
                    Dictionary<string, string> r = RetailGlobal.Bll.GetFlowMoney(icbcrefno_old, era);
                    if (r == null)
                    {
                        return bk;
                    }
                    int i = 0;//是否当天交易   0--不是 1--当前
                    old_money = Convert.ToDecimal(r["pay_amount"]);
                    DateTime opDate = Convert.ToDateTime(r["oper_date"]).Date;
                    DateTime currentDate = DateTime.Now.Date;
                    // Dates are already cut to whole days, so only a difference of 0 counts as the
                    // same day; a future date does not.
                    int days = (currentDate - opDate).Days;
                    if (days >= 0 && days < 1)//今天以内
                    {
                        i = 1;
                    }
                    // A refund may never exceed the original amount, and on the same day it must
                    // equal that amount. On a later day, a smaller refund asks the cashier to
                    // confirm. With an original of 100.00, a refund of 30.00 is rejected on the
                    // same day and prompts for confirmation on a later day.
                    if (old_money >= Math.Abs(_monery))
                    {
                        if (i == 1 && old_money != Math.Abs(_monery))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bk;
                        }
                        else
                        {
                            if (old_money != Math.Abs(_monery))
                            {
                                era = "当前退货金额" + Math.Abs(_monery).ToString("###,##0.00");
                                era += "小于原单号CRD的付款金额" + old_money.ToString("###,##0.00") + "此次为部分退货，是否确认部分退货";
                                if (MsgBox.ShowYesNo(era, MessageBoxDefaultButton.Button1) == DialogResult.No)
                                {
                                    return bk;
                                }
                            }
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(_monery).ToString("###,##0.00") + "大于原单号为" + icbcrefno_old + "]的小票对应CRD的付款金额" + old_money.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bk;
                    }
                    // memo holds the serial that a successful call stored. It is right-padded with
                    // '0' to 12 characters to form the original reference.
                    oldRefNo = r["memo"];
                    oldRefNo = oldRefNo.Trim().PadRight(12, '0');      //系统参考号12位向后对齐
                    monery = Convert.ToInt32(Math.Abs(_monery) * 100);         //银联退款金额，分
                    amount = monery.ToString().PadLeft(12, '0');//金额，前补0，金额单位为分
                    // A same-day refund goes out as code "5" and a later one as code "4". Both
                    // carry the positive amount in fen and the original reference.
                    if (days >= 0 && days < 1)//撤销
                    {
                        sItemName = "5|" + amount + "|" + terminfo1 + "||" + oldRefNo + "|" + cashNo + "|";
                    }
                    else
                    {
                        sItemName = "4|" + amount+ "|" + terminfo1 + "||" + oldRefNo + "|" + cashNo + "|";
                    }
                    break;
                case "7":
                case "D":
                case "L":
                case "Z":
                    // Sign-out, "D", sign-in and "Z" send only the type, operator and machine
                    // number, with the other fields empty.
                    sItemName = tyep + "|" + "" + "|" + terminfo1 + "|" + "" + "|" + "" + "|" + cashNo + "|";
                    if (tyep == "L")
                    {
                        ib_sign_in = false;
                    }
                    break;
                case "8":
                    era = string.Concat(refNo, '%');
                    // The ticket number with '%' appended selects the stored memo, which is sent
                    // as the reference field.
                    pos_no = RetailGlobal.Bll.GetBankPayFlowMemo(era);
                    sItemName = "8" + "|" + "" + "|" + terminfo1 + "|" + "" + "|" + pos_no + "|" + cashNo + "|";
                    break;
                case "9":
                    sItemName = "9" + "|" + "" + "|" + terminfo1 + "|" + "" + "|" + "" + "|" + cashNo + "|";
                    break;
                default:
                    return bk;
            }
            #endregion

            #region 银联接口调用相关
            try
            {
                WriteYLKLog("开始调用，交易类型" + tyep);
                // print.txt is deleted before the call, so the file checked and printed afterwards
                // comes from this call. File.Delete does not fail when the file is absent.
                File.Delete(Application.StartupPath + "\\print.txt");
                StringBuilder sOut1 = new StringBuilder(sOut);
                Logger.Info("传入农行银联接口参数" + sItemName);
                // Abmcs writes its reply into the StringBuilder. The builder starts from the
                // 1024-space buffer, giving it room for the reply.
                Abmcs(sItemName, sOut1);
                sOut = sOut1.ToString();
                Logger.Info("农行接口返回参数" + sOut);
                WriteYLKLog("调用完成");
            }
            catch (Exception ee)
            {
                // After an error, sOut still holds only spaces, so the length check below returns
                // the blank record.
                Logger.Error(ee);
                MsgBox.Show("连接银联pos失败！");
            }
            #endregion
            // The reply must have at least nine '|' fields. Field 0 is the code, 2 the card
            // number, 3 the amount in fen, 4 the serial and 8 the message. A shorter reply returns
            // at once, which also skips printing.
            string[] ssOutArray = sOut.Split('|');
            if (ssOutArray.Length < 9) return bk;
            string retcode = ssOutArray[0];
            #region 银联接口返回值存储
            string card_no = ssOutArray[2];	//刷卡卡号
            // The amount in fen; an empty value counts as 0, for example "1230" gives 12.30.
            string amountFen = ssOutArray[3];	//交易金额（分）
            string	smID = ssOutArray[4];		//流水（小票）号
            string retmsg = ssOutArray[8];
            WriteYLKLog("调用存在返回值：" + retcode);
            // Only "00" counts as success. Memo stores only the serial, which a later refund reads
            // back from the saved payment row as its original reference.
            if (retcode == "00")
            {//交易成功
                RetailGlobal.Bll.WriteSysLog("农行银联接口交易成功");
                WriteYLKLog("交易成功返回值记录：" + amountFen + "|" + smID + card_no);

                decimal repeMoney;
                // The amount field is checked for emptiness before it is converted.
                if (amountFen.Length == 0 || amountFen == "")
                {
                    amountFen = "0";
                }
                repeMoney = Math.Round(Convert.ToDecimal(amountFen) / 100, 2);      //银联扣款金额
                string dat = smID;//流水（小票）号
                bk.Card_no = card_no;
                bk.Pay_way = "CRD";
                bk.Pay_amount = repeMoney;
                bk.Memo = dat;
                bk.Coin_no = "RMB";
                bk.Coint_rate = 1;
                if (type == "L")//签到 
                    ib_sign_in = true;
                ib_print = true;
            }
            else
            {
                // A failed sign-in shows no message here, because SelectBankFunc reports the
                // result itself.
                if (type == "L")
                {
                }
                else
                {
                    MsgBox.Show("交易失败 代码: " + retcode + " 原因：" + retmsg, RetailGlobal.AppTitle);
                }
            }
            #endregion
            #region 银联接口重新打印相关方法
            // Sign-out and sign-in print nothing. Detail and "Z" print Settle.txt. Every other
            // code prints print.txt, after logging whether the terminal created that file.
            switch (tyep)
            {
                case "7"://签退
                case "L":
                    break;
                case "9"://交易明细
                case "Z":
                    WriteYLKLog("交易打印");
                    string printFileName = "Settle.txt";
                    PrintBank(printFileName, "");
                    WriteYLKLog("打印完毕");
                    break;
                default:
                    WriteYLKLog("交易打印");
                    string stmp = Path.Combine(Application.StartupPath, "print.txt");
                    RetailGlobal.Bll.WriteSysLog("农行银联接口" + (File.Exists(stmp) ? "已" : "未") + "生成print.txt");
                    printFileName = "print.txt";
                    if (type == "0") PrintBank(printFileName, ""); else PrintBank(printFileName, "");
                    WriteYLKLog("打印完毕");
                    break;
            }
            #endregion
            // The record carries the reply's card number, amount and serial only after "00".
            // Otherwise it keeps the blank starting values, plus Sell_way for a refund.
            return bk;
        }
        #endregion
    }
}

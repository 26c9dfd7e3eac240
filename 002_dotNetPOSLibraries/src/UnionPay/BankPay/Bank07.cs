/*
 * Drives a serial card terminal through a native library for sales and voids. Each transaction
 * opens the port with the number and timeout from the local ini file, makes one library call,
 * closes the port, and then reads fixed positions from the output buffer into a Bank model. Sales
 * take their amount from a payment dialog; voids first check the refund against the original
 * payment record. Progress is appended to a local log through Write_test, and any abort or failed
 * result returns a model with Pay_amount 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.BLL;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank07 : UnionPayBase, IUnionPay
    {
        #region 新大陆pos
        //nlnxsw.dll为PC串口/USB交易动态链接库
        /// 打开串口输入返回为打开串口成功0
        /// nCom 串口号(0~4)
        /// nTimeOut 通讯超时时间(3000~60000 ms)
        /// @return -1 打开串口失败 0 打开串口成功 
        [DllImport("nlnxsw.dll", EntryPoint = "NL_OpenCom")]
        private static extern int NL_OpenCom(int nCom, int nTimeOut);

        /// 关闭com口
        [DllImport("nlnxsw.dll", EntryPoint = "NL_CloseCom")]
        private static extern bool NL_CloseCom();

        /// 消费撤销
        /// stroldtrace 原交易流水号
        /// pszOut 输出信息
        /// strlen 输出信息总长度
        [DllImport("nlnxsw.dll", EntryPoint = "NL_VoidSale")]
        private static extern int NL_VoidSale(string strOldTrace, System.Text.StringBuilder pszOut, ref int nlen);

        /// 消费交易
        /// strIn-输入值"JE"
        /// strOut输出
        /// strlen 输出信息总长度
        /// @return 返回失败代码<> 0
        [DllImport("nlnxsw.dll", EntryPoint = "NL_MagSale")]
        private static extern int NL_MagSale(string strin, System.Text.StringBuilder strout, ref int nlen);

        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
           
        }

        /// <summary>
        /// A sale uses only the due and paid totals; the amount itself is confirmed in a dialog.
        /// </summary>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = callanex_MagSale(sumCount, sumPay);
            return retModel;
        }

        /// <summary>
        /// A void passes flowNo as the original ticket reference used to find the earlier card
        /// payment.
        /// </summary>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = callanex_VoidSale(sumCount, sumPay, flowNo);
            return retModel;
        }

        /// <summary>
        /// Appends one line per call: the time as yyyy-MM-dd HH:mm:ss, then "start:", the message
        /// and tabs. FileMode.Append creates the file when it is missing. There is no exception
        /// handling, so an I/O error propagates into the transaction that logged.
        /// </summary>
        public void Write_test(string strLog)
        {
            string path = "c:\\07新大陆接口日志.txt";
            FileStream fs = new FileStream(path, FileMode.Append, FileAccess.Write);//创建写入文件 
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "start:" + strLog + "\t\t\t"); //开始写入值 
            sw.Close();
            fs.Close();
        }

        #region 处理判断方法

        /// POS磁条卡退货
        private Bank callanex_VoidSale(decimal sumCount, decimal sumPay, string refNo)
        {
            // Any exit before a "00" reply returns this model with Sell_way "B", Pay_amount 0 and
            // an empty Card_no.
            Bank retModel = new Bank();

            string ls_temp;
            decimal ldec_needpay_card, ldec_had_pay_card, ldec_temp;
            string ls_rescode, ls_cardno, ls_sysrefno, ls_consume, ls_TraceNO, ls_tran_amt;

            int li_ret;
            ldec_needpay_card = sumCount;
            string i_refno = refNo;
            string lstr_trace = Space(1024);

            retModel.Sell_way = "B";
            retModel.Pay_way = "CRD";
            retModel.Card_no = "";
            retModel.Coin_no = "RMB";
            retModel.Coint_rate = 1;
            retModel.Pay_amount = 0m;
            retModel.Memo = "";

            ldec_had_pay_card = sumPay;
            decimal ldec_tmp = ldec_needpay_card - ldec_had_pay_card;//应付-已付

            // The number the user enters serves twice: with "%" appended it goes to GetFlowMoney
            // along with the reference, and unchanged it is the trace number sent to NL_VoidSale.
            FrmSysTranno w_sys_tranno = new FrmSysTranno(i_refno);
            w_sys_tranno.ShowDialog();

            ls_TraceNO = w_sys_tranno.returnNO;

            ls_temp = ls_TraceNO + '%';
            Write_test("退货流水号ls_temp：" + ls_temp);
            Dictionary<string, string> d3 = RetailGlobal.Bll.GetFlowMoney(i_refno, ls_temp);
            if (d3 == null)
                return retModel;

            int adi_delete = 0;
            ldec_temp = Convert.ToDecimal(d3["pay_amount"]);
            Write_test("退货ldec_needpay_card：" + ldec_temp.ToString());
            DateTime operDT1 = Convert.ToDateTime(d3["oper_date"]);
            Write_test("退货operDT：" + operDT1.ToString());
            DateTime operDT2 = System.DateTime.Now.Date;
            DateTime operDT3 = operDT1.Date;
            TimeSpan datedelta = operDT2 - operDT3;
            int newDelta = datedelta.Days;
            // The same-day test compares calendar dates only: a payment made yesterday at 23:59 is
            // one day old a minute later.
            if (newDelta >= 0 && newDelta < 1)
            {
                adi_delete = 1;
            }
            // The refund, the absolute value of due minus paid, may not exceed the original card
            // payment, and on the same day it must equal it. Example: with an original of 100.00,
            // a refund of 60.00 is refused today but allowed later.
            if (ldec_temp >= Math.Abs(ldec_tmp))
            {
                if (adi_delete == 1 && ldec_temp != Math.Abs(ldec_tmp))
                {
                    MsgBox.Show("当天撤消银联卡付款，必须全退！");
                    return retModel;
                }
            }
            else
            {
                MsgBox.Show("当前退货金额" + Math.Abs(ldec_tmp).ToString("###,##0.00") +
                                  "大于原单号为" + i_refno + "]的小票对应CRD的付款金额" +
                                  ldec_temp.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                return retModel;
            }

            int li_num = 0;
            int li_len_NL_OpenCom = 0;
            int li_len_NL_VoidSale = 0;
            // Port number and timeout come from the local ini file, defaulting to 1 and 10000 ms; a
            // failed parse leaves 0.
            int.TryParse(IniFileHelper.GetLocalSysParam("pos", "banckcard_comno", "1", RetailGlobal.InitFile), out li_num);
            int.TryParse(IniFileHelper.GetLocalSysParam("pos", "nl_timeout", "10000", RetailGlobal.InitFile), out li_len_NL_OpenCom);

            // A nonzero result, -1 when the port fails to open, aborts before any transaction, so
            // this path needs no close.
            li_ret = NL_OpenCom(li_num, li_len_NL_OpenCom);
            if (li_ret != 0)
                return retModel;

            ls_tran_amt = Space(1024);
            ls_temp = Convert.ToInt32(ldec_tmp * 100).ToString().PadLeft(12, '0');

            System.Text.StringBuilder strout = new System.Text.StringBuilder(ls_tran_amt);

            // li_len_NL_VoidSale receives the output length reported by the library and is only
            // logged.
            li_ret = NL_VoidSale(ls_TraceNO, strout, ref li_len_NL_VoidSale);

            Write_test("退货ll_ret：" + li_ret.ToString());
            Write_test("退货li_len：" + li_len_NL_VoidSale.ToString());
            lstr_trace = strout.ToString();
            Write_test("退货ls_out：" + lstr_trace.ToString());
            // The port is closed right after the call and before the result is checked, so both
            // the success and failure paths release it.
            NL_CloseCom();
            if (li_ret != 0)
            {
                return retModel;
            }
            // The reply holds the code at 0-1, card number at 2-11, system reference at 12-23,
            // amount in cents at 34-45 and trace number at 46-51. The trace from the reply
            // replaces the entered one and ends up in Memo.
            if (lstr_trace.Substring(0, 2) == "00")
            {
                ls_cardno = lstr_trace.Substring(2, 10);
                ls_sysrefno = lstr_trace.Substring(12, 12);
                ls_consume = lstr_trace.Substring(34, 12);
                ls_TraceNO = lstr_trace.Substring(46, 6);
                ls_rescode = "00";
            }
            else
            {
                return retModel;
            }

            if (ls_rescode == "00")
            {
                ldec_temp = Math.Round((Convert.ToDecimal(ls_consume) / 100), 2);
                retModel.Card_no = ls_cardno;
                retModel.Pay_way = "CRD";
                retModel.Pay_amount = ldec_temp;
                retModel.Memo = ls_TraceNO;
                retModel.Coin_no = "RMB";
                retModel.Coint_rate = 1;
            }
            return retModel;
        }

        /// <summary>
        /// Takes the due amount, applies the rounding step, confirms the card amount in a dialog,
        /// runs one sale on the terminal and fills the model from the reply.
        /// </summary>
        private Bank callanex_MagSale(decimal sumCount,decimal sumPay)
        {
            Bank retModel = new Bank();

            decimal ldec_needpay_card = sumCount;
            string ls_rescode, ls_cardno, ls_temp, ls_sysrefno, ls_consume, ls_systracdno;
            decimal ldec_temp;
            int li_ret;

            string lstr_trace = Space(1024);
            System.Text.StringBuilder strout = new System.Text.StringBuilder();
            strout.Append(lstr_trace);

            retModel.Card_no = "";
            retModel.Pay_way = "CRD";
            retModel.Pay_amount = 0M;
            retModel.Memo = "";
            retModel.Coin_no = "RMB";
            retModel.Coint_rate = 1;

            // A due amount of zero or less returns before any dialog or port access.
            if (ldec_needpay_card <= 0) return retModel;

            if (!RetailGlobal.IsPayAsSaleTotalAmt)
            {
                if (RetailGlobal.PosDctMax == 0.1m)
                {
                    // With a 0.1 step, 12.34 gives 1234 - 4 = 1230, so 12.30.
                    ldec_needpay_card = (ldec_needpay_card * 100 - ldec_needpay_card * 100 % 10) / 100;
                }
                if (RetailGlobal.PosDctMax == 0.01m)
                {
                    // Step 0.01 keeps whole fen: 12.34 stays 12.34.
                    ldec_needpay_card = (ldec_needpay_card * 100 - ldec_needpay_card * 100 % 1) / 100;
                }
            }

            decimal ldec_had_pay_card = sumPay;
            decimal ldec_tmp = ldec_needpay_card - ldec_had_pay_card;//应付-已付

            // The dialog is preset to due minus paid; the amount the user confirms in ReturnMoney
            // replaces it, and zero or less aborts.
            FrmPayWay w_pay_way = new FrmPayWay("CRD", ldec_tmp, false);
            w_pay_way.ShowDialog();

            ldec_tmp = w_pay_way.ReturnMoney;
            if (ldec_tmp <= 0) return retModel;


            int li_num = 0;
            int li_len_NL_OpenCom = 0;
            int li_len_NL_MagSale = 0;
            int.TryParse(IniFileHelper.GetLocalSysParam("pos", "banckcard_comno", "1", RetailGlobal.InitFile), out li_num);
            int.TryParse(IniFileHelper.GetLocalSysParam("pos", "nl_timeout", "10000", RetailGlobal.InitFile), out li_len_NL_OpenCom);

            li_ret = NL_OpenCom(li_num, li_len_NL_OpenCom);

            Write_test("NL_OpenComll_ret：" + li_ret.ToString());
            if (li_ret != 0)
                return retModel;

            string ls_out = Space(1024);
            // The amount goes in cents, zero-padded to 12 digits: 25.50 becomes 000000002550. This
            // string is the sale request.
            ls_temp = Convert.ToInt32(ldec_tmp * 100).ToString().PadLeft(12, '0');
            // 小数点乘后可能精度出错
            System.Text.StringBuilder Hstr_out = new System.Text.StringBuilder(ls_out);

            li_ret = NL_MagSale(ls_temp, Hstr_out, ref li_len_NL_MagSale);
            ls_temp = Hstr_out.ToString();
            Write_test("ll_ret：" + li_ret.ToString());
            Write_test("ll_len：" + li_len_NL_MagSale.ToString());
            Write_test("返回值：" + ls_temp);

            // The port is closed before the result is checked, as in the void path.
            NL_CloseCom();
            if (li_ret != 0)
            {
                return retModel;
            }
            ls_rescode = ls_temp.Substring(0, 2);
            Write_test("ls_rescode：" + ls_rescode);
            if (ls_rescode == "00")
            {
                // Uses the same reply layout as the void; the six-character trace number at 46-51
                // goes into Memo.
                ls_cardno = ls_temp.Substring(2, 10);
                Write_test("ls_cardno：" + ls_cardno);
                ls_sysrefno = ls_temp.Substring(12, 12);
                Write_test("ls_sysrefno：" + ls_sysrefno);
                ls_consume = ls_temp.Substring(34, 12);
                Write_test("ls_consume：" + ls_consume);
                ls_systracdno = ls_temp.Substring(46, 6);
                Write_test("ls_systracdno：" + ls_systracdno);
                ldec_temp = Convert.ToDecimal(ls_consume);
                // A "00" reply with a zero amount is treated as no payment.
                if (ldec_temp == 0)
                {
                    return retModel;
                }
            }
            else
            {
                return retModel;
            }

            if (ls_rescode == "00")
            {
                Write_test("记录付款流水：");
                ldec_temp = Math.Round((Convert.ToDecimal(ls_consume) / 100), 2);
                retModel.Card_no = ls_cardno;
                retModel.Pay_way = "CRD";
                retModel.Pay_amount = ldec_temp;
                retModel.Memo = ls_systracdno;
                retModel.Coin_no = "RMB";
                retModel.Coint_rate = 1;
            }
            return retModel;
        }
        #endregion
        #endregion
    }
}

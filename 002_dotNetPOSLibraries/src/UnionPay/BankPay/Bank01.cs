/*
 * Runs UnionPay sign-in, settlement, query, sale and refund by calling card_trans in LibSand.dll
 * with a fixed-position request string and reading a fixed-width reply. Each operation reads the
 * port number from the local ini file. It builds the request from a transaction code, the till and
 * cashier numbers, an amount in fen and the last six characters of the receipt number, and passes
 * a 285-space buffer for the reply. A sale stores the reply's trace number and batch in Memo as
 * "trace/batch". A later refund finds that record by the trace number the cashier types and splits
 * Memo back apart. Failures are shown to the cashier, and the returned record keeps a zero amount.
 */
using System;
using System.Text;
using System.Collections.Generic; 

using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.BLL;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank01 : UnionPayBase, IUnionPay
    {
        #region 私有方法

        /// <summary>
        /// Takes the port number and the request text, and fills the StringBuilder with the reply.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("LibSand.dll")]
        private static extern void card_trans(int com, string upData, StringBuilder downData);

        #endregion


        #region IUNIONPAY接口方法


        /// <summary>
        /// 银联卡签到
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            // Sign-in is the default. The cashier's choice can switch it to query or settlement,
            // and any unmatched choice keeps sign-in.
            string bail_type = "91";

            string UnionPaytype = string.Empty;
            string errshow = string.Empty;
            SelectUnionPayFunc(ref UnionPaytype,ref errshow);
            switch (UnionPaytype)
            {
                case "1":
                    bail_type = "91";  //签到
                    break;
                case "2":
                    bail_type = "80";   //查询
                    break;
                case "3":
                    bail_type = "92";    //结算
                    break;
                default:
                    break;
            }

            // The port comes from banckcard_comno, default 1. A non-numeric value throws.
            int i = Convert.ToInt32(IniFileHelper.GetLocalSysParam("pos", "banckcard_comno", "1"));
            // Fields are placed by position, and cashNo and cashierNo are not padded, so their
            // lengths shift every later field. The amount field here is twelve zeros.
            string str = "A0";
            str = str + bail_type;
            str = str + "01";
            str = str + "0000" + cashNo;
            str = str + "00" + cashierNo;
            str = str + "000000000000";
            // flowNo must have at least six characters, or Substring throws.
            str = str + flowNo.Substring(flowNo.Length - 6, 6);
            str = str + " ";
            str = str + " ";
            string strOut = Space(285);
            StringBuilder cmdPackOut = new StringBuilder(strOut);
            card_trans(i, str, cmdPackOut);
            string dataBuf = cmdPackOut.ToString();
            // The reply code is in characters 6–7 and the message in 8–47. "00" means success;
            // anything else is shown together with the message.
            string respond_code = dataBuf.Substring(6, 2);
            string strshow = dataBuf.Substring(8, 40);
            string tmp = "";
            if (bail_type == "91")
            {
                tmp = "签到";
            }
            else if (bail_type == "92")
            {
                tmp = "结算";
            }
            else
            {
                tmp = "查询";
            }
            if (respond_code == "00")
                MsgBox.Show("银联接口" + tmp + "成功。", "提示");
            else
                MsgBox.Show("银联接口" + tmp + "失败，返回码：" + respond_code + "，返回信息：" + strshow, RetailGlobal.AppTitle);

        }


        /// <summary>
        /// 银联卡消费
        /// </summary>
        /// <returns></returns>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank BankInfo = this.UseBankCardPay(sumCount, sumPay, cashNo, cashierNo, flowNo);
                
            return BankInfo;
        }

        /// <summary>
        /// 银联卡撤消
        /// </summary>
        /// <returns></returns>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank BankInfo = this.UseBankCardRet(sumCount, sumPay, cashNo, cashierNo, flowNo);

            return BankInfo;
        }

        /// <summary>
        /// Refund flow. The cashier types the original system trace number and the matching card
        /// payment is looked up. The refund is sent as a void (40) on the same day or as a return
        /// (50) on a later day.
        /// </summary>
        private Models.Bank UseBankCardRet(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo)
        {
            Models.Bank BankInfo = new Models.Bank();

            BankInfo.Sell_way = "B";
            BankInfo.Pay_way = "CRD";
            BankInfo.Card_no = "";
            BankInfo.Coin_no = "RMB";
            BankInfo.Coint_rate = 1;
            BankInfo.Pay_amount = 0;
            BankInfo.Memo = "";

            decimal countMoney = sumCount;
            decimal removeMoney = sumPay;
            string Tranceive = flowNo;
            string CRD_TraceNo2 = "%";//CRD + 系统流水号
            decimal Money = countMoney - removeMoney;

            // The dialog collects the trace number from the original slip. An empty entry cancels
            // the refund.
            FrmSysTranno direct = new FrmSysTranno(Tranceive);
            direct.ShowDialog();
            string lsh = direct.returnNO;

            if (lsh.Equals("") || string.IsNullOrEmpty(lsh)) return BankInfo;//30秒钟查询后再退得先锁定系统流水号

            // Matches memos that start with the typed number, the trace part that the sale stores
            // first.
            CRD_TraceNo2 = lsh + '%';//CRD + 系统流水号

            Dictionary<string, string> fhk = RetailGlobal.Bll.GetFlowMoney(Tranceive, CRD_TraceNo2);

            if (fhk == null) return BankInfo;

            // A zero pay_amount means this receipt has no card payment with that trace number.
            if (Convert.ToDecimal(fhk["pay_amount"]) == 0) //  
            {
                MsgBox.Show("原单号为[" + Tranceive + "]的小票付款记录中不存在系统流水号为[" + lsh + "]的银联卡付款，请重新录入银联签单的系统流水号！", RetailGlobal.AppTitle);
                    return BankInfo;
            }

            string EndUserType = "";//
            decimal sale_total_amt = Convert.ToDecimal(fhk["pay_amount"]);


            int isSameDate = 0;//用来判断是否是当天操作

            // Only calendar dates are compared. A payment at 23:59 yesterday refunded today is
            // therefore a return, not a void.
            DateTime OldOperDate = Convert.ToDateTime(fhk["oper_date"]);
            DateTime NewOperDate = System.DateTime.Now.Date;

            DateTime oper_date = Convert.ToDateTime(OldOperDate.Date);
            TimeSpan dateDiff = NewOperDate - oper_date;
            int DayDiff = dateDiff.Days;

            // A difference of 0 days gives a void. Any other value, including an original date
            // later than today, gives a return.
            if (DayDiff >= 0 && DayDiff < 1)
            {
                EndUserType = "40";//撤消
                isSameDate = 1;
            }
            else
            {
                EndUserType = "50";//退货
                isSameDate = 0;
            }

            // The refund, Math.Abs(Money), may not exceed the original amount, and a same-day void
            // must equal it exactly. For example, an original 100.00 with 30.00 to refund is
            // refused today but is sent as a 30.00 return on a later day.
            if (sale_total_amt >= Math.Abs(Money))
            {
                if (isSameDate == 1)
                {
                    if (sale_total_amt != Math.Abs(Money))
                    {
                        MsgBox.Show("当天撤消银联卡付款，必须全退！");
                        return BankInfo;
                    }
                }
            }
            else
            {
                MsgBox.Show("当前退货金额" + Math.Abs(Money).ToString("###,##0.00")
                           + "大于原单号为" + Tranceive + "]的小票对应CRD的付款金额" + sale_total_amt.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                return BankInfo;
            }

            string TransAmount = "";
            // The amount is in fen, zero-padded to twelve digits: 30.00 gives "000000003000".
            // Convert.ToInt32 rounds any fraction of a fen to the nearest even value.
            TransAmount = Convert.ToInt32(Math.Abs(Money) * 100).ToString().PadLeft(12, '0');

            // Memo is split at '/' into trace and batch. Fewer than two parts leaves nothing to
            // send, and the refund stops.
            string[] Crd_TraceNo = (fhk["memo"]).Split('/');
            string TraceNo = "";
            string TransDate = "";

            if (Crd_TraceNo.Length > 1)
            {
                TraceNo = Crd_TraceNo[0];
                TransDate = Crd_TraceNo[1];
            }
            else
            {
                MsgBox.Show("系统流水号" + lsh + "有误！", RetailGlobal.AppTitle);
                return BankInfo;
            }


            int i = Convert.ToInt32(IniFileHelper.GetLocalSysParam("pos", "banckcard_comno", "1"));
            string str = "A0";
            str = str + EndUserType;
            str = str + "01";
            str = str + "0000" + cashNo;
            str = str + "00" + cashierNo;
            str = str + TransAmount;
            str = str + flowNo.Substring(flowNo.Length - 6, 6);
            str = str + TraceNo;

            // A void ends with the trace number. A return also sends the batch followed by the
            // original month and day.
            if (EndUserType == "40")//撤消
            {
                str = str + "";
            }
            else
            {
                // For a return, the original payment's month and day are appended after the stored
                // batch value: batch "000123" paid on 7 March gives "0001230307".
                TransDate = TransDate + OldOperDate.Month.ToString().PadLeft(2, '0') + OldOperDate.Day.ToString().PadLeft(2, '0');
                str = str + TransDate;
            }

            string strOut = Space(285);
            StringBuilder cmdPackOut = new StringBuilder(strOut);
            card_trans(i, str, cmdPackOut);
            string dataBuf = cmdPackOut.ToString();
            // Each reply field is read from a pair of SubChar offsets: code 6–8, message 8–48,
            // amount 60–72, card 141–160, batch 190–202 and trace 214–220.
            string[] rtn = SIString.toStringArray(dataBuf);
            string respond_code = UnionPayBase.SubChar(rtn, 8).Replace(UnionPayBase.SubChar(rtn, 6), "");
            string item_Text = UnionPayBase.SubChar(rtn, 48).Replace(UnionPayBase.SubChar(rtn, 8), "");
            //SERIAL_NO（消费）：向收款机提供授权码。
            string SERIAL_NO = UnionPayBase.SubChar(rtn, 72).Replace(UnionPayBase.SubChar(rtn, 60), "");
            string card_no = UnionPayBase.SubChar(rtn, 160).Replace(UnionPayBase.SubChar(rtn, 141), "");
            string BATTCH_TO = UnionPayBase.SubChar(rtn, 202).Replace(UnionPayBase.SubChar(rtn, 190), "");
            string TRANCEIVE_ID = UnionPayBase.SubChar(rtn, 220).Replace(UnionPayBase.SubChar(rtn, 214), "");
            if (respond_code == "00")
            {

                // The amount comes back in fen, so "3000" becomes 30.00. A non-numeric value
                // throws, and nothing in this method catches it.
                decimal SeriaNo = Math.Round(Convert.ToDecimal(SERIAL_NO) / 100, 2);
                // Stored as trace/batch, the layout that the refund lookup splits on.
                string Crd_TraceNo3 = TRANCEIVE_ID + '/' + BATTCH_TO;
                BankInfo.Card_no = card_no;
                BankInfo.Pay_way = "CRD";
                BankInfo.Pay_amount = SeriaNo;
                BankInfo.Memo = Crd_TraceNo3;
                BankInfo.Coin_no = "RMB";
                BankInfo.Coint_rate = 1;
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + respond_code + " 原因：" + item_Text, RetailGlobal.AppTitle);
            }
            return BankInfo;

        }


        /// <summary>
        /// Sale flow. The total is cut down to the PosDctMax step as in the refund's sibling class,
        /// and the cashier confirms the amount in FrmPayWay. Transaction code 30 is then sent, and
        /// the reply is parsed as in the refund.
        /// </summary>
        private Models.Bank UseBankCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo)
        {
            Models.Bank BankInfo = new Models.Bank();

            BankInfo.Card_no = "";
            BankInfo.Pay_way = "CRD";
            BankInfo.Pay_amount = 0;
            BankInfo.Memo = "";
            BankInfo.Coin_no = "RMB";
            BankInfo.Coint_rate = 1;


            decimal countMoney = sumCount;
            // A zero or negative total returns the defaults. Sell_way is never set on this record.
            if (sumCount <= 0) { return BankInfo; }

            // With PosDctMax 0.1, 12.37 becomes 12.30. With 0.05, 0.5 or any unlisted value, the
            // amount is left unchanged.
            if (!RetailGlobal.IsPayAsSaleTotalAmt)
            {
                if (RetailGlobal.PosDctMax == 0.1M) { countMoney = ((countMoney * 100) - (countMoney * 100) % 10) / 100; } //PosDctMax当前系统计算可用金额类型:0.01元 0.1元 1元 5元 10元 0:有四舍五入 -1:无四舍五入
                if (RetailGlobal.PosDctMax == 0.01M) { countMoney = ((countMoney * 100) - (countMoney * 100) % 1) / 100; }
                if (RetailGlobal.PosDctMax == 0.05M) { decimal s1 = countMoney; countMoney = s1; }
                if (RetailGlobal.PosDctMax == 0.5M) { decimal s1 = countMoney; countMoney = s1; }
            }

            decimal removeMoney = sumPay;

            decimal Money = countMoney - removeMoney;

                // The dialog starts at the outstanding amount. Whatever amount the cashier
                // confirms is charged, and zero or less cancels.
                FrmPayWay card = new FrmPayWay("CRD", Money, false);
                card.ShowDialog();

                Money = card.ReturnMoney;
                if (Money <= 0) return BankInfo;
            
            string TransAmount = "";
            // For example, 12.30 becomes "000000001230".
            TransAmount = Convert.ToInt32(Money * 100).ToString().PadLeft(12, '0');


            int i = Convert.ToInt32(IniFileHelper.GetLocalSysParam("pos", "banckcard_comno", "1"));
            string str = "A0";
            str = str + "30";
            str = str + "01";
            str = str + "0000" + cashNo;

            str = str + "00" + cashierNo;
            str = str + TransAmount;
            str = str + flowNo.Substring(flowNo.Length - 6, 6);
            str = str + " ";
            str = str + " ";

            string strOut = Space(285);
            StringBuilder cmdPackOut = new StringBuilder(strOut);
            card_trans(i, str, cmdPackOut);
            string dataBuf = cmdPackOut.ToString();

            string[] rtn = SIString.toStringArray(dataBuf);

            string respond_code = UnionPayBase.SubChar(rtn, 8).Replace(UnionPayBase.SubChar(rtn, 6), "");
            string item_Text = UnionPayBase.SubChar(rtn, 48).Replace(UnionPayBase.SubChar(rtn, 8), "");
            //SERIAL_NO（消费）：向收款机提供授权码。
            string SERIAL_NO = UnionPayBase.SubChar(rtn, 72).Replace(UnionPayBase.SubChar(rtn, 60), "");
            string card_no = UnionPayBase.SubChar(rtn, 160).Replace(UnionPayBase.SubChar(rtn, 141), "");
            string BATTCH_TO = UnionPayBase.SubChar(rtn, 202).Replace(UnionPayBase.SubChar(rtn, 190), "");
            string TRANCEIVE_ID = UnionPayBase.SubChar(rtn, 220).Replace(UnionPayBase.SubChar(rtn, 214), "");
            if (respond_code == "00")
            {
               
                // SERIAL_NO holds the charged amount in fen, and it is converted back to yuan with
                // two decimals.
                decimal SeriaNo = Math.Round(Convert.ToDecimal(SERIAL_NO) / 100, 2);

                // The refund's lookup later matches the first part and splits at '/'.
                string Crd_TraceNo = TRANCEIVE_ID + '/' + BATTCH_TO;

                BankInfo.Card_no = card_no;
                BankInfo.Pay_way = "CRD";
                BankInfo.Pay_amount = SeriaNo;
                BankInfo.Memo = Crd_TraceNo;
                BankInfo.Coin_no = "RMB";
                BankInfo.Coint_rate = 1;

            }
            else
            {
                MsgBox.Show("交易失败 代码: " + respond_code + " 原因：" + item_Text,RetailGlobal.AppTitle);
               
            }

            return BankInfo;

        }



        #endregion
    }
}

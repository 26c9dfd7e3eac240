/*
 * Runs UnionPay card sign-in, sale and refund through an XML request/reply exchange with the
 * upbank object, then prints the slip file named in the reply. Each public operation builds a
 * request with SetXML, sends it with upbank.Request and passes the reply to SetOutBank. SetOutBank
 * writes the shared fields succ, errMsg, printFileName and printNum. The caller then reads succ
 * and errMsg and resets both, so one transaction's result does not carry into the next call.
 * PrintBank00 then uses printFileName and printNum. BankSetup sets the sitest flag on upbank from
 * the local ini file and calls its Setup.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;

using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.BLL;

using System.Text;


namespace dotNetPOS.Libraries.UnionPay.BankPay
{
  public class Bank00 : UnionPayBase, IUnionPay
   {
        /// <summary>
        /// Path of the slip named by the last successful reply. It is emptied at the start of every
        /// SetOutBank, and callers skip printing while it is empty.
        /// </summary>
        private string printFileName = string.Empty;
        /// <summary>
        /// Number of copies to print, copied from upbank only after a successful reply. Zero or
        /// less makes PrintBank00 print nothing.
        /// </summary>
        private int printNum = 0;

        /// <summary>
        /// Set from the reply's Response node. SetOutBank treats only 0 as failure, but
        /// SelectBankFunc prints only on exactly 1.
        /// </summary>
        private int succ = 0; //交易是否成功

        /// <summary>
        /// Taken from the reply's MessageText node. Callers show 未知 when it is empty.
        /// </summary>
        private string errMsg = string.Empty; //错误信息

        velbeRio.UnionPayBank upbank = new velbeRio.UnionPayBank();

        public void BankSetup()
        {
            //是否是测试机
            string sitest = IniFileHelper.GetLocalSysParam("pos", "sissbank", "0");

            // An ini value of "1" sets sitest to false. Any other value, including the default
            // "0", sets it to true.
            upbank.sitest = sitest == "1" ? false : true;

            upbank.Setup();
           
        }

        /// <summary>
        /// 银联卡签到
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            try
            {


                // Sign-in uses transaction type "0" with a zero amount and an empty memo and date,
                // so SetXML stamps the current time.
                string XMLdata = SetXML("0", cashNo, cashierNo, flowNo, 0, "", "");

                string replyXml = string.Empty;

                replyXml = upbank.Request(XMLdata);

                dotNetPOS.Libraries.Models.Bank bank = new dotNetPOS.Libraries.Models.Bank();
                // SetOutBank is called here for its effect on succ, errMsg and the print fields.
                // The Bank record it fills is not used afterwards.
                bank = SetOutBank(replyXml, bank);
                // Only a Response of exactly 1 prints. Other non-zero values pass SetOutBank's
                // success check but print nothing here.
                if (succ == 1)
                {
                    if (!string.IsNullOrEmpty(printFileName)) PrintBank00(printFileName, "");
                }

                //重置交易参数
                succ = 0;
                errMsg = string.Empty;
            }
            catch (Exception ex)
            {

                // Failures, including malformed reply XML, are only logged, and nothing is shown
                // to the cashier.
                Logger.Error(ex);
            }

        }

        /// <summary>
        /// 银联卡消费
        /// </summary>
        /// <returns></returns>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // These defaults are what every early exit returns. A zero Pay_amount tells the caller
            // that nothing was charged.
            Models.Bank BankInfo = new Models.Bank();

            BankInfo.Sell_way = "A";
            BankInfo.Card_no = "";
            BankInfo.Pay_way = "CRD";
            BankInfo.Pay_amount = 0;
            BankInfo.Memo = "";
            BankInfo.Coin_no = "RMB";
            BankInfo.Coint_rate = 1;

            try
            {
                decimal countMoney = sumCount;
                if (countMoney <= 0) { return BankInfo; }

                // Unless the payment must equal the sale total, the total is cut down (not
                // rounded) to the PosDctMax step. With 0.1, 12.37 becomes (1237 - 7) / 100 =
                // 12.30. With 0.05, 0.5 or any unlisted value, the amount is left as it is.
                if (!RetailGlobal.IsPayAsSaleTotalAmt)
                {
                    if (RetailGlobal.PosDctMax == 0.1M) { countMoney = ((countMoney * 100) - (countMoney * 100) % 10) / 100; } //PosDctMax当前系统计算可用金额类型:0.01元 0.1元 1元 5元 10元 0:有四舍五入 -1:无四舍五入
                    // Keeps whole fen: 12.37 stays 12.37.
                    if (RetailGlobal.PosDctMax == 0.01M) { countMoney = ((countMoney * 100) - (countMoney * 100) % 1) / 100; }
                    if (RetailGlobal.PosDctMax == 0.05M) { decimal s1 = countMoney; countMoney = s1; }
                    if (RetailGlobal.PosDctMax == 0.5M) { decimal s1 = countMoney; countMoney = s1; }
                }

                decimal removeMoney = sumPay;

                // Charges only what is still owed: sale total after rounding minus what is already
                // paid. A zero or negative balance returns without calling the terminal.
                decimal Money = countMoney - removeMoney;
                if (Money <= 0)
                {
                    return BankInfo;
                }


                // Type "11" is the sale. The empty memo and date make SetXML stamp the current
                // time.
                string XMLdata = SetXML("11", cashNo, cashierNo, flowNo, Money, "", "");

                string replyXml = string.Empty;

                replyXml = upbank.Request(XMLdata);

                 // SetOutBank writes the card number, amount and memo into this same object only
                 // when succ is non-zero, so a failed reply leaves the defaults.
                 BankInfo = SetOutBank(replyXml, BankInfo);

                 if (succ == 0) MsgBox.Show("交易失败：原因：" + (string.IsNullOrEmpty(errMsg) ? ("未知") : errMsg));

                 //重置交易参数
                 succ = 0;
                 errMsg = string.Empty;

                 // This runs even after a failure. SetOutBank clears printFileName first and sets
                 // it only on success, so only a successful sale prints.
                 if (!string.IsNullOrEmpty(printFileName)) PrintBank00(printFileName, "");

                return BankInfo;
            }
            catch (Exception ex)
            {
                // If SetOutBank threw partway, BankInfo can already hold the fields it wrote into
                // the shared object.
                Logger.Error(ex);
                return BankInfo;
            }
        }

        /// <summary>
        /// 银联卡撤消
        /// </summary>
        /// <returns></returns>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
           Models.Bank BankInfo = new Models.Bank();

            // Sell_way "B" marks the refund record, where the sale uses "A".
            BankInfo.Sell_way = "B";
            BankInfo.Pay_way = "CRD";
            BankInfo.Card_no = "";
            BankInfo.Coin_no = "RMB";
            BankInfo.Coint_rate = 1;
            BankInfo.Pay_amount = 0;
            BankInfo.Memo = "";
            try
            {
                decimal countMoney = sumCount;
                decimal removeMoney = sumPay;

                // Money is what is left to refund on this receipt. The original card payment is
                // capped at it below.
                decimal Money =  countMoney - removeMoney;

                // Only a card payment's memo as the bank module writes it (batch/system/UnionPay/
                // time/trace) matches, so the receipt's cash and other payments are left out.
                string CRD_TraceNo2 = "%/%/%/%/%";

                // The result is read for pay_amount, memo and oper_date. A null result returns the
                // defaults without sending a request.
                Dictionary<string, string> fhk = RetailGlobal.Bll.GetFlowMoney(flowNo, CRD_TraceNo2);

                if (fhk == null) return BankInfo; 

                decimal sale_total_amt = Convert.ToDecimal(fhk["pay_amount"]);
                // Refunds at most Money. For example, an original 100.00 with 60.00 left to refund
                // sends 60.00.
                if (sale_total_amt > Money)
                {
                    sale_total_amt = Money;
                }

                string TraceNo = fhk["memo"].ToString();
                string TransDate = fhk["oper_date"].ToString();


                // Type "12" sends the stored memo as Memo and the stored oper_date as OperDate.
                // SetXML uses that date in place of the current time.
                string XMLdata = SetXML("12", cashNo, cashierNo, flowNo, sale_total_amt, TraceNo, TransDate);

                string replyXml = string.Empty;

                replyXml = upbank.Request(XMLdata);

                BankInfo = SetOutBank(replyXml, BankInfo);

                if (succ == 0) MsgBox.Show("交易失败：原因：" + (string.IsNullOrEmpty(errMsg) ? ("未知") : errMsg));

                //重置交易参数
                succ = 0;
                errMsg = string.Empty;
                 if (!string.IsNullOrEmpty(printFileName)) PrintBank00(printFileName, "");

                return BankInfo;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return BankInfo;
            }

        }

       

        /// <summary>
        /// Builds the request by plain string concatenation, so values go in without XML escaping.
        /// Response is always 0 in a request, and Amount uses the current culture's decimal format.
        /// </summary>
        public string SetXML(string TransType,string CashNo,string CashierNo,string FlowNo,decimal Amount,string Memo ,string Operdate )
        {
            //组织交易请求数据
            string msg = string.Empty;
            msg = "<xml>";
            msg = msg + "<TransType>" + TransType + "</TransType>";
            msg = msg + "<Response>0</Response>";
            msg = msg + "<FlowNo>" + FlowNo + "</FlowNo>";
            msg = msg + "<CardNo></CardNo>";
            msg = msg + "<Amount>" + Amount.ToString() + "</Amount>";
            msg = msg + "<PrintFile></PrintFile>";
            msg = msg + "<ReferenceNO></ReferenceNO>";
            msg = msg + "<OperID>" + CashierNo + "</OperID>";
            msg = msg + "<OperName></OperName>";
            // Types 12 and 13 carry the original transaction time. Every other type gets the
            // current local time.
            if (TransType == "12" || TransType == "13")
            {
                msg = msg + "<OperDate>" + Operdate + "</OperDate>";
            }
            else
            {
                msg = msg + "<OperDate>" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</OperDate>";
            }
            msg = msg + "<PosID>" + CashNo + "</PosID>";
            msg = msg + "<TerminalNo></TerminalNo>";
            msg = msg + "<MerchantNo></MerchantNo>";
            msg = msg + "<MessageText></MessageText>";
            msg = msg + "<Memo>"+Memo+"</Memo>";
            msg = msg + "</xml>";
            return msg;
        }

        /// <summary>
        /// Parses a reply into inparm and the shared fields, and returns the same object it was
        /// given.
        /// </summary>
        public Models.Bank SetOutBank(string xml,Models.Bank inparm )
        {
            // Only a successful reply names a slip; a failed one leaves none to print.
            printFileName = string.Empty;
            // An empty reply leaves succ as the caller last set it (0 after a reset), so the
            // caller reads it as a failure.
            if (string.IsNullOrEmpty( xml)) return inparm;

            XmlDocument doc = new XmlDocument();  
            // Malformed XML throws here. Each of the three callers catches the exception and logs
            // it.
            doc.LoadXml(xml); 

            XmlNode xn = doc.SelectSingleNode("xml/Response");
            // A missing Response node leaves succ unchanged, and a non-numeric one throws. After
            // this, zero means failure and any other value means success.
            if (xn != null) succ = Convert.ToInt16(xn.InnerText);

            xn = doc.SelectSingleNode("xml/MessageText");
            if (xn != null) errMsg  = xn.InnerText;

            if (succ == 0) return inparm;

            xn = doc.SelectSingleNode("xml/CardNo");
            // On success the CardNo, Amount, Memo and PrintFile nodes must all exist. A missing
            // one throws a NullReferenceException.
            inparm.Card_no = xn.InnerText;
            xn = doc.SelectSingleNode("xml/Amount");
            decimal am = 0;
            // An Amount that cannot be parsed is recorded as 0.
            decimal.TryParse(xn.InnerText,out am);
            inparm.Pay_amount = am;
            xn = doc.SelectSingleNode("xml/Memo");
            inparm.Memo = xn.InnerText;
            xn = doc.SelectSingleNode("xml/PrintFile");
            printFileName = xn.InnerText;

            // printNum is refreshed only on success, so a failed reply keeps the previous count.
            printNum = upbank.printNum;

            return inparm;
        }

        /// <summary>
        /// 打印银行小票
        /// </summary>
        /// <param name="fileName"></param>
        protected void PrintBank00(string fileName, string type)
        {

                 // Nothing prints unless Card_inter is "1", IsUseYLK is on and at least one copy
                 // is requested.
                 if (!Models.Bank.Card_inter.Equals("1") || !RetailGlobal.IsUseYLK || printNum <= 0)
                {

                    return;
                }

                // Any type other than "path", including the "" that every caller here passes,
                // treats fileName as relative to the program folder.
                if (!type.Equals("path", StringComparison.CurrentCultureIgnoreCase))
                {
                    fileName = Path.Combine(Application.StartupPath, fileName);

                }
                // A missing file prints nothing.
                if (File.Exists(fileName))
                {
                    // The file is read with the system's default ANSI code page.
                    string[] bnkCardLines = File.ReadAllLines(fileName, Encoding.Default);

                    List<string> lst = new List<string>();
                    List<string> lst2 = new List<string>();

                    string[] txtLine = new string[200];
                    string[] txtLine2 = new string[200];
                        
                    List<string> Tempstrs = new List<string>();

                    int i = 0;
                    // Finds the first marker line and starts printing on the line after it. A
                    // marker is CUTPAPER in any case on a line other than the first, or a line
                    // containing MINGXI after its first character. With lines header, CUTPAPER,
                    // detail, only detail prints. With no marker, i stays 0 and the whole file
                    // prints.
                    for (int j = 0; j < bnkCardLines.Length; j++)
                    {
                        lst.Add(bnkCardLines[j]);
                        if ((bnkCardLines[j].ToUpper() == "CUTPAPER" && j != 0) ||
                           (bnkCardLines[j].ToUpper() == "CUTPAPER" && j != 0) ||
                            bnkCardLines[j].ToUpper().IndexOf("MINGXI") > 0)
                        {
                            lst2 = lst;
                            i = j + 1;
                            lst2.Add("\r\n");
                            break;

                        }
                    }
                    //对明细中的元素进行处理
                    Tempstrs.Clear();

                       for (int j = i; j < bnkCardLines.Length; j++)
                        {
                            Tempstrs.Add(bnkCardLines[j]);
                        }

                            // Each copy opens, prints and closes the printer separately. This
                            // branch uses the YLPrinterName printer, with YLprinterwin set to true
                            // only while it opens.
                            if (RetailGlobal.YLprinterAllow)
                            {
                                for (int k = 0; k < printNum; k++)
                                {
                                    RetailGlobal.YLprinterwin = true;
                                    RetailGlobal.PosPrinter.OpenPrinter(RetailGlobal.YLPrinterName, " ");
                                    RetailGlobal.YLprinterwin = false;

                                    Gfunc.PrintAtOnce(Tempstrs);
                                    
                                    Gfunc.SendToPrint();

                                    if (!RetailGlobal.YLprinterAllow)
                                    {
                                        if (RetailGlobal.PrintCut)
                                        {
                                            RetailGlobal.PosPrinter.PrintCut();
                                            Gfunc.SendToPrint();
                                        }
                                    }
                                    RetailGlobal.PosPrinter.ClosePrinter();
                                }
                            }
                            else
                            {
                                // Otherwise the regular receipt printer and port are used, and the
                                // paper is cut after each copy when PrintCut is on.
                                for (int k = 0; k < printNum; k++)
                                {
                                    RetailGlobal.PosPrinter.OpenPrinter(RetailGlobal.PosPrinter.PrinterName, RetailGlobal.PrinterPort);
                                    Gfunc.PrintAtOnce(Tempstrs);
                                   
                                    Gfunc.SendToPrint();
                                    if (!RetailGlobal.YLprinterAllow)
                                    {
                                        if (RetailGlobal.PrintCut)
                                        {
                                            RetailGlobal.PosPrinter.PrintCut();
                                            Gfunc.SendToPrint();
                                        }
                                    }
                                    RetailGlobal.PosPrinter.ClosePrinter();
                                }
                            }
                }

        }
    }
}

/*
 * Bridges XML request strings to a bank implementation chosen at run time. Init reads a type name
 * from a registry key under HKEY_LOCAL_MACHINE, creates that BankBase subclass by reflection, and
 * copies its terminal number, merchant number and print count from the same key. Request(string)
 * turns the XML into a BankParm with ParseInput and asks for an amount or reference number in a
 * dialog for Pay, Return and Cancel. It sends those types to the bank's Request and other types to
 * its Function, then turns the result back into XML with ParseOutput. The loaded bank object is
 * the state all calls share.
 */
using System;
using System.Xml;
using System.Security;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace velbeRio
{
    #region 变量定义
    /// <summary>
    /// 交易类型
    /// </summary>
    public enum TransType
    {
        None = 0,//无
        /// <summary>
        /// These numbers are what ParseOutput writes in TransType, and ParseInput accepts them as
        /// well as the names.
        /// </summary>
        Pay = 11,//消费
        Return = 12,//退货
        Cancel = 13,//取消
        SignIn = 21,//签到
        Query = 22,//查询
        Settle = 23,//结算
        PrintLast = 24,//打印上一笔
        PrintTheTrans = 25,//按号打印
    }
    /// <summary>
    /// 传入参数
    /// </summary>
    public struct BankParm
    {
        //交易类型
        public TransType TransType;
        //十笔交易的节点号
        public String FlowNo;
        //响应码
        public int Response;
        //卡号
        public String CardNo;
        //交易金额
        public Decimal Amount;
        //打印文件名
        public string PrintFile;
        //打印份数
        public string PrintNum;
        //批次号
        public string ReferenceNo;
        //操作员编号
        public string OperID;
        //操作员姓名
        public string OperName;
        //操作时间
        public DateTime OperDate;
        //终端机biaoshi
        public string PosID;
        //终端号
        public string TerminalNo;
        //商家号
        public string MerchantNo;
        //信息
        public string MessageText;
        //备注，如退款交易时备注原交易的时间批次号等
        public string Memo;
    }

    #endregion
    public class UnionPayBank
    {
        /// <summary>
        /// Set by Init; while null, Request(string) answers that the interface must be set up
        /// first.
        /// </summary>
        private BankBase bank;
        /// <summary>
        /// Filled by Init from the registry print count; int.TryParse leaves it 0 when that value
        /// is not an integer.
        /// </summary>
        public int printNum = 0;
        /// <summary>
        /// Only passed on to FrmSetup by Setup.
        /// </summary>
        public bool sitest = false;
        public UnionPayBank()
        {
            // Init reports a failed load in a message box instead of throwing, so construction
            // does not fail on a bad or missing registry setup.
            Init(false);
        }

        public bool Init()
        {
            return Init(false);
        }
        /// <summary>
        /// With isForce false, an already created bank is kept and true is returned at once; with
        /// isForce true, the type and all three settings are reloaded.
        /// </summary>
        public bool Init(bool isForce)
        {
            if (bank != null && !isForce) return true;
            try
            {
                string strBankType = string.Empty;
                // A missing key returns false with no message. A missing value makes GetValue
                // return null, and the ToString call then throws into the catch, which shows the
                // error and returns false.
                RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Config.RegKeyPath);
                if (subKey == null)
                {
                    return false;
                }
                strBankType = subKey.GetValue(Config.RegKeyBankType).ToString();
                if (strBankType == null)
                {
                    return false;
                }

                // Type.GetType looks up a name without an assembly part in the currently executing
                // assembly and mscorlib, as with velbeRio.Bank000. An unresolved name gives null,
                // and CreateInstance then throws ArgumentNullException into the catch.
                Type bankType = Type.GetType(strBankType);
                bank = (BankBase)Activator.CreateInstance(bankType);
                bank.TerminalNo = subKey.GetValue(Config.RegKeyTerminalNo).ToString();
                bank.MerchantNo = subKey.GetValue(Config.RegKeyMerchantNo).ToString();
                bank.PrintNum = subKey.GetValue(Config.RegKeyPrintNum).ToString();
                int.TryParse(bank.PrintNum, out printNum);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
           
        }
        

        public BankParm ParseInput(string input)
        {
            // Every element is optional, and a missing one leaves its field at the default: null,
            // 0, None or DateTime.MinValue. The paths are evaluated from the document node, so the
            // root element must be named xml.
            BankParm info = new BankParm();
            try
            {

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(input);

                //交易类型检查
                XmlNode xmlNode = xmlDoc.SelectSingleNode("xml/TransType");
                if (xmlNode != null)
                {
                    try
                    {
                        // With ignoreCase true, this accepts names in any case, such as pay, and
                        // numeric text such as 11, the form ParseOutput writes. Numbers with no
                        // matching member, such as 99, parse as well. Any failure becomes one
                        // fixed message.
                        TransType transType = (TransType)(Enum.Parse(typeof(TransType), xmlNode.InnerText, true));
                        info.TransType = transType;
                    }
                    catch
                    {
                        throw new Exception("交易类型不正确！");
                    }
                }

                //撤销或退款时需传入原交易流水号（12位）（用于退货时，取确定收现金支付的机器号）
                xmlNode = xmlDoc.SelectSingleNode("xml/FlowNo");
                if (xmlNode != null) info.FlowNo = xmlNode.InnerText;
                //银行卡介质
                xmlNode = xmlDoc.SelectSingleNode("xml/CardNo");
                if (xmlNode != null) info.CardNo = xmlNode.InnerText;
                //交易金额
                xmlNode = xmlDoc.SelectSingleNode("xml/Amount");
                // Decimal.TryParse uses the current culture and leaves Amount 0 on failure; for
                // Pay, Request(string) replaces it with the dialog's amount.
                if (xmlNode != null)
                        Decimal.TryParse(xmlNode.InnerText, out info.Amount);
                //十笔交易流水号
                xmlNode = xmlDoc.SelectSingleNode("xml/ReferenceNO");
                if (xmlNode != null) info.ReferenceNo = xmlNode.InnerText;
                //交易员编号
                xmlNode = xmlDoc.SelectSingleNode("xml/OperID");
                if (xmlNode != null) info.OperID = xmlNode.InnerText;
                //交易员姓名
                xmlNode = xmlDoc.SelectSingleNode("xml/OperName");
                if (xmlNode != null) info.OperName = xmlNode.InnerText;
                //操作时间
                xmlNode = xmlDoc.SelectSingleNode("xml/OperDate");
                // A failed parse leaves OperDate at DateTime.MinValue; Bank000 compares its date
                // with today to choose between cancel and return.
                if (xmlNode != null)
                    DateTime.TryParse(xmlNode.InnerText, out info.OperDate);
                //占位字段
                xmlNode = xmlDoc.SelectSingleNode("xml/PosID");
                if (xmlNode != null) info.PosID = xmlNode.InnerText;
                //打印文件名
                xmlNode = xmlDoc.SelectSingleNode("xml/PrintFile");
                if (xmlNode != null) info.PrintFile = xmlNode.InnerText;
                //终端号
                xmlNode = xmlDoc.SelectSingleNode("xml/TerminalNo");
                if (xmlNode != null) info.TerminalNo = xmlNode.InnerText;
                // An empty or missing TerminalNo falls back to the value Init read from the
                // registry, and MerchantNo below does the same.
                if (bank != null && string.IsNullOrEmpty(info.TerminalNo))
                {
                    if (!bank.TerminalNo.Equals(null))
                        info.TerminalNo = bank.TerminalNo;
                }
                //商户号
                xmlNode = xmlDoc.SelectSingleNode("xml/MerchantNo");
                if (xmlNode != null) info.MerchantNo = xmlNode.InnerText;
                if (bank != null && string.IsNullOrEmpty(info.MerchantNo))
                {
                    if (!bank.MerchantNo.Equals(null))
                        info.MerchantNo = bank.MerchantNo;
                }
                //响应信息
                xmlNode = xmlDoc.SelectSingleNode("xml/MessageText");
                if (xmlNode != null) info.MessageText = xmlNode.InnerText;
                //备注
                xmlNode = xmlDoc.SelectSingleNode("xml/Memo");
                if (xmlNode != null) info.Memo = xmlNode.InnerText;
                //响应码
                xmlNode = xmlDoc.SelectSingleNode("xml/Response");
                // Convert.ToInt16 throws on non-numeric text or values outside -32768 to 32767,
                // which Request(string) reports as a parameter error.
                if (xmlNode != null)
                    info.Response = Convert.ToInt16(xmlNode.InnerText);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return info;
        }
        public string ParseOutput(BankParm output)
        {
            // Every element is always written, empty when its string is null or empty. String
            // fields pass through SecurityElement.Escape, which turns the five XML special
            // characters into entities.
            string returnStr = "<xml>";
            returnStr = returnStr + "<TransType>" + (int)output.TransType + "</TransType>";
            returnStr = returnStr + "<Response>" + output.Response.ToString() + "</Response>";
            if (!string.IsNullOrEmpty(output.FlowNo))
                returnStr = returnStr + "<FlowNo>" + SecurityElement.Escape(output.FlowNo) + "</FlowNo>";
            else
                returnStr += "<FlowNo></FlowNo>";
            if (!string.IsNullOrEmpty(output.CardNo))
                returnStr = returnStr + "<CardNo>" + SecurityElement.Escape(output.CardNo) + "</CardNo>";
            else
                returnStr += "<CardNo></CardNo>";
            // Amount and OperDate below use the current culture's ToString and are not escaped; an
            // unset OperDate is written as DateTime.MinValue.
            returnStr = returnStr + "<Amount>" + output.Amount.ToString() + "</Amount>";
            if (!string.IsNullOrEmpty(output.PrintFile))
                returnStr = returnStr + "<PrintFile>" + SecurityElement.Escape(output.PrintFile) + "</PrintFile>";
            else
                returnStr += "<PrintFile></PrintFile>";
            // ReferenceNO keeps the capital O that ParseInput looks for.
            if (!string.IsNullOrEmpty(output.ReferenceNo))
                returnStr = returnStr + "<ReferenceNO>" + SecurityElement.Escape(output.ReferenceNo) + "</ReferenceNO>";
            else
                returnStr += "<ReferenceNO></ReferenceNO>";
            if (!string.IsNullOrEmpty(output.OperID))
                returnStr = returnStr + "<OperID>" + SecurityElement.Escape(output.OperID) + "</OperID>";
            else
                returnStr += "<OperID></OperID>";
            if (!string.IsNullOrEmpty(output.OperName))
                returnStr = returnStr + "<OperName>" + SecurityElement.Escape(output.OperName) + "</OperName>";
            else
                returnStr += "<OperName></OperName>";
            returnStr = returnStr + "<OperDate>" + output.OperDate + "</OperDate>";

            if (!string.IsNullOrEmpty(output.PosID))
                returnStr = returnStr + "<PosID>" + SecurityElement.Escape(output.PosID) + "</PosID>";
            else
                returnStr += "<PosID></PosID>";
            if (!string.IsNullOrEmpty(output.TerminalNo))
                returnStr = returnStr + "<TerminalNo>" + SecurityElement.Escape(output.TerminalNo) + "</TerminalNo>";
            else
                returnStr += "<TerminalNo></TerminalNo>";
            if (!string.IsNullOrEmpty(output.MerchantNo))
                returnStr = returnStr + "<MerchantNo>" + SecurityElement.Escape(output.MerchantNo) + "</MerchantNo>";
            else
                returnStr += "<MerchantNo></MerchantNo>";

            if (!string.IsNullOrEmpty(output.MessageText))
                returnStr = returnStr + "<MessageText>" + SecurityElement.Escape(output.MessageText) + "</MessageText>";
            else
                returnStr += "<MessageText></MessageText>";
            if (!string.IsNullOrEmpty(output.Memo))
                returnStr = returnStr + "<Memo>" + SecurityElement.Escape(output.Memo) + "</Memo>";
            else
                returnStr += "<Memo></Memo>";
            returnStr += "</xml>";
            return returnStr;
        }
        /// <summary>
        /// Loads the settings on first use and passes the request straight to the bank, with no
        /// dialogs and no field copying.
        /// </summary>
        public BankParm Request(BankParm bi)
        {
            if (bank == null) Init();
            return bank.Request(bi);
        }

        /// <summary>
        /// Shows the setup form modally. This method does not reload bank itself, so Init(true) is
        /// needed to pick up changed settings on this instance.
        /// </summary>
        public void Setup()
        {
            FrmSetup f = new FrmSetup(this.sitest);
            f.ShowDialog();
        }
        /// <summary>
        /// Parse and setup failures come back as XML with Response 0 and a MessageText rather than
        /// as exceptions.
        /// </summary>
        public string Request(string input)
        {
            BankParm bi = new BankParm();
            BankParm bo = new BankParm();
            // The settings are loaded first: ParseInput falls back to their terminal and merchant numbers.
            if (bank == null) Init();
            try
            {
                //解释传入的字符串
                bi = ParseInput(input);
            }
            catch (Exception ex)
            {
                bo.Response = 0;
                bo.MessageText = "传入参数不正确:" + ex.Message;
                return ParseOutput(bo); ;
            }
            // Init may have failed, for example on a missing registry key, leaving bank null.
            if (bank == null)
            {
                bo.Response = 0;
                bo.MessageText = "请先设置银联接口！";
                return ParseOutput(bo);
            }

            //向界面要消费金额
            if (bi.TransType == TransType.Pay)
            {
                // The dialog's amount replaces the one from the XML, and an amount of 0 is taken
                // as cancellation.
                FrmPayAmount f = new FrmPayAmount(this.bank.BankName,bi);
                f.ShowDialog();
                bi.Amount = f.input.Amount;
                if (f.input.Amount == 0)
                {
                    bo.Response = 0;
                    bo.MessageText = "取消交易！";
                    return ParseOutput(bo);
                }
            }           
            else if (bi.TransType == TransType.Return || bi.TransType == TransType.Cancel)
            {
                // The reference number typed here replaces the one from the XML, and an empty one
                // is taken as cancellation.
                FrmSysTranno f = new FrmSysTranno(this.bank.BankName,bi);
                f.ShowDialog();
                bi.ReferenceNo = f.input.ReferenceNo;
                if (string.IsNullOrEmpty(f.input.ReferenceNo))
                {
                    bo.Response = 0;
                    bo.MessageText = "取消交易！";
                    return ParseOutput(bo);
                }
            }
            else
            {
                // Every other type, Query, SignIn, Settle and the print types included, goes to
                // the bank's Function and is returned as is, without Request or the field copying
                // below.
                bi = bank.Function(bi);
                return ParseOutput(bi);
            }
           
            bo = bank.Request(bi);
            // Echoes the caller's fields. Resetting TransType to the requested type replaces
            // whatever the bank set, such as Return for a Cancel request on an older transaction.
            bo.TransType = bi.TransType;
            bo.PosID = bi.PosID;
            bo.OperID = bi.OperID;
            bo.OperName = bi.OperName;
            bo.MerchantNo = bi.MerchantNo;
            bo.TerminalNo = bi.TerminalNo;
            bo.PrintNum = bi.PrintNum;
            bo.FlowNo = bi.FlowNo;
            string output = ParseOutput(bo);
            return output;

           


        }

    }
}

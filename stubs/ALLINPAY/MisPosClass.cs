// Stand-in for the Allinpay MIS-POS COM component (type library "ALLINPAY": RequestData, MisPos,
// ResponseData), which needs the vendor's Windows client and a card terminal. Compiled into
// dotNetPOS.Libraries so that Bank34/Bank37 run here; MisPosClass answers each transaction from the
// request and the terminal state it keeps in this process (sign-in, trace numbers, the day's
// transactions). The card the customer presents is read from the ALLINPAY_CARD environment variable;
// without one the terminal reports that no card was read. Like the vendor client, it writes the slip
// of each transaction to print.txt in the program folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ALLINPAY
{
    public class MisPosClass : MisPos
    {
        private class Trans
        {
            public string Type, Card, Trace, HostSerial, TransDate;
            public long Amount;
            public bool Voided;
        }

        private static readonly object sync = new object();
        private static bool signedIn;
        private static int lastTrace;
        private static readonly List<Trans> journal = new List<Trans>();

        /// <summary>
        /// Runs one transaction. 0 = the terminal answered (the result is in RejCode), 1 = the
        /// request could not be understood.
        /// </summary>
        public int TransProcess(RequestData request, ResponseData response)
        {
            RequestDataClass rq = request as RequestDataClass;
            ResponseDataClass rs = response as ResponseDataClass;
            if (rq == null || rs == null) return 1;
            rs.Values.Clear();
            string type = rq.Get("TransType");
            if (type == "") { Reply(rs, "12", "缺少交易类型"); return 1; }
            lock (sync)
            {
                switch (type)
                {
                    case "1":
                        signedIn = true;
                        Reply(rs, "00", "签到成功");
                        break;
                    case "2":
                    case "3":
                    case "4":
                        Money(type, rq, rs);
                        break;
                    case "7":
                        if (journal.Count == 0) { Reply(rs, "25", "无交易记录"); break; }
                        Answer(rs, journal[journal.Count - 1], rq, "重打印");
                        break;
                    case "14":
                        Settle(rq, rs);
                        break;
                    case "16":
                        Reply(rs, "00", "终端参数");
                        rs.Values["StoreNumber"] = rq.Get("StoreNumber");
                        rs.Values["PosTraceNumber"] = lastTrace.ToString().PadLeft(6, '0');
                        break;
                    default:
                        Reply(rs, "12", "无效交易");
                        break;
                }
            }
            return 0;
        }

        private static void Money(string type, RequestDataClass rq, ResponseDataClass rs)
        {
            if (!signedIn) { Reply(rs, "Z1", "终端未签到"); return; }
            long amount;
            string amountText = rq.Get("Amount");
            if (amountText.Length != 12 || !long.TryParse(amountText, out amount) || amount <= 0)
            {
                Reply(rs, "13", "无效金额");
                return;
            }
            Trans trans = new Trans();
            trans.Type = type;
            trans.Amount = amount;
            trans.TransDate = DateTime.Now.ToString("MMdd");
            if (type == "2")
            {
                trans.Card = (Environment.GetEnvironmentVariable("ALLINPAY_CARD") ?? "").Trim();
                if (trans.Card == "") { Reply(rs, "Z2", "未读到银行卡"); return; }
            }
            else
            {
                // 3 = void of today's sale by its trace number, 4 = refund by host serial and date
                Trans original = journal.Find(t => t.Type == "2" && !t.Voided &&
                    (type == "3" ? t.Trace == rq.Get("OldTraceNumber").Trim() && t.TransDate == trans.TransDate
                                 : t.HostSerial == rq.Get("HostSerialNumber").Trim() && t.TransDate == rq.Get("TransDate")));
                if (original == null) { Reply(rs, "25", "找不到原始交易"); return; }
                if (amount > original.Amount || (type == "3" && amount != original.Amount))
                {
                    Reply(rs, "61", "金额超过原交易");
                    return;
                }
                original.Voided = type == "3";
                trans.Card = original.Card;
            }
            lastTrace = lastTrace % 999999 + 1;
            trans.Trace = lastTrace.ToString().PadLeft(6, '0');
            trans.HostSerial = DateTime.Now.ToString("MMddHH") + trans.Trace;
            journal.Add(trans);
            Answer(rs, trans, rq, type == "2" ? "消费" : type == "3" ? "撤消" : "退货");
        }

        private static void Settle(RequestDataClass rq, ResponseDataClass rs)
        {
            long sale = 0, back = 0;
            int count = 0;
            foreach (Trans t in journal)
            {
                if (t.Type == "2") sale += t.Amount; else back += t.Amount;
                count++;
            }
            Reply(rs, "00", "对账平");
            WriteSlip(new string[] {
                "通联支付 对账单", "商户号:" + rq.Get("StoreNumber"), "终端号:" + rq.Get("PosNumber").Trim(),
                "笔数:" + count, "消费:" + (sale / 100m).ToString("0.00"), "撤消/退货:" + (back / 100m).ToString("0.00") });
        }

        private static void Answer(ResponseDataClass rs, Trans trans, RequestDataClass rq, string title)
        {
            Reply(rs, "00", "交易成功");
            rs.Values["CardNumber"] = trans.Card;
            rs.Values["PosTraceNumber"] = trans.Trace;
            rs.Values["HostSerialNumber"] = trans.HostSerial;
            rs.Values["Amount"] = trans.Amount.ToString().PadLeft(12, '0');
            rs.Values["TransDate"] = trans.TransDate;
            string card = trans.Card.Length > 10 ? trans.Card.Substring(0, 6) + "******" + trans.Card.Substring(trans.Card.Length - 4) : trans.Card;
            WriteSlip(new string[] {
                "通联支付 签购单", "商户号:" + rq.Get("StoreNumber"), "终端号:" + rq.Get("PosNumber").Trim(),
                "操作员:" + rq.Get("Operator").Trim(), "交易类型:" + title, "卡号:" + card,
                "凭证号:" + trans.Trace, "参考号:" + trans.HostSerial,
                "金额:" + (trans.Amount / 100m).ToString("0.00"), "持卡人签名:" });
        }

        private static void Reply(ResponseDataClass rs, string code, string explain)
        {
            rs.Values["RejCode"] = code;
            rs.Values["RejCodeExplain"] = explain;
        }

        private static void WriteSlip(string[] lines)
        {
            File.WriteAllLines(Path.Combine(Application.StartupPath, "print.txt"), lines, Encoding.Default);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Common
{
    /// <summary>
    /// 公用函数
    /// </summary>
    public static class Gfunc
    {
        /// <summary>
        /// Receipt lines queued by PrintAtOnce until SendToPrint sends them to RetailGlobal.PosPrinter.
        /// </summary>
        private static readonly List<t_pos_printer_out> _printQueue = new List<t_pos_printer_out>();

        /// <summary>
        /// 取参数值: the value of key, or def when the dictionary has no such key.
        /// </summary>
        public static string GetDicValue(Dictionary<string, string> dic, string key, string def)
        {
            string value;
            if (dic.TryGetValue(key, out value))
                return value;
            return def;
        }

        /// <summary>
        /// 按打印宽度对齐: a Chinese (non-ASCII) character takes two columns; the text is cut to
        /// the width or padded with spaces on the side the alignment asks for.
        /// </summary>
        public static string PrintStrAlign(string str, int width, TextAlign align)
        {
            if (str == null) str = string.Empty;
            StringBuilder sb = new StringBuilder();
            int len = 0;
            foreach (char c in str)
            {
                int w = c > 0x7f ? 2 : 1;
                if (len + w > width) break;
                sb.Append(c);
                len += w;
            }
            int pad = width - len;
            if (pad <= 0) return sb.ToString();
            switch (align)
            {
                case TextAlign.Right:
                    return new string(' ', pad) + sb;
                case TextAlign.Center:
                    return new string(' ', pad / 2) + sb + new string(' ', pad - pad / 2);
                default:
                    return sb + new string(' ', pad);
            }
        }

        /// <summary>
        /// 收银员权限检查: 1 when the cashier's grant string (t_rm_cashier.cashier_grant, one
        /// character per PosGrant, "1" = granted) allows the grant, otherwise 0.
        /// </summary>
        public static int PosCheckGrant(string cashierNo, PosGrant grant)
        {
            object o = RetailGlobal.Bll._dal.dbPosItem.GetObjectSingle(
                "select cashier_grant from t_rm_cashier where cashier_id = @cashier_id",
                new SQLiteParameter[] { new SQLiteParameter("@cashier_id", cashierNo) });
            string grants = SIString.TryStr(o);
            int index = (int)grant - 1;
            return grants.Length > index && grants[index] == '1' ? 1 : 0;
        }

        /// <summary>
        /// 当前小票流水号: POS number (2) + date (yyyyMMdd) + sale number (4).
        /// </summary>
        public static string GetFlowNo()
        {
            return RetailGlobal.CashNo.PadLeft(2, '0') + DateTime.Now.ToString("yyyyMMdd") + RetailGlobal.FlowNo.ToString("0000");
        }

        /// <summary>
        /// 加入打印队列
        /// </summary>
        public static void PrintAtOnce(List<string> lines)
        {
            foreach (string line in lines)
            {
                _printQueue.Add(new t_pos_printer_out() { Text = line });
            }
        }

        /// <summary>
        /// 打印队列中的内容, then empties the queue.
        /// </summary>
        public static void SendToPrint()
        {
            if (_printQueue.Count == 0) return;
            List<t_pos_printer_out> lines = new List<t_pos_printer_out>(_printQueue);
            _printQueue.Clear();
            RetailGlobal.PosPrinter.PrintOut(lines);
        }

        /// <summary>
        /// 深拷贝 (binary serialization)
        /// </summary>
        public static object Clone(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                ms.Position = 0;
                return bf.Deserialize(ms);
            }
        }
    }
}

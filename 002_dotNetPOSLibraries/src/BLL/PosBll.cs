/*
 * Business methods reached through RetailGlobal.Bll that use the lazily created data layer
 * inherited from BllBase. Payment ways and display settings come from dbPosItem, and logs and
 * payment flows go to or come from dbPosSale. Each log writer stamps its row with the shift,
 * cashier, till and receipt number taken from RetailGlobal and Gfunc at call time. Only
 * GetServerDateTime reaches SQL Server, and only when a connection is reported as up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 前台业务 (RetailGlobal.Bll): payment ways, logs, payment flows and device records from the
    /// local databases, the time from the server.
    /// </summary>
    public class PosBll : BllBase
    {
        /// <summary>
        /// 付款方式: the rows of t_bd_payment_info that match the given condition.
        /// </summary>
        public List<t_bd_payment_info> GetPaymentInfo(string where)
        {
            List<t_bd_payment_info> list = new List<t_bd_payment_info>();
            // The condition is inserted verbatim between "where" and "order by", so it must be a
            // complete SQL condition such as "pay_flag = '1'". Results come sorted by pay_way.
            DataTable dt = _dal.dbPosItem.Query("select pay_way, pay_flag, pay_name, rate, other_flag from t_bd_payment_info where " + where + " order by pay_way");
            foreach (DataRow row in dt.Rows)
            {
                // Each row becomes one model object in pay_way order. The list is empty, not null,
                // when nothing matches.
                list.Add(new t_bd_payment_info()
                {
                    pay_way = SIString.TryStr(row["pay_way"]),
                    pay_flag = SIString.TryChar(row["pay_flag"]),
                    pay_name = SIString.TryStr(row["pay_name"]),
                    rate = SIString.TryDec(row["rate"]),
                    other_flag = SIString.TryStr(row["other_flag"])
                });
            }
            return list;
        }

        /// <summary>
        /// 写操作日志 (t_rm_operator_log, uploaded later: com_flag '0')
        /// </summary>
        public void WriteRetailLog(string operType, int money, string memo, string cashierNo, string grantId, int num, bool isProcessed)
        {
            // The next flow_no is computed inside the insert as the current maximum plus one, so
            // an empty table starts at 1 and no separate read is needed. sheet_no is the current
            // receipt number, and process is stored as "1" or "0".
            _dal.dbPosSale.ExecuteSql(@"insert into t_rm_operator_log(flow_no, oper_date, sheet_no, cashier_no, oper_type, money, memo, shift, other1, num1, process, com_flag)
                select ifnull(max(flow_no), 0) + 1, @oper_date, @sheet_no, @cashier_no, @oper_type, @money, @memo, @shift, @other1, @num1, @process, '0' from t_rm_operator_log",
                new SQLiteParameter[] {
                    new SQLiteParameter("@oper_date", DateTime.Now),
                    new SQLiteParameter("@sheet_no", Gfunc.GetFlowNo()),
                    new SQLiteParameter("@cashier_no", cashierNo),
                    new SQLiteParameter("@oper_type", operType),
                    new SQLiteParameter("@money", money),
                    new SQLiteParameter("@memo", memo),
                    new SQLiteParameter("@shift", RetailGlobal.ShiftNumber),
                    new SQLiteParameter("@other1", grantId),
                    new SQLiteParameter("@num1", num),
                    new SQLiteParameter("@process", isProcessed ? "1" : "0") });
        }

        /// <summary>
        /// 写系统日志 (t_rm_log)
        /// </summary>
        public void WriteSysLog(string text)
        {
            // Uses the same max-plus-one numbering on flow_id. record_type is always 'SYS',
            // ClientName records this machine's name, and shift, cashier and till come from
            // RetailGlobal at call time.
            _dal.dbPosSale.ExecuteSql(@"insert into t_rm_log(flow_id, shift_no, cashier_id, cashier_name, oper_date, cash_no, flow_no, record_type, record_descrip, com_flag, ClientName)
                select ifnull(max(flow_id), 0) + 1, @shift_no, @cashier_id, @cashier_name, @oper_date, @cash_no, @flow_no, 'SYS', @record_descrip, '0', @client from t_rm_log",
                new SQLiteParameter[] {
                    new SQLiteParameter("@shift_no", RetailGlobal.ShiftNumber),
                    new SQLiteParameter("@cashier_id", RetailGlobal.CashierNo),
                    new SQLiteParameter("@cashier_name", RetailGlobal.CashierName),
                    new SQLiteParameter("@oper_date", DateTime.Now),
                    new SQLiteParameter("@cash_no", RetailGlobal.CashNo),
                    new SQLiteParameter("@flow_no", Gfunc.GetFlowNo()),
                    new SQLiteParameter("@record_descrip", text),
                    new SQLiteParameter("@client", Environment.MachineName) });
        }

        /// <summary>
        /// 原小票的银行卡付款: the payments of receipt flowNo whose memo matches memoLike (all of
        /// them when it is null), with their total, the time and the memo of the first one. Null
        /// when the receipt has no payment at all; pay_amount 0 when none matches.
        /// </summary>
        public Dictionary<string, string> GetFlowMoney(string flowNo, string memoLike = null)
        {
            const string sql = "select pay_amount, oper_date, memo from t_rm_payflow where flow_no = @flow_no";
            // Both queries share this array. The first query has no @memo placeholder, and when
            // memoLike is null only the first query runs.
            SQLiteParameter[] paras = new SQLiteParameter[] { new SQLiteParameter("@flow_no", flowNo), new SQLiteParameter("@memo", memoLike) };
            DataTable all = _dal.dbPosSale.Query(sql + " order by flow_id", paras);
            // Reading the unfiltered rows first is what lets a null result mean "no payments at
            // all", kept apart from a filtered total of 0.
            if (all.Rows.Count == 0) return null;
            // Example: payments of 30 with memo "BANK01" and 20 with memo "CASH". memoLike "BANK%"
            // gives a total of 30 and memo "BANK01". "X%" gives a total of 0, the first payment's
            // date and an empty memo.
            DataTable dt = memoLike == null ? all : _dal.dbPosSale.Query(sql + " and memo like @memo order by flow_id", paras);
            decimal total = 0;
            foreach (DataRow row in dt.Rows) total += SIString.TryDec(row["pay_amount"]);
            // When nothing matches, the date falls back to the payment with the lowest flow_id in
            // the whole receipt.
            DataRow first = dt.Rows.Count > 0 ? dt.Rows[0] : all.Rows[0];
            Dictionary<string, string> flow = new Dictionary<string, string>();
            flow[RetailTableHeadersField.FlowBank.Pay_amount] = total.ToString();
            flow[RetailTableHeadersField.FlowBank.Oper_date] = SIString.TryStr(first["oper_date"]);
            flow[RetailTableHeadersField.FlowBank.Memo] = dt.Rows.Count > 0 ? SIString.TryStr(first["memo"]) : string.Empty;
            return flow;
        }

        /// <summary>
        /// 银行卡付款的备注: the memo of the latest payment whose memo matches memoLike, or "".
        /// </summary>
        public string GetBankPayFlowMemo(string memoLike)
        {
            // Matches across all receipts, newest oper_date first, so only the single most recent
            // match is returned.
            object o = _dal.dbPosSale.GetObjectSingle("select memo from t_rm_payflow where memo like @memo order by oper_date desc limit 1",
                new SQLiteParameter[] { new SQLiteParameter("@memo", memoLike) });
            return SIString.TryStr(o);
        }

        /// <summary>
        /// 服务器时间, or this machine's clock while offline.
        /// </summary>
        public DateTime GetServerDateTime()
        {
            // When offline, this returns the local clock without touching the server. Otherwise
            // each call opens and disposes its own connection, and a failure to connect throws to
            // the caller.
            if (!OriginalDBConnection.IsConnected) return DateTime.Now;
            using (SqlConnection conn = new SqlConnection(_dal.dbHelper.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select getdate()";
                    // getdate() returns the server's local time, so callers share one clock while
                    // connected.
                    return Convert.ToDateTime(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// 顾客显示器设置 of the named device, or null.
        /// </summary>
        public t_sys_pos_display GetPosDisplay(string devName)
        {
            DataTable dt = _dal.dbPosItem.Query("select * from t_sys_pos_display where dev_name = @dev_name",
                new SQLiteParameter[] { new SQLiteParameter("@dev_name", devName) });
            // An unknown device name gives null, so callers must check the result before reading
            // settings.
            if (dt.Rows.Count == 0) return null;
            // Only the first row is used if several rows share the same dev_name.
            DataRow r = dt.Rows[0];
            // Columns are read by name, so a column missing from t_sys_pos_display throws here at
            // run time. Small integer columns are narrowed to short to fit the model's fields.
            return new t_sys_pos_display()
            {
                flowid = SIString.TryInt(r["flowid"]),
                dev_name = SIString.TryStr(r["dev_name"]),
                dev_std = (short)SIString.TryInt(r["dev_std"]),
                port_type = SIString.TryStr(r["port_type"]),
                baudrate = SIString.TryDec(r["baudrate"]),
                parity = SIString.TryStr(r["parity"]),
                databit = (short)SIString.TryInt(r["databit"]),
                stopbit = (short)SIString.TryInt(r["stopbit"]),
                flag_dtr = (short)SIString.TryInt(r["flag_dtr"]),
                flag_rts = (short)SIString.TryInt(r["flag_rts"]),
                disp_lines = (short)SIString.TryInt(r["disp_lines"]),
                disp_lang = SIString.TryStr(r["disp_lang"]),
                disp_length = (short)SIString.TryInt(r["disp_length"]),
                init_cmd = SIString.TryStr(r["init_cmd"]),
                disp_cmd_10 = SIString.TryStr(r["disp_cmd_10"]),
                disp_cmd_11 = SIString.TryStr(r["disp_cmd_11"]),
                disp_cmd_12 = SIString.TryStr(r["disp_cmd_12"]),
                disp_cmd_20 = SIString.TryStr(r["disp_cmd_20"]),
                disp_cmd_21 = SIString.TryStr(r["disp_cmd_21"]),
                disp_cmd_22 = SIString.TryStr(r["disp_cmd_22"]),
                disp_light = (short)SIString.TryInt(r["disp_light"]),
                disp_black = SIString.TryStr(r["disp_black"]),
                disp_price = SIString.TryStr(r["disp_price"]),
                disp_total = SIString.TryStr(r["disp_total"]),
                disp_paid = SIString.TryStr(r["disp_paid"]),
                disp_chge = SIString.TryStr(r["disp_chge"]),
                func_sound = (short)SIString.TryInt(r["func_sound"]),
                sound_cmd1 = SIString.TryStr(r["sound_cmd1"]),
                sound_cmd2 = SIString.TryStr(r["sound_cmd2"]),
                sound_cmd3 = SIString.TryStr(r["sound_cmd3"])
            };
        }
    }
}

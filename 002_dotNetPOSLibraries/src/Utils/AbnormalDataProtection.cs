/*
 * Saves the ticket in progress to disk so it can be rebuilt after the register loses power. Sale
 * lines and payment lines are written as one tab-separated line per record to Cursaleflow.txt and
 * Curpayflow.txt in the application's startup folder, overwriting earlier content. The Get methods
 * read those files back by column position into new model objects, so each writer and its reader
 * must keep the same column order. The salesperson and counter are saved the same way in
 * CurSaleManAndCounter.txt. Writing an empty list or empty values deletes the file, and the Delete
 * methods remove the files whenever they exist.
 */
using System;
using System.Collections.Generic;

using System.IO;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.BLL;

namespace dotNetPOS.Libraries.Utils
{
    /// <summary>
    /// Every member is static, and the methods share no state beyond the three file names, each
    /// rebuilt from Application.StartupPath.
    /// </summary>
    public class AbnormalDataProtection
    {
        #region 当前小票临时文件的读写
        /// <summary>
        /// 将当前销售流水写入文件
        /// </summary>
        /// <param name="saleflowlist"></param>
        /// <returns></returns>
        public static long WriteCurSaleFlowLog(List<t_rm_saleflow> saleflowlist)
        {
            // An empty list deletes the file instead of writing an empty one, so a later
            // GetCurSaleFlowData finds nothing and returns an empty list. A return of 1 means
            // written or deleted, and 0 means an exception was logged.
            string fileName = System.Windows.Forms.Application.StartupPath + "\\Cursaleflow.txt";

            if (saleflowlist.Count == 0)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                return 1;
            }
            try
            {
                string fileDirectory = String.Empty;
                fileDirectory = fileName.Substring(0, fileName.LastIndexOf("\\"));
                // FileMode.Create truncates any earlier file, so after success the file holds
                // exactly the list from this call.
                FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                foreach (t_rm_saleflow saleflow in saleflowlist)
                {
                    string strSaleFlow = String.Empty;
                    // Blank values are replaced on the caller's own objects, since the list holds
                    // references. Counter 9999, the global branch and cashier, and the empty
                    // strings therefore stay in the in-memory ticket after this call.
                    if ((saleflow.counter_no == null) || (saleflow.counter_no == string.Empty)) saleflow.counter_no = "9999";
                    if ((saleflow.sale_man == null) || (saleflow.sale_man == string.Empty)) saleflow.sale_man = "9999";
                    DateTime dt = saleflow.oper_date;
                    if (dt == DateTime.MinValue) dt = DateTime.Now;
                    if (saleflow.flow_no == null) saleflow.flow_no = string.Empty;
                    if ((saleflow.branch_no == null) || (saleflow.branch_no == string.Empty)) saleflow.branch_no = RetailGlobal.BranchNo;
                    if ((saleflow.oper_id == null) || (saleflow.oper_id == string.Empty)) saleflow.oper_id = RetailGlobal.CashierNo;
                    if (saleflow.spec_flag == null) saleflow.spec_flag = string.Empty;
                    if (saleflow.spec_sheet_no == null) saleflow.spec_sheet_no = string.Empty;

                    // Forty columns are written in the fixed order CreateSaleFlow reads them back.
                    // Columns 0–32 are required, while 33–37 and 38–39 are optional tail groups,
                    // so a new field must be appended at the end and read in CreateSaleFlow. A
                    // field that is null when ToString is called throws, and the catch turns this
                    // into a return of 0. The three fields joined without ToString become empty
                    // text when null.
                    strSaleFlow = saleflow.flow_id.ToString() + "\t" +
                                saleflow.flow_no.ToString() + "\t" +
                                saleflow.branch_no.ToString() + "\t" +
                                saleflow.item_no.ToString() + "\t" +
                                saleflow.source_price.ToString() + "\t" +
                                saleflow.sale_price.ToString() + "\t" +
                                saleflow.sale_qnty.ToString() + "\t" +
                                saleflow.sale_money.ToString() + "\t" +
                                saleflow.sell_way.ToString() + "\t" +
                                saleflow.oper_id.ToString() + "\t" +
                                saleflow.sale_man.ToString() + "\t" +
                                saleflow.counter_no.ToString() + "\t" +
                                saleflow.shift_no.ToString() + "\t" +
                                saleflow.spec_flag.ToString() + "\t" +
                                saleflow.pref_amt.ToString() + "\t" +
                                saleflow.in_price.ToString() + "\t" +
                                saleflow.posid.ToString() + "\t" +
                                saleflow.IsVipSale.ToString() + "\t" +
                                saleflow.item_name.ToString() + "\t" +
                                saleflow.item_flag.ToString() + "\t" +
                                saleflow.measure_type.ToString() + "\t" +
                                saleflow.combine_sta.ToString() + "\t" +
                                saleflow.item_subno.ToString() + "\t" +
                                saleflow.item_clsno.ToString() + "\t" +
                                saleflow.item_brand.ToString() + "\t" +
                                saleflow.item_status.ToString() + "\t" +
                                saleflow.item_stock.ToString() + "\t" +
                                saleflow.vip_price.ToString() + "\t" +
                                saleflow.allowDiscount.ToString() + "\t" +
                                saleflow.allowChgPrice.ToString() + "\t" +
                                saleflow.pro_flag.ToString() + "\t" +
                                saleflow.SpecPriceFlowNo.ToString() + "\t" +
                                saleflow.dec_acc.ToString() + "\t" +
                                saleflow.pr_spec_sheet_no + "\t" +
                                saleflow.pr_spec_pref_amt.ToString() + "\t" +
                                saleflow.ot_spec_sheet_no + "\t" +
                                saleflow.ot_spec_pref_amt.ToString() + "\t" +
                                saleflow.item_no_Fresh + "\t" +
                                saleflow.item_size.ToString() + "\t" +
                                saleflow.unit_no.ToString();
                    sw.WriteLine(strSaleFlow);
                }
                // Closing the StreamWriter flushes its buffered text to the file before the
                // underlying stream is closed.
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 将当前付款流水写入文件
        /// </summary>
        /// <param name="payflowlist"></param>
        /// <returns></returns>
        public static long WriteCurPayFlowLog(List<t_rm_payflow> payflowlist)
        {
            // Works like WriteCurSaleFlowLog: an empty list deletes the file, 1 means written or
            // deleted, and 0 means a logged exception.
            string fileName = System.Windows.Forms.Application.StartupPath + "\\Curpayflow.txt";

            if (payflowlist.Count == 0)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                return 1;
            }
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                foreach (t_rm_payflow payftow in payflowlist)
                {
                    string strPayFlow = String.Empty;
                    // Defaults are applied to the caller's objects. Counter and salesperson become
                    // 9999, branch and cashier come from RetailGlobal, and memo and flow_no become
                    // empty.
                    if ((payftow.counter_no == null) || (payftow.counter_no == string.Empty)) payftow.counter_no = "9999";
                    if ((payftow.sale_man == null) || (payftow.sale_man == string.Empty)) payftow.sale_man = "9999";
                    DateTime dt = payftow.oper_date;
                    if (dt == DateTime.MinValue) dt = DateTime.Now;
                    if ((payftow.branch_no == null) || (payftow.branch_no == string.Empty)) payftow.branch_no = RetailGlobal.BranchNo;
                    if ((payftow.oper_id == null) || (payftow.oper_id == string.Empty)) payftow.oper_id = RetailGlobal.CashierNo;
                    if (payftow.memo == null) payftow.memo = string.Empty;
                    if (payftow.flow_no == null) payftow.flow_no = string.Empty;

                    // Twenty-one columns are written in the order CreatePayFlow reads them. Any
                    // field not defaulted above that is null throws on ToString, which ends in a
                    // return of 0.
                    strPayFlow = payftow.flow_id.ToString() + "\t" +
                                 payftow.flow_no.ToString() + "\t" +
                                 payftow.branch_no.ToString() + "\t" +
                                 payftow.sale_amount.ToString() + "\t" +
                                 payftow.pay_way.ToString() + "\t" +
                                 payftow.sell_way.ToString() + "\t" +
                                 payftow.card_no.ToString() + "\t" +
                                 payftow.vip_no.ToString() + "\t" +
                                 payftow.coin_no.ToString() + "\t" +
                                 payftow.coin_rate.ToString() + "\t" +
                                 payftow.pay_amount.ToString() + "\t" +
                                 payftow.oper_id.ToString() + "\t" +
                                 payftow.sale_man.ToString() + "\t" +
                                 payftow.counter_no.ToString() + "\t" +
                                 payftow.memo.ToString() + "\t" +
                                 payftow.voucher_no.ToString() + "\t" +
                                 payftow.shift_no.ToString() + "\t" +
                                 payftow.posid.ToString() + "\t" +
                                 payftow.pay_name.ToString() + "\t" +
                                 payftow.convert_amt.ToString() + "\t" +
                                 payftow.chg_amt.ToString();
                    sw.WriteLine(strPayFlow);
                }
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 删除临时数据文件
        /// </summary>
        /// <returns></returns>
        public static bool DeleteCurFlowLog()
        {
            // Both current-ticket files are removed if present. A missing file is not an error,
            // and true is returned whenever no deletion throws.
            string PayFlowPath = System.Windows.Forms.Application.StartupPath + "\\Curpayflow.txt";
            string SaleFlowPath = System.Windows.Forms.Application.StartupPath + "\\Cursaleflow.txt";
            if (File.Exists(SaleFlowPath))
            {
                File.Delete(SaleFlowPath);
            }
            if (File.Exists(PayFlowPath))
            {
                File.Delete(PayFlowPath);
            }
            return true;
        }

        /// <summary>
        /// 获取小票历史记录
        /// </summary>
        /// <returns></returns>
        public static List<t_rm_saleflow> GetCurSaleFlowData()
        {
            string fileName = System.Windows.Forms.Application.StartupPath + "\\Cursaleflow.txt";
            List<t_rm_saleflow> saleflowlist = new List<t_rm_saleflow>();
            // GetFiles uses the exact file name as its pattern. An empty result means there is
            // nothing to restore, and the empty list is returned.
            string[] filepaths = Directory.GetFiles(System.Windows.Forms.Application.StartupPath, "Cursaleflow.txt");
            if (filepaths.Length == 0) return saleflowlist;
            bool isNotGetData = false;

            for (int i = 0; i < filepaths.Length; i++)
            {
                // Once a record fails, isNotGetData stops the outer loop so no further file is
                // read.
                if (isNotGetData)
                {
                    break;
                }
                using (StreamReader sr = new StreamReader(filepaths[i]))
                {
                    while (!sr.EndOfStream)
                    {
                        string reader = sr.ReadLine();
                        // Tabs are turned into ※ and the line is split on that mark, yielding the
                        // columns the writer joined with tabs.
                        reader = reader.Replace("\t", "※");
                        string[] readerArr = reader.Split('※');
                        // Lines with fewer than 33 columns are skipped silently, because
                        // CreateSaleFlow reads columns 0–32 without checking the length.
                        if (readerArr.Length < 33)
                        {
                            continue;
                        }
                        // A record that fails to convert discards every record read so far and
                        // stops reading. The caller gets either the whole ticket or an empty list,
                        // and the cashier is told to check whether the transaction completed.
                        try
                        {
                            t_rm_saleflow saleflowitem = CreateSaleFlow(readerArr);
                            saleflowlist.Add(saleflowitem);
                        }
                        catch (Exception ex)
                        {
                            saleflowlist.Clear();
                            isNotGetData = true;
                            Logger.Error("断电数据恢复失败", ex);
                            MsgBox.Show("断电数据恢复失败，请检查交易是否完成");
                            break;
                        }
                    }
                }
            }
            return saleflowlist;
        }

        /// <summary>
        /// Columns map by position to the writer's order. Numeric, char and bool columns go through
        /// the SIString converters, and text columns are taken as they are.
        /// </summary>
        private static t_rm_saleflow CreateSaleFlow(string[] saleflowArr)
        {
            t_rm_saleflow saleflowitem = new t_rm_saleflow();

            saleflowitem.flow_id = SIString.TryInt(saleflowArr[0]);
            saleflowitem.flow_no = saleflowArr[1];
            saleflowitem.branch_no = saleflowArr[2];
            saleflowitem.item_no = saleflowArr[3];
            saleflowitem.source_price = SIString.TryDec(saleflowArr[4]);
            saleflowitem.sale_price = SIString.TryDec(saleflowArr[5]);
            saleflowitem.sale_qnty = SIString.TryDec(saleflowArr[6]);
            saleflowitem.sale_money = SIString.TryDec(saleflowArr[7]);
            saleflowitem.sell_way = SIString.TryChar(saleflowArr[8]);
            saleflowitem.oper_id = saleflowArr[9];
            saleflowitem.sale_man = saleflowArr[10];
            saleflowitem.counter_no = saleflowArr[11];
            saleflowitem.shift_no = saleflowArr[12];
            saleflowitem.spec_flag = saleflowArr[13];
            saleflowitem.pref_amt = SIString.TryDec(saleflowArr[14]);
            saleflowitem.in_price = SIString.TryDec(saleflowArr[15]);
            saleflowitem.posid = saleflowArr[16];
            saleflowitem.IsVipSale = SIString.TryBool(saleflowArr[17]);
            saleflowitem.item_name = saleflowArr[18];
            saleflowitem.item_flag = saleflowArr[19];
            saleflowitem.measure_type = saleflowArr[20];
            saleflowitem.combine_sta = saleflowArr[21];
            saleflowitem.item_subno = saleflowArr[22];
            saleflowitem.item_clsno = saleflowArr[23];
            saleflowitem.item_brand = saleflowArr[24];
            saleflowitem.item_status = saleflowArr[25];
            saleflowitem.item_stock = saleflowArr[26];
            saleflowitem.vip_price = SIString.TryDec(saleflowArr[27]);
            saleflowitem.allowDiscount = saleflowArr[28];
            saleflowitem.allowChgPrice = saleflowArr[29];
            saleflowitem.pro_flag = saleflowArr[30];
            saleflowitem.SpecPriceFlowNo = SIString.TryDec(saleflowArr[31]);
            saleflowitem.dec_acc = SIString.TryDec(saleflowArr[32]);
            // The optional groups need more than 37 and more than 39 columns. A 38- or 39-column
            // line fills only columns 33–37, and a 40-column line also fills item_size and
            // unit_no.
            if (saleflowArr.Length > 37)
            {
                saleflowitem.pr_spec_sheet_no = saleflowArr[33];
                saleflowitem.pr_spec_pref_amt = SIString.TryDec(saleflowArr[34]);
                saleflowitem.ot_spec_sheet_no = saleflowArr[35];
                saleflowitem.ot_spec_pref_amt = SIString.TryDec(saleflowArr[36]);
                saleflowitem.item_no_Fresh = saleflowArr[37];
            }
            if (saleflowArr.Length > 39)
            {
                saleflowitem.item_size = saleflowArr[38];
                saleflowitem.unit_no = saleflowArr[39];
            }

            return saleflowitem;
        }

        /// <summary>
        /// 获取小票支付方式
        /// </summary>
        /// <returns></returns>
        public static List<t_rm_payflow> GetCurPayFlowData()
        {
            string fileName = System.Windows.Forms.Application.StartupPath + "\\Curpayflow.txt";
            List<t_rm_payflow> payFlowlist = new List<t_rm_payflow>();
            // Unlike the sale reader, this has no try/catch. An exception from CreatePayFlow
            // propagates to the caller, and the lines already read are lost with it.
            string[] filepaths = Directory.GetFiles(System.Windows.Forms.Application.StartupPath, "Curpayflow.txt");
            if (filepaths.Length == 0) return payFlowlist;
            for (int i = 0; i < filepaths.Length; i++)
            {
                using (StreamReader sr = new StreamReader(filepaths[i]))
                {
                    while (!sr.EndOfStream)
                    {
                        string reader = sr.ReadLine();
                        reader = reader.Replace("\t", "※");
                        string[] readerArr = reader.Split('※');
                        // Lines with fewer than 21 columns are skipped, and columns past the 21st
                        // are ignored.
                        if (readerArr.Length < 21)
                        {
                            continue;
                        }
                        t_rm_payflow payFlowItem = CreatePayFlow(readerArr);
                        payFlowlist.Add(payFlowItem);
                    }
                }
            }
            return payFlowlist;
        }

        /// <summary>
        /// Rebuilds a payment record from the 21 columns WriteCurPayFlowLog writes, by position,
        /// converting numeric and char columns through SIString.
        /// </summary>
        private static t_rm_payflow CreatePayFlow(string[] payflowArr)
        {
            t_rm_payflow payFlowItem = new t_rm_payflow()
            {
                flow_id = SIString.TryInt(payflowArr[0]),
                flow_no = payflowArr[1],
                branch_no = payflowArr[2],
                sale_amount = SIString.TryDec(payflowArr[3]),
                pay_way = payflowArr[4],
                sell_way = SIString.TryChar(payflowArr[5]),
                card_no = payflowArr[6],
                vip_no = payflowArr[7],
                coin_no = payflowArr[8],
                coin_rate = SIString.TryDec(payflowArr[9]),
                pay_amount = SIString.TryDec(payflowArr[10]),
                oper_id = payflowArr[11],
                sale_man = payflowArr[12],
                counter_no = payflowArr[13],
                memo = payflowArr[14],
                voucher_no = payflowArr[15],
                shift_no = payflowArr[16],
                posid = payflowArr[17],
                pay_name = payflowArr[18],
                convert_amt = SIString.TryDec(payflowArr[19]),
                chg_amt = SIString.TryDec(payflowArr[20])
            };

            return payFlowItem;
        }

        /// <summary>
        /// 将收银员 收银机写入文件
        /// </summary>
        /// <returns></returns>
        public static long WriteCurSaleManAndCounter()
        {
            string fileName = System.Windows.Forms.Application.StartupPath + "\\CurSaleManAndCounter.txt";

            // The file is deleted only when both salesperson and counter are empty; if either is
            // set, one line is written.
            if ((string.IsNullOrEmpty(RetailGlobal.SaleMan)) && (string.IsNullOrEmpty(RetailGlobal.CounterNo)))
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                return 1;
            }
            try
            {
                string fileDirectory = String.Empty;
                fileDirectory = fileName.Substring(0, fileName.LastIndexOf("\\"));
                FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                string dataStr = string.Empty;
                // An empty value is written as a single space so the line always has two columns
                // and passes the reader's length check. For example, salesperson S01 with no
                // counter gives "S01\t ", which reads back as S01 and a space.
                dataStr = (string.IsNullOrEmpty(RetailGlobal.SaleMan) ? " " : RetailGlobal.SaleMan) + "\t" +
                            (string.IsNullOrEmpty(RetailGlobal.CounterNo) ? " " : RetailGlobal.CounterNo);
                sw.WriteLine(dataStr);

                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 获取收银员和收银机
        /// </summary>
        /// <returns></returns>
        public static String[] GetCurSaleManAndCounter()
        {
            string fileName = System.Windows.Forms.Application.StartupPath + "\\CurSaleManAndCounter.txt";
            // Both entries stay null when the file is missing or no line has at least two columns.
            String[] dataArr = new String[2] ;

            string[] filepaths = Directory.GetFiles(System.Windows.Forms.Application.StartupPath, "CurSaleManAndCounter.txt");
            if (filepaths.Length == 0) return dataArr;

            for (int i = 0; i < filepaths.Length; i++)
            {
                using (StreamReader sr = new StreamReader(filepaths[i]))
                {
                    while (!sr.EndOfStream)
                    {
                        string reader = sr.ReadLine();
                        reader = reader.Replace("\t", "※");
                        string[] readerArr = reader.Split('※');
                        if (readerArr.Length < 2)
                        {
                            continue;
                        }

                        // Only the first two columns are copied, and each qualifying line
                        // overwrites the previous one, so the last valid line wins.
                        for (int j = 0; j < dataArr.Length; j++)
                        {
                            dataArr[j] = readerArr[j];
                        }
                    }
                }                
            }
            return dataArr;
        }

        /// <summary>
        /// 删除临时数据文件
        /// </summary>
        /// <returns></returns>
        public static bool DeleteCurSaleManAndCounter()
        {
            // Removes the salesperson/counter file if present; true is returned whenever the
            // deletion does not throw.
            string SaleManAndCounterPath = System.Windows.Forms.Application.StartupPath + "\\CurSaleManAndCounter.txt";

            if (File.Exists(SaleManAndCounterPath))
            {
                File.Delete(SaleManAndCounterPath);
            }

            return true;
        }
        #endregion
    }
}

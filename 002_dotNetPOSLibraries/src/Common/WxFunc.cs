/*
 * Builds request addresses and SQL statements for downloaded orders. ShopID is read lazily from
 * the system parameters, where "N" means no shop is configured, and GetUrl then gives an empty
 * address. A WxResponse carries WxOrder rows in Data. GetOrderInsertSql turns them into one
 * guarded SQL batch per order number, with each value rendered by getColValueString, and
 * GetorderSheetList lists the distinct order numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dotNetPOS.Libraries.Utils;


namespace dotNetPOS.Libraries.Common
{
    public static class WxFunc
    {
        /// <summary>
        /// Cache for ShopID. A null or empty value makes the getter read the parameter again on
        /// next access; once "N" is loaded, it stays until set.
        /// </summary>
        private static string _shopID;
        public static string ShopID
        {
            get
            {
                if (string.IsNullOrEmpty(_shopID))
                {
                    _shopID = GetHqDicValue("wx_shop_id", "N");
                }
                return _shopID;
            }
            set { _shopID = value; }
        }
        /// <summary>
        /// 获取URL
        /// </summary>
        /// <param name="oper"></param>
        /// <returns></returns>
        public static string GetUrl(string oper)
        {
            // With no shop configured, every operation gets an empty address.
            if (ShopID == "N") return "";
            string baseUrl = "http://mall.example";
            string testUrl = "http://203.0.113.17/wxmall";
            string logUrl = "";
            string projUrl = "";
            // A name ending in "_test" selects the test host and is stripped before matching, so
            // "dwn_bill_test" resolves like "dwn_bill" but on the test host.
            if (oper.Length >= 5 && oper.Substring(oper.Length - 5) == "_test")
            {
                logUrl = testUrl;
                oper = oper.Substring(0, oper.Length - 5);
            }
            else
            {
                logUrl = baseUrl;
            }
            switch (oper)
            {
                case "getbill_byno":
                    projUrl = "/SSashx/dataExchange.ashx?operation=getneworderbillbytelorno&shopid=" + ShopID + "&branchno=" + RetailGlobal.BranchNo;
                    break;
                case "dwn_bill":
                    projUrl = "/SSashx/dataExchange.ashx?operation=downorderbills&shopid=" + ShopID + "&branchno=" + RetailGlobal.BranchNo;
                    break;
                case "getneworderbills":
                    // This operation sends branch number 000 instead of the current branch.
                    projUrl = "/SSashx/dataExchange.ashx?operation=getneworderbills&shopid=" + ShopID + "&branchno=000";
                    break;

                // Unknown operations return an empty string rather than a bare host.
                default:
                    return "";
            }
            return logUrl + projUrl;
        }

        public static string getOrderBillByOrderNo(string sheet_no)
        {
            return "";
        }

        /// <summary>
        /// Looks up the upper-cased key in RetailGlobal.SysParm and falls back to def if the lookup
        /// throws.
        /// </summary>
        private static string GetHqDicValue(string key, string def)
        {
            string result = "";
            try
            {
                result = Gfunc.GetDicValue(RetailGlobal.SysParm, key.ToUpper(), def);
                return result;
            }
            catch
            {
                return def;
            }
        }
        /// <summary>
        /// Produces one SQL string per run of consecutive rows that share an order number. Each
        /// string starts with a guard that skips the block when t_wx_order_bill already holds that
        /// sheet_no, then has one insert per row, then ends. Rows A, A, B give two strings: one
        /// with two inserts and one with one insert. Rows A, B, A give three blocks, and the last
        /// is skipped when run after the first. An empty list gives an empty result.
        /// </summary>
        public static List<String> GetOrderInsertSql(List<WxOrder> list)
        {
            string sqlbill = "";
            List<string> sqlList = new List<string>();

            string sheet_no, orderman, ordertel, item_no, openid, branch_no, branch_name, item_name, unit_name, address, type_name;
            string price;
            string qty;
            string itemSize;
            string operdate;

            string lastOrderNo = "";
            for (int j = 0; j < list.Count; j++)
            {
                sheet_no = getColValueString(SIString.TryStr(list[j].orderno).Trim(), "char");
                orderman = getColValueString(SIString.TryStr(list[j].orderman).Trim(), "char");
                ordertel = getColValueString(SIString.TryStr(list[j].ordertel).Trim(), "char");
                item_no = getColValueString(SIString.TryStr(list[j].dishno).Trim(), "char");
                openid = getColValueString(SIString.TryStr(list[j].openid).Trim(), "char");
                branch_no = getColValueString(SIString.TryStr(list[j].branch_no).Trim(), "char");
                branch_name = getColValueString(SIString.TryStr(list[j].branch_name).Trim(), "char");
                item_name = getColValueString(SIString.TryStr(list[j].dish_name).Trim(), "char");
                unit_name = getColValueString(SIString.TryStr(list[j].dish_unit).Trim(), "char");
                itemSize = getColValueString(SIString.TryStr(list[j].dishspec).Trim(), "char");
                // Region parts are not trimmed. A part still equal to its selection prompt is
                // dropped before province, city, county and street are joined into one address.
                string provice = SIString.TryStr(list[j].provice);
                if (provice == "请选择省份") provice = string.Empty;
                string city = SIString.TryStr(list[j].city);
                if (city == "选择市") city = string.Empty;
                string county = SIString.TryStr(list[j].county);
                if (county == "选择区/县") county = string.Empty;
                address = getColValueString(provice + city + county + SIString.TryStr(list[j].address), "char");
                type_name = getColValueString(SIString.TryStr(list[j].type_name).Trim(), "char");
                price = getColValueString(SIString.TryDec(list[j].dishprice), "dec");
                qty = getColValueString(SIString.TryDec(list[j].ordernum), "int");
                operdate = getColValueString(SIString.TryDateTime(list[j].operdate).Value, "datetime");

                // The comparison uses the quoted value, which is never empty, so the first row
                // always opens a block. Each new order number first closes and stores the previous
                // block.
                if (sheet_no != lastOrderNo)
                {
                    if (sqlbill != "")
                    {
                        sqlbill += " \r\n end ";
                        sqlList.Add(sqlbill);
                    }
                    sqlbill = "";
                    sqlbill = "if not exists(select 1 from t_wx_order_bill where sheet_no =" + sheet_no + ") \r\n begin ";
                    lastOrderNo = sheet_no;
                }
                sqlbill += "\r\n insert into t_wx_order_bill(sheet_no, orderman, ordertel, item_no, price,oper_date, real_qty, openid, branch_no,branch_name,item_name,unit_name,address,type_name,item_size,IsDownload )";
                sqlbill += "values (" + sheet_no + "," + orderman + "," + ordertel + "," + item_no + "," + price.ToString() + "," + operdate + "," + qty + "," + openid + "," + branch_no + "," + branch_name + "," + item_name + "," + unit_name + "," + address + "," + type_name + "," + itemSize + ",'0')";
                // The final row closes the open block, because no later change of order number
                // will.
                if (j == list.Count - 1)
                {
                    sqlbill += " \r\n end ";
                    sqlList.Add(sqlbill);
                }
            }
            return sqlList;

        }

        /// <summary>
        /// Renders a value as an SQL literal. Text is wrapped in single quotes with embedded quotes
        /// doubled, so O'Neil becomes 'O''Neil'. int and dec use the plain ToString text, unquoted.
        /// datetime needs a DateTime and is formatted to the second in quotes, or it throws
        /// InvalidCastException. Any other type name is treated like char.
        /// </summary>
        public static string getColValueString(object value, string col_type)
        {
            string valueStr = "";

            switch (col_type)
            {
                case "char":
                    valueStr = "'" + value.ToString().Replace("'", "''") + "'";
                    break;
                case "int":
                case "dec":
                    valueStr = value.ToString();
                    break;
                case "datetime":
                    valueStr = "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    break;
                default:
                    valueStr = "'" + value.ToString().Replace("'", "''") + "'";
                    break;
            }

            return valueStr;
        }

        /// <summary>
        /// Returns the distinct trimmed order numbers in the order they first appear, so A, B, A
        /// gives A, B.
        /// </summary>
        public static List<string> GetorderSheetList(List<WxOrder> list)
        {
            List<string> orderList = new List<string>();
            for (int j = 0; j < list.Count; j++)
            {
                if (!orderList.Contains(SIString.TryStr(list[j].orderno).Trim()))
                    orderList.Add(SIString.TryStr(list[j].orderno).Trim());
            }
            return orderList;
        }
        /// <summary>
        /// 获取新订单
        /// </summary>
        /// <returns></returns>
        public static string getNewOrder()
        {
            return "";
        }
    }

    /// <summary>
    /// 微信端返回
    /// </summary>
    public class WxResponse
    {
        private int mErrorNo;
        private string mErrorStr;
        /// <summary>
        /// Order rows returned by the remote service, in the shape GetOrderInsertSql and
        /// GetorderSheetList take; null until set.
        /// </summary>
        private List<WxOrder> _data;
        protected string mVersion;

        public int ErrorNo
        {
            get
            {
                return mErrorNo;
            }
            set
            {
                mErrorNo = value;
            }
        }

        public string ErrorInfo
        {
            get
            {
                return mErrorStr;
            }
            set
            {
                mErrorStr = value;
            }
        }

        public List<WxOrder> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public string Version
        {
            get
            {
                return mVersion;
            }
            set
            {
                mVersion = value;
            }
        }
    }
}

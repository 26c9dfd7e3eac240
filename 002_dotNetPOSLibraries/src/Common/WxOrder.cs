/*
 * Holds one line of a downloaded mall order as plain string properties, so dishprice, ordernum and
 * operdate stay text and must be parsed by whoever does arithmetic or date work with them.
 */
namespace dotNetPOS.Libraries.Common
{
    /// <summary>
    /// 微商城订单明细 (one line of a downloaded order list)
    /// </summary>
    public class WxOrder
    {
        public string orderno { get; set; }
        public string orderman { get; set; }
        public string ordertel { get; set; }
        public string dishno { get; set; }
        public string openid { get; set; }
        public string branch_no { get; set; }
        public string branch_name { get; set; }
        public string dish_name { get; set; }
        public string dish_unit { get; set; }
        public string dishspec { get; set; }
        public string provice { get; set; }
        public string city { get; set; }
        public string county { get; set; }
        public string address { get; set; }
        public string type_name { get; set; }
        public string dishprice { get; set; }
        public string ordernum { get; set; }
        public string operdate { get; set; }
    }
}

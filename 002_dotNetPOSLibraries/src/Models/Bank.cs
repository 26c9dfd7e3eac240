using System;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 银行卡付款结果(IUnionPay 的返回)及银联接口的设置(静态成员)
    /// </summary>
    public class Bank
    {
        public Bank()
        {

        }
        #region 付款结果
        /// <summary>
        /// 卡号("" = 未付款)
        /// </summary>
        public string Card_no { get; set; } = "";
        /// <summary>
        /// 付款方式(CRD)
        /// </summary>
        public string Pay_way { get; set; } = "";
        /// <summary>
        /// 付款(退款)金额
        /// </summary>
        public decimal Pay_amount { get; set; }
        /// <summary>
        /// 银行返回的流水/参考号,退货时按它查原付款
        /// </summary>
        public string Memo { get; set; } = "";
        /// <summary>
        /// 币种
        /// </summary>
        public string Coin_no { get; set; } = "";
        /// <summary>
        /// 汇率
        /// </summary>
        public decimal Coint_rate { get; set; } = 1;
        /// <summary>
        /// 销售方式(A 销售,B 退货)
        /// </summary>
        public string Sell_way { get; set; } = "";
        #endregion

        #region 银联接口设置
        /// <summary>
        /// 银行接口号(不带前导 0,如 "8"、"28")
        /// </summary>
        public static string Bank_no = "";
        /// <summary>
        /// 是否启用银行卡接口("1" 启用)
        /// </summary>
        public static string Card_inter = "";
        /// <summary>
        /// 是否打印银行小票("1" 打印)
        /// </summary>
        public static string Print_card = "";
        /// <summary>
        /// 银行小票打印份数
        /// </summary>
        public static int Print_num = 0;
        #endregion
    }
}

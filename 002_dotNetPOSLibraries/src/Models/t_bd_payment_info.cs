/*
 * Carries one payment-method row as settable properties, with pay_flag held as a single character,
 * and [Serializable] lets it go through binary serialization.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 付款方式 (t_bd_payment_info in item.db)
    /// </summary>
    [Serializable]
    public class t_bd_payment_info
    {
        public string pay_way { get; set; }
        public char pay_flag { get; set; }
        public string pay_name { get; set; }
        public decimal rate { get; set; }
        public string other_flag { get; set; }
        public string pay_memo { get; set; }
        public string is_opdrawer { get; set; }
        public int sort { get; set; }
    }
}

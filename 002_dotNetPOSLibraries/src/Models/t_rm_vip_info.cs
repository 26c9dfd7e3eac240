/*
 * Carries one member card as settable properties, and [Serializable] lets it go through binary
 * serialization; the three date fields are DateTime, so a date the loader never sets stays
 * DateTime.MinValue.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 会员卡资料 (t_rm_vip_info in item.db; sale_way and type_name come from the card's t_rm_vip_type)
    /// </summary>
    [Serializable]
    public class t_rm_vip_info
    {
        public string card_id { get; set; }
        public string card_type { get; set; }
        public string vip_name { get; set; }
        public string vip_tel { get; set; }
        public string card_status { get; set; }
        public DateTime vip_start_date { get; set; }
        public DateTime vip_end_date { get; set; }
        public int use_num { get; set; }
        public DateTime birthday { get; set; }
        public string social_id { get; set; }
        /// <summary>
        /// residual_amt is text while consum_amt, acc_num and dec_num are decimal, so the balance
        /// must be parsed before any arithmetic.
        /// </summary>
        public string residual_amt { get; set; }
        public decimal consum_amt { get; set; }
        public string mobile { get; set; }
        public decimal acc_num { get; set; }
        public decimal dec_num { get; set; }
        public string bth_flag { get; set; }
        public string card_flowno { get; set; }
        public string vip_add { get; set; }
        public string vip_email { get; set; }
        public string sale_way { get; set; }
        public string type_name { get; set; }
    }
}

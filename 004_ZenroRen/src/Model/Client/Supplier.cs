using System;

namespace ZenroRen.Model.Client
{
    /// <summary>
    /// 供应商
    /// </summary>
    public class Supplier
    {
        public string Relation_no { get; set; }
        public string CustNo { get; set; }
        public string Cust_name { get; set; }
        public string Contacts { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string SaleWay { get; set; }
        public string InviteCode { get; set; }
        /// <summary>
        /// 关注二维码地址
        /// </summary>
        public string AttentionQRCode { get; set; }
        public DateTime QRCodeBuildDate { get; set; }
        public bool IsShowPrice { get; set; }
    }
}

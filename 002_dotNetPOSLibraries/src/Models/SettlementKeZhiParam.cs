namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科智会员服务的请求/应答 (serialized as JSON by KeZhiMemberSevice)
    /// </summary>
    public class SettlementKeZhiParam
    {
        /// <summary>小票号</summary>
        public string flowno { get; set; }
        /// <summary>会员卡号</summary>
        public string vipno { get; set; }
        /// <summary>消费金额</summary>
        public double payamount { get; set; }
    }
}

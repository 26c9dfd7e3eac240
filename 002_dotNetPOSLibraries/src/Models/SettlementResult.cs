namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科智会员服务的请求/应答 (serialized as JSON by KeZhiMemberSevice)
    /// </summary>
    public class SettlementResult
    {
        /// <summary>"0" 成功</summary>
        public string code { get; set; }
        /// <summary>失败原因</summary>
        public string msg { get; set; }
        /// <summary>结算后积分</summary>
        public decimal points { get; set; }
    }
}

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科智会员服务的请求/应答 (serialized as JSON by KeZhiMemberSevice)
    /// </summary>
    public class LoginResult
    {
        /// <summary>"0" 成功</summary>
        public string code { get; set; }
        /// <summary>失败原因</summary>
        public string msg { get; set; }
        /// <summary>会员卡号</summary>
        public string vipno { get; set; }
        /// <summary>会员姓名</summary>
        public string name { get; set; }
        /// <summary>积分</summary>
        public decimal points { get; set; }
    }
}

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科智会员服务的请求/应答 (serialized as JSON by KeZhiMemberSevice)
    /// </summary>
    public class LoginParam
    {
        /// <summary>会员卡号</summary>
        public string vipno { get; set; }
    }
}

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科智会员服务的请求/应答 (serialized as JSON by KeZhiMemberSevice)
    /// </summary>
    public class SaleReturnKeZhiParam
    {
        /// <summary>原小票号</summary>
        public string flowno { get; set; }
    }
}

using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科之会员接口
    /// </summary>
    public interface IKeZhiMemberSevice
    {

        /// <summary>
        /// 获取本地科之会员的信息
        /// </summary>
        /// <param name="param">接口需要的输入参数</param>
        /// <returns>返回会员信息是否本地找到</returns>
        LoginResult GetKeZhiMember(LoginParam param);

        /// <summary>
        /// 上传科之小票本地库
        /// </summary>
        /// <param name="param">请求上传科之小票的参数</param>
        /// <returns>返回小票上传是否成功</returns>
        SettlementResult ConfirmKeZhiSettlement(SettlementKeZhiParam param);

        /// <summary>
        /// 科之小票退货
        /// </summary>
        /// <param name="param">退货请求的参数</param>
        /// <returns>返回退货是否成功</returns>
        SaleReturnKeZhiResult KeZhiSaleReturn(SaleReturnKeZhiParam param);
    }
}

namespace dotNetPOS.Libraries.ExtendedPay
{
    /// <summary>
    /// 第三方扩展支付接口
    /// </summary>
    public interface IExtendedPay
    {
        /// <summary>
        /// 检查扩展支付的状态.
        /// </summary>
        /// <param name="errMsg">返回的扩展支付状态信息</param>
        /// <returns>是否检查成功</returns>
        bool Check(ref string errMsg);

        /// <summary>
        /// 扩展支付接口
        /// </summary>
        /// <param name="amt">支付金额</param>
        /// <param name="errMsg">返回的扩展支付状态信息</param>
        /// <param name="cardNo">扩展支付卡号</param>
        /// <returns></returns>
        bool Pay(decimal amt, ref string errMsg,ref string cardNo);
    }
}

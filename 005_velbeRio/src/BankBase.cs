/*
 * Abstract base for card-payment modules: each module implements Request, and Function routes
 * function transactions to it after turning an unset transaction type into a sign-in.
 */
namespace velbeRio
{
    /// <summary>
    /// 银联接口模块的基类; UnionPayBank 按注册表里的类型名创建它
    /// </summary>
    public abstract class BankBase
    {
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string TerminalNo { get; set; }
        public string MerchantNo { get; set; }
        public string PrintNum { get; set; }

        public abstract BankParm Request(BankParm input);

        /// <summary>
        /// 签到、查询、结算、重打印等功能交易; 模块没有另行实现时按交易类型交给 Request.
        /// 收银端以交易类型 0 (金额 0) 请求签到.
        /// </summary>
        public virtual BankParm Function(BankParm input)
        {
            // Only None is remapped; every other type goes to Request unchanged.
            if (input.TransType == TransType.None) input.TransType = TransType.SignIn;
            return Request(input);
        }
    }
}

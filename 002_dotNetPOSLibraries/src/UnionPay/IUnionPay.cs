/*
 * Declares a bank-card payment contract: a settable No, a function selector, and pay and return
 * calls taking totals, cash, cashier and flow numbers plus sale way, each returning Bank.
 */
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay
{
    /// <summary>
    /// 银行卡支付接口
    /// </summary>
    public interface IUnionPay
    {
        string No { get; set; }

        void SelectBankFunc(string cashNo, string cashierNo, string flowNo);

        Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay);

        Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay);
    }
}

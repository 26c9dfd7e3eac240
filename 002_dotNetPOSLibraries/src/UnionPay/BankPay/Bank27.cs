/*
 * Maps the cashier's terminal menu choices, and the card sale and refund, onto wf_use_bankcard
 * from UnionPayBase, with each call passing a two-character function code. Menu choices 4 and 5
 * only show a not-supported message, and values outside 1 to 5 do nothing.
 */
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 中行与主机交互银联刷卡
    /// </summary>
    public class Bank27 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// The refNo filled by SelectUnionPayFunc is passed through for the menu functions with an
        /// empty mode; flowNo is not used here.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string transType = string.Empty;
            string refNo = string.Empty;
            SelectUnionPayFunc(ref transType, ref refNo);
            switch (transType)
            {
                case "1":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "05");   //签到
                    // The sign-in result is read from ib_sign_in after wf_use_bankcard returns.
                    if (ib_sign_in)
                        MsgBox.Show("签到成功。", "提示");
                    else
                        MsgBox.Show("签到失败", "提示");
                    break;
                case "2":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "03");   //签退
                    break;
                case "3":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "06");   //日结
                    break;
                case "4":
                    MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
                case "5":
                    MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
            }
        }

        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A sale passes flowNo as the reference with mode "1" and code "00"; the refund below
            // uses mode "2" and code "02". The Bank comes straight from wf_use_bankcard.
            Models.Bank bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "00");   //消费
            return bak;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "02");   //退货
            return bak;
        }
    }
}

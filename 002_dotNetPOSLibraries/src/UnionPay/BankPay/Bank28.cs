/*
 * Maps terminal menu choices, and the card sale and refund, onto wf_mispos from UnionPayBase, each
 * call passing a two-digit function code and flowNo. Only menu choices 1 and 4 reach the terminal.
 * Choices 2, 3 and 5 show a not-supported message, and other values do nothing.
 */
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 工行与双架构主机交互银联刷卡
    /// </summary>
    public class Bank28 : UnionPayBase, IUnionPay
    {
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string transType = string.Empty;
            string refNo = string.Empty;
            SelectUnionPayFunc(ref transType, ref refNo);
            switch (transType)
            {
                case "1":
                    // Success is read from is_success, set by wf_mispos, rather than from
                    // ib_sign_in, which the other wrappers check.
                    wf_mispos(0, 0, "05", flowNo, cashNo, cashierNo);//签到
                    if (is_success)
                        MsgBox.Show("签到成功。", "提示");
                    else
                        MsgBox.Show("签到失败", "提示");
                    break;
                case "4":
                    // Menu choice 4 sends code "04" here, while choice 2 is unsupported.
                    wf_mispos(0, 0, "04", flowNo, cashNo, cashierNo);//签退
                    break;
                case "2":
                    MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
                case "3":
                    MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
                case "5":
                    MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
            }
        }

        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A sale uses code "00" and the refund below uses "01"; sumCount and sumPay are passed
            // on unchanged, and sellWay is not used.
            Models.Bank bak = wf_mispos(sumCount, sumPay, "00", flowNo, cashNo, cashierNo);   //消费
            return bak;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank bak = wf_mispos(sumCount, sumPay, "01", flowNo, cashNo, cashierNo);   //退货
            return bak;
        }
    }
}

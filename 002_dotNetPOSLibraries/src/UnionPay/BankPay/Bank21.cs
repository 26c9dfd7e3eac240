/*
 * Implements the card-payment interface by passing every request to the inherited wf_use_bankcard
 * with a two-character operation code. All terminal I/O, amount handling and slip handling happen
 * there.
 */
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 银联刷卡实现类
    /// </summary>
    public class Bank21 : UnionPayBase, IUnionPay
    {
        #region IUnionPay 成员

        /// <summary>
        /// 银联功能菜单
        /// </summary>
        /// <param name="cashNo">收银机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string actiontype = string.Empty;//操作类别
            string strflowno = string.Empty;//交易流水
            // The menu returns an action and a transaction number; the number is passed on for
            // every action, and actions outside 1 to 4 do nothing.
            SelectUnionPayFunc(ref actiontype, ref strflowno);
            
            switch (actiontype)
            {
                //签到
                case "1":
                    // Success is read afterwards from the inherited ib_sign_in flag;
                    // RetailGlobal.IsSignin is not changed here.
                    wf_use_bankcard(0, 0, strflowno, cashNo, cashierNo, "", "ff");
                    if (ib_sign_in)
                    {
                        MsgBox.Show("签到成功。", "提示"); 
                    }
                    else
                        MsgBox.Show("签到失败", "提示");
                    break;
                //查询
                case "2":
                    wf_use_bankcard(0, 0, strflowno, cashNo, cashierNo, "", "06");
                    break;
                //打印
                case "3":
                    wf_use_bankcard(0, 0, strflowno, cashNo, cashierNo, "", "fd");
                    break;
                //重打印
                case "4":
                    wf_use_bankcard(0, 0, strflowno, cashNo, cashierNo, "", "fp");
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 银行卡支付
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <returns></returns>
        public dotNetPOS.Libraries.Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Sale passes the sale's own flowNo with the arguments "1" and "05" and returns the
            // resulting Bank unchanged.
            dotNetPOS.Libraries.Models.Bank bank = 
                wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "05");
            return bank;
        }

        /// <summary>
        /// 银行卡退货
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <returns></returns>
        public dotNetPOS.Libraries.Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Return uses the same arguments as a sale but with "2" and "08".
            dotNetPOS.Libraries.Models.Bank bank = 
                wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "08");

            return bank;
        }

        #endregion
    }
}

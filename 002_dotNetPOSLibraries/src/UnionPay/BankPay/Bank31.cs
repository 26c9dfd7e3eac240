/*
 * Sends point-of-sale card operations through the inherited wf_use_bankcard, passing a
 * two-character code. SelectBankFunc gets the menu choice and a search number from
 * SelectUnionPayFunc and maps the choice to one of four codes. SelectCardPay sends mode "1" with
 * code "00". SelectCardRET sends mode "2" with "01" or "02", depending on RetailGlobal.SelectRet.
 */
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank31 : UnionPayBase,IUnionPay
    {
        #region IUnionPay 成员

        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string muban = string.Empty;
            string search_no = string.Empty;
            SelectUnionPayFunc(ref muban, ref search_no);
            // Only choice "2" passes the search number on. Choice "5" shows a not-supported
            // message, and any other value does nothing.
            switch (muban)
            {
                case "1":
                    ////签到操作
                    wf_use_bankcard(0, 0, "", cashNo, cashierNo, "", "05");
                    break;
                case "2":
                    wf_use_bankcard(0, 0, search_no, cashNo, cashierNo, "", "03");
                    break;
                case "3":
                    wf_use_bankcard(0, 0, "", cashNo, cashierNo, "", "06");
                    break;
                case "4":
                    wf_use_bankcard(0, 0, "", cashNo, cashierNo, "", "04");
                    break;
                case "5":
                    dotNetPOS.Libraries.Common.MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
                default:
                    break;
            }
        }

        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retObj = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "00");
            return retObj;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retObj = null;
            // When SelectRet is neither "CX" nor "RET", no call is made and null is returned, so
            // callers must handle a null result.
            if (dotNetPOS.Libraries.Common.RetailGlobal.SelectRet == "CX")
            {
                retObj = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "01");
            }
            else if (dotNetPOS.Libraries.Common.RetailGlobal.SelectRet == "RET")
            {
                retObj = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "02");
            }
            return retObj;
        }

       
        #endregion
    }
}

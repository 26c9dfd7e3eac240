namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 零售表的列名(查询结果字典的键)
    /// </summary>
    public static class RetailTableHeadersField
    {
        /// <summary>
        /// 银行卡付款流水(PosBll.GetFlowMoney 返回的键)
        /// </summary>
        public static class FlowBank
        {
            public const string Pay_amount = "pay_amount";
            public const string Oper_date = "oper_date";
            public const string Memo = "memo";
        }
    }
}

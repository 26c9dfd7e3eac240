namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 表字段名
    /// </summary>
    public static class RetailTableHeadersField
    {
        /// <summary>
        /// 银行卡付款流水 (keys of PosBll.GetFlowMoney's answer)
        /// </summary>
        public static class FlowBank
        {
            public const string Pay_amount = "pay_amount";
            public const string Oper_date = "oper_date";
            public const string Memo = "memo";
        }
    }
}

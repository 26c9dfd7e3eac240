namespace ZenroRen.Model.Client
{
    /// <summary>
    /// 业务员/采购员
    /// </summary>
    public class SupOperator
    {
        public string Oper_id { get; set; }
        public string Oper_name { get; set; }
        public string Phone { get; set; }
        public bool IsEnable { get; set; }
    }
}

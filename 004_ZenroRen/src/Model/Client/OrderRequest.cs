using System.Data;

namespace ZenroRen.Model.Client
{
    /// <summary>
    /// 订单上传报文
    /// </summary>
    public class OrderRequest
    {
        public DataTable OrderList { get; set; }
        public DataTable OrderDetailList { get; set; }
        public string Account { get; set; }
        public string Relation_no { get; set; }
    }
}

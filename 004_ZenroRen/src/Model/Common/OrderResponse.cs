using System.Collections.Generic;

namespace ZenroRen.Model.Common
{
    /// <summary>
    /// 订单上传返回：已接收的单据
    /// </summary>
    public class OrderResponse
    {
        public List<SyncItemState> OrderList { get; set; }
        public List<SyncItemState> OrderDetailList { get; set; }
    }
}

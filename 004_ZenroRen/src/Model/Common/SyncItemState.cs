namespace ZenroRen.Model.Common
{
    /// <summary>
    /// 已同步的单据行
    /// </summary>
    public class SyncItemState
    {
        public long FlowID { get; set; }
    }
}

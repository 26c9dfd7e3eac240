namespace ZenroRen.Model
{
    /// <summary>
    /// 操作结果
    /// </summary>
    public class ResponseInfo
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
        public object ItemInfo { get; set; }
    }
}

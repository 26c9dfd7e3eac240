namespace ZenroRen.Model
{
    /// <summary>
    /// 服务返回报文（JSON）
    /// </summary>
    public class ServiceResponse
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string Data { get; set; }
        public object ItemInfo { get; set; }
        public bool Warning { get; set; }
        public string AttachedData { get; set; }
    }
}

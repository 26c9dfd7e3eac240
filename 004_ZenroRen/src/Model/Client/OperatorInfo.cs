namespace ZenroRen.Model.Client
{
    /// <summary>
    /// 重置密码信息
    /// </summary>
    public class OperatorInfo
    {
        public string Account { get; set; }
        public string QRCode { get; set; }
        public string PassWord { get; set; }
    }
}

namespace ZenroRen.Model
{
    /// <summary>
    /// 运行参数：产品名及数据库连接
    /// </summary>
    public class StartParam
    {
        public string ProductName { get; set; }
        public string Ip { get; set; }
        public string DataBaseName { get; set; }
        public string UserName { get; set; }
        public string UserPwd { get; set; }
    }
}

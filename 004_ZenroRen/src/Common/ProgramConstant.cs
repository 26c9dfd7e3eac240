namespace ZenroRen.Common
{
    /// <summary>
    /// 程序中设置的常量
    /// </summary>
    public class ProgramConstant
    {
        /// <summary>
        /// 服务设置文件路径
        /// </summary>
        public const string SettingPath = "ServiceSetting";

        /// <summary>
        /// 二维码图片文件路径
        /// </summary>
        public const string QRCodeFilePath = "QRCodeImage";

        /// <summary>
        /// 用户设置信息文件名称
        /// </summary>
        public const string UserSettingFileName = "UserSetting";

        /// <summary>
        /// 同步设置文件名称
        /// </summary>
        public const string SyncSettingFileName = "SyncSetting";



    }
}

using System;

namespace ZenroRen.Model
{
    /// <summary>
    /// 同步设置（ServiceSetting\SyncSetting.bat）
    /// </summary>
    [Serializable]
    public class SyncSetting
    {
    }
}

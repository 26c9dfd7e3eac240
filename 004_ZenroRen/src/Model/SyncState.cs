namespace ZenroRen.Model
{
    /// <summary>
    /// 进度信息
    /// </summary>
    public class SyncState
    {
        public string ProgressBarMessage { get; set; }
        public int ProgressPercentage { get; set; }
    }
}

namespace ReportDesigner.BarcodeLib
{
    /// <summary>
    /// 条码类型
    /// </summary>
    public enum CodeType
    {
        CODE93
    }
}

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 客显驱动 (a display driven through its vendor's driver instead of serial commands)
    /// </summary>
    public interface ICustDisplayDLL
    {
        string Port { set; }
        void Open();
        void Close();
        void ShowLine(int line, string text, int length);
    }
}

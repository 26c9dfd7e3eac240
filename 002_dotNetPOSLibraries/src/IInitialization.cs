namespace dotNetPOS.Libraries
{
    /// <summary>
    /// 初始化接口
    /// </summary>
    public interface IInitialization
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so any failure has to surface as an exception.
        /// </summary>
        void Initialize();
    }
}

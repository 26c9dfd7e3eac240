/*
 * Adds an integer Order property to the ITask contract.
 */
namespace dotNetPOS.Libraries
{
    /// <summary>
    /// 启动任务接口
    /// </summary>
    public interface IStartupTask : ITask
    {
        int Order { get; }
    }
}

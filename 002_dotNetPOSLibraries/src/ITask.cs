/*
 * Declares a runnable unit of work with a Description and Execute.
 */
namespace dotNetPOS.Libraries
{
    /// <summary>
    /// 任务接口
    /// </summary>
    public interface ITask
    {
        string Description { get; }

        void Execute();
    }
}

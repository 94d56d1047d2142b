namespace Utilities
{
    /// <summary>
    /// 延时任务的句柄
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// 取消任务，尚未执行的回调不再执行
        /// </summary>
        void Terminate();
    }
}

namespace Utilities
{
    /// <summary>
    /// 可放入对象池的组件
    /// </summary>
    public interface IPoolable
    {
        /// <summary>
        /// 从池中取出时调用
        /// </summary>
        void OnInit();

        /// <summary>
        /// 回收到池中时调用
        /// </summary>
        void OnRecover();
    }
}

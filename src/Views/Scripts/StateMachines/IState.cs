using System;

namespace StateMachines
{
    /// <summary>
    /// 状态机中的一个状态
    /// </summary>
    /// <typeparam name="TState">状态枚举</typeparam>
    public interface IState<TState> where TState : Enum
    {
        /// <summary>
        /// 状态种类
        /// </summary>
        TState State { get; }

        /// <summary>
        /// 进入状态
        /// </summary>
        void Start();

        /// <summary>
        /// 每帧更新
        /// </summary>
        void Update();

        /// <summary>
        /// 离开状态
        /// </summary>
        void Finish();
    }
}

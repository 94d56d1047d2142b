/*
 * Pairs a pooled component with its pool and a recovered flag, so each take is returned at most
 * once. Entities start marked as recovered. Take clears the flag and runs OnInit, and Recover sets
 * the flag before handing the entity back.
 */
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// 从对象池取出的实例
    /// </summary>
    /// <typeparam name="T">池中的组件类型</typeparam>
    public class PoolEntity<T> where T : Component, IPoolable
    {
        private readonly ComponentPool<T> _pool;
        private readonly T _component;
        private bool _isRecovered;

        public T Component => _component;

        internal PoolEntity(T component, ComponentPool<T> pool)
        {
            _component = component;
            _pool = pool;
            _isRecovered = true;
        }

        /// <summary>
        /// 取出时由池调用
        /// </summary>
        internal void Take()
        {
            _isRecovered = false;
            _component.OnInit();
        }

        /// <summary>
        /// 回收到池中，重复回收无效
        /// </summary>
        public void Recover()
        {
            if (_isRecovered)
            {
                return;
            }
            // Because the flag is set first, a second Recover, even one called from OnRecover,
            // returns without pushing the entity twice.
            _isRecovered = true;
            _pool.Recover(this);
        }
    }
}

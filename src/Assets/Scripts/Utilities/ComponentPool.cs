/*
 * Keeps a stack of idle instances of one prefab under one parent; they are created at construction
 * and reset through OnRecover. GetInstance pops one and runs OnInit through PoolEntity.Take. The
 * entity's own Recover calls back into this pool's Recover, which resets the instance and pushes
 * it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// 组件对象池
    /// </summary>
    /// <typeparam name="T">池中的组件类型</typeparam>
    public class ComponentPool<T> where T : Component, IPoolable
    {
        private readonly T _prefab;
        private readonly Transform _parent;
        private readonly PoolType _type;
        private readonly Stack<PoolEntity<T>> _idle = new Stack<PoolEntity<T>>();

        /// <summary>
        /// 创建对象池并预先实例化
        /// </summary>
        /// <param name="prefab">预制体</param>
        /// <param name="parent">实例的父节点</param>
        /// <param name="count">预先实例化的数量</param>
        /// <param name="type">池的种类</param>
        public ComponentPool(T prefab, Transform parent, int count, PoolType type)
        {
            _prefab = prefab;
            _parent = parent;
            _type = type;
            // Each preset instance is reset with OnRecover before it goes idle, so it is in the
            // same state as a returned one.
            for (int i = 0; i < count; i++)
            {
                var entity = Create();
                entity.Component.OnRecover();
                _idle.Push(entity);
            }
        }

        /// <summary>
        /// 取出一个实例
        /// </summary>
        public PoolEntity<T> GetInstance()
        {
            //跳过随父节点一起被销毁的实例
            while (_idle.Count > 0 && _idle.Peek().Component == null)
            {
                _idle.Pop();
            }
            // A bottomless pool creates one new instance when no live idle one is left; that
            // instance has not been through OnRecover, and Take initialises it.
            if (_idle.Count == 0 && _type == PoolType.Bottomless)
            {
                _idle.Push(Create());
            }
            var entity = _idle.Pop();
            entity.Take();
            return entity;
        }

        /// <summary>
        /// 回收实例
        /// </summary>
        internal void Recover(PoolEntity<T> entity)
        {
            // An instance destroyed along with its parent is not pushed back, so the pool shrinks
            // by one.
            if (entity.Component == null)
            {
                return;
            }
            entity.Component.OnRecover();
            _idle.Push(entity);
        }

        private PoolEntity<T> Create()
        {
            var component = Object.Instantiate(_prefab, _parent);
            return new PoolEntity<T>(component, this);
        }
    }
}

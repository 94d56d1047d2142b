/*
 * Routes messages by kind to handlers registered together with an owner object, keeping one list
 * per kind. PostMessage first drops listeners whose Unity owner has been destroyed, then calls the
 * rest on a copy of the list. This lets handlers register listeners or destroy owners while a post
 * is running. Registering the same handler twice calls it twice per post.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace Common
{
    /// <summary>
    /// 消息中心：按消息种类注册与派发
    /// </summary>
    public class MessageCenter : MonoSingleton<MessageCenter>
    {
        /// <summary>
        /// 每种消息的处理者
        /// </summary>
        private readonly Dictionary<MessageType, List<Listener>> _listeners = new Dictionary<MessageType, List<Listener>>();

        /// <summary>
        /// 注册消息，持有者销毁后不再收到
        /// </summary>
        /// <param name="type">消息种类</param>
        /// <param name="handler">处理方法</param>
        /// <param name="owner">持有者</param>
        public void RegisterMessage(MessageType type, Action<Message> handler, object owner)
        {
            // The list for a kind is created on first registration; posting a kind nobody
            // registered returns early.
            if (!_listeners.TryGetValue(type, out var listeners))
            {
                listeners = new List<Listener>();
                _listeners.Add(type, listeners);
            }
            listeners.Add(new Listener(handler, owner));
        }

        /// <summary>
        /// 派发消息
        /// </summary>
        /// <param name="type">消息种类</param>
        /// <param name="data">消息数据</param>
        public void PostMessage(MessageType type, object data = null)
        {
            if (!_listeners.TryGetValue(type, out var listeners))
            {
                return;
            }
            // This is where dead listeners leave the list: a destroyed Unity owner removes its
            // listener before any handler runs, while non-Unity owners, including null, are never
            // removed.
            listeners.RemoveAll(l => !l.IsAlive);
            var message = new Message(type, data);
            // Iterating a copy lets a handler add listeners for this kind without breaking the
            // loop; those new listeners first run on the next post.
            foreach (var listener in listeners.ToArray())
            {
                //处理中可能销毁了别的持有者
                if (!listener.IsAlive)
                {
                    continue;
                }
                try
                {
                    listener.Handler(message);
                }
                catch (Exception e)
                {
                    //一个处理者出错不影响其他处理者
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// 处理者与其持有者
        /// </summary>
        private class Listener
        {
            public readonly Action<Message> Handler;
            /// <summary>
            /// The owner only decides liveness: a destroyed Unity object counts as dead, and any
            /// other owner, including null, always counts as alive.
            /// </summary>
            private readonly object _owner;

            public Listener(Action<Message> handler, object owner)
            {
                Handler = handler;
                _owner = owner;
            }

            /// <summary>
            /// 持有者是否存活：已销毁的Unity物体视为失效
            /// </summary>
            public bool IsAlive => !(_owner is UnityEngine.Object unityObject) || unityObject != null;
        }
    }
}

/*
 * Gives each component type one lazily resolved instance. A live cached instance is returned
 * first, otherwise any instance found in the scene, otherwise a new GameObject named after the
 * type with the component added.
 */
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// MonoBehaviour单例基类
    /// </summary>
    /// <typeparam name="T">单例组件类型</typeparam>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// 当前实例，子类可在Awake中指定
        /// </summary>
        protected static T _instance;

        /// <summary>
        /// 单例：已有的存活实例，否则在场景中查找，仍没有则新建一个物体挂上
        /// </summary>
        public static T Instance
        {
            get
            {
                //已销毁的物体与null相等
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}

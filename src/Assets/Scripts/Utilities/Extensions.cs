/*
 * Small helpers: mapping a world point through the main camera to a local point inside a UI rect,
 * and an eager ForEach over any sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// 通用扩展方法
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// 世界坐标转为UI父节点下的本地坐标
        /// </summary>
        /// <param name="world">世界坐标</param>
        /// <param name="parent">UI父节点</param>
        /// <returns>父节点下的本地坐标</returns>
        public static Vector2 ToUIPosition(this Vector3 world, RectTransform parent)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            // The null camera fits a Screen Space Overlay canvas, and the result is relative to
            // the parent's pivot.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, new Vector2(screen.x, screen.y), null, out Vector2 local);
            return local;
        }

        /// <summary>
        /// 对每个元素执行操作
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}

/*
 * Runs one-shot callbacks after a delay in scaled game time, counted down in Update each frame.
 * Delay returns the task itself as its handle. Calling Terminate on that handle makes Update skip
 * the task and drop it at the end of the frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// 计时器：按游戏时间延时执行回调
    /// </summary>
    public class Timer : MonoSingleton<Timer>
    {
        /// <summary>
        /// 等待中的任务
        /// </summary>
        private readonly List<DelayTask> _tasks = new List<DelayTask>();

        /// <summary>
        /// 延时执行一次
        /// </summary>
        /// <param name="seconds">延时的秒数（游戏时间）</param>
        /// <param name="action">回调</param>
        /// <returns>可取消的任务句柄</returns>
        public ITimer Delay(float seconds, Action action)
        {
            var task = new DelayTask(seconds, action);
            _tasks.Add(task);
            return task;
        }

        private void Update()
        {
            var deltaTime = Time.deltaTime;
            //回调中新加的任务从下一帧开始计时
            var tasks = _tasks.ToArray();
            // A delay of zero or less still waits for the next Update and fires there, because
            // tasks are only counted down here.
            for (int i = 0; i < tasks.Length; i++)
            {
                var task = tasks[i];
                if (task.IsTerminated)
                {
                    continue;
                }
                // With Remaining 1.0 and frames of 0.4, the task fires on the third frame, at
                // -0.2.
                task.Remaining -= deltaTime;
                if (task.Remaining > 0)
                {
                    continue;
                }
                // Marked before the callback runs, so the task is dropped this frame even if the
                // callback throws, and a Terminate from the callback changes nothing.
                task.Terminate();
                try
                {
                    task.Action?.Invoke();
                }
                catch (Exception e)
                {
                    //一个回调出错不影响其他任务
                    Debug.LogException(e);
                }
            }
            // This also drops tasks terminated during this frame, including ones added and
            // cancelled before they ever ran.
            _tasks.RemoveAll(t => t.IsTerminated);
        }

        /// <summary>
        /// 延时任务
        /// </summary>
        private class DelayTask : ITimer
        {
            public float Remaining;
            public readonly Action Action;
            public bool IsTerminated { get; private set; }

            public DelayTask(float seconds, Action action)
            {
                Remaining = seconds;
                Action = action;
            }

            public void Terminate()
            {
                IsTerminated = true;
            }
        }
    }
}

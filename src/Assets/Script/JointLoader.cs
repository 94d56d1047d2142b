/*
 * Loads a shop prefab from Resources one frame after the request and hands it to the callbacks
 * registered on the returned operation. Load starts the coroutine and returns at once, so callers
 * chain OnLoaded on the result. The one-frame wait means callbacks added in the same frame are
 * already in place when Complete fires.
 */
using System;
using System.Collections;
using UnityEngine;
using Utilities;

/// <summary>
/// 店铺加载器：遮罩过渡后加载店铺预制体
/// </summary>
public class JointLoader : MonoSingleton<JointLoader>
{
    /// <summary>
    /// Index 2 gives the path Level/Level2.
    /// </summary>
    private const string LEVEL_PATH = "Level/Level{0}";

    /// <summary>
    /// 加载第index家店
    /// </summary>
    /// <param name="index">店铺序号</param>
    /// <param name="type">遮罩效果</param>
    /// <returns>加载操作，用OnLoaded接收店铺预制体</returns>
    public LoadOperation Load(int index, MaskType type)
    {
        MonoSingleton<Logger>.Instance.Info($"加载店铺 {index}（遮罩 {type}）", FilterType.Gameflow);
        var operation = new LoadOperation();
        StartCoroutine(Loading(index, operation));
        return operation;
    }

    /// <summary>
    /// 遮罩过渡一帧后加载，回调不在Load调用中执行
    /// </summary>
    private IEnumerator Loading(int index, LoadOperation operation)
    {
        // Because of this wait, Complete runs only after Load has returned, so an OnLoaded chained
        // right after Load is registered in time.
        yield return null;
        var level = Resources.Load<GameObject>(string.Format(LEVEL_PATH, index));
        operation.Complete(level);
    }

    /// <summary>
    /// 一次店铺加载
    /// </summary>
    public class LoadOperation
    {
        private Action<GameObject> _loaded;

        /// <summary>
        /// 加载完成的回调
        /// </summary>
        public LoadOperation OnLoaded(Action<GameObject> action)
        {
            // Handlers combine, so several callers each receive the prefab; Resources.Load gives
            // null when nothing is at the path, and handlers then receive null.
            _loaded += action;
            return this;
        }

        internal void Complete(GameObject level)
        {
            _loaded?.Invoke(level);
        }
    }
}

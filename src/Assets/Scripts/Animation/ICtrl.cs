using System;
using UnityEngine;

/// <summary>
/// 动画播放的控制句柄
/// </summary>
public interface ICtrl
{
    /// <summary>
    /// 动画播放完成
    /// </summary>
    event Action<AnimatorStateInfo> OnCompleted;
}

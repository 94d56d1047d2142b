/*
 * Registers itself with GameFlowManager on Awake so that its scene object can later be destroyed
 * through DestroySelf.
 */
using DG.Tweening;
using Utilities;

using UnityEngine;

public class SceneCrl : MonoBehaviour
{
    //场景被加载后，初始化场景管理类
    private void Awake()
    {
        GameFlowManager.Instance.SceneCrl = this;
    }

    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}

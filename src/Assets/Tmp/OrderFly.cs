/*
 * Spins the object to 270 degrees on Y and moves it to OrderPos in one second. It is raised 0.01
 * and pushed 0.2 along Z for each book beyond the first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
/// <summary>
/// 订单飞入托盘
/// </summary>
public class OrderFly : MonoBehaviour
{
    private void Start()
    {
        transform.DORotate(new Vector3(0,270, 0), 1, RotateMode.FastBeyond360);
        Vector3 v = MonoSingleton<GameFlowManager>.Instance.OrderPos.position;
        v.z += 0.2f*(MonoSingleton<OrderFactory>.Instance.Books.Count-1);
        v.y += 0.01f * (MonoSingleton<OrderFactory>.Instance.Books.Count - 1);
        transform.DOMove(v, 1);
    }

    private void Update()
    {
        
    }
}

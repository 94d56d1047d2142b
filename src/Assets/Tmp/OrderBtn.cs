/*
 * A clickable order that runs its Onclick callback and then destroys itself. Unity defers the
 * destroy, so FlyToDesk still runs afterward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
/// <summary>
/// 订单按钮
/// </summary>
public class OrderBtn : MonoBehaviour
{
    [SerializeField]
    Button _button;
    public Action Onclick;
    private void Start()
    {
        _button.onClick.AddListener(() =>
        {
            Onclick?.Invoke();
            Destroy(gameObject);
            FlyToDesk();
        });
    }
    public void FlyToDesk()
    {
    }
}

/*
 * Collects a star or heart: an icon is spawned in the main panel's Realtime_U container at the
 * object's screen position and flies to its counter widget. The object is destroyed after the
 * collect is counted.
 */
using UnityEngine;
using DG.Tweening;
using Utilities;

public class Star_UI : MonoBehaviour
{
    [SerializeField] private GameObject _starImg;
    [SerializeField] private GameObject _heartImg;
    public void CreatImg(bool isStar)
    {
        var fatherObj = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U");
        // Without the container nothing happens, and the object stays in the scene.
        if (fatherObj != null)
        {
            GameObject endImg;
            GameObject createImg= null;
            if (isStar)
            {
                createImg = Instantiate(_starImg, fatherObj.transform);
                endImg = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "StarImg_U");
            }
            else
            {
                
                createImg = Instantiate(_heartImg, fatherObj.transform);
                endImg = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "HeartImg_U");
            }
            createImg.transform.position = Camera.main.WorldToScreenPoint(this.transform.position);
            createImg.transform.DOMove(endImg.transform.position, 2).SetEase(Ease.OutBack);
            // Matches the 2-second tween, so the icon disappears as it lands.
            Destroy(createImg, 2f);
            MonoSingleton<GameFlowManager>.Instance.CollectItems(isStar);
            Destroy(this.gameObject);
        }
    }
}

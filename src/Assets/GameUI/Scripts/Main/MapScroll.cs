/*
 * Converts the scroll view's vertical position into an offset (v.y × 1740) and steps _curItem up
 * or down by one whenever that offset drifts 300 or more from the current item's start (_curItem ×
 * 555).
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScroll : MonoBehaviour
{
    [SerializeField] ScrollRect _scroll;
    Vector2 _contentOrigPos;
    private int _curItem;
    void Start()
    {
        _contentOrigPos = _scroll.content.localPosition;

        _scroll.onValueChanged.AddListener((v) =>
        {
            Debug.Log(v.y * 1740);
            // Only one step happens per scroll event: at v.y = 0.5 the offset is 870, so item 0
            // becomes 1, and the next event compares 870 − 555 = 315.
            if (v.y * 1740 - _curItem * 555 >= 300)
            {
                _curItem++;
                Debug.Log($"当前Item=={_curItem}");
            }
            else if (v.y * 1740 - _curItem * 555 <= -300)
            {
                _curItem--;
                Debug.Log($"当前Item=={_curItem}");
            }

        });
    }
}

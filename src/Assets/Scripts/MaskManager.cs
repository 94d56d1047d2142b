/*
 * Builds the tutorial overlay: a mask prefab holding a hole image and a teach text, plus a finger
 * pointer placed near the hole. ShowMask must run before CreateFinger, GetMaskPosition, MoveMask
 * or ChangeMask, since all of them read _uiMask. HideMask only deactivates the mask, which keeps
 * it for reuse. DestroyMask destroys it and clears isActive, so the next ShowMask builds it again.
 * FingerObjcet wraps a pointer GameObject and tracks whether it is shown.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class FingerObjcet
{
    public GameObject Finger;
    public bool Use;
    public int Uid;
    public FingerObjcet(GameObject finger,int uid)
    {
        Finger = finger;
        // Use starts from the object's current active state, so Show on a finger that is already
        // active does nothing.
        Use = Finger.gameObject.activeSelf;
        Uid = uid;
        
    }

    public void Show()
    {
        // Unity's overloaded null check also treats a destroyed object as null.
        if (Finger == null || Finger.gameObject == null)
        {
            return;
        }
        
        if(!Use)
        {
            Finger.gameObject.SetActive(true);
            Use = true;
        }
        

    }

    public void Hide()
    {
        if (Finger == null || Finger.gameObject == null)
        {
            return;
        }

        Finger.gameObject.SetActive(false);
        Use = false;
    }

    /// <summary>
    /// delayTime is the tween's duration in seconds, and isWorld chooses between world and local
    /// position.
    /// </summary>
    public void Move(float delayTime, Vector3 position, bool isWorld = true)
    {
        if(isWorld)
        {
            DOTween.To(() => Finger.transform.position, newPos => Finger.transform.position = newPos, position,
                delayTime);
        }
        else
        {
            DOTween.To(() => Finger.transform.localPosition, newPos => Finger.transform.localPosition = newPos,
                position,
                delayTime);
        }
    }
    
}

public class MaskManager : MonoSingleton<MaskManager>
{
    private GameObject _resMask;
    private GameObject _uiMask;
    private GameObject _maskParent;

    private GameObject _fingerParent;

    private List<FingerObjcet> _fingerList;
    private bool isActive = false;

    public GameObject Finger;

    Transform teachText;


    private static int _uid = 1001; 
    //第一步根据预设创建一个遮罩
    private GameObject ActiveMask()
    {
        //首先要先加载预设
        _resMask = Resources.Load("UI/UIMask") as GameObject;
        // A scene object named MaskParent must exist, because the mask is instantiated under it.
        _maskParent = GameObject.Find("MaskParent");
        _maskParent.AddComponent<MaskManager>();

        return CreateMask();
    }

    private GameObject CreateMask()
    {
        _uiMask = Instantiate(_resMask, _maskParent.transform);
        return _uiMask;
    }

    public void CreateFinger(Vector2 position, bool formPool = false,bool isWorld = true)
    {
        if (_fingerParent == null)
        {
            _fingerParent = GameObject.Find("FingerParent");
        }

        var _resFinger = Resources.Load("UI/FingerObjcet") as GameObject;

        // Each call instantiates a new finger; earlier fingers stay in the scene, and Finger
        // refers only to the latest one.
        Finger = Instantiate(_resFinger, _fingerParent.transform);
        
        // The position argument is overwritten with the position of the mask hole, so the finger
        // is placed from the hole.
        position = GetMaskPosition(isWorld);

        // Shifts the finger down and to the right of the hole: a hole at (200, 300) gives (270,
        // 230).
        position.x += 70;
        position.y -= 70;
        if (isWorld)
        {
            Finger.transform.position = position;
        }
        else
        {
            Finger.transform.localPosition = position;
        }

    }

    private void Update()
    {
    }

    public void ShowMask(Vector2 pos,Vector2 TeachTextPos,string talk, bool isWorld = true)
    {
        
        if (!isActive)
        {
            var MaskPanel = ActiveMask();
            // Child index 2 of the mask prefab must carry the TeacText component.
            teachText = MaskPanel.transform.GetChild(2);
            teachText.transform.localPosition = TeachTextPos;
            teachText.GetComponent<TeacText>().ChangeText(talk);
            isActive = true;
        }
        else
        {
            // Reuses the existing teach text and only moves it and changes its words.
            if (teachText != null)
            {
                teachText.transform.localPosition = TeachTextPos;
                teachText.GetComponent<TeacText>().ChangeText(talk);
            }
        }
        //创建好了就可以先根据报名获取到Sprite
        Sprite sprite = Resources.Load<Sprite>("Button/Circle1");
        //第二步修改遮罩的图片
        ChangeMask(sprite);
        //第三步执行动画效果 动画效果写在遮罩跟手指脚本上面
        _uiMask.gameObject.SetActive(true);
        //第四步遮罩位置的移动
        MoveMask(pos, isWorld);
    }

    public Vector2 GetMaskPosition(bool isWorld = true)
    {
        if(isWorld)
        {
            // The hole is the first Image under the mask's first child; ChangeMask and MoveMask
            // address the same Image.
            return _uiMask.transform.GetChild(0).transform.GetComponentInChildren<Image>().transform.position;
        }

        return _uiMask.transform.GetChild(0).transform.GetComponentInChildren<Image>().transform.localPosition;
    }

    public void HideMask()
    {
        if (_uiMask == null)
        {
            return;
        }
        
        // isActive stays true, so the next ShowMask reuses this mask and does not create another.
        _uiMask.gameObject.SetActive(false);
    }
        
    private void ChangeMask(Sprite sprite)
    {
        _uiMask.transform.GetChild(0).transform.GetComponentInChildren<Image>().sprite = sprite;
    }

    public void MoveMask(Vector2 position, bool isWorld = true)
    {
        if(isWorld)
        {
            _uiMask.transform.GetChild(0).transform.GetComponentInChildren<Image>().transform.position = position;
        }
        else
        {
            _uiMask.transform.GetChild(0).transform.GetComponentInChildren<Image>().transform.localPosition =
                position;
        }
      
    }

    public void DestroyMask()
    {
        Destroy(_uiMask);
        isActive = false;
    }
    
    
    
}

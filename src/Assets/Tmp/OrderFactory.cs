/*
 * Spawns customer-related UI over the scene and tracks order books. Each Creat method converts a
 * customer's world position into this canvas's local space, offsets it and instantiates a prefab
 * there. CreatOrder also picks the order's hair style sprite from the current level and the
 * style's level. Books is a stack of book objects in the scene, and its count is mirrored to the
 * main panel's OrderNum_U text after every change, so Start must have found that text before any
 * book is added.
 */
using Common;
using System.Collections.Generic;
using Utilities;
using UnityEngine;
using UnityEngine.UI;
using System;
using static UnityEngine.UI.GridLayoutGroup;
///<summary>
/// 订单工厂
/// </summary>
public class OrderFactory : MonoSingleton<OrderFactory>
{
    [SerializeField]
    Sprite[] _sprites;
    [SerializeField]
    GameObject _order,_outImg;
    [SerializeField]
    Sprite[] _expressions;
    [SerializeField]
    GameObject _randomEventImg, _RandomTalk, _happyImg;
    [SerializeField]
    GameObject _book;
    List<GameObject> _books = new List<GameObject>();
    public List<GameObject> Books
    {
        get => _books;
        set => _books = value;
    }
    /// <summary>
    /// 创建订单按钮
    /// </summary>
    /// <returns></returns>
    public GameObject CreatOrder(Vector3 v,int index)
    {
        // Level 0 styles top out at 58 and advance a sprite tier every 12 levels; other levels top
        // out at 28 and advance a tier every 6.
        if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 0)
        {
            _highestLevel = 58;
            _remainder = 12;
        }
        else
        {
            _highestLevel = 28;
            _remainder = 6;
        }

        var hairStyle = MonoSingleton<GameFlowManager>.Instance.Data.HairStyleInfos;
        Vector3 vP;
        vP = new Vector3();
        vP = v.ToUIPosition((RectTransform)transform); //worldpos 实际为客人位置这个v
        // These offsets place the bubble above and to the right of the customer.
        vP.y += 90;
        vP.x += 50;
        GameObject Panel = Instantiate(_order,transform);
        Panel.transform.localPosition = vP;
        //1装饰组
        Transform Spirtes = Panel.transform.GetChild(0).GetChild(0);

        Debug.Log(index + " ：CreatOrder Index ...CreatOrder CurLevel " + MonoSingleton<GameFlowManager>.Instance.Data.CurLevel);
        string tmpSpritesName = "";
        var IsHaveSprite = false;

        // Global order indices are split by level: 0 to 2 on level 0, 3 to 6 on level 1, and 7 to
        // 11 on level 2. Each is shifted to a position in HairStyleInfos. For example, level 0,
        // type 0 and StyleLevel 10 give floor(12 / 12) = 1 and the name stage1_01_1.
        if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 0 && index >= 0 && index < 3)
        {
            tmpSpritesName = string.Format("stage{2}_0{0}_{1}", (int)hairStyle[index].Type + 1, Mathf.Floor((hairStyle[index].StyleLevel + 2) / _remainder),MonoSingleton<GameFlowManager>.Instance.Data.CurLevel+1);
            IsHaveSprite = true;
        }
        else if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 1 && index >= 3 && index < 7)
        {
            index -= 3;
            tmpSpritesName = string.Format("stage{2}_0{0}_{1}", (int)hairStyle[index].Type + 1, Mathf.Floor((hairStyle[index].StyleLevel + 2) / _remainder), MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1);
            IsHaveSprite = true;
        }
        else if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 2 && index >= 7 && index < 12)
        {
            index -= 7;
            tmpSpritesName = string.Format("stage{2}_0{0}_{1}", (int)hairStyle[index].Type + 1, Mathf.Floor((hairStyle[index].StyleLevel + 2) / _remainder), MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1);
            IsHaveSprite = true;
        }

        // The maximum style level forces tier 5. IsHaveSprite is checked first, so an index
        // outside the level's range is never used on hairStyle.
        if (IsHaveSprite&&hairStyle[index].StyleLevel == _highestLevel)
        {
            tmpSpritesName = string.Format("stage{1}_0{0}_5", (int)hairStyle[index].Type + 1, MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1);
        }

        // Any name not in the sprite table, including the unset name when no range matched, falls
        // back to stage1_01_0.
        if (!MonoSingleton<GameFlowManager>.Instance.HairSprites.ContainsKey(tmpSpritesName))
        {
            tmpSpritesName = "stage1_01_0";
        }

       Spirtes.GetComponent<Image>().sprite = MonoSingleton<GameFlowManager>.Instance.HairSprites[tmpSpritesName];
        return Panel;
    }
    Text _orderNum;
    private void Start()
    {
        _orderNum = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "OrderNum_U").GetComponent<Text>();
        _orderNum.text = Books.Count + "";
    }
    /// <summary>
    /// The book is placed two units above the given point, under the scene controller, and the
    /// counter is refreshed.
    /// </summary>
    public void CreatBook(Vector3 v)
    {
        v.y += 2;
        GameObject book = Instantiate(_book, MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
        book.transform.position = v;
        Books.Add(book);
        _orderNum.text = Books.Count + "";
    }
    public void RemoveBook()
    {
        // Removes the newest book; on an empty list, only the counter is refreshed.
        if (Books.Count > 0)
        {
            Destroy(Books[Books.Count - 1]);
            Books.RemoveAt(Books.Count - 1);
        }
        _orderNum.text = Books.Count + "";
    }
    public void ClearBooks()
    {
        foreach (var b in Books)
        {
            Destroy(b);
        }
        Books.Clear();
        _orderNum.text = Books.Count + "";
    }
    public GameObject CreatRandomEvent(Vector3 v)
    {
        Vector3 vP;
        vP = new Vector3();
        vP = v.ToUIPosition((RectTransform)transform); //worldpos 实际为客人位置这个v
        vP.y += 90;
        // Random event icons sit 60 units left of the customer. Talk bubbles sit 120 up and 30
        // right, while the happy and leave icons sit straight above at 90.
        vP.x -= 60;
        GameObject Panel = Instantiate(_randomEventImg, transform);
        Panel.transform.localPosition = vP;
        return Panel;
    }
    public GameObject CreatHappyImg(Vector3 v)
    {
        Vector3 vP;
        vP = new Vector3();
        vP = v.ToUIPosition((RectTransform)transform); //worldpos 实际为客人位置这个v
        vP.y += 90;
        GameObject Panel = Instantiate(_happyImg, transform);
        Panel.transform.localPosition = vP;
        return Panel;
    }
    public GameObject CreatRandomTalk(Vector3 v,string talk)
    {
        Vector3 vP;
        vP = new Vector3();
        vP = v.ToUIPosition((RectTransform)transform); //worldpos 实际为客人位置这个v
        vP.y += 120;
        vP.x += 30;
        GameObject Panel = Instantiate(_RandomTalk, transform);
        Panel.transform.GetChild(0).GetComponent<Text>().text = talk;
        Panel.transform.localPosition = vP;
        return Panel;
    }
    public GameObject CreatOutImg(Vector3 v)
    {
        Vector3 vP;
        vP = new Vector3();
        vP = v.ToUIPosition((RectTransform)transform); //worldpos 实际为客人位置这个v
        vP.y += 90;
        GameObject Panel = Instantiate(_outImg, transform);
        Panel.transform.localPosition = vP;
        return Panel;
    }
    /// <summary>
    /// Set on every CreatOrder call before use; -1 is only the starting value.
    /// </summary>
    private int _highestLevel = -1;
    private float _remainder = -1f;
}

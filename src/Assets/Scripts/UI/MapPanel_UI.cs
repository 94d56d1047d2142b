/*
 * Runs the level select map. On Start, MapPanel_UI registers MapPanelLocgic.ChangeMapImg with
 * GameFlowManager. When invoked, it refreshes the money header and binds each shop button on the
 * newest map to LoadLevel, using the button's position as the level index. LoadLevel switches only
 * to levels up to the passed level and saves before loading. MapListItem fills a scrolling list
 * row from ItemData, and MoneyFactory shows a floating amount plus three coins flying from a world
 * position to a fixed UI target.
 */
using Common;
using DataLayerSpace;
using Game.Play;
using Mytools;
using Utilities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using External;
using SuperScrollView;
//List模式对应的Item类
public class MapListItem  : MonoBehaviour
{
    public Text ShopNameText;
    public Image MapImg;
    public Image[] mStarArray;
    public GameObject mContentRootObj;
    /// <summary>
    /// Index of the shown row's data; it stays at -1 until a row in the visible range is set.
    /// </summary>
    private int mItemDataIndex = -1;
    //对应LoopListView2的ScriptBingingClassName配置项
    public LoopListView2 mLoopListView;
    public Image Line;
    void OnStarClicked(int index)
    {
        ItemData itemData = DataSourceMgr.Get.GetItemDataByIndex(mItemDataIndex);
        if (itemData == null)
        {
            return;
        }
        // Clicking the first star when exactly one is lit clears the rating. Otherwise the rating
        // becomes the clicked position plus one, so index 2 gives three stars.
        if (index == 0 && itemData.mStarCount == 1)
        {
            itemData.mStarCount = 0;
        }
        else
        {
            itemData.mStarCount = index + 1;
        }
    }
    public void Init()
    {
    }
    public void SetItemData(ItemData itemData, int itemIndex)
    {
        // Only indices 1 to 5 show a map. Index 0, or 6 and above, makes the image fully
        // transparent and hides the line, leaving the name, sprite and stored index as they were.
        if(itemIndex == 0 || itemIndex > 5)
        {
            MapImg.color = new Color(0, 0, 0, 0);
            Line.enabled = false;
            return;
        }
        MapImg.color = Color.white;
        Line.enabled = true;
        mItemDataIndex = itemIndex;
        ShopNameText.text = itemData.mName;
        MapImg.sprite = ResManager.Get.GetSpriteByName(itemData.mIcon);
    }
}
class MapPanelLocgic
{
    public MapPanel_UI _panel;

    public MapPanelLocgic(MapPanel_UI mapPanel_UI)
    {
        _panel = mapPanel_UI;
    }

    public void ChangeMapImg()
    {
        _panel.ShowTopInfo();
        //新生成的地图（旧的在帧末才销毁，新的是最后一个子物体）上的店铺按钮，依次对应各家店
        var maps = _panel.transform.GetChild(0);
        var shopBtns = maps.GetChild(maps.childCount - 1).GetComponentsInChildren<Button>();
        for (int i = 0; i < shopBtns.Length; i++)
        {
            // The loop counter is copied because a lambda in a for loop captures the single shared
            // variable; without the copy, every button would receive shopBtns.Length.
            int index = i;
            shopBtns[i].onClick.AddListener(() => _panel.LoadLevel(index));
        }
    }
}

public class MapPanel_UI : PanelBase
{
    [SerializeField]
    Sprite[] _hairSprites;
    MapPanelLocgic _mapPanelLocgic;
    public Sprite[] HairSprites 
    {
        get 
        {
            return _hairSprites;
        }set 
        {
            _hairSprites = value;
        }
    }
    #region -- Unity API --
    private void Start()
    {
        _mapPanelLocgic = new MapPanelLocgic(this);
        // Gives GameFlowManager the map refresh so it can trigger the button binding and header
        // update.
        MonoSingleton<GameFlowManager>.Instance.ChangeMapImg = _mapPanelLocgic.ChangeMapImg;
        AddBtnClickListener("CloseBtn_U", () => { this.gameObject.SetActive(false); });
    }
    /// <summary>
    /// 显示顶部的API
    /// </summary>
    public void ShowTopInfo()
    {
        // All three values pass through Global.UnitChange as strings; earnings are labelled per
        // minute.
        FindWidget("EarningText_U").GetComponent<Text>().text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.CalculateFixedEarn().ToString()) + "/分钟";
        FindWidget("MoneyText_U").GetComponent<Text>().text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.Data.Money);
        FindWidget("DiamondText_U").GetComponent<Text>().text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.Data.Gems.ToString());
    }

    /// <summary>
    /// 关卡切换接口
    /// </summary>
    /// <param name="SelectBtn"></param>
    private void TmpLoadLevel(int SelectBtn)
    {
        MonoSingleton<GameFlowManager>.Instance.TestLoadNewLevel(SelectBtn);
        MonoSingleton<GameFlowManager>.Instance.Data.PassLevel = SelectBtn;
        MonoSingleton<DataManager>.Instance.SaveStaticData();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 关卡切换
    /// </summary>
    /// <param name="SelectBtn"></param>
    public void LoadLevel(int SelectBtn)
    {
        // Choosing the level already being played just closes the map.
        if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == SelectBtn)
        {
            this.gameObject.SetActive(false);
            return;
        }
        //已经到达的关卡可以切换
        if (MonoSingleton<GameFlowManager>.Instance.Data.PassLevel >= SelectBtn && MonoSingleton<GameFlowManager>.Instance.Data.CurLevel != SelectBtn)
        {
            MonoSingleton<GameFlowManager>.Instance.Data.CurLevel = SelectBtn;
            MonoSingleton<DataManager>.Instance.SaveStaticData();
            Debug.Log("GameFlowManager.Instance.Data.PassLevel ...:" +MonoSingleton<GameFlowManager>.Instance.Data.PassLevel+"_SelectBtn" + SelectBtn);
            // The true flag is passed only for the highest passed level; earlier passed levels
            // load with false. A choice above PassLevel falls through both branches and leaves the
            // map open with nothing changed.
            if (MonoSingleton<GameFlowManager>.Instance.Data.PassLevel == SelectBtn)
            {
                MonoSingleton<GameFlowManager>.Instance.TestLoadOneLevel(SelectBtn, true);
                this.gameObject.SetActive(false);
                return;
            }
            else
            {
                MonoSingleton<GameFlowManager>.Instance.TestLoadOneLevel(SelectBtn, false);
            this.gameObject.SetActive(false);
        }

        }
    }
    #endregion
}
public class MoneyFactory : MonoSingleton<MoneyFactory>
{
    [SerializeField]
    Transform _moneyPos;

    public void CreatMoney(string money, Transform payPos)
    {
        // A missing source position returns before any prefab is loaded or any sound is played.
        if (payPos == null)
        {
            return;
        }
        Object Money = Resources.Load("UI/Money_UI");
        Object tmpMoney = Resources.Load("UI/MoneyFly");
        // Coins start after 0.5 seconds and are staggered at 0, 0.2 and 0.4 seconds. Each callback
        // checks payPos again because the source object may be destroyed by then, and Unity's null
        // comparison is true for destroyed objects.
        MonoSingleton<Timer>.Instance.Delay(0.5f, delegate
        {
            for (int i = 0; i < 3; i++)
            {
                MonoSingleton<Timer>.Instance.Delay(i * 0.2f, 
                    delegate
                {
                    if (payPos == null)
                    {
                        return;
                    }
                    GameObject TmpReward3 = Instantiate(tmpMoney, transform) as GameObject;
                        // The world position is converted to screen space and raised 90 pixels.
                        // The coin then flies to _moneyPos over 1.5 seconds and is removed at 1.6.
                        Vector3 TmpPos = Camera.main.WorldToScreenPoint(payPos.position);
                    TmpPos.y += 90;
                    TmpReward3.transform.position = TmpPos;
                    TmpReward3.transform.DOMove(_moneyPos.position, 1.5f).SetEase(Ease.OutSine);
                    Destroy(TmpReward3, 1.6f);
                });
            }
        });

        GameObject TmpReward = Instantiate(Money, transform) as GameObject;
        MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Cashierdesk);
        TmpReward.transform.GetChild(0).GetComponent<Text>().text = Global.UnitChange(money);
        Vector3 pos = Camera.main.WorldToScreenPoint(payPos.position);
        pos.y += 90;
        TmpReward.transform.position = pos;
        // The amount label rises 40 pixels with an overshoot ease and is destroyed just after its
        // 1.5 second tween ends.
        Vector3 endPos = TmpReward.transform.position;
        endPos.y += 40;
        TmpReward.transform.DOMove(endPos, 1.5f).SetEase(Ease.OutBack);
        Destroy(TmpReward, 1.6f);
    }
}

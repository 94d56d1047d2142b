/*
 * Panel shown when GameFlowManager raises OpenUnlockMap: it advances PassLevel, reports the
 * chapter change, saves, and shows the shop picture for the given index. Its get button then loads
 * the level numbered by the advanced PassLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Game.Play;

public class UnLockMapPanel : PanelBase
{
    [SerializeField] private Sprite[] _shopSprits;
    [SerializeField] private Image _shopImg;
    // Start is called before the first frame update
    void Start()
    {
        AddBtnClickListener("GetMapBtn_U", () =>
        {
            MonoSingleton<GameFlowManager>.Instance.TestLoadNewLevel(MonoSingleton<GameFlowManager>.Instance.Data.PassLevel);
            MonoSingleton<DataManager>.Instance.SaveData();
            this.gameObject.SetActive(false);
        });
        AddBtnClickListener("CloseBtn_U", () =>
        {
            this.gameObject.SetActive(false);
        });
        // Unsubscribed in OnDestroy, so the manager stops calling this panel once it is destroyed.
        MonoSingleton<GameFlowManager>.Instance.OpenUnlockMap += OpenSelf;
        this.gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        MonoSingleton<GameFlowManager>.Instance.OpenUnlockMap -= OpenSelf;
    }

    private void OpenSelf(int index)
    {
        MonoSingleton<GameFlowManager>.Instance.Data.PassLevel++;
        MonoSingleton<Umeng>.Instance.ChapterOnce(SystemInfo.deviceUniqueIdentifier, MonoSingleton<GameFlowManager>.Instance.Data.PassLevel);
        // From PassLevel 2, the increment gives 3, so level 2 is reported finished and level 3
        // started.
        MonoSingleton<Umeng>.Instance.ChapterFinishLevel(MonoSingleton<GameFlowManager>.Instance.Data.PassLevel - 1);
        MonoSingleton<Umeng>.Instance.ChapterStartLevel(MonoSingleton<GameFlowManager>.Instance.Data.PassLevel);
        MonoSingleton<DataManager>.Instance.SaveData();
        this.gameObject.SetActive(true);
        ChangeShopImg(index);
    }

    public void ChangeShopImg(int index)
    {
        // Out-of-range indexes keep the current sprite; with three sprites, index 3 returns early.
        if (index > _shopSprits.Length - 1)
        {
            return;
        }
        _shopImg.sprite = _shopSprits[index];
    }
}

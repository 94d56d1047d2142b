/*
 * Drives the main game screen. Start builds a MainPanelLogic bound to this panel and wires each
 * named button either to that logic or to a handler that opens another panel. It then hands
 * MainPanelLogic's update methods to GameFlowManager and ClientsManager as callbacks, so those
 * singletons push money, speed and queue changes into the UI. Update runs two timed jobs: offering
 * the rich guest button every fifteen seconds, and starting the level-up slider after a short
 * delay whenever the logic raises its StartSlider flag.
 */
using Common;
using DataLayerSpace;
using External;
using Game.Play;
using Mytools;
using System;
using System.Collections;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
/// <summary>
/// 主页面UI
/// </summary>
public class MainPanel_UI : PanelBase
{
    public MainPanelLogic _mainPanelLogic;
    /// <summary>
    /// Shorthand for the game flow singleton, used by the upgrade handler for its mission and
    /// next-level lookups.
    /// </summary>
    private GameFlowManager _gm => MonoSingleton<GameFlowManager>.Instance;
    /// <summary>
    /// Seconds since the last rich guest offer; it is reset only when an offer is made.
    /// </summary>
    private float timer;
    public Action OpenMapPanel;
    #region -- Unity API --
    void Start()
    {
        // This must run before the listeners below, because several of them are bound directly to
        // methods of this instance.
        _mainPanelLogic = new MainPanelLogic(this);

        this.AddBtnClickListener("WashSpeedBtn_U", _mainPanelLogic.ChangeWashSpeedBtnClick);
        this.AddBtnClickListener("BarberSpeedBtn_U", _mainPanelLogic.ChangeBarberSpeedBtnClick);
        this.AddBtnClickListener("ClientSpeedBtn_U", _mainPanelLogic.ChangePublicitySpeedBtnClick);
        this.AddBtnClickListener("SelfInfoBtn_U", () =>
        {
            PanelState("SelfInfoPanel_U", true);
            PanelScale("SelfInfoPanel_U", "Root_U");
        });
        this.AddBtnClickListener("StoreBtn_U", () =>
        {
            Debug.Log("点击了按钮");
            PanelState("StorePanel_U", true);
            PanelScale("StorePanel_U", "Root_U");
        });
        AddBtnClickListener("LuckyBagBtn_U", () =>
        {
            PanelState("LuckyPanel_U", true);
            PanelScale("LuckyPanel_U", "BackGround_U");
            MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoney();
        });
        AddBtnClickListener("SelectLevelBtn_U", () =>
        {
            PanelState("MapPanel_U", true);
            GameObject tmpMapPanel = FindOtherPanel("MapPanel_U", "MapPanel_U");
            // The old map under the panel's first child is destroyed and a fresh MapRoot prefab is
            // put in its place. Unity destroys at the end of the frame, so both exist for now and
            // the new one is the last child, which MapPanelLocgic.ChangeMapImg relies on.
            UnityEngine.Object.Destroy(tmpMapPanel.transform.GetChild(0).GetChild(0).gameObject);
            UnityEngine.Object.Instantiate(Resources.Load("MapRoot"), tmpMapPanel.transform.GetChild(0));
            MonoSingleton<GameFlowManager>.Instance.OpenMapPanel();
        });
        AddBtnClickListener("UPGradeBtn_U", () =>
         {
             // For player levels up to 4, the click also removes the guide finger and hides the
             // mask.
             if (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel <= 4)
             {
                 if (MonoSingleton<MaskManager>.Instance.Finger != null)
                 {
                     UnityEngine.Object.Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                 }
                 MonoSingleton<MaskManager>.Instance.HideMask();
             }
             MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Unlock, true);
             PanelState("UPGradePanel_U", true);
             PanelScale("UPGradePanel_U", "Root_U");
             MonoSingleton<Umeng>.Instance.AdvShowNum(AdPosition.Game_LevelUp_Triple);
             MonoSingleton<GameFlowManager>.Instance.Vibrate();

             GameObject upgradePanel = FindOtherPanel("UPGradePanel_U", "UPGradePanel_U");
             // The reward text comes from the FixedEarns entry at the current player level. The
             // triple button shows that amount times three, computed as a BigInteger so large
             // values don't overflow.
             upgradePanel.GetComponent<PanelBase>().ChangeText("GetMonetText_U", MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.FixedEarns[MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel].LvUpEarning, true, false);
             (upgradePanel.GetComponent<PanelBase>().FindWidget("GetThreeBtn_U").transform.GetChild(1)).GetComponent<Text>().text = Global.UnitChange((System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.FixedEarns[MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel].LvUpEarning) * 3).ToString());
             Text m = FindOtherPanel("UPGradePanel_U", "NextMoney_U").GetComponent<Text>();
             // Shows the next level's upgrade cost when another FixedEarns entry exists. With 10
             // entries and player level 9, index 10 is out of range, so the text is cleared.
             if (_gm.Data.PlayerLevel + 1 < _gm.BasicLevelSetting.FixedConfig.FixedEarns.Count)
                 m.text = Global.UnitChange(_gm.BasicLevelSetting.FixedConfig.FixedEarns[_gm.Data.PlayerLevel + 1].LvUpMoney);
             else m.text = string.Empty;
             var updateMissionCtrl = upgradePanel.GetComponentInChildren<MissionInfoCtrl>();
             var data = MonoSingleton<GameFlowManager>.Instance.NewestData;
             // Each mission row pairs a current value with a target. The total row sets player
             // level plus one against (PassLevel + 1) * 25, so PassLevel 0 gives 25. The other
             // rows compare NewestData counts and levels with the full style count or with the
             // highest-level settings for the passed level.
             updateMissionCtrl.SetMission(MissionType.Total, _gm.Data.PlayerLevel + 1, (_gm.Data.PassLevel + 1) * 25);
             updateMissionCtrl.SetMission(MissionType.HairStyle, data.HairStyleInfos.Where(h => h.IsFull).ToArray().Length, _gm.Data.HairStyleInfos.Count);
             updateMissionCtrl.SetMission(MissionType.HairWash, data.WasherInfo.Level, _gm.HeigestLevelSetting.GetLevelInfo(_gm.Data.PassLevel).WasherInfo.Level);
             updateMissionCtrl.SetMission(MissionType.HairCut, data.HairdresserInfo.Level, _gm.HeigestLevelSetting.GetLevelInfo(_gm.Data.PassLevel).HairdresserInfo.Level);
             updateMissionCtrl.SetMission(MissionType.Publicity, data.ClientInfo.Level, _gm.HeigestLevelSetting.GetLevelInfo(_gm.Data.PassLevel).ClientInfo.Level);
         });

        AddBtnClickListener("RichManBtn_U", () =>
        {
            FindWidget("RichManBtn_U").SetActive(false);
            // Setting this flag stops Update from offering another rich guest.
            MonoSingleton<GameFlowManager>.Instance.HaveRichMan = true;
            Debug.Log("贵客来访");
        });

        // Callbacks are registered first; then the logic sets up the collect items, and the unlock
        // and level-up images stay hidden until needed.
        OriginalDataToUI();
        _mainPanelLogic.OriginalCollectItems();
        FindWidget("HairUnlockImg_U").SetActive(false);
        FindWidget("LvUpHeadImg_U").SetActive(false);
    }

    /// <summary>
    /// 原始数据转UI数据
    /// </summary>
    private void OriginalDataToUI()
    {
        //修改每分钟盈利
        MonoSingleton<GameFlowManager>.Instance.ChangeFixedEarn = _mainPanelLogic.ChangeFixedEarn;
        //修改当前拥有金钱
        MonoSingleton<GameFlowManager>.Instance.ChangeMoney = _mainPanelLogic.ChangeMoney;
        //修改拥有金钻
        MonoSingleton<GameFlowManager>.Instance.ChangeGems = _mainPanelLogic.ChangeGems;
        //洗发速度按钮的文本 
        MonoSingleton<GameFlowManager>.Instance.ChangeWashText = _mainPanelLogic.ChangeWashSpeedText;
        //发型速度按钮的文本
        MonoSingleton<GameFlowManager>.Instance.ChangeBarberTexts = _mainPanelLogic.ChangeBarberSpeedText;
        //宣传速度
        MonoSingleton<GameFlowManager>.Instance.ChangePublicityTexts = _mainPanelLogic.ChangePublicitySpeedText;
        //升级Slider栏
        MonoSingleton<GameFlowManager>.Instance.UpdateLvUpSlider = _mainPanelLogic.LvUpGrade;
        //广告按钮状态
        MonoSingleton<GameFlowManager>.Instance.BtnState += _mainPanelLogic.JurgeBtnStateFunc;
        //改变宣传BTN状态
        MonoSingleton<GameFlowManager>.Instance.CollectItem = _mainPanelLogic.CollectItems;
        // LvUpSlider is also the method Update schedules after the StartSlider flag is raised.
        MonoSingleton<GameFlowManager>.Instance.LvUpSlider = _mainPanelLogic.LvUpSlider;
        //客人排队文本
        MonoSingleton<ClientsManager>.Instance.ChangeQuqueText = _mainPanelLogic.ChangeQueueText;
    }
    /// <summary>
    /// 用于让三个按钮显示
    /// </summary>
    private IEnumerator BtnState()
    {
        yield return new WaitForSeconds(1f);
        _mainPanelLogic.JurgeBtnStateFunc();
    }
    void Update()
    {
        timer += Time.deltaTime;
        // The timer keeps growing while a rich guest is active. Once HaveRichMan is cleared, a
        // value already past 15 seconds offers a new guest on the next frame.
        if (timer > 15f && !MonoSingleton<GameFlowManager>.Instance.HaveRichMan)
        {
            timer = 0;
            _mainPanelLogic.RichManBtn();
        }
        // The flag is cleared right after scheduling, so each raise produces one LvUpSlider call
        // 1.2 seconds later.
        if (_mainPanelLogic.StartSlider)
        {
            MonoSingleton<Timer>.Instance.Delay(1.2f, _mainPanelLogic.LvUpSlider);
            _mainPanelLogic.StartSlider = false;
        }
        
        #endregion
    }
}

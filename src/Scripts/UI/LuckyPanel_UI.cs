/*
 * Shows a panel of rewarded ads for money or gems, opened by HairStyleInfo_UI when the player
 * can't pay. Start wires the close button and two ad buttons, gives GameFlowManager this panel's
 * money-text updater, and then hides the panel. Each ad button records the click, asks for a
 * rewarded video with a result handler, and closes the panel at once, so the handlers run while it
 * is hidden.
 */
using Common;
using External;
using Game.Play;
using Mytools;
using UnityEngine;
using Utilities;

/// <summary>
/// 用于绘制主面板关闭后的抽取面板
/// </summary>
public class LuckyPanel_UI : PanelBase
{
    /// <summary>
    /// 抽取面板业务类
    /// </summary>
    private LuckyPanelLogic luckyPanelLogic;


    private void Start()
    {
        // Created before the buttons and the callback that use it are registered.
        luckyPanelLogic = new LuckyPanelLogic(this);
        AddBtnClickListener("CloseBtn_U", () =>
        {
            gameObject.SetActive(false);
        });
        AddBtnClickListener("GetMoneyBtn_U", () =>
        {
            MonoSingleton<Game.Play.Umeng>.Instance.AdvClickNum(AdPosition.Game_Coin_None);
            MonoSingleton<Advertisement>.Instance.AdPlayer.TryPlayRewardVideoAd(AdPosition.Game_Coin_None, AdHandler);
            gameObject.SetActive(false);
        });
        AddBtnClickListener("GetGemsBtn_U", () =>
        {
            MonoSingleton<Game.Play.Umeng>.Instance.AdvClickNum(AdPosition.Game_Gem_None);
            MonoSingleton<Advertisement>.Instance.AdPlayer.TryPlayRewardVideoAd(AdPosition.Game_Gem_None, AdGemsHandler);
            gameObject.SetActive(false);
        });

        MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoneyText = luckyPanelLogic.ChangeMoneyText;
        // Start has to run while the panel is active so the UpdateLuckMoneyText callback exists
        // before HairStyleInfo_UI calls it.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// On success, four times CalculateFixedEarn is added after a one-second delay and then saved.
    /// Not-ready shows a notice, and an interruption is recorded as a failure. Any other state does
    /// nothing.
    /// </summary>
    void AdHandler(AdResult result)
    {
        if (result.State == AdState.Succeed)
        {
            MonoSingleton<Game.Play.Umeng>.Instance.AdvSuccessNum(AdPosition.Game_Coin_None);
            FindOtherPanel("MainPane_U", "MainPane_U").GetComponent<MainPanel_UI>()._mainPanelLogic.StartSlider = true;
            Debug.Log("获得money特效");
            MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.BillTemp);
            MonoSingleton<Timer>.Instance.Delay(1f, () =>
            {
                MonoSingleton<GameFlowManager>.Instance.AddMoney((MonoSingleton<GameFlowManager>.Instance.CalculateFixedEarn() * 4).ToString());
                MonoSingleton<DataManager>.Instance.SaveStaticData();
            });
            MonoSingleton<MessageCenter>.Instance.PostMessage(Common.MessageType.CollectMoney, new Common.CollectMoneyData());
        }
        else if (result.State == AdState.NotReady)
        {
            MonoSingleton<CommonNotice>.Instance.ShowNotice(Global.AD_NOT_READY, 1f);
        }
        else if (result.State == AdState.Interruption)
        {
            MonoSingleton<Game.Play.Umeng>.Instance.AdvFallNum(AdPosition.Game_Coin_None);
        }
    }
    /// <summary>
    /// On success, 40 gems are added at once, the gem text is refreshed and the data saved. Other
    /// states are handled the same way as in AdHandler.
    /// </summary>
    void AdGemsHandler(AdResult result)
    {
        if (result.State == AdState.Succeed)
        {
            MonoSingleton<Game.Play.Umeng>.Instance.AdvSuccessNum(AdPosition.Game_Gem_None);
            Debug.Log("获得钻石特效");
            MonoSingleton<GameFlowManager>.Instance.Data.Gems += 40;
            MonoSingleton<GameFlowManager>.Instance.ChangeGemsText();
            MonoSingleton<DataManager>.Instance.SaveStaticData();
            gameObject.SetActive(false);
        }
        else if (result.State == AdState.NotReady)
        {
            MonoSingleton<CommonNotice>.Instance.ShowNotice(Global.AD_NOT_READY, 1f);
        }
        else if (result.State == AdState.Interruption)
        {
            MonoSingleton<Game.Play.Umeng>.Instance.AdvFallNum(AdPosition.Game_Gem_None);
        }
    }
}

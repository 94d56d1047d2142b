/*
 * Shows the offline earnings panel. On Start it asks GameFlowManager for the offline duration. For
 * a nonzero time outside the tutorial, it computes the reward, stores it on OfflinePanelLogic and
 * shows the single and doubled amounts; otherwise it hides itself. The collect button credits the
 * stored amount. The double button plays a rewarded video and credits twice the amount only when
 * AdHandler receives success. Both paths post a CollectMoney message and save.
 */
using System;
using System.Globalization;
using System.Numerics;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using Game.Play;
using External;
using Common;
using Mytools;
using DG.Tweening;
using UnityEngine.UI;

class OfflinePanelLogic
{
    OfflinePanel_UI _panel;
    /// <summary>
    /// The reward as a decimal integer string, set in Start before either button can credit it.
    /// </summary>
    public string Money;
    public OfflinePanelLogic(OfflinePanel_UI offlinePanel_UI)
    {
        _panel = offlinePanel_UI;
    }
    /// <summary>
    /// 获得按钮的回调
    /// </summary>
    public void GetOnclick()
    {
        //清除离线时间
        MonoSingleton<GameFlowManager>.Instance.JurgeOfftime();
        MonoSingleton<GameFlowManager>.Instance.AddMoney(Money);
        MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.CollectMoney, new CollectMoneyData());
        MonoSingleton<DataManager>.Instance.SaveStaticData();
    }
    /// <summary>
    /// 2倍获得
    /// </summary>
    public void DoubleGetOnclick()
    {
        MonoSingleton<GameFlowManager>.Instance.JurgeOfftime();
        // Parsed back to a BigInteger so that doubling can't overflow.
        BigInteger tmpMoney = System.Numerics.BigInteger.Parse(Money);
        MonoSingleton<GameFlowManager>.Instance.AddMoney((tmpMoney * 2).ToString());
        MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.CollectMoney, new CollectMoneyData());
        MonoSingleton<DataManager>.Instance.SaveStaticData();
    }
    public void ChangeText(string money)
    {
        _panel.ChangeText("EarningText_U", money, false, false);
    }
}

public class OfflinePanel_UI : PanelBase
{
    OfflinePanelLogic _offlinePanelLogic;
    #region -- Unity API --
    void Start()
    {
        _offlinePanelLogic = new OfflinePanelLogic(this);
        AddBtnClickListener("Get_U", delegate 
        {
            MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.BillTemp);
            _offlinePanelLogic.GetOnclick();
            PanelState(this.gameObject.name, false);
        });
        BtnAndPanelScale.TransDoScale(FindWidget("DoubleGet_U").transform);
        AddBtnClickListener("DoubleGet_U", delegate {
            MonoSingleton<Umeng>.Instance.AdvClickNum(AdPosition.Game_Offline_Double);
            MonoSingleton<Advertisement>.Instance.AdPlayer.TryPlayRewardVideoAd(AdPosition.Game_Offline_Double, AdHandler);
        });
        long tmpOfflineTime = MonoSingleton<GameFlowManager>.Instance.JurgeOfftime();
        if (tmpOfflineTime != 0 && MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.Default)
        {
            MonoSingleton<Umeng>.Instance.AdvShowNum(AdPosition.Game_Offline_Double);
            //离线金钱计算
            if (!decimal.TryParse(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.FixedEarns[MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel].OfflineEarning, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tmpDecimal))
            {
                return;
            }
            // Fixed-point scaling keeps two decimals: an OfflineEarning of 1.25 and an offline
            // time of 60 give 125 * 60 = 7500, then 7500 / 100 = 75. Any digits beyond two
            // decimals are cut off at the point.
            BigInteger tmpMoney = BigInteger.Parse((tmpDecimal*100).ToString(CultureInfo.InvariantCulture).Split('.')[0]);
            tmpMoney = tmpMoney * tmpOfflineTime;
            tmpMoney = tmpMoney / 100;
            if (tmpMoney == 0)//防止离线时间过短
            {
                // A result that rounds down to zero is replaced by a fixed 45.
                tmpMoney = 45;
            }
            _offlinePanelLogic.Money = tmpMoney.ToString();
            _offlinePanelLogic.ChangeText(Global.UnitChange(tmpMoney.ToString()));
            FindWidget("DoubleGet_U").transform.GetChild(0).GetComponent<Text>().text = Global.UnitChange((tmpMoney * 2).ToString());
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Only success credits the doubled reward and closes the panel; states other than success, not
    /// ready and interruption do nothing.
    /// </summary>
    private void AdHandler(AdResult result)
    {
        if (result.State == AdState.Success)
        {
            MonoSingleton<Umeng>.Instance.AdvSuccessNum(AdPosition.Game_Offline_Double);
            _offlinePanelLogic.DoubleGetOnclick();
            PanelState(this.gameObject.name, false);
        }
        else if (result.State == AdState.NotReady)
        {
            MonoSingleton<CommonNotice>.Instance.ShowNotice(Global.AD_NOT_READY, 1.0f);
        }
        else if (result.State == AdState.Interruption)
        {
            MonoSingleton<Umeng>.Instance.AdvFallNum(AdPosition.Game_Offline_Double);
        }
    }
    #endregion
}

/*
 * Drives the main game panel's widgets: money, gem, income and queue labels; the three upgrade
 * rows (washer, hairdresser and publicity); the experience slider and level-up button; the star
 * and heart collection bars; and a randomly shown rich-man button. Every method reads the shared
 * game state through the GameFlowManager singleton's Data and level settings, and changes widgets
 * through the MainPanel_UI passed to the constructor. An upgrade click checks that the upgrade can
 * be paid for, levels up through GameFlowManager, then refreshes the price label and button
 * colour. The only state kept here is the isFinger tutorial flag and the StartSlider flag.
 */
using System;
using System.Linq;
using System.Numerics;
using DG.Tweening;
using Game.Play;
using MyTools;
using Mytools;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Image = UnityEngine.UI.Image;
using Slider = UnityEngine.UI.Slider;
using Sequence = DG.Tweening.Sequence;
using Random = UnityEngine.Random;
using Text = UnityEngine.UI.Text;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class MainPanelLogic
{
    /// <summary>
    /// Set the first time the level-0 upgrade tutorial mask is shown, so the mask and the
    /// teach-step report happen once per instance of this class. The flag is not saved.
    /// </summary>
    private bool isFinger;
    /// <summary>
    /// The panel whose widgets every method here looks up by name, so the constructor must receive
    /// a non-null panel.
    /// </summary>
    private MainPanel_UI _panel;

    /// <summary>
    /// Set to false by SliderTween once experience progress reaches 1, and back to true by
    /// LvUpGrade after a level-up.
    /// </summary>
    public bool StartSlider = true;

    public MainPanelLogic(MainPanel_UI mainPanel_UI)
    {
        _panel = mainPanel_UI;
    }

    /// <summary>
    /// 请改变固定收入
    /// </summary>
    /// <param name="number"></param>
    public void ChangeFixedEarn(string number)
    {
        // Drops everything after the first dot, so "1234.56" becomes "1234" before unit
        // formatting. A string with no dot passes through whole.
        var str = number.Split('.')[0];
        var earningText = _panel.FindWidget("EarningText_U").GetComponent<Text>();
        earningText.text = Global.UnitChange(str) + "/分钟";
        // The gold-speed report is skipped when the formatted income is "0", so a zero income
        // never reaches the analytics call.
        if (Global.UnitChange(str) != "0")
        {
            MonoSingleton<Umeng>.Instance.GoldSpeed(SystemInfo.deviceUniqueIdentifier,
                MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel, earningText.text);
        }
    }

    /// <summary>
    /// 请改变金币值
    /// </summary>
    /// <param name="number"></param>
    public void ChangeMoney(string number)
    {
        // Only the integer part is shown, as in ChangeFixedEarn. The BtnState callback runs first
        // so listeners can re-check affordability against the new amount.
        var str = number.Split('.')[0];
        MonoSingleton<GameFlowManager>.Instance.BtnState?.Invoke();
        _panel.ChangeText("MoneyText_U", str, true, true);
    }

    /// <summary>
    /// Parses as a float and truncates toward zero, so "12.9" shows as 12. If parsing fails,
    /// TryParse leaves num at 0 and the label shows "0". The last flag passed to ChangeText is
    /// false here and true in the one-argument overload.
    /// </summary>
    public void ChangeMoney(string number, bool IsAnim)
    {
        float.TryParse(number, out var num);
        var money = (int)num;
        MonoSingleton<GameFlowManager>.Instance.BtnState?.Invoke();
        _panel.ChangeText("MoneyText_U", money.ToString(), true, false);
    }

    /// <summary>
    /// 请改变钻石文本
    /// </summary>
    /// <param name="number"></param>
    public void ChangeGems(string number)
    {
        _panel.ChangeText("DiamondText_U", number, false, false);
    }

    /// <summary>
    /// 请改变客户数量
    /// </summary>
    /// <param name="number"></param>
    public void ChangeQueueText(string number)
    {
        // The count is shown with a fixed suffix appended and no number formatting.
        _panel.FindWidget("QueueText_U").GetComponent<Text>().text = number + "人";
    }


    /// <summary>
    /// 请改变清洗速度文字
    /// </summary>
    /// <param name="number"></param>
    public void ChangeWashSpeedText(string number)
    {
        _panel.ChangeText("WashSpeedText_U", number, false, false);
        var washSpeed = _panel.FindWidget("WashSpeedText_U");
        // A short pulse: the label scales to 1.2 over 0.1 seconds, then back to 1 over another 0.1
        // seconds, giving 0.2 seconds in total.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(washSpeed.transform.DOScale(new Vector3(1.2f, 1.2f), 0.1f));
        sequence.Append(washSpeed.transform.DOScale(new Vector3(1f, 1f), 0.1f));
        sequence.Play();

        // The cap is the washer level that HeigestLevelSetting gives for the current map level. At
        // or above it, the price label is replaced by the max-level text and no cost is looked up.
        if (MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level >=
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level)
        {
            _panel.FindWidget("WashSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
            return;
        }

        // The price is indexed by the current washer level, while the speed tables use Level - 1.
        // With Level 3, the speed text comes from entry 2 and the price from entry 3, the cost of
        // the next level. MoneyCost must therefore have an entry for every level below the cap.
        _panel.ChangeText("WashSpeedPrice_U",
            MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.WashSpeedsCost[
                    MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].MoneyCost[
                    MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level], true, false);
    }


    /// <summary>
    /// Rebuilds the washer row from the stored level rather than from a passed-in string.
    /// WasherInfo.Level must be at least 1 here, because Level - 1 indexes levelWashSpeeds.
    /// </summary>
    public void OriginalWashSpeedText()
    {
        Debug.Log(MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level);
        // A ShowSpeed of 1 marks a level that adds one more person rather than speed, so the fixed
        // count text is shown instead of a percentage.
        if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig
                .WashSpeeds[MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].levelWashSpeeds[
                    MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level - 1].ShowSpeed == 1)
        {
            ChangeWashSpeedText("数量：+1人");
        }
        else
        {
            // PracticalSpeed is shown as a truncated percentage, so 0.255 displays as "+25%".
            ChangeWashSpeedText(
                $"速度：+{(int)(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig
                    .WashSpeeds[MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].levelWashSpeeds[
                        MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level - 1].PracticalSpeed * 100)}%");
        }

        // ChangeWashSpeedText has already set the max-level text in this case; this sets the same
        // label again after the call.
        if (MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level >=
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level)
        {
            _panel.FindWidget("WashSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
        }
    }

    /// <summary>
    /// 染发速度修改中一
    /// </summary>
    /// <param name="number"></param>
    public void ChangeBarberSpeedText(string number)
    {
        // Same pulse and price logic as ChangeWashSpeedText, applied to the hairdresser row and
        // its BarberSpeedsCost table.
        _panel.ChangeText("BarberSpeedText_U", number, false, false);
        var barberSpeed = _panel.FindWidget("BarberSpeedText_U");
        Sequence sequence = DOTween.Sequence();
        sequence.Append(barberSpeed.transform.DOScale(new Vector3(1.2f, 1.2f), 0.1f));
        sequence.Append(barberSpeed.transform.DOScale(new Vector3(1f, 1f), 0.1f));
        sequence.Play();
        if (MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level >=
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level)
        {
            _panel.FindWidget("BarberSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
            return;
        }

        _panel.ChangeText("BarberSpeedPrice_U",
            MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.BarberSpeedsCost[
                    MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].MoneyCost[
                    MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level], true, false);
    }

    /// <summary>
    /// 改变原本染发速度文字
    /// </summary>
    public void OriginalBarberSpeedText()
    {
        // HairdresserInfo.Level must be at least 1, because Level - 1 indexes levelBarberSpeeds.
        Debug.Log(MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level);
        if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig
                .BarberSpeeds[MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].levelBarberSpeeds[
                    MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level - 1].ShowSpeed == 1)
        {
            ChangeBarberSpeedText("数量：+1人");
        }
        else
        {
            ChangeBarberSpeedText(
                $"速度：+{(int)(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.BarberSpeeds[MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].levelBarberSpeeds[MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level - 1].PracticalSpeed * 100)}%");
        }

        if (MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level >=
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level)
        {
            // This label has no leading spaces, unlike the other max-level labels.
            _panel.FindWidget("BarberSpeedPrice_U").GetComponent<Text>().text = "满级啦";
        }
    }

    /// <summary>
    /// 宣传速度修改中一
    /// </summary>
    /// <param name="number"></param>
    public void ChangePublicitySpeedText(string number)
    {
        // Shakes the queue icon for 0.4 seconds before the publicity text changes. The washer and
        // barber rows have no equivalent.
        _panel.FindWidget("QueueImgNum_U").transform.DOShakeRotation(0.4f, 20, 20,120f);
        _panel.ChangeText("ClientSpeedText_U", number, false, false);
        var publicitySpeed = _panel.FindWidget("ClientSpeedText_U");
        Sequence sequence = DOTween.Sequence();
        sequence.Append(publicitySpeed.transform.DOScale(new Vector3(1.2f, 1.2f), 0.1f));
        sequence.Append(publicitySpeed.transform.DOScale(new Vector3(1f, 1f), 0.1f));
        sequence.Play();
        if (MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level >=
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level)
        {
            _panel.FindWidget("ClientSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
            return;
        }

        // Priced from PublicitySpeedsCost at the current client level, the same next-level
        // indexing as the other rows.
        _panel.ChangeText("ClientSpeedPrice_U",
            MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.PublicitySpeedsCost[
                    MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].MoneyCost[
                    MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level], true, false);
    }

    public void OriginalPublicitySpeedText()
    {
        // No ShowSpeed branch here: the publicity row always shows a percentage, built from entry
        // ClientInfo.Level - 1, so that level must be at least 1.
        ChangePublicitySpeedText(
            $"速度：+{(int)(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.PublicitySpeeds[MonoSingleton<GameFlowManager>.Instance.Data.CurLevel].levelPublicitySpeeds[MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level - 1].PracticalSpeed * 100)}%");

        if (MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level >=
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level)
        {
            _panel.FindWidget("ClientSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
        }
    }

    /// <summary>
    /// Refreshes the colour of all three upgrade buttons. The last argument picks the affordability
    /// check: 2 for publicity, 1 for barber, 0 for washer. Any row already at its cap also calls
    /// OpenUnlockMapPanel, so one call can open that panel up to three times.
    /// </summary>
    public void JurgeBtnStateFunc()
    {
        JurgeBtnState("ClientSpeedBtn_U", MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level,
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level, 2);
        JurgeBtnState("BarberSpeedBtn_U", MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level,
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level, 1);
        JurgeBtnState("WashSpeedBtn_U", MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level,
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level, 0);
    }

    /// <summary>
    /// 点击修改清洗速度
    /// </summary>
    public void ChangeWashSpeedBtnClick()
    {
        // Exactly at the cap the click is ignored. The >= check inside covers a level that is
        // already past the cap.
        if (MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level ==
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level)
        {
            return;
        }

        {
            // Any exception in the upgrade path is caught, and only its message is logged.
            // Whatever steps ran before the throw stay applied.
            try
            {
                // A false result means the upgrade cannot be paid for, which leads to the warning
                // and the lucky-bag panel below.
                if (MonoSingleton<GameFlowManager>.Instance.JurgeWashLvUp())
                {
                    if (MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level >=
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level)
                    {
                        // Marks the washer as full without spending or upgrading. The button
                        // colour is not refreshed on this path.
                        MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.IsFull = true;
                        return;
                    }

                    MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Upgrade);
                    // The level is raised before the analytics report and the cap check below, so
                    // both see the new level.
                    MonoSingleton<GameFlowManager>.Instance.WashLvUp();
                    MonoSingleton<Umeng>.Instance.WaiterLv(SystemInfo.deviceUniqueIdentifier,
                        MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level);
                    MonoSingleton<GameFlowManager>.Instance.Vibrate();
                    // The cap check runs on the level after the upgrade, so the upgrade that
                    // reaches the cap shows the max-level text instead of a new price.
                    if (MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level >=
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level)
                    {
                        _panel.FindWidget("WashSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
                    }
                    else
                    {
                        MonoSingleton<GameFlowManager>.Instance.ChangeWasherText(false);
                    }

                    // Re-colours only this button, now that both the level and the money have
                    // changed.
                    JurgeBtnState("WashSpeedBtn_U", MonoSingleton<GameFlowManager>.Instance.Data.WasherInfo.Level,
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).WasherInfo.Level, 0);
                }
                else
                {
                    Debug.LogWarning("金钱不够");
                    OpenLuckyBagPanel();
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// 判断按钮状态
    /// </summary>
    private void JurgeBtnState(string name, int curLevel, int level, int BtnType)
    {
        // Colour 1 means affordable, 0 means not affordable and 2 means at the cap, as set by
        // ChangeWidgetColor below. A BtnType outside 0–2 leaves flag false, which gives colour 0.
        var btn = _panel.FindWidget(name).GetComponent<Button>();
        var flag = false;
        if (curLevel < level)
        {
            switch (BtnType)
            {
                case 0:
                    flag = MonoSingleton<GameFlowManager>.Instance.JurgeWashLvUp();
                    break;
                case 1:
                    flag = MonoSingleton<GameFlowManager>.Instance.JurgeBarberLvUp();
                    break;
                case 2:
                    flag = MonoSingleton<GameFlowManager>.Instance.JurgePublicityLvUp();
                    // The publicity tutorial step starts here: once the upgrade is affordable, the
                    // tutorial type is PublicitySpeedUp and no finger exists yet, a mask and a
                    // finger are placed on this button. ChangePublicitySpeedBtnClick ends this
                    // step.
                    if (flag && MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.PublicitySpeedUp &&
                        MonoSingleton<MaskManager>.Instance.Finger == null)
                    {
                        var pos = Vector2.zero;
                        var str = "升级加快客流量，让更多的客人爱上我们的店！";
                        MonoSingleton<MaskManager>.Instance.ShowMask(btn.transform.position, pos, str);
                        // The Finger null check above stops a second finger from being created on
                        // later refreshes while the first is still alive.
                        MonoSingleton<MaskManager>.Instance.CreateFinger(Vector2.zero, false, true);
                        MonoSingleton<Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 4);
                    }

                    break;
            }

            if (flag)
            {
                btn.ChangeWidgetColor(1);
            }
            else
            {
                btn.ChangeWidgetColor(0);
            }
        }
        else
        {
            // A row at or past its cap is greyed out, and the unlock-map panel is opened on every
            // such refresh.
            btn.ChangeWidgetColor(2);
            MonoSingleton<GameFlowManager>.Instance.OpenUnlockMapPanel();
        }
    }

    /// <summary>
    /// 点击修改染发速度
    /// </summary>
    public void ChangeBarberSpeedBtnClick()
    {
        // Mirrors ChangeWashSpeedBtnClick for the hairdresser: exact-cap early return,
        // affordability check, upgrade, report, then price or max-level text and a button refresh.
        if (MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level ==
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level)
        {
            return;
        }

        {
            try
            {
                if (MonoSingleton<GameFlowManager>.Instance.JurgeBarberLvUp())
                {
                    if (MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level >=
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level)
                    {
                        // Marks the hairdresser as full without upgrading, and returns before the
                        // sound or the button refresh.
                        MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.IsFull = true;
                        return;
                    }

                    MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Upgrade);
                    MonoSingleton<GameFlowManager>.Instance.BarberLvUp();
                    MonoSingleton<Umeng>.Instance.BarberLv(SystemInfo.deviceUniqueIdentifier,
                        MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level);
                    MonoSingleton<GameFlowManager>.Instance.Vibrate();
                    if (MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level >=
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level)
                    {
                        _panel.FindWidget("BarberSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
                    }
                    else
                    {
                        MonoSingleton<GameFlowManager>.Instance.ChangeBarberText(false);
                    }

                    JurgeBtnState("BarberSpeedBtn_U", MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.Level,
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).HairdresserInfo.Level, 1);
                }
                else
                {
                    Debug.LogWarning("金钱不够");
                    OpenLuckyBagPanel();
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// 打开金钱不够时的福袋界面
    /// </summary>
    private void OpenLuckyBagPanel()
    {
        // Shows the lucky-bag panel and runs PanelScale on its background. It then reports two
        // ad-position show counts and asks GameFlowManager to update the lucky-money value. It is
        // reached from all three upgrade clicks when the upgrade cannot be paid for.
        _panel.PanelState("LuckyPanel_U", true);
        _panel.PanelScale("LuckyPanel_U", "BackGround_U");
		MonoSingleton<Umeng>.Instance.AdvShowNum(External.AdPosition.Game_Gem_None);
        MonoSingleton<Umeng>.Instance.AdvShowNum(External.AdPosition.Game_Coin_None);
        MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoney();
    }

    /// <summary>
    /// 点击修改宣传速度
    /// </summary>
    public void ChangePublicitySpeedBtnClick()
    {
        if (MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level ==
            MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level)
        {
            return;
        }

        try
        {
            if (MonoSingleton<GameFlowManager>.Instance.JurgePublicityLvUp())
            {
                if (MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level >=
                    MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                        .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level)
                {
                    // Unlike the other two handlers, this path does not return after setting
                    // IsFull. It falls through to the SaveData call below.
                    MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.IsFull = true;
                }
                else
                {
                    // Finishes the publicity tutorial step started in JurgeBtnState: the finger is
                    // destroyed, the tutorial moves on to HairstyleUp and the mask is hidden, all
                    // before the upgrade itself.
                    if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.PublicitySpeedUp)
                    {
                        if (MonoSingleton<MaskManager>.Instance.Finger != null)
                            GameObject.Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                        MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.HairstyleUp;
                        MonoSingleton<MaskManager>.Instance.HideMask();
                    }

                    MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Upgrade);
                    MonoSingleton<GameFlowManager>.Instance.PublicityLvUp();
                    MonoSingleton<Umeng>.Instance.PublicityLv(SystemInfo.deviceUniqueIdentifier,
                        MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level);
                    MonoSingleton<GameFlowManager>.Instance.Vibrate();
                    if (MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level >=
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level)
                    {
                        _panel.FindWidget("ClientSpeedPrice_U").GetComponent<Text>().text = "  满级啦";
                    }
                    else
                    {
                        MonoSingleton<GameFlowManager>.Instance.ChangePublicityText(false);
                    }

                    JurgeBtnState("ClientSpeedBtn_U", MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.Level,
                        MonoSingleton<GameFlowManager>.Instance.HeigestLevelSetting
                            .GetLevelInfo(MonoSingleton<GameFlowManager>.Instance.Data.CurLevel).ClientInfo.Level, 2);
                }
            }
            else
            {
                Debug.LogWarning("金钱不够");
                OpenLuckyBagPanel();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        // Saves after both success and failure inside the try, including the not-enough-money
        // path. Only the exact-cap early return skips the save. The washer and barber handlers
        // have no save call.
        MonoSingleton<DataManager>.Instance.SaveData();
    }

    /// <summary>
    /// 进行依据money显示升级文字的修改复原
    /// </summary>
    public void OriginalLvUpBtn()
    {
        // Both experience values are stored as strings and parsed as BigInteger, which throws a
        // FormatException if either string is not a whole number. Reaching or passing Exp switches
        // the panel into its level-up state.
        if (BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.CurExp) >=
            BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Exp))
        {
            _panel.WidgetState("UPGradeBtn_U", true);
            _panel.WidgetState("SelectLevelBtn_U", false);
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "LevelImg_U").SetActive(true);
            var widget = _panel.FindWidget("UPGradeBtn_U");
            // The upgrade-button hint is considered only for player levels 0 to 4, while no
            // tutorial finger exists and the button is active.
            if (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel <= 4 && MonoSingleton<MaskManager>.Instance.Finger == null)
            {
                
                if(widget.activeSelf == true)
                {
                    var pos = Vector2.zero;
                    var str = "  点击升级提升玩家等级可以更快的解锁下一关卡呢";
                    // At level 0 the full mask, the finger and teach step 3 appear once, guarded
                    // by isFinger. Later calls take the other branch.
                    if (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel == 0 && isFinger == false)
                    {
                        isFinger = true ;
                        MonoSingleton<MaskManager>.Instance.ShowMask(widget.transform.position, pos, str);
                        MonoSingleton<MaskManager>.Instance.CreateFinger(pos, false, true);
                        MonoSingleton<Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 3);
                    }
                    else
                    {
                        // Shows the mask, creates the finger, then hides the mask straight away,
                        // which leaves the pointing finger visible without the mask.
                        MonoSingleton<MaskManager>.Instance.ShowMask(widget.transform.position, pos, str);
                        MonoSingleton<MaskManager>.Instance.CreateFinger(pos, false, true);
                        MonoSingleton<MaskManager>.Instance.HideMask();
                    }
                }
            }

            // Player level 5 with enough experience moves the tutorial on to the barber-speed
            // step.
            if (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel == 5)
            {
                MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.BarberSpeedUp;
                
            }
        }
        else
        {
            _panel.WidgetState("UPGradeBtn_U", false);
            _panel.WidgetState("SelectLevelBtn_U", true);
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "LevelImg_U").SetActive(false);
            // Below the threshold, the level label shows PlayerLevel + 1, so stored level 0
            // displays as 1.
            _panel.ChangeText("LevelText_U", (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel + 1).ToString(),
                true, false);
        }
    }


    /// <summary>
    /// 显示升级文字的修改复原
    /// </summary>
    public void LvUpGrade()
    {
        // Puts the panel back in its below-threshold state after a level-up, and re-enables the
        // slider flag that SliderTween clears.
        _panel.WidgetState("UPGradeBtn_U", false);
        MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "LevelImg_U").SetActive(false);
        _panel.WidgetState("SelectLevelBtn_U", true);
        StartSlider = true;
        _panel.ChangeText("LevelText_U", (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel + 1).ToString(), true,
            false);
    }

    /// <summary>
    /// 请改变升级滑动条
    /// </summary>
    /// <param name="slider"></param>
    /// <param name="onComplete"></param>
    /// <param name="onKill"></param>
    private void SliderTween(GameObject slider, Action onComplete = null, Action onKill = null)
    {
        // Declared first and assigned after, so the setter lambda can kill its own tween.
        Tween sil = null;

        // Tweens the slider from its current value to the experience progress over 2 seconds. The
        // setter recomputes progress on every update. This means a slider that is already full
        // stops early rather than animating.
        sil = DOTween.To(
                getter: () => slider.GetComponent<Slider>().value,
                setter: n =>
                {
                    // While progress is below 1, the tweened value is used, clamped to the range 0
                    // to 1.
                    if (Mytools.Global.GetBigIntegerProgress(
                            BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.CurExp),
                            BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Exp)) < 1)
                    {
                        slider.GetComponent<Slider>().value = Mathf.Clamp01(n);
                    }
                    else
                    {
                        // At full progress, the slider is set to the clamped progress and
                        // StartSlider is cleared. Killing the tween then fires the onKill
                        // callback, so a caller still hears about it without OnComplete running.
                        slider.GetComponent<Slider>().value = Mathf.Clamp01(
                            Mytools.Global.GetBigIntegerProgress(
                                BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.CurExp),
                                BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Exp)));
                        StartSlider = false;
                        sil.Kill();
                    }
                },
                endValue: Global.GetBigIntegerProgress(
                    BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.CurExp),
                    BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Exp)),
                duration: 2f)
            .OnComplete(() => onComplete?.Invoke())
            .OnKill(() => onKill?.Invoke());
    }

    /// <summary>
    /// 刷新升级滑动条
    /// </summary>
    public void LvUpSlider()
    {
        // Both widgets must be found. If either is missing, nothing happens, including the level
        // label update.
        var group = _panel.FindWidget("SliderFrame_U");
        var text = _panel.FindWidget("LevelText_U");

        if (group != null && text != null)
        {
            // Both callbacks refresh the level-up button, so the button state is re-evaluated
            // whether the tween finishes normally or is killed from its setter.
            SliderTween(group,
                () =>
                {
                    OriginalLvUpBtn();
                },
                () =>
                {
                    OriginalLvUpBtn();
                });
            // Runs right after the tween starts, not when it ends. OriginalLvUpBtn may later
            // change the button state again.
            _panel.ChangeText("LevelText_U", (MonoSingleton<GameFlowManager>.Instance.Data.PlayerLevel + 1).ToString(),
                true, false);
        }
    }

    /// <summary>
    /// isStar chooses the like bar, and false chooses the heart bar. A bar that is already full is
    /// left untouched, so it never drops back after reaching 1.
    /// </summary>
    public void CollectItems(bool isStar)
    {
        var likeSlider = _panel.FindWidget("GiveLikeSlider_U");
        var heartSlier = _panel.FindWidget("GiveHeartSlider_U");

        if (isStar && likeSlider.GetComponent<Image>().fillAmount >= 1)
        {
            return;
        }

        if (!isStar && heartSlier.GetComponent<Image>().fillAmount >= 1)
        {
            return;
        }

        if (isStar)
        {
            // Before any level is passed, the star bar fills at 10 stars instead of 20. With
            // CollectStar 5, the fill is 0.5 when PassLevel is 0 and 0.25 otherwise.
            if (MonoSingleton<GameFlowManager>.Instance.Data.PassLevel == 0)
            {
                likeSlider.GetComponent<Image>().fillAmount =
                    MonoSingleton<GameFlowManager>.Instance.Data.CollectStar / 10f;
                return;
            }

            likeSlider.GetComponent<Image>().fillAmount =
                MonoSingleton<GameFlowManager>.Instance.Data.CollectStar / 20f;
        }
        else
        {
            // Heart fill is CollectHeart / 20, so 20 hearts fill the bar.
            heartSlier.GetComponent<Image>().fillAmount =
                MonoSingleton<GameFlowManager>.Instance.Data.CollectHeart / 20f;
        }
    }

    /// <summary>
    /// Restores both bars from the saved counts without the full-bar guard of CollectItems, using
    /// the same 10-or-20 star divisor. It does nothing if either bar widget is missing.
    /// </summary>
    public void OriginalCollectItems()
    {
        var likeSlider = _panel.FindWidget("GiveLikeSlider_U");
        var heartSlier = _panel.FindWidget("GiveHeartSlider_U");

        if (likeSlider != null && heartSlier != null)
        {
            if (MonoSingleton<GameFlowManager>.Instance.Data.PassLevel == 0)
            {
                likeSlider.GetComponent<Image>().fillAmount =
                    MonoSingleton<GameFlowManager>.Instance.Data.CollectStar / 10f;
            }
            else
            {
                likeSlider.GetComponent<Image>().fillAmount =
                    MonoSingleton<GameFlowManager>.Instance.Data.CollectStar / 20f;
            }

            heartSlier.GetComponent<Image>().fillAmount = MonoSingleton<GameFlowManager>.Instance.Data.CollectHeart / 20f;
        }
    }

    /// <summary>
    /// 点击显示富翁界面
    /// </summary>
    public void RichManBtn()
    {
        // Random.Range with int arguments excludes the upper bound, so this picks from 0 to 9,
        // giving a 1-in-10 chance per call.
        if (Random.Range(0, 10) == 5)
        {
            // The button must be hidden before it is shown, so repeated lucky calls do not
            // schedule extra close timers while it is visible.
            if (!_panel.FindWidget("RichManBtn_U").activeSelf)
            {
                _panel.FindWidget("RichManBtn_U").SetActive(true);
                // The Timer singleton calls CloseRichManBtn with a delay of 10.
                MonoSingleton<Timer>.Instance.Delay(10f, CloseRichManBtn);
            }
        }
    }

    /// <summary>
    /// 藏富翁界面
    /// </summary>
    private void CloseRichManBtn()
    {
        // Hides the button unconditionally, so it closes even if it was already hidden by other
        // means.
        _panel.FindWidget("RichManBtn_U").SetActive(false);
    }
}

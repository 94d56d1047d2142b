/*
 * Click handlers for the upgrade panel, held with their owning UpGradepanel_UI. Both handlers play
 * the bill sound, call UpdataLvUp with false or true, then pop the level badge on the main panel.
 */
using Common;
using Game;
using Game.Play;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

internal class UpGradepanelLogic
{
    private UpGradepanel_UI _panel;
    public UpGradepanelLogic(UpGradepanel_UI upGradepanel_UI)
    {
        this._panel = upGradepanel_UI;

    }
    public void UpGradeBtnClick()
    {
        MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.BillTemp);
        MonoSingleton<GameFlowManager>.Instance.UpdataLvUp(false);
        ShowHeadLvUp();

    }
    private void ShowHeadLvUp()
    {
        var lvUpHead = _panel.FindOtherPanel("MainPane_U", "LvUpHeadImg_U");
        lvUpHead.SetActive(true);
        // The badge shows PlayerLevel plus one, so level 4 displays 5.
        _panel.FindOtherPanel("MainPane_U", "HeadLv_U").GetComponent<Text>().text = (MonoSingleton<GameFlowManager>.Instance.NewestData.PlayerLevel+1).ToString();
        lvUpHead.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutBack);
        MonoSingleton<Timer>.Instance.Delay(1, () => {
            lvUpHead.SetActive(false);
            // Resets to 0.4 after hiding, so the next pop grows from the same size.
            lvUpHead.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        });
    }
    public void UpGradeThreeBtnClick()
    {
        MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.BillTemp);
        MonoSingleton<GameFlowManager>.Instance.UpdataLvUp(true);
        ShowHeadLvUp();
    }
}

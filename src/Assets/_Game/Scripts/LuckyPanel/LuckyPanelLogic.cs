/*
 * Sets the lucky panel's money text to four times the fixed earnings from GameFlowManager, leaving
 * the display itself to the wrapped panel.
 */
using System.Numerics;
using Utilities;

internal class LuckyPanelLogic
{
    private LuckyPanel_UI _panel;

    public LuckyPanelLogic(LuckyPanel_UI luckyPanel_UI)
    {
        _panel = luckyPanel_UI;
    }

    public void ChangeMoneyText()
    {
        _panel.ChangeText("GetMoneyText_U",
                          (MonoSingleton<GameFlowManager>.Instance.CalculateFixedEarn() * 4).ToString(), true, false);
    }
}

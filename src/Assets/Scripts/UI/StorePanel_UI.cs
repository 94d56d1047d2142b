/*
 * Shop panel whose four buttons trade gems for money, each pairing a gem cost with a multiplier of
 * the fixed earning. When gems fall short, the shop closes and the lucky bag panel opens instead.
 */
using UnityEngine;
using DG.Tweening;
using Utilities;
using Common;
using Game.Play;

public class StorePanel_UI : PanelBase
{
    // Start is called before the first frame update
    void Start()
    {
        AddBtnClickListener("CloseBtn_U", () =>
        {
            this.gameObject.SetActive(false);
        });
        AddBtnClickListener("OneBtn_U", () =>
        {
            // Costs are 10, 30, 70 and 120 gems for 1, 10, 30 and 60 times the fixed earning.
            AddMoney(10, 1);
        });
        AddBtnClickListener("TwoBtn_U", () =>
        {
            AddMoney(30, 10);
        });
        AddBtnClickListener("ThreeBtn_U", () =>
        {
            AddMoney(70, 30);
        });
        AddBtnClickListener("FourBtn_U", () =>
        {
            AddMoney(120, 60);
        });
        this.gameObject.SetActive(false);
    }
    private void AddMoney(int Gems,int time)
    {
        // Holding exactly the cost is enough, since only a strictly larger cost opens the lucky
        // panel.
        if (Gems > MonoSingleton<GameFlowManager>.Instance.Data.Gems)
        {
            Debug.Log("弹出福袋");
            this.gameObject.SetActive(false);
            PanelState("LuckyPanel_U", true);
            PanelScale("LuckyPanel_U", "BackGround_U");

            MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoneyText();
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.BillTemp);
            MonoSingleton<GameFlowManager>.Instance.Data.Gems -= Gems;
            MonoSingleton<GameFlowManager>.Instance.ChangeGemsText();
            MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.CollectMoney, new CollectMoneyData { });
            MonoSingleton<Timer>.Instance.Delay(1f, () =>
            {
                // Gems are taken at once, but money arrives after one second; for example, a fixed
                // earning of 50 on the fourth button adds "3000", and only then is data saved.
                MonoSingleton<GameFlowManager>.Instance.AddMoney((MonoSingleton<GameFlowManager>.Instance.CalculateFixedEarn()* time).ToString());
                MonoSingleton<DataManager>.Instance.SaveData();
                MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.GatherCoin);
            });
        }
    }
}

using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Common;
using Game.Play;
using LitJson;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;
using static Example.Scene;
using static Game.Tests.World;
using Global = Mytools.Global;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

namespace Game.Tests
{
    public class UpgradeAndPanelTests
    {
        private static GameFlowManager Gm => GameFlowManager.Instance;
        private static BigInteger Money => BigInteger.Parse(Gm.Data.Money);
        private const string M = "MainPane_U";
        private static bool Shown(string panel) => Widget(panel, panel).activeSelf;
        private static Color ColorOf(string widget) => Widget(M, widget).GetComponent<Image>().color;

        /// <summary>广告插件回调：0 播完，1 未准备好，2 中断</summary>
        private static void Ad(int state) => External.JavaMessageDistributor.Instance.OnRewardVideoPlay("{\"state\":" + state + ",\"data\":\"\"}");

        /// <summary>场景 1 和店铺 0，放好这些面板（场景开始时就在，Awake 注册控件），走到店铺开张；before 在第一帧前做</summary>
        private static GameFlowManager Open(Action before, params Func<Transform, GameObject>[] panels) => Scene(() =>
        {
            before?.Invoke();
            foreach (var panel in panels)
            {
                // Panels are placed under Canvas before the first frame, so their Awake registers
                // the widgets.
                panel(GameObject.Find("Canvas").transform);
            }
        });

        private static GameObject Lucky(Transform canvas) => Panel<LuckyPanel_UI>("LuckyPanel_U", canvas,
            "BackGround_U", "CloseBtn_U:Button", "GetMoneyBtn_U:Button", "GetGemsBtn_U:Button", "GetMoneyText_U:Text");

        private static GameObject Store(Transform canvas) => Panel<StorePanel_UI>("StorePanel_U", canvas,
            "Root_U", "CloseBtn_U:Button", "OneBtn_U:Button", "TwoBtn_U:Button", "ThreeBtn_U:Button", "FourBtn_U:Button");

        private static GameObject Offline(Transform canvas) => Panel<OfflinePanel_UI>("OfflinePanel_U", canvas,
            "EarningText_U:Text", "Get_U:Button", "DoubleGet_U:Button", "DoubleGet_U/Sum:Text");

        private static GameObject UpGrade(Transform canvas)
        {
            var panel = Panel<UpGradepanel_UI>("UPGradePanel_U", canvas, "Root_U", "GetMonetText_U:Text", "NextMoney_U:Text", "GetBtn_U:Button",
                "GetThreeBtn_U:Button", "GetThreeBtn_U/Icon:Image", "GetThreeBtn_U/Sum:Text", "CloseBtn_U:Button", "Missions");
            var missions = panel.transform.Find("Missions").gameObject;
            // MissionInfoCtrl gets one MissionUI per MissionType, in enum order; the mission texts
            // are checked in that order.
            missions.AddComponent<MissionInfoCtrl>().Set("_missions", Enum.GetValues(typeof(MissionType)).Cast<MissionType>().Select(type =>
            {
                var mission = Child(missions, type.ToString());
                return mission.AddComponent<MissionUI>().Set("_type", type).Set("_toggleOn", Child(mission, "On"))
                    .Set("_name", Child(mission, "Name").AddComponent<Text>()).Set("_number", Child(mission, "Number").AddComponent<Text>());
            }).ToList());
            // The panel starts hidden, like the other panels, until its button opens it.
            panel.SetActive(false);
            return panel;
        }

        private static GameObject HairStyles(Transform canvas)
        {
            Prefab("HairStyleBtn", go =>
            {
                Child(go, "HairStyleBtnFront").AddComponent<Image>();
                Child(Child(go, "HairUpgrade"), "head").AddComponent<Image>();
                var price = Child(go, "HairPriceImg");
                go.AddComponent<HairStyleInfo_UI>().Set("_image", Child(go, "HairStyleImg").AddComponent<Image>())
                    .Set("_lockImage", Child(go, "Lock").AddComponent<Image>()).Set("_moneyImage", Child(go, "MoneyImg").AddComponent<Image>())
                    .Set("_LvUpImage", Child(go, "LvUp").AddComponent<Image>()).Set("_lvUpPrice", Child(go, "LvUpPrice").AddComponent<Text>())
                    .Set("_lvUpBtn", Child(go, "LvUpBtn").AddComponent<Button>()).Set("_showBtn", go.AddComponent<Image>().gameObject.AddComponent<Button>())
                    .Set("_hairPriceImg", price.transform).Set("_hairPrice", Child(price, "Text").AddComponent<Text>());
            }, "UI/HairStyleBtn");
            return Build("HairStyles", canvas, go => go.AddComponent<HairStyleLvUp_UI>());
        }

        [Fact]
        public void Upgrade_buttons_take_the_cost_and_add_staff_or_speed_up_to_the_full_level()
        {
            var game = Open(null, Lucky);
            var config = Basic.FixedConfig;
            var cost = config.WashSpeedsCost[0].MoneyCost;
            for (int i = 0; i < 3; i++)
            {
                Click(M, "WashSpeedBtn_U");
            }
            Assert.Equal(3, game.Data.WasherInfo.Level);
            Assert.Equal(1 + config.WashSpeeds[0].levelWashSpeeds[2].PracticalSpeed, game.Data.WashSpeed, 3);
            // At level 3 the label tells that the next click adds a washer, which happens at the
            // fourth click.
            Assert.Equal("数量：+1人", TextOf(M, "WashSpeedText_U"));
            // The price shown is always the one for the next click, cost[3].
            Assert.Equal(Global.UnitChange(cost[3]), TextOf(M, "WashSpeedPrice_U"));

            Click(M, "WashSpeedBtn_U");
            Run(0.1f);
            // The game starts with 1200, and four clicks pay cost[0] through cost[3].
            Assert.Equal(1200 - cost.Take(4).Sum(int.Parse), Money);
            Assert.Equal(2, game.Data.WasherNum);
            Assert.Equal(2, Object.FindObjectsOfType<WashBehaviour>().Length);
            // Compare with the white button at 114 once the money has been raised to 100000.
            Assert.Equal(Color.gray, ColorOf("WashSpeedBtn_U"));

            game.Data.Money = "100000";
            for (int i = 0; i < 5; i++)
            {
                Click(M, "BarberSpeedBtn_U");
            }
            Run(0.1f);
            Assert.Equal(2, game.Data.HairdresserNum);
            Assert.Equal(2, Object.FindObjectsOfType<HairdresserBehaviour>().Length);
            Assert.Equal(1 + config.BarberSpeeds[0].levelBarberSpeeds[3].PracticalSpeed, game.Data.BarberSpeed, 3);
            Assert.Equal(Color.white, ColorOf("BarberSpeedBtn_U"));

            // full is the client level of shop 0's highest level info; that many clicks reach the
            // maximum.
            var full = Heigest.GetLevelInfo(0).ClientInfo.Level;
            for (int i = 0; i < full; i++)
            {
                Click(M, "ClientSpeedBtn_U");
            }
            Assert.Equal(full, game.Data.ClientInfo.Level);
            Assert.Equal(1 + config.PublicitySpeeds[0].levelPublicitySpeeds[full - 1].PracticalSpeed, game.Data.InitSpeed, 3);
            Assert.Equal("  满级啦", TextOf(M, "ClientSpeedPrice_U"));
            Assert.Equal(new Color(1f, 0.8f, 0.2f, 1f), ColorOf("ClientSpeedBtn_U"));
            var money = Money;
            Click(M, "ClientSpeedBtn_U");
            // A click at full level must not charge anything.
            Assert.Equal(money, Money);

            game.Data.Money = "0";
            Assert.False(Shown("LuckyPanel_U"));
            Click(M, "WashSpeedBtn_U");
            Assert.True(Shown("LuckyPanel_U"));
            // With no money the click opens the lucky bag and the level stays at 4.
            Assert.Equal(4, game.Data.WasherInfo.Level);
        }

        [Fact]
        public void A_seat_unlocks_with_money_and_the_cheapest_locked_one_by_a_finished_ad()
        {
            var game = Open(null, Lucky);
            var wash = game.Data.WashSeats[1];
            var barber = game.Data.BarberSeats[1];
            Assert.False(wash.GetCanUseState() || barber.GetCanUse());
            var washLock = (SeatUnlock)wash.Get("_seatUnlock");
            var washAd = (SeatADWashUnlock)wash.Get("_washUnlock");
            Assert.NotNull(washAd);

            washLock.GetComponent<Button>().onClick.Invoke();
            Assert.True(wash.GetCanUseState());
            // The money unlock of a wash seat costs 800 of the starting 1200.
            Assert.Equal(1200 - 800, Money);

            var barberAd = (SeatADBarberUnlock)barber.Get("_barberSeatUnlock");
            barberAd.GetComponent<Button>().onClick.Invoke();
            // No ad has played yet, so the player is told the ad is not ready and the seat stays
            // locked.
            Assert.Equal(Global.AD_NOT_READY, Notice);
            Assert.False(barber.GetCanUse());
            Ad(0);
            Assert.True(barber.GetCanUse());
            // The ad unlock leaves the money at 400.
            Assert.Equal(400, Money);
            Run(0.5f);
            Assert.Empty(Widget(M, "Realtime_U").GetComponentsInChildren<SeatUnlock>());
            // Destroyed Unity objects compare equal to null through the overloaded == while the C#
            // reference stays set, so Assert.Null would fail here; both ad buttons must have been
            // destroyed.
            Assert.True(washAd == null && barberAd == null);
        }

        [Fact]
        public void Seat_locks_and_hairstyles_spend_nothing_and_open_the_lucky_bag_when_money_is_short()
        {
            var game = Open(null, Lucky, HairStyles);
            game.Data.Money = "500";
            game.ChangeMoneyText();
            var locks = new[] { (SeatUnlock)game.Data.BarberSeats[1].Get("_seatUnlock"), (SeatUnlock)game.Data.WashSeats[1].Get("_seatUnlock") };
            var styles = GameObject.Find("HairStyles").GetComponentsInChildren<HairStyleInfo_UI>();
            // The first hairstyle is skipped, because its button levels it up instead of unlocking
            // it, as the hairstyle test shows.
            var buttons = locks.Select(l => l.GetComponent<Button>()).Concat(styles.Skip(1).Select(s => (Button)s.Get("_lvUpBtn"))).ToList();
            Assert.All(locks, l => Assert.Equal(Color.gray, l.transform.GetChild(0).GetComponent<Image>().color));
            foreach (var button in buttons)
            {
                button.onClick.Invoke();
                Assert.True(Shown("LuckyPanel_U"));
                // The bag is closed after each click, so every Shown check reflects only the click
                // just made.
                Click("LuckyPanel_U", "CloseBtn_U");
            }
            Assert.Equal(500, Money);
            Assert.False(game.Data.BarberSeats[1].GetCanUse() || game.Data.WashSeats[1].GetCanUseState());
            Assert.DoesNotContain(game.Data.HairStyleInfos.Skip(1), h => h.Unlock);
        }

        [Fact]
        public void Level_up_panel_shows_the_missions_and_pays_once_or_three_times_after_the_ad()
        {
            var game = Open(null, UpGrade);
            var earns = Basic.FixedConfig.FixedEarns;
            game.AddMoney(earns[0].LvUpMoney);
            // The level-up button appears only after some frames, so this waits up to 5 seconds.
            Assert.True(RunUntil(() => Widget(M, "UPGradeBtn_U").activeSelf, 5));
            Click(M, "UPGradeBtn_U");
            Assert.True(Shown("UPGradePanel_U"));
            Assert.Equal(Global.UnitChange(earns[0].LvUpEarning), TextOf("UPGradePanel_U", "GetMonetText_U"));
            var missions = Widget("UPGradePanel_U", "UPGradePanel_U").GetComponentsInChildren<MissionUI>();
            Assert.Equal(new[] { "1/25", "0/3", "0/8", "0/8", "0/10" }, missions.Select(m => ((Text)m.Get("_number")).text));
            Run(0.1f);

            var money = Money;
            Click("UPGradePanel_U", "GetBtn_U");
            Assert.False(Shown("UPGradePanel_U"));
            Assert.Equal(1, game.Data.PlayerLevel);
            Assert.Equal(money + BigInteger.Parse(earns[0].LvUpEarning), Money);
            // After the level-up, Exp holds the next level's LvUpMoney and CurExp is reset to "0".
            Assert.Equal(earns[1].LvUpMoney, game.Data.Exp);
            Assert.Equal("0", game.Data.CurExp);

            game.AddMoney(earns[1].LvUpMoney);
            Assert.True(RunUntil(() => Widget(M, "UPGradeBtn_U").activeSelf, 5));
            Click(M, "UPGradeBtn_U");
            Run(0.1f);
            money = Money;
            // The triple reward closes the panel right away, but the level and money change only
            // when the ad finishes.
            Click("UPGradePanel_U", "GetThreeBtn_U");
            Assert.False(Shown("UPGradePanel_U"));
            Assert.Equal(Global.AD_NOT_READY, Notice);
            Assert.Equal(1, game.Data.PlayerLevel);
            Ad(0);
            Assert.Equal(2, game.Data.PlayerLevel);
            Assert.Equal(money + 3 * BigInteger.Parse(earns[1].LvUpEarning), Money);
            // 大数：最高的单位是 I，进度条按两数之比
            Assert.Equal(string.Format("{0:F}I", 100f), Global.UnitChange("1" + new string('0', 26)));
            // 6×10^25 / 8×10^25 = 0.75; the progress is the ratio of the two numbers, whatever
            // their size.
            Assert.Equal(0.75f, Global.GetBigIntegerProgress(BigInteger.Parse("6" + new string('0', 25)), BigInteger.Parse("8" + new string('0', 25))));
        }

        [Fact]
        public void Hairstyles_are_laid_out_unlocked_and_upgraded_and_customers_then_pay_the_higher_price()
        {
            var game = Open(null, HairStyles);
            var styles = GameObject.Find("HairStyles").GetComponentsInChildren<HairStyleInfo_UI>();
            Assert.Equal(game.Data.HairStyleInfos, styles.Select(s => s.StyleInfo));
            var cost = Basic.FixedConfig.HairStyleCosts[0].MoneyCost;
            var prices = Basic.FixedConfig.HairPrices[0].LevelPrice;
            for (int i = 0; i < 2; i++)
            {
                ((Button)styles[0].Get("_lvUpBtn")).onClick.Invoke();
            }
            Assert.Equal(2, game.Data.HairStyleInfos[0].StyleLevel);
            Assert.Equal(1200 - int.Parse(cost[0]) - int.Parse(cost[1]), Money);
            // The shown price is indexed by style level, so level 2 shows prices[2].
            Assert.Equal("价格：" + Global.UnitChange(prices[2].Earn), ((Text)styles[0].Get("_hairPrice")).text);
            // 按钮上是下一次升级要花的钱
            Assert.Equal(Global.UnitChange(cost[2]), ((Text)styles[0].Get("_lvUpPrice")).text);
            // 面板关了又开，还收得到确认新发型的通知
            var panel = GameObject.Find("HairStyles");
            // Turning the panel off and on runs its disable and enable handlers; the new-style
            // notification must still reach it afterwards.
            panel.SetActive(false);
            panel.SetActive(true);
            Widget(M, "HairUnlockImg_U").SetActive(true);
            game.OpenUnlockMap(1);
            Assert.False(Widget(M, "HairUnlockImg_U").activeSelf);

            var money = Money;
            // Up to 120 seconds are allowed for a customer to finish and pay the level-2 price.
            Assert.True(RunUntil(() => Money > money, 120));
            Assert.Equal(money + BigInteger.Parse(prices[2].Earn), Money);

            money = Money;
            ((Button)styles[1].Get("_lvUpBtn")).onClick.Invoke();
            Assert.True(game.Data.HairStyleInfos[1].Unlock);
            Assert.Equal(money - BigInteger.Parse(game.Data.HairStyleInfos[1].LockPrice), Money);
            // Unlocking style 1 switches the shop price to that style's level-0 price.
            Assert.Equal(Global.UnitChange(Basic.FixedConfig.HairPrices[1].LevelPrice[0].Earn), TextOf(M, "Price_U"));
        }

        [Fact]
        public void The_lucky_bag_gives_four_minutes_of_earnings_or_40_gems_only_for_a_finished_ad()
        {
            var game = Open(null, Lucky);
            Click(M, "LuckyBagBtn_U");
            Assert.True(Shown("LuckyPanel_U"));
            // The bag is worth four times the per-minute fixed earn.
            var bag = game.CalculateFixedEarn() * 4;
            Assert.True(bag > 0);
            Assert.Equal(Global.UnitChange(bag.ToString()), TextOf("LuckyPanel_U", "GetMoneyText_U"));
            var money = Money;
            Click("LuckyPanel_U", "GetMoneyBtn_U");
            Assert.False(Shown("LuckyPanel_U"));
            Assert.Equal(Global.AD_NOT_READY, Notice);
            // A bag with no finished ad pays nothing, even after time passes.
            Run(1.5f);
            Assert.Equal(money, Money);
            Ad(0);
            // The payout shows up only after frames have run.
            Run(1.1f);
            Assert.Equal(money + bag, Money);

            Click(M, "LuckyBagBtn_U");
            Click("LuckyPanel_U", "GetGemsBtn_U");
            // State 2 is an interrupted ad, so no gems are given.
            Ad(2);
            Assert.Equal(0, game.Data.Gems);
            Click(M, "LuckyBagBtn_U");
            Click("LuckyPanel_U", "GetGemsBtn_U");
            Ad(0);
            Assert.Equal(40, game.Data.Gems);
            Assert.Equal("40", TextOf(M, "DiamondText_U"));
        }

        [Fact]
        public void The_store_trades_gems_for_earnings_and_opens_the_lucky_bag_when_gems_are_short()
        {
            var game = Open(null, Lucky, Store);
            Assert.False(Shown("StorePanel_U"));
            game.Data.Gems = 40;
            Click(M, "StoreBtn_U");
            Assert.True(Shown("StorePanel_U"));
            var money = Money;
            var earn = game.CalculateFixedEarn();
            Click("StorePanel_U", "TwoBtn_U");
            // TwoBtn costs 30 gems and pays ten times the fixed earn.
            Assert.Equal(10, game.Data.Gems);
            Assert.Equal("10", TextOf(M, "DiamondText_U"));
            Run(1.1f);
            Assert.Equal(money + earn * 10, Money);

            // With only 10 gems left, the purchase is refused and the lucky bag is offered
            // instead; the gems stay untouched.
            Click("StorePanel_U", "ThreeBtn_U");
            Assert.Equal(10, game.Data.Gems);
            Assert.False(Shown("StorePanel_U"));
            Assert.True(Shown("LuckyPanel_U"));
            Assert.Equal(Global.UnitChange((earn * 4).ToString()), TextOf("LuckyPanel_U", "GetMoneyText_U"));
        }

        [Fact]
        public void Settings_toggle_music_effects_and_vibration()
        {
            var game = Open(null, canvas => Panel<SeflInfoPanel_UI>("SelfInfoPanel_U", canvas, "Root_U", "CloseBtn_U:Button", "Music_U:Toggle", "Shark_U:Toggle", "Effect_U:Toggle"));
            Assert.False(Shown("SelfInfoPanel_U"));
            Click(M, "SelfInfoBtn_U");
            Assert.True(Shown("SelfInfoPanel_U"));
            var toggles = new[] { "Music_U", "Effect_U", "Shark_U" }.Select(t => Widget("SelfInfoPanel_U", t).GetComponent<Toggle>()).ToArray();
            Assert.All(toggles, t => Assert.True(t.isOn));
            foreach (var toggle in toggles)
            {
                toggle.isOn = false;
            }
            // The fields hold 0 when a toggle is off and 1 when it is on.
            Assert.Equal(0, SoundManager.Instance.Is_music_mute);
            Assert.Equal(0, SoundManager.Instance.Is_effect_mute);
            Assert.False(game.IsShark);
            toggles[0].isOn = true;
            toggles[2].isOn = true;
            Assert.Equal(1, SoundManager.Instance.Is_music_mute);
            Assert.True(game.IsShark);
        }

        /// <summary>回到游戏：存档停在这么多秒前，已过新手教学</summary>
        private static GameFlowManager Return(int secondsAway) => Open(() =>
        {
            // TeachType.Default marks the tutorial as done, and the timestamp places the save
            // secondsAway in the past.
            var save = new GameData { TeachType = TeachType.Default, Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds() - secondsAway };
            PlayerPrefs.SetString("GameData", JsonMapper.ToJson(save));
        }, Offline);

        /// <summary>
        /// Worked example: an OfflineEarning of "1.5" becomes 150, and 600 seconds give 150 * 600 /
        /// 100 = 900. Only the whole part of the scaled rate is kept.
        /// </summary>
        private static BigInteger OfflineSum(long seconds) =>
            BigInteger.Parse((decimal.Parse(Basic.FixedConfig.FixedEarns[0].OfflineEarning) * 100).ToString().Split('.')[0]) * seconds / 100;

        [Fact]
        public void Offline_earnings_are_offered_on_return_and_collected()
        {
            var left = DateTimeOffset.Now.ToUnixTimeSeconds();
            Return(600);
            // The real time away also includes the seconds spent starting the scene, so the
            // offered sum lies between the rate times 600 and the rate times this value.
            var away = 600 + DateTimeOffset.Now.ToUnixTimeSeconds() - left;
            Assert.True(Shown("OfflinePanel_U"));
            Assert.Equal(TeachType.Default, Gm.Data.TeachType);
            var sum = BigInteger.Parse(TextOf("OfflinePanel_U", "EarningText_U"));
            Assert.InRange(sum, OfflineSum(600), OfflineSum(away));
            Assert.Equal(Global.UnitChange((sum * 2).ToString()), Widget("OfflinePanel_U", "DoubleGet_U").transform.GetChild(0).GetComponent<Text>().text);
            var money = Money;
            Click("OfflinePanel_U", "Get_U");
            Assert.False(Shown("OfflinePanel_U"));
            Assert.Equal(money + sum, Money);
        }

        [Fact]
        public void Offline_time_counts_from_30_seconds_up_to_4_hours_and_doubles_only_for_a_finished_ad()
        {
            // 10 seconds are under the 30-second minimum, so no panel is offered.
            Return(10);
            Assert.False(Shown("OfflinePanel_U"));

            // 10 hours are capped to 4 hours of earnings.
            Return(10 * 3600);
            Assert.True(Shown("OfflinePanel_U"));
            // The expected sum is computed before the culture switch below, so the de-DE run is
            // compared against a value parsed under the original culture.
            var sum = OfflineSum(4 * 3600);
            Assert.Equal(Global.UnitChange(sum.ToString()), TextOf("OfflinePanel_U", "EarningText_U"));
            var money = Money;
            Click("OfflinePanel_U", "DoubleGet_U");
            // The double reward keeps the panel open and pays nothing until an ad finishes.
            Assert.True(Shown("OfflinePanel_U"));
            Assert.Equal(Global.AD_NOT_READY, Notice);
            Assert.Equal(money, Money);
            Ad(0);
            Assert.Equal(money + 2 * sum, Money);
            Assert.False(Shown("OfflinePanel_U"));
            // 小数点是逗号的手机：配置表里的离线收益照样读，开店也不出错
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma, so this checks that the config's offline
                // rate is still read correctly and the shop still opens.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Return(10 * 3600);
                Assert.Equal(Global.UnitChange(sum.ToString()), TextOf("OfflinePanel_U", "EarningText_U"));
                // A parse failure would show up only as a logged exception, not as a thrown one.
                Assert.DoesNotContain(Log, l => l.Contains("Exception"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void A_passed_shop_earns_the_fixed_sum_each_minute()
        {
            // Hiding PopularityToClient keeps customers from paying, so only the fixed earn can
            // change the money.
            var game = Open(() => GameObject.Find("PopularityToClient").SetActive(false));
            var money = Money;
            // Before the shop is passed, even 61 seconds bring no fixed earnings.
            EngineHost.Run(61, 0.5f);
            Assert.Equal(money, Money);

            game.Data.PassLevel = 1;
            // After the pass, one payment falls between 59 s and 60.5 s.
            EngineHost.Run(59, 0.5f);
            Assert.Equal(money, Money);
            var earn = game.CalculateFixedEarn();
            Assert.True(earn > 0);
            EngineHost.Run(1.5f, 0.5f);
            Assert.Equal(money + earn, Money);
            // 七位数以上的价钱按比例算，不截掉后几位
            var price = Basic.FixedConfig.HairPrices[0].LevelPrice[0];
            price.Earn = "123456";
            var six = game.CalculateFixedEarn();
            price.Earn = "12345600";
            // 12345600 is 123456 × 100, so the fixed earn must scale by exactly 100 and keep every
            // digit.
            Assert.Equal(six * 100, game.CalculateFixedEarn());
        }

        [Fact]
        public void A_completed_shop_opens_the_unlock_panel_whose_button_opens_the_next_shop()
        {
            var sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
            GameObject unlock = null;
            var game = Open(null, canvas =>
            {
                var panel = unlock = Panel<UnLockMapPanel>("UnLockMapPanel", canvas, "GetMapBtn_U:Button", "CloseBtn_U:Button", "ShopImg:Image");
                return panel.GetComponent<UnLockMapPanel>().Set("_shopSprits", sprites).Set("_shopImg", panel.transform.Find("ShopImg").GetComponent<Image>()).gameObject;
            });
            Shop(1);
            Assert.False(unlock.activeSelf);
            var full = Heigest.GetLevelInfo(0);
            // Everything is at full level except the client upgrade, which is one click short, so
            // the shop is not yet eligible.
            game.Data.PlayerLevel = 24;
            game.Data.WasherInfo.Level = full.WasherInfo.Level;
            game.Data.HairdresserInfo.Level = full.HairdresserInfo.Level;
            game.Data.ClientInfo.Level = full.ClientInfo.Level - 1;
            game.Data.HairStyleInfos.ForEach(h => h.IsFull = true);
            game.Data.Money = "100000";
            Assert.False(game.EligiblePass());
            Log.Clear();
            Click(M, "ClientSpeedBtn_U");
            Assert.True(unlock.activeSelf);
            Assert.Equal(1, game.Data.PassLevel);
            // The sprite shown is indexed by the new PassLevel.
            Assert.Same(sprites[1], unlock.transform.Find("ShopImg").GetComponent<Image>().sprite);
            Assert.Contains("AndroidJavaObject: com.umeng.analytics.game.UMGameAgent.finishLevel(BarberLevel1)", Log);
            // Passing logs the finish of level 1 but does not start it again.
            Assert.DoesNotContain("AndroidJavaObject: com.umeng.analytics.game.UMGameAgent.startLevel(BarberLevel1)", Log);
            // 关掉面板不再跳过一家店；再打开来领新店
            Click("UnLockMapPanel", "CloseBtn_U");
            Assert.False(unlock.activeSelf);
            Assert.Equal(1, game.Data.PassLevel);
            unlock.SetActive(true);

            var oldShop = game.SceneCrl;
            Click("UnLockMapPanel", "GetMapBtn_U");
            Assert.False(unlock.activeSelf);
            Run(0.2f);
            Assert.Equal(1, game.Data.CurLevel);
            // The old shop is destroyed, so it compares equal to null through Unity's overloaded
            // ==, even though the variable still holds the reference.
            Assert.True(oldShop == null);
            Assert.NotNull(game.SceneCrl);
            // The next shop is placed at x = -20.
            Assert.Equal(-20, game.SceneCrl.transform.position.x, 3);
            Assert.Equal(Basic.GetLevelInfo(1).HairStyleInfos.Select(h => h.Type), game.Data.HairStyleInfos.Select(h => h.Type));
            // The client level starts again from 0 in the new shop.
            Assert.Equal(0, game.Data.ClientInfo.Level);
        }

        [Fact]
        public void Stars_and_hearts_are_collected_and_coins_fly_to_the_counter()
        {
            var game = Open(() =>
            {
                // 场景里的进度条图片从空开始
                Widget(M, "GiveLikeSlider_U").GetComponent<Image>().fillAmount = 0;
                Widget(M, "GiveHeartSlider_U").GetComponent<Image>().fillAmount = 0;
            }, canvas => Build("Collect", canvas, go =>
            {
                go.AddComponent<CollectUI>().Set("_fly", Prefab("Fly", f => f.AddComponent<Fly>()).GetComponent<Fly>()).Set("_origin", Child(go, "Origin").transform)
                    .Set("_target", Child(go, "Target", new Vector3(300, 200, 0)).transform).Set("_count", 5).Set("_duration", 1f)
                    .Set("_emissionVelocity", 50f).Set("_emissionDuration", 0.3f);
            }));
            var realtime = Widget(M, "Realtime_U").transform;
            foreach (var isStar in new[] { true, false })
            {
                var item = Build(isStar ? "Star" : "Heart", null, go => go.AddComponent<Star_UI>()
                    .Set("_starImg", Prefab("StarImg", i => i.AddComponent<Image>())).Set("_heartImg", Prefab("HeartImg", i => i.AddComponent<Image>())));
                Func<int> collected = () => isStar ? game.Data.CollectStar : game.Data.CollectHeart;
                var before = realtime.childCount;
                item.GetComponent<Star_UI>().CreatImg(isStar);
                Run(0.1f);
                // The collected item destroys itself; Unity's == null is true for a destroyed
                // object.
                Assert.True(item == null);
                // While the item flies, one extra image sits under Realtime_U and nothing is
                // counted yet.
                Assert.Equal((before + 1, 0), (realtime.childCount, collected()));
                Run(2f);
                Assert.Equal((before, 1), (realtime.childCount, collected()));
            }
            // One star fills 0.1 of its bar and one heart fills 0.05 of its bar.
            Assert.Equal(0.1f, Widget(M, "GiveLikeSlider_U").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(0.05f, Widget(M, "GiveHeartSlider_U").GetComponent<Image>().fillAmount, 3);
            // 星星条满了，爱心条照样涨
            Widget(M, "GiveLikeSlider_U").GetComponent<Image>().fillAmount = 1;
            game.Call("CollectHeartDataUIChange");
            // Updating again raises the heart bar even though the star bar is full.
            Assert.Equal(0.1f, Widget(M, "GiveHeartSlider_U").GetComponent<Image>().fillAmount, 3);

            var origin = GameObject.Find("Collect").transform.Find("Origin");
            var target = GameObject.Find("Collect").transform.Find("Target");
            for (int round = 0; round < 2; round++)
            {
                MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.CollectMoney, new CollectMoneyData());
                // _count is 5, so every message emits five coins.
                Assert.Equal(5, origin.GetComponentsInChildren<Fly>().Length);
                Run(1.5f);
                // Counting inactive ones too: after 1.5 s, more than the 1 s flight plus 0.3 s
                // emission, all five have reached the target and been hidden. The second round
                // reuses them, so the count stays at 5.
                var flies = origin.GetComponentsInChildren<Fly>(true);
                Assert.Equal(5, flies.Length);
                Assert.All(flies, f => Assert.True(Vector3.Distance(target.position, f.transform.position) < 0.01f));
                Assert.Empty(origin.GetComponentsInChildren<Fly>());
            }
            // 重启：两条进度按存档恢复
            Scene(() =>
            {
                Widget(M, "GiveLikeSlider_U").GetComponent<Image>().fillAmount = 0.5f;
                Widget(M, "GiveHeartSlider_U").GetComponent<Image>().fillAmount = 0.5f;
            }, keepSave: true);
            Assert.Equal(0.1f, Widget(M, "GiveLikeSlider_U").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(0.1f, Widget(M, "GiveHeartSlider_U").GetComponent<Image>().fillAmount, 3);
        }
    }
}

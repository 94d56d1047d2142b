/*
 * End-to-end xUnit tests drive a simulated engine host through several areas: game start-up, the
 * first-launch intro, switching shops on the map, saving and restoring progress through
 * PlayerPrefs and LitJson, data resets, and workbook import. Each test builds its objects through
 * the World helpers, then advances time with EngineHost.Step, Run or RunUntil. Results are checked
 * through component state, PlayerPrefs and the shared Log list. Where a test reads back what an
 * earlier scene saved, it rebuilds with Scene(keepSave: true). MapPanel and Intro, added to World
 * at the end, assemble the map panel and intro objects those tests inspect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Play;
using LitJson;
using Mytools;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;
using static Example.Scene;
using static Game.Tests.World;

namespace Game.Tests
{
    public class StartAndSaveTests
    {
        [Fact]
        public void Launch_sets_up_the_ads_loads_scene_one_over_frames_and_the_game_reads_the_save_and_plays_music()
        {
            Fresh();
            // bar is assigned inside the scene-0 builder, so it is only set once LoadScene(0) has
            // run that builder; the sampling loop below depends on that.
            Slider bar = null;
            // Scene builders are registered by index: scene 0 holds Entry with its progress
            // slider, and scene 1 holds the game objects that Entry loads.
            EngineHost.SetScene(0, () =>
            {
                Go("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                Build("Entry", null, go => go.AddComponent<Entry>().Set("_progress", bar = Child(go, "Progress").AddComponent<Slider>()));
            });
            EngineHost.SetScene(1, () =>
            {
                Go("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                Go("Main").AddComponent<Main>();
                var gameFlow = Go("GameFlowManager").AddComponent<GameFlowManager>();
                // Basic and Heigest come from World; later tests compare the live save state
                // against these same two settings objects.
                gameFlow.BasicLevelSetting = Basic;
                gameFlow.HeigestLevelSetting = Heigest;
                Go("PopularityToClient").AddComponent<PopularityToClient>();
            });
            EngineHost.LoadScene(0);
            var progress = new List<float>();
            // The loop ends at the scene-1 log entry or after 10 steps (0.5 s simulated), so a
            // load that never finishes cannot hang the test; each step records one slider sample.
            while (!Log.Contains("Scene 1 loaded") && progress.Count < 10)
            {
                EngineHost.Step(0.05f);
                progress.Add(bar.value);
            }
            Assert.True(progress.Count >= 3, string.Join(",", progress));
            // With samples 0.1, 0.3, 0.6 the check passes, while 0.1, 0.1 fails, so the load must
            // advance across frames rather than finish in one.
            Assert.True(progress[1] > progress[0] && progress[2] > progress[1], string.Join(",", progress));

            int ad = Log.IndexOf("AndroidJavaObject: new com.unity3d.player.UnityPlayerActivity()");
            int entry = Log.IndexOf("Gameflow -- Game Entry");
            // IndexOf gives -1 for a missing line, so ad >= 0 rejects a missing ad entry and each
            // chained > rejects a missing or out-of-order later entry.
            Assert.True(ad >= 0 && entry > ad && Log.IndexOf("Scene 1 loaded") > entry, string.Join("\n", Log));

            // The extra 0.2 s lets scene 1's components start, so Main has added its managers and
            // the save has been read before the checks.
            Run(0.2f);
            var main = GameObject.Find("Main");
            Assert.NotNull(main.GetComponent<ClientsManager>());
            Assert.NotNull(main.GetComponent<UImanager>());
            Assert.NotNull(main.GetComponent<DataManager>());
            // A fresh start logs a save read of 1200 coins and level 1.
            Assert.Contains("Gameflow -- 读取存档 金币:1200 等级:1", Log);
            var music = Object.FindObjectOfType<SoundManager>().GetComponent<AudioSource>();
            Assert.True(music.isPlaying && music.loop);
        }

        [Fact]
        public void The_first_launch_plays_the_four_intro_steps_then_keeps_IsFirst_and_a_later_launch_hides_the_intro_at_once()
        {
            // Scene() without keepSave has no IsFirst key, so the intro plays.
            Scene();
            var intro = Intro(2f);
            var root = (GameObject)intro.Get("_root");
            var text = (Text)intro.Get("_text");
            // shown and said are parallel arrays: step i waits for shown[i] to become active, then
            // expects said[i] in the text; step 0 compares "" with "" and so does not check the
            // text.
            string[] shown = { "_card", "_firstMap", "_board", "_mapOne" };
            string[] said = { "", "今天是理发店开业的第一天！", "我们的目标是帮助您将分店开满全世界", "点击进入店铺,让我为您讲解经营小技巧" };
            var times = new List<float>();
            for (int step = 0; step < 4; step++)
            {
                var part = (GameObject)intro.Get(shown[step]);
                // The 3 s timeout per step sits above the 2 s interval, so a late step fails
                // instead of blocking.
                Assert.True(RunUntil(() => part.activeSelf, 3f), shown[step]);
                times.Add(Time.realtimeSinceStartup);
                Assert.Equal(said[step], step == 0 ? "" : text.text);
                Assert.True(root.activeSelf);
                // IsFirst must stay unwritten while any step is still showing; it is only expected
                // after the root hides.
                Assert.False(PlayerPrefs.HasKey("IsFirst"));
            }
            Assert.True(RunUntil(() => !root.activeSelf, 3f));
            times.Add(Time.realtimeSinceStartup);
            // Zipping times.Skip(1) with times yields consecutive gaps: five timestamps give four
            // gaps, each of which must lie within 1.95–2.1 s of the 2 s interval.
            Assert.All(times.Skip(1).Zip(times, (b, a) => b - a), gap => Assert.InRange(gap, 1.95f, 2.1f));
            Assert.Equal(1, PlayerPrefs.GetInt("IsFirst"));

            // On the second launch IsFirst is 1, so the root must be hidden after a single 0.05 s
            // step.
            Scene(keepSave: true);
            var later = Intro(2f);
            EngineHost.Step(0.05f);
            Assert.False(((GameObject)later.Get("_root")).activeSelf);
        }

        [Fact]
        public void The_saved_shop_opens_at_start_and_the_map_switches_to_a_passed_shop_but_not_to_an_unreached_one()
        {
            var game = Scene();
            game.Data.PassLevel = 1;
            // SaveStaticData stores PassLevel 1, and the restart then opens at shop 1.
            MonoSingleton<DataManager>.Instance.SaveStaticData();

            game = Scene(keepSave: true);
            Assert.Equal(1, game.Data.CurLevel);
            // Shop 1 sits at x -20 and shop 0 at x 0; the switch below checks both positions.
            Assert.Equal(-20f, game.SceneCrl.transform.position.x);
            // Shop 1's saved layout has 2 barber, 2 wash and 3 wait seats, one washer object and a
            // locked second barber seat.
            Assert.Equal(new[] { 2, 2, 3 }, new[] { game.Data.BarberSeats.Count, game.Data.WashSeats.Count, game.Data.WaitSeats.Count });
            Assert.Single(Object.FindObjectsOfType<WashBehaviour>());
            Assert.False(game.Data.BarberSeats[1].GetCanUse());

            // Money is held as a string; the map shows it through Global.UnitChange.
            game.Data.Money = "123456";
            var map = MapPanel();
            Run(0.1f);
            Click("MainPane_U", "SelectLevelBtn_U");
            Assert.True(map.activeSelf);
            Assert.Equal(Global.UnitChange("123456"), TextOf("MapPanel_U", "MoneyText_U"));
            Assert.Equal("0", TextOf("MapPanel_U", "DiamondText_U"));
            Assert.EndsWith("/分钟", TextOf("MapPanel_U", "EarningText_U"));
            // ShopButtons reads the newest map, which carries the three Shop buttons from the
            // MapRoot prefab.
            var shops = ShopButtons(map);
            Assert.Equal(3, shops.Length);

            // Shop 2 is beyond PassLevel 1, so clicking it must leave CurLevel at 1 and the map
            // open.
            shops[2].onClick.Invoke();
            Run(0.2f);
            Assert.Equal(1, game.Data.CurLevel);
            Assert.True(map.activeSelf);

            // An order is created first so that the switch can be seen clearing the order count.
            OrderFactory.Instance.CreatBook(Vector3.zero);
            shops[0].onClick.Invoke();
            Run(0.2f);
            Assert.False(map.activeSelf);
            // 换店时柜台上的订单清空，数字跟着归零
            Assert.Equal("0", TextOf("MainPane_U", "OrderNum_U"));
            // Switching to passed shop 0 must load shop 0's full-upgrade settings from Heigest,
            // not the values from the save.
            var full = Heigest.GetLevelInfo(0);
            Assert.Equal(0, game.Data.CurLevel);
            Assert.Equal(0f, game.SceneCrl.transform.position.x);
            Assert.Equal(full.WasherInfo.Level, game.Data.WasherInfo.Level);
            Assert.Equal(full.HairdresserInfo.Level, game.Data.HairdresserInfo.Level);
            Assert.All(game.Data.HairStyleInfos, h => Assert.True(h.IsFull));
            Assert.True(game.Data.BarberSeats[1].GetCanUse());
            Assert.Equal(2, Object.FindObjectsOfType<WashBehaviour>().Length);
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
            // Expected wash speed is 1 plus PracticalSpeed at index level - 1 of shop 0's table;
            // for example, level 8 reads index 7. It is compared to 3 decimal places.
            Assert.Equal(1 + Basic.FixedConfig.WashSpeeds[0].levelWashSpeeds[full.WasherInfo.Level - 1].PracticalSpeed, game.Data.WashSpeed, 3);
            // 地图列表项：空白项（第 0 项、5 以后）复用成正常项时，图和线恢复
            var item = Go("MapItem").AddComponent<MapListItem>();
            (item.MapImg, item.Line, item.ShopNameText) = (Go("Img").AddComponent<Image>(), Go("Line").AddComponent<Image>(), Go("Name").AddComponent<Text>());
            var shop = new SuperScrollView.ItemData { mName = "二号店" };
            // Index 0 makes the item blank; the following call with index 1 must bring back a
            // white image, an enabled line and the name.
            item.SetItemData(shop, 0);
            item.SetItemData(shop, 1);
            Assert.Equal((Color.white, true, "二号店"), (item.MapImg.color, item.Line.enabled, item.ShopNameText.text));
        }

        [Fact]
        public void Progress_is_saved_through_LitJson_into_PlayerPrefs_and_read_back_after_a_restart_and_autosaved_every_five_seconds()
        {
            var game = Scene();
            game.Data.Money = "98765";
            game.Data.PlayerLevel = 4;
            game.Data.Gems = 7;
            game.Data.BarberSeats[1].ChangeCanUse(true);
            game.Data.HairStyleInfos[1].Unlock = true;
            game.Data.HairStyleInfos[1].StyleLevel = 3;
            game.Data.WasherInfo.Level = 2;
            game.Data.HairdresserInfo.Level = 3;
            game.Data.ClientInfo.Level = 1;
            game.Data.TeachType = TeachType.Default;
            // Values across money, seats, styles and staff are changed and then saved together, so
            // the restart below checks each field's round trip.
            MonoSingleton<DataManager>.Instance.SaveData();

            game = Scene(keepSave: true);
            Assert.Equal("98765", game.Data.Money);
            Assert.Equal(4, game.Data.PlayerLevel);
            Assert.Equal(7, game.Data.Gems);
            Assert.True(game.Data.BarberSeats[1].GetCanUse());
            // Wash seat 1 was never unlocked, so it must still read locked after the reload.
            Assert.False(game.Data.WashSeats[1].GetCanUseState());
            Assert.True(game.Data.HairStyleInfos[1].Unlock);
            Assert.Equal(3, game.Data.HairStyleInfos[1].StyleLevel);
            Assert.Equal(new[] { 2, 3, 1 }, new[] { game.Data.WasherInfo.Level, game.Data.HairdresserInfo.Level, game.Data.ClientInfo.Level });

            game.Data.Money = "4242";
            // Zeroing Timestamp lets a later autosave be detected, because the save writes a
            // positive value.
            game.Data.Timestamp = 0;
            Run(4.5f);
            // At 4.5 s the store still holds the earlier 98765; after another second (5.5 s) it
            // holds 4242, which places the autosave between 4.5 and 5.5 s.
            Assert.Equal("98765", Saved().Money);
            Run(1f);
            Assert.Equal("4242", Saved().Money);
            Assert.True(game.Data.Timestamp > 0);
            Assert.Equal(game.Data.Timestamp, Saved().Timestamp);
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void A_reset_takes_the_seats_staff_and_hairstyles_from_the_first_shop_and_later_upgrades_leave_its_settings_alone()
        {
            var game = Scene();
            game.Data.BarberSeats[1].ChangeCanUse(true);
            game.Data.WashSeats[1].ChangeCanUse(true);
            // ResetData must bring the seat counts back to 2 and 2 and lock the seats that were
            // unlocked above.
            game.Data.ResetData();
            Assert.Equal((2, 2), (game.Data.BarberSeats.Count, game.Data.WashSeats.Count));
            Assert.False(game.Data.BarberSeats[1].GetCanUse() || game.Data.WashSeats[1].GetCanUseState());
            game.Data.Money = "1000000";
            game.BarberLvUp();
            game.WashLvUp();
            game.Data.HairStyleInfos[1].Unlock = true;
            var start = Basic.GetLevelInfo(0);
            // After upgrades on ample money, shop 0's Basic settings must still read level 0 and a
            // locked style, so the reset copies those settings rather than sharing them.
            Assert.Equal((0, 0, false), (start.HairdresserInfo.Level, start.WasherInfo.Level, start.HairStyleInfos[1].Unlock));
        }

        [Fact]
        public void Reading_imports_the_workbook_into_the_lists_the_game_indexes()
        {
            Fresh();
            var config = Basic.FixedConfig;
            config.Reading();
            // Heigest must share the same FixedConfig instance, so one Reading call fills both.
            Assert.Same(config, Heigest.FixedConfig);

            // The counts and spot values pin the imported rows, including the last of 125 earning
            // rows.
            Assert.Equal(125, config.FixedEarns.Count);
            var first = config.FixedEarns[0];
            Assert.Equal(new[] { "20", "200", "100", "0.5" }, new[] { first.FixedEarning, first.LvUpMoney, first.LvUpEarning, first.OfflineEarning });
            Assert.Equal("27147070", config.FixedEarns[124].LvUpMoney);

            Assert.Equal(12, config.HairStyleCosts.Count);
            Assert.Equal(59, config.HairStyleCosts[0].MoneyCost.Length);
            Assert.Equal(29, config.HairStyleCosts[3].MoneyCost.Length);
            Assert.Equal("1690", config.HairStyleCosts[0].MoneyCost[58]);
            Assert.Equal("1499780", config.HairStyleCosts[11].MoneyCost[28]);
            Assert.Equal(59, config.HairPrices[2].LevelPrice.Count);
            Assert.Equal(29, config.HairPrices[7].LevelPrice.Count);
            Assert.Equal("305", config.HairPrices[2].LevelPrice[58].Earn);

            Assert.Equal("2400", config.WashSpeedsCost[1].MoneyCost[0]);
            Assert.Equal("1025156", config.BarberSpeedsCost[2].MoneyCost[7]);
            Assert.Equal("1133371", config.PublicitySpeedsCost[2].MoneyCost[9]);
            Assert.Equal(0.1f, config.WashSpeeds[0].levelWashSpeeds[7].ShowSpeed);
            Assert.Equal(0.7f, config.BarberSpeeds[2].levelBarberSpeeds[7].PracticalSpeed);
            Assert.Equal(1.5f, config.PublicitySpeeds[1].levelPublicitySpeeds[9].PracticalSpeed);
            Assert.Equal(new[] { "4.92", "5" }, new[] { config.OfflineEarnings[24].Earn, config.OfflineEarnings[25].Earn });

            // 每家店满级配置能升到的等级，配置表都有对应的价格和速度
            for (int shop = 0; shop < 3; shop++)
            {
                var full = Heigest.GetLevelInfo(shop);
                // Each shop's full-upgrade levels must fit inside the imported cost and speed
                // arrays, so indexing by level never runs past the table.
                Assert.True(config.WashSpeedsCost[shop].MoneyCost.Length >= full.WasherInfo.Level);
                Assert.True(config.WashSpeeds[shop].levelWashSpeeds.Length >= full.WasherInfo.Level);
                Assert.True(config.BarberSpeedsCost[shop].MoneyCost.Length >= full.HairdresserInfo.Level);
                Assert.True(config.BarberSpeeds[shop].levelBarberSpeeds.Length >= full.HairdresserInfo.Level);
                Assert.True(config.PublicitySpeeds[shop].levelPublicitySpeeds.Length >= full.ClientInfo.Level);
                // The inequality is strict because index StyleLevel itself must exist in the cost
                // array.
                Assert.All(full.HairStyleInfos, h => Assert.True(config.HairStyleCosts[(int)h.Type].MoneyCost.Length > h.StyleLevel));
            }
        }

        [Fact]
        public void Returning_from_a_passed_shop_to_the_current_one_restores_its_saved_progress_not_the_full_upgrades()
        {
            var game = Scene();
            game.Data.PassLevel = 1;
            game.Data.TeachType = TeachType.Default;
            // The shop-1 start is saved and reloaded, and washer level 3 is then saved as shop 1's
            // own progress.
            MonoSingleton<DataManager>.Instance.SaveStaticData();
            game = Scene(keepSave: true);
            game.Data.WasherInfo.Level = 3;
            MonoSingleton<DataManager>.Instance.SaveData();

            var map = MapPanel();
            Run(0.1f);
            Click("MainPane_U", "SelectLevelBtn_U");
            ShopButtons(map)[0].onClick.Invoke();
            // Six seconds on shop 0 with its full upgrades spans an autosave, which checks that
            // the autosave does not overwrite shop 1's stored progress.
            Run(6f);
            Assert.Equal(Heigest.GetLevelInfo(0).WasherInfo.Level, game.Data.WasherInfo.Level);

            Click("MainPane_U", "SelectLevelBtn_U");
            ShopButtons(map)[1].onClick.Invoke();
            Run(0.2f);
            Assert.Equal(1, game.Data.CurLevel);
            // Returning to shop 1 must restore the saved washer level 3, not a full-upgrade value.
            Assert.Equal(3, game.Data.WasherInfo.Level);
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
            Assert.Equal(-20f, game.SceneCrl.transform.position.x);
        }

        /// <summary>最新生成的地图上各家店的按钮</summary>
        private static Button[] ShopButtons(GameObject map)
        {
            // Child 0 of the panel holds the maps; its last child is the newest one generated,
            // after the OldMap placeholder.
            var holder = map.transform.GetChild(0);
            return holder.GetChild(holder.childCount - 1).GetComponentsInChildren<Button>();
        }

        /// <summary>
        /// Each call parses the stored "GameData" string again, so it reflects what was last
        /// written, not the in-memory data.
        /// </summary>
        private static GameData Saved() => JsonMapper.ToObject<GameData>(PlayerPrefs.GetString("GameData"));
    }

    internal static partial class World
    {
        /// <summary>地图面板：子物体 0 放地图（先有一张旧的），顶部三个数字；MapRoot 预制体上三家店的按钮</summary>
        public static GameObject MapPanel()
        {
            // The MapRoot prefab carries three Shop buttons, which become the shop list that
            // ShopButtons returns.
            Prefab("MapRoot", go =>
            {
                for (int i = 0; i < 3; i++)
                {
                    Child(go, "Shop" + i).AddComponent<Button>();
                }
            }, "MapRoot");
            var canvas = GameObject.Find("Canvas");
            // Maps/OldMap gives the holder a map that exists beforehand, so ShopButtons must skip
            // it and pick the newest.
            var map = Panel<MapPanel_UI>("MapPanel_U", canvas.transform, "Maps/OldMap", "EarningText_U:Text", "MoneyText_U:Text", "DiamondText_U:Text", "CloseBtn_U:Button");
            return map;
        }

        /// <summary>开场动画：_root 下是服务员、文字和各张图，间隔 interval 秒</summary>
        public static StartAnim Intro(float interval)
        {
            StartAnim anim = null;
            Build("StartAnim", null, go =>
            {
                var root = Child(go, "Root");
                anim = go.AddComponent<StartAnim>().Set("_root", root).Set("_leftMid", Child(root, "LeftMid").transform)
                    .Set("_leftBot", Child(root, "LeftBot").transform).Set("_text", Child(root, "Text").AddComponent<Text>()).Set("_interval", interval);
                foreach (var part in new[] { "_firstText", "_firstMap", "_waitress", "_board", "_card", "_bg", "_mapOne" })
                {
                    var piece = Child(root, part);
                    // Each part starts inactive, so the intro test can see when the animation
                    // activates it.
                    piece.SetActive(false);
                    anim.Set(part, piece);
                }
            });
            return anim;
        }
    }
}

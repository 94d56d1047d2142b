using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using External;
using Game.Play;
using StateMachines;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;
using Xunit;
using static Example.Scene;
using static Game.Tests.World;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class PlatformAndEffectsTests
    {
        /// <summary>
        /// Prefix of every line the stub AndroidJavaObject logs.
        /// </summary>
        private const string Bridge = "AndroidJavaObject: ";
        private const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";

        /// <summary>
        /// Points Advertisement at the given player through _adPlayer, then builds a button whose
        /// AdButton shows a Game_Gem_None ad of the given type and invokes completed through a
        /// UnityEvent.
        /// </summary>
        private static GameObject MakeAdButton(AdType type, IAdPlayer player, Action completed)
        {
            Advertisement.Instance.Set("_adPlayer", player);
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(() => completed());
            return Build("AdBtn", null, go => go.AddComponent<AdButton>().Set("_button", go.GetComponent<Button>())
                .Set("_adType", type).Set("_position", AdPosition.Game_Gem_None).Set("_completed", unityEvent));
        }

        [Fact]
        public void A_rewarded_ad_button_asks_pangle_shows_not_ready_and_completes_once_on_the_plugins_success()
        {
            Fresh();
            Advertisement.Instance.Init();
            // Init sets up a PangleAD, which creates a UnityPlayerActivity Java object.
            var pangle = Assert.IsType<PangleAD>(Advertisement.Instance.AdPlayer);
            Assert.Contains(Bridge + "new com.unity3d.player.UnityPlayerActivity()", Log);
            var completed = 0;
            MakeAdButton(AdType.RewardVideo, pangle, () => completed++).GetComponent<Button>().onClick.Invoke();
            // The bridge answers isRewardVideoLoaded with false, the default bool, so no play call
            // follows and the not-ready notice is shown.
            Assert.Contains(Bridge + "com.unity3d.player.UnityPlayerActivity.isRewardVideoLoaded()", Log);
            Assert.DoesNotContain(Log, l => l.Contains("playRewardVideo"));
            Assert.Equal(Mytools.Global.AD_NOT_READY, Notice);
            // 插件的回调：中断不算完成，成功只算一次
            JavaMessageDistributor.Instance.OnRewardVideoPlay("{\"state\":2,\"data\":\"\"}");
            Assert.Equal(0, completed);
            JavaMessageDistributor.Instance.OnRewardVideoPlay("{\"state\":0,\"data\":\"\"}");
            JavaMessageDistributor.Instance.OnRewardVideoPlay("{\"state\":0,\"data\":\"\"}");
            Assert.Equal(1, completed);
        }

        [Fact]
        public void Zenromex_calls_nothing_while_not_ready_refuses_a_second_request_and_hands_the_callbacks_to_the_waiting_caller()
        {
            Fresh();
            var ad = new ZenromexAD();
            Advertisement.Instance.Set("_adPlayer", ad);
            var results = new List<AdResult>();
            // The three requests with a callback each answer NotReady at once; the banner request
            // has none, yet all four asked isReady and nothing was played.
            ad.TryPlayRewardVideoAd(AdPosition.Game_Coin_None, results.Add);
            ad.TryPlayInterAd(AdPosition.Game_Coin_None, results.Add);
            ad.TryPlayVideoAd(AdPosition.Game_Coin_None, results.Add);
            ad.TryPlayBannerAd(AdPosition.Game_Coin_None);
            Assert.Equal(new[] { "RewardVideo NotReady", "Inter NotReady", "Video NotReady" }, results.Select(r => $"{r.Type} {r.State}"));
            results.Clear();
            Assert.Equal(4, Log.Count(l => l.StartsWith(Bridge + "com.unity3d.player.UnityPlayerActivity.isReady(")));
            Assert.DoesNotContain(Log, l => l.Contains("Activity.play"));
            // 插件准备好并在播放时（这里直接放进等待的回调）：再来的请求答未准备好，插件的回调交给等待者
            var waiting = new List<AdResult>();
            ad.Set("_rvResultNow", (Action<AdResult>)waiting.Add).Set("_vResultNow", (Action<AdResult>)waiting.Add);
            int Asked() => Log.Count(l => l.Contains("Activity.isReady("));
            var asked = Asked();
            ad.TryPlayRewardVideoAd(AdPosition.Game_Coin_None, results.Add);
            ad.TryPlayInterAd(AdPosition.Game_Coin_None, results.Add);
            Assert.Equal(new[] { AdState.NotReady, AdState.NotReady }, results.Select(r => r.State));
            // 插屏只看自己有没有在等：奖励视频在等时照常问插件
            Assert.Equal(asked + 1, Asked());
            // Two video messages arrive but only v1 reaches the waiting handler, so it is handed
            // one result and released; the reward result comes through the direct call with state
            // 2.
            JavaMessageDistributor.Instance.OnVideoPlay("{\"state\":0,\"data\":\"v1\"}");
            JavaMessageDistributor.Instance.OnVideoPlay("{\"state\":0,\"data\":\"v2\"}");
            ad.OnRewardVideoPlay(2, "cut");
            Assert.Equal(new[] { "Video Success v1", "RewardVideo Interruption cut" }, waiting.Select(r => $"{r.Type} {r.State} {r.Data}"));
            // 视频在等时再要视频：不问插件，答未准备好
            ad.Set("_vResultNow", (Action<AdResult>)waiting.Add);
            asked = Asked();
            ad.TryPlayVideoAd(AdPosition.Game_Coin_None, results.Add);
            // The unchanged count shows the request was refused without calling the plugin.
            Assert.Equal((asked, AdState.NotReady), (Asked(), results.Last().State));
        }

        /// <summary>
        /// Empty subclass, only so the base class's handler chaining can be built and checked.
        /// </summary>
        private class Operation : AdOperationBase
        {
        }

        [Fact]
        public void The_dummy_ad_completes_at_once_and_an_ad_operation_chains_its_handlers()
        {
            Fresh();
            var completed = 0;
            // DummyAD completes during the click itself, with no frame run.
            MakeAdButton(AdType.Inter, new DummyAD(), () => completed++).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, completed);
            var calls = new List<string>();
            var op = new Operation();
            // Each On method returns the same operation, so the handlers chain.
            Assert.Same(op, op.OnStart(s => calls.Add("start " + s)).OnClose(s => calls.Add("close " + s)).OnComplete(s => calls.Add("complete " + s)));
            op.Start("a");
            op.Error("b");
            op.Complete("c");
            op.Dispose();
            op.Close("d");
            // Error has no handler registered and the Close after Dispose reaches none, so only
            // the start and complete lines are recorded.
            Assert.Equal(new[] { "start a", "complete c" }, calls);
        }

        [Fact]
        public void Analytics_events_reach_the_umeng_android_bridge_with_their_labels()
        {
            var game = Scene();
            // 友盟的类只取静态的，不新建 Java 对象，也不新建一个 Activity
            Assert.DoesNotContain(Log, l => l.StartsWith(Bridge + "new com.umeng") || l == Bridge + "new com.unity3d.player.UnityPlayerActivity()");
            // Level starts are reported when the scene opens, for barber level 1 and user level 1.
            Assert.Contains(Bridge + "com.umeng.analytics.game.UMGameAgent.startLevel(BarberLevel1)", Log);
            Assert.Contains(Bridge + "com.umeng.analytics.game.UMGameAgent.startLevel(UserLevel1)", Log);
            var id = SystemInfo.deviceUniqueIdentifier;
            var onEvent = Bridge + $"com.umeng.analytics.MobclickAgent.onEvent({Activity}, ";
            Umeng.Instance.AdvShowNum(AdPosition.Game_LevelUp_Triple);
            Assert.Contains(onEvent + "AdvShowNum, 用户升级三倍广告_Game_LevelUp_Triple_展示)", Log);
            Umeng.Instance.TeachStep(id, 1);
            Assert.Contains(onEvent + $"TeachStep, {id}_1_手动接单)", Log);
            // The bonus call gets the arguments reordered: the name first, then 1, 40 and a
            // trailing 1.
            Umeng.Instance.PostBonus(40, 1, "Gems");
            Assert.Contains(Bridge + "com.umeng.analytics.game.UMGameAgent.bonus(Gems, 1, 40, 1)", Log);
            // A failed level is reported one higher than the string given: "2" becomes
            // BarberLevel3 and UserLevel3.
            Umeng.Instance.ChapterFailLevel("2");
            Umeng.Instance.UserLevelFailLevel("2");
            Umeng.Instance.UmEvent.OnPause("p");
            Umeng.Instance.UmEvent.OnResume("r");
            Assert.Equal(new[] { "failLevel(BarberLevel3)", "failLevel(UserLevel3)", $"onPause({Activity})", $"onResume({Activity})" },
                Log.TakeLast(4).Select(l => l.Replace(Bridge + "com.umeng.analytics.game.UMGameAgent.", "")));
            // 第一家店之后教学不再统计
            game.Data.CurLevel = 1;
            // Cleared so only lines from the step-2 TeachStep call can match.
            Log.Clear();
            Umeng.Instance.TeachStep(id, 2);
            Assert.DoesNotContain(Log, l => l.Contains("TeachStep"));
            // 桥未初始化：记一条错误，不发送
            ((UmengForAndroid)Umeng.Instance.UmEvent).IsInit = false;
            Umeng.Instance.AdvFallNum(AdPosition.Game_Gem_None);
            // The whole log is this one Logger line, so no bridge call was made.
            Assert.Equal(new[] { "Umeng -- AdvFallNum post filed, Umeng is not init!" }, Log);
        }

        [Fact]
        public void Music_and_effects_play_on_audio_sources_and_the_mute_settings_are_kept_and_applied()
        {
            Fresh();
            var sound = SoundManager.Instance;
            sound.PlayMusic(SoundType.BGM);
            sound.PlayEffect(SoundType.Cashierdesk);
            sound.PlayEffect(SoundType.Upgrade);
            var sources = sound.GetComponents<AudioSource>();
            // One AudioSource per sound played: music first, then the effects in call order;
            // Cashierdesk plays at 0.6 volume, Upgrade at 1.
            Assert.Equal(3, sources.Length);
            var (music, cashier, upgrade) = (sources[0], sources[1], sources[2]);
            Assert.True(music.isPlaying && music.loop && !music.mute);
            Assert.Equal(new[] { 0.6f, 1f }, new[] { cashier.volume, upgrade.volume });
            // Here 0 mutes and 1 unmutes: music set to 0 stops playing, effects set to 0 come out
            // muted, and the volumes survive both changes.
            sound.Is_music_mute = 0;
            sound.Is_effect_mute = 0;
            Assert.False(music.isPlaying);
            sound.PlayEffect(SoundType.Upgrade);
            Assert.True(upgrade.mute);
            sound.Is_effect_mute = 1;
            Assert.False(upgrade.mute);
            Assert.Equal(new[] { 0.6f, 1f }, new[] { cashier.volume, upgrade.volume });
            // 重新启动：静音设置从存档读回，新放的音乐是静音的
            Fresh(keepSave: true);
            SoundManager.Instance.PlayMusic(SoundType.BGM);
            Assert.True(SoundManager.Instance.GetComponent<AudioSource>().mute);
            SoundManager.Instance.Is_music_mute = 1;
            Assert.True(SoundManager.Instance.GetComponent<AudioSource>() is { isPlaying: true, mute: false, volume: 1f });
            // 关了再开音乐：只接着放关之前在放的，停掉的曲子不响
            SoundManager.Instance.PlayMusic(SoundType.Unlock);
            SoundManager.Instance.StopOrPauseMusic(SoundType.Unlock, true);
            SoundManager.Instance.Is_music_mute = 0;
            SoundManager.Instance.Is_music_mute = 1;
            // Of the two sources, BGM resumes while the stopped Unlock stays silent.
            Assert.Equal(new[] { true, false }, SoundManager.Instance.GetComponents<AudioSource>().Select(s => s.isPlaying));
        }

        [Fact]
        public void Upgrades_vibrate_through_the_android_bridge_only_while_vibration_is_on()
        {
            var game = Scene();
            game.Data.Money = "100000000";
            var vibrate = Bridge + $"{Activity}.getSystemService.vibrate(100)";
            var level = game.Data.WasherInfo.Level;
            Click("MainPane_U", "WashSpeedBtn_U");
            game.IsShark = false;
            Click("MainPane_U", "WashSpeedBtn_U");
            // Both clicks upgrade the washer, but only the first, made while IsShark was on,
            // vibrates.
            Assert.Equal(level + 2, game.Data.WasherInfo.Level);
            Assert.Single(Log, l => l == vibrate);
        }

        [Fact]
        public void The_tutorial_mask_and_finger_follow_the_teaching_steps()
        {
            var game = Scene();
            var fingers = GameObject.Find("FingerParent").transform;
            // The mask's third child holds the dialogue text; its first child is the hole placed
            // over the target.
            string Talk(GameObject mask) => mask.transform.GetChild(2).GetComponentInChildren<Text>().text;
            Vector3 Hole(GameObject mask) => mask.transform.GetChild(0).position;
            // 新存档（GameStart）开店：开场白
            Assert.Equal(TeachType.Order, game.Data.TeachType);
            var mask = GameObject.Find("MaskParent").transform.GetChild(0).gameObject;
            Assert.True(mask.activeSelf);
            Assert.StartsWith("理发店开始营业啦", Talk(mask));
            // 第一个订单：遮罩移到订单上，手指指着它
            Assert.True(RunUntil(() => Object.FindObjectOfType<OrderBtn>() != null, 60), string.Join("\n", Log.TakeLast(20)));
            Run(0.05f);
            var order = Object.FindObjectOfType<OrderBtn>();
            Assert.Equal("点击订单可以手动接单哦", Talk(mask));
            // Compared as Vector2 so only x and y must match.
            Assert.Equal((Vector2)order.transform.position, (Vector2)Hole(mask));
            Assert.Equal(1, fingers.childCount);
            // 点订单：遮罩和手指收起，半秒后指向宣传升级
            order.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(TeachType.PublicitySpeedUp, game.Data.TeachType);
            Assert.False(mask.activeSelf);
            // 0.6 s covers the half-second delay before the mask returns.
            Run(0.6f);
            Assert.True(mask.activeSelf, string.Join("\n", Log.TakeLast(30)));
            Assert.Equal("升级加快客流量，让更多的客人爱上我们的店！", Talk(mask));
            Assert.Equal((Vector2)Widget("MainPane_U", "ClientSpeedBtn_U").transform.position, (Vector2)Hole(mask));
            Assert.Equal(1, fingers.childCount);
            Assert.NotNull(MaskManager.Instance.Finger);
            // 升级宣传：进入发型升级这一步，遮罩和手指收起
            game.Data.Money = "100000000";
            Click("MainPane_U", "ClientSpeedBtn_U");
            Assert.Equal(TeachType.HairstyleUp, game.Data.TeachType);
            Assert.False(mask.activeSelf);
            Run(0.1f);
            Assert.Equal(0, fingers.childCount);
            // 遮罩销毁后再要，重新做一个
            MaskManager.Instance.DestroyMask();
            Run(0.05f);
            MaskManager.Instance.ShowMask(Vector2.zero, Vector2.zero, "再来");
            Assert.Equal("再来", Talk(GameObject.Find("MaskParent").transform.GetChild(0).gameObject));
            // 按本地坐标放的遮罩（父物体在屏幕中间）：手指也按本地坐标放在它右下
            GameObject.Find("MaskParent").transform.position = new Vector3(540, 960, 0);
            MaskManager.Instance.ShowMask(new Vector2(100, 200), Vector2.zero, "再来", false);
            MaskManager.Instance.CreateFinger(Vector2.zero, false, false);
            // The finger sits 70 right of and 70 below the mask's local point: (100, 200) becomes
            // (170, 130).
            Assert.Equal(new Vector3(170, 130, 0), MaskManager.Instance.Finger.transform.localPosition);
        }

        [Fact]
        public void Tween_effects_scale_pop_turn_and_fly()
        {
            Fresh();
            var panel = Go("Panel").transform;
            var pulse = Go("Pulse").transform;
            var image = Go("Img").AddComponent<Image>();
            var imgDone = false;
            BtnAndPanelScale.PanelDoScale(panel);
            BtnAndPanelScale.TransDoScale(pulse);
            BtnAndPanelScale.ImgScale(image, () => imgDone = true);
            var breathing = Go("Breathing").AddComponent<ImgScale>().transform;
            var rotating = Go("Rotating").AddComponent<ImgRotate>().transform;
            var pop = Build("Pop", null, go => go.AddComponent<PopFromSide>().Set("_offsetX", 300f).Set("_shakeDuration", 0.5f).Set("_shakeMagnitude", 30f)).transform;
            // PopFromSide starts offset by _offsetX, 300 to the right.
            Assert.Equal(300f, pop.localPosition.x);
            Assert.Equal(Vector3.zero, panel.localScale);
            // At 0.55 s the panel has scaled from 0 to 1, the pop has slid home and the pulse is
            // near its peak above 1.08.
            Run(0.55f);
            Assert.Equal(Vector3.one, panel.localScale);
            Assert.Equal(0f, pop.localPosition.x, 3);
            Assert.True(pulse.localScale.x > 1.08f);
            // At 1.05 s the pulse is near its low, the image has faded out and run its callback,
            // and the breathing and rotating images have moved.
            Run(0.5f);
            Assert.True(pulse.localScale.x < 1.02f);
            Assert.True(imgDone);
            Assert.Equal(0f, image.color.a, 3);
            Assert.True(breathing.localScale.x > 1.05f);
            Assert.NotEqual(0f, rotating.eulerAngles.z);
            // At 1.65 s the pop's shake has settled at 0 degrees and the pulse is growing again.
            Run(0.6f);
            Assert.Equal(0f, pop.localEulerAngles.z, 3);
            Assert.True(pulse.localScale.x > 1.05f);
            // 还没播完又播一次：先把上一段播完，最后回到原位，不歪
            var side = pop.GetComponent<PopFromSide>();
            side.Play();
            Run(0.25f);
            side.Play();
            Run(1.1f);
            Assert.Equal(0f, pop.localPosition.x, 3);
            Assert.Equal(0f, pop.localEulerAngles.z, 3);
            var upgrade = Go("HairUpgrade").transform;
            var bg = Go("BG", upgrade).transform;
            bg.localRotation = Quaternion.Euler(0, 0, 90);
            // Resets the BG child's rotation from 90 degrees back to identity.
            BtnAndPanelScale.HairImgScale(upgrade);
            Assert.Equal(Quaternion.identity, bg.localRotation);
            // 飞的金币：从池里取出时显示，回收时隐藏
            var fly = new ComponentPool<Fly>(Go("Fly").AddComponent<Fly>(), panel, 1, PoolType.Bottomless).GetInstance();
            Assert.True(fly.Component.gameObject.activeSelf);
            fly.Recover();
            Assert.False(fly.Component.gameObject.activeSelf);
        }

        [Fact]
        public void An_animation_button_presses_releases_and_clicks_after_its_tween()
        {
            Fresh();
            var clicks = 0;
            var button = Build("AnimBtn", null, go =>
            {
                var graphic = go.AddComponent<Image>();
                go.AddComponent<AnimationButton>().Set("_graphic", graphic).Set("_scale", 0.8f);
            }).GetComponent<AnimationButton>();
            button.OnClicked += e => clicks++;
            var graphic = button.GetComponent<Image>();
            // Pressing tints the graphic grey and shrinks it to the _scale of 0.8 within 0.15 s.
            button.OnPointerDown(new PointerEventData());
            Assert.Equal(Color.grey, graphic.color);
            Run(0.15f);
            Assert.Equal(0.8f, button.transform.localScale.x, 3);
            // The click fires only after the release tween, 0.15 s later, when the scale is back
            // at 1 and the tint white.
            button.OnPointerUp(new PointerEventData());
            Assert.Equal(0, clicks);
            Run(0.15f);
            Assert.Equal(1, clicks);
            Assert.Equal(1f, button.transform.localScale.x, 3);
            // 只缩放宽高，纵深保持 1
            Assert.Equal(1f, button.transform.localScale.z);
            Assert.Equal(Color.white, graphic.color);
            // 没按在按钮上的抬起不算点击
            button.OnPointerExit(new PointerEventData());
            button.OnPointerUp(new PointerEventData());
            Run(0.15f);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void Animator_ctrl_reports_the_end_of_a_state_and_plays_a_sequence_in_order()
        {
            Fresh();
            // Wave lasts 0.5 s, so its completion has not fired at 0.4 s and has by 0.9 s.
            EngineHost.SetClipLength("Wave", 0.5f);
            var ctrl = Animated(Go("Actor"));
            var done = 0;
            ctrl.Play("Wave").OnCompleted += info => done++;
            Run(0.4f);
            Assert.Equal(0, done);
            Run(0.5f);
            Assert.Equal(1, done);
            var states = new List<string> { "Wave" };
            // The loop records each change of clip name over 3 s; after Wave the sequence must
            // show A then B with nothing between.
            ctrl.PlaySequence("A", "B");
            for (var t = 0f; t < 3f; t += 0.05f)
            {
                EngineHost.Step(0.05f);
                var name = ctrl.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
                if (states.LastOrDefault() != name)
                {
                    states.Add(name);
                }
            }
            Assert.Equal(new[] { "Wave", "A", "B" }, states);
            // 动画机被直接换了状态：那个状态播完不算这次的完成
            ctrl.Play("Wave").OnCompleted += info => done++;
            ctrl.Animator.Play("Other", 0);
            Run(1.1f);
            Assert.Equal(1, done);
        }

        [Fact]
        public void The_cashier_idles_and_greets_and_a_taken_order_flies_to_the_tray()
        {
            var game = Scene();
            var cashier = game.ShopManager.GetComponent<PlayIdleAnim>();
            var animator = cashier.GetComponent<Animator>();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            // Pushing the private timer to 100 triggers a greeting at once, ShouYin or Hello, then
            // ShouYinIdle after 1.1 s.
            cashier.Set("timer", 100f);
            Run(0.1f);
            Assert.Contains(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name, new[] { "ShouYin", "Hello" });
            Run(1.1f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("ShouYinIdle"));
            ((GameObject)OrderFactory.Instance.Get("_book")).AddComponent<OrderFly>();
            OrderFactory.Instance.CreatBook(Vector3.zero);
            var book = OrderFactory.Instance.Books.Last().transform;
            var offset = OrderFactory.Instance.Books.Count - 1;
            Run(1.1f);
            var tray = game.OrderPos.position;
            // A book stacks by its index among Books, 0.01 up and 0.2 along z per earlier book;
            // with two earlier that is 0.02 and 0.4, and it ends turned to 270 degrees about y.
            Assert.Equal(new Vector3(tray.x, tray.y + 0.01f * offset, tray.z + 0.2f * offset), book.position);
            Assert.Equal(270f, book.eulerAngles.y, 2);
        }

        [Fact]
        public void Scene_widgets_set_up_the_panels_camera_map_notice_and_store_button()
        {
            Fresh();
            GameObject main = Go("Main"), store = Go("Store"), levels = Go("Levels"), lucky = Go("Lucky"), offline = Go("Offline");
            main.SetActive(false);
            Build("Panels", null, go => go.AddComponent<OriginalPanelState>().Set("_mainPanel", main).Set("_storePanel", store)
                .Set("_selectLevelPanel", levels).Set("_LuckyBagPanel", lucky).Set("_offlinePanel", offline));
            var camera = Go("Camera").AddComponent<Camera>();
            Go("TestCamera").AddComponent<TestCamera>().camera = camera;
            var scroll = Go("Map").AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Go("Content", scroll.transform).transform;
            var map = Build("MapScroll", null, go => go.AddComponent<MapScroll>().Set("_scroll", scroll)).GetComponent<MapScroll>();
            var storePanel = Build("StorePanel_U", null, go =>
            {
                go.AddComponent<PanelBase>();
                go.AddComponent<UIbehaviour>();
                Child(go, "Root");
            });
            storePanel.SetActive(false);
            var storeButton = Go("StoreBtn");
            storeButton.AddComponent<Button>();
            storeButton.AddComponent<OpenStoreBtn>();
            Run(0.05f);
            // One frame on, main and level panels are shown, store, lucky bag and offline hidden.
            Assert.Equal(new[] { true, false, true, false, false }, new[] { main, store, levels, lucky, offline }.Select(g => g.activeSelf));
            // TestCamera sets the camera's field of view to 25.
            Assert.Equal(25f, camera.fieldOfView, 3);
            // Vertical values 0.2 then 0.6 move the map to item 2, and 0.1 brings it back to item
            // 1.
            scroll.onValueChanged.Invoke(new Vector2(0, 0.2f));
            scroll.onValueChanged.Invoke(new Vector2(0, 0.6f));
            Assert.Equal(2, map.Get("_curItem"));
            scroll.onValueChanged.Invoke(new Vector2(0, 0.1f));
            Assert.Equal(1, map.Get("_curItem"));
            // The click opens StorePanel_U, whose Root child is at full scale half a second later.
            storeButton.GetComponent<Button>().onClick.Invoke();
            Assert.True(storePanel.activeSelf);
            Run(0.5f);
            Assert.Equal(Vector3.one, storePanel.transform.GetChild(0).localScale);
            // 提示显示一段时间后隐藏，新提示重新计时
            CommonNotice.Instance.ShowNotice("A", 1f);
            Run(0.8f);
            // B restarts the timer: at 1.6 s it still shows, though A alone would have hidden at 1
            // s, and it hides by 1.9 s, 1.1 s after B.
            CommonNotice.Instance.ShowNotice("B", 1f);
            Run(0.8f);
            var text = (Text)CommonNotice.Instance.Get("_text");
            Assert.True(text.gameObject.activeSelf);
            Assert.Equal("B", Notice);
            Run(0.3f);
            Assert.False(text.gameObject.activeSelf);
        }

        /// <summary>
        /// Minimal SpecialClient with an empty EntryState, so only the base class's machine runs.
        /// </summary>
        private class Visitor : SpecialClient
        {
            public override void EntryState()
            {
            }
        }

        [Fact]
        public void The_special_visitors_state_machine_starts_at_enter_updates_each_frame_changes_state_and_stops()
        {
            Fresh();
            var visitor = Go("Visitor").AddComponent<Visitor>();
            Run(0.05f);
            var fsm = (StateMachine<SpecialState, SpecialClient>)visitor.Get("_fsm");
            var states = (Dictionary<SpecialState, StateBase<SpecialState, SpecialClient>>)fsm.Get("_dictionaryState");
            Assert.Same(visitor, fsm.Ctrl);
            // A frame after creation the machine has the visitor as Ctrl and Enter as its current
            // state.
            Assert.Same(states[SpecialState.Enter], fsm.Get("_now"));
            var events = new List<string>();
            foreach (var state in states.Values)
            {
                state.OnStart += () => events.Add("start " + state.State);
                state.OnUpdate += () => events.Add("update " + state.State);
                state.OnFinish += () => events.Add("finish " + state.State);
            }
            // Two 0.05 s frames give two Enter updates; ChangeState finishes Enter and starts
            // ShowTime, one frame updates it, and ChangeState with true starts GoOut with no
            // finish line for ShowTime.
            Run(0.1f);
            fsm.ChangeState(SpecialState.ShowTime);
            EngineHost.Step(0.05f);
            fsm.ChangeState(SpecialState.GoOut, true);
            Assert.Equal(new[] { "update Enter", "update Enter", "finish Enter", "start ShowTime", "update ShowTime", "start GoOut" }, events);
            // 销毁后状态机停下
            Object.Destroy(visitor.gameObject);
            Run(0.05f);
            events.Clear();
            // After the visitor is destroyed, UpdateMachine raises no state events and the machine
            // logs that it is terminated.
            fsm.UpdateMachine();
            Assert.Empty(events);
            Assert.Contains("State Machine is Terminated", Log);
            // 没设好的状态机不启动
            new StateMachine<SpecialState, SpecialClient>().StartMachine();
            Assert.Contains("Ctrl is not set", Log);
        }

        [Fact]
        public void The_logger_writes_only_the_filters_it_allows()
        {
            Fresh();
            // Only Gameflow and Umeng pass: the AD warning and the filterless Info, logged as
            // Undefine, are dropped until All lets e through.
            Logger.Instance.Set("_allowLogs", FilterType.Gameflow | FilterType.Umeng);
            Logger.Instance.Info("a", FilterType.Gameflow);
            Logger.Instance.Warning("b", FilterType.AD);
            Logger.Instance.Error("c", FilterType.Umeng);
            Logger.Instance.Info("d");
            Logger.Instance.Set("_allowLogs", FilterType.All);
            Logger.Instance.Info("e");
            Assert.Equal(new[] { "Gameflow -- a", "Umeng -- c", "Undefine -- e" }, Log);
        }
    }
}

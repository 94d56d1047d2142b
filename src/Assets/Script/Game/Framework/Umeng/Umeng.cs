/*
 * Sends analytics events for ads, the tutorial, upgrades, levels and the economy through the
 * IUmInterface held in UmEvent. Most methods build a label by joining an id, numbers and fixed
 * text with underscores, then post it under a fixed event name. Ad events start the label with the
 * position text from GetAdvTips. Several tutorial and upgrade events are posted only while
 * GameFlowManager's current level is 0. Level start, finish and fail calls, and buy, use and bonus
 * calls, go to the interface's dedicated methods.
 */
using External;
using UnityEngine;
using Utilities;

namespace Game.Play
{
    public class Umeng : MonoSingleton<Umeng>
    {
        private AndroidJavaObject _mobclickAgent = new AndroidJavaClass("com.umeng.analytics.MobclickAgent");
        private AndroidJavaObject _umConfigure = new AndroidJavaClass("com.umeng.commonsdk.UMConfigure");
        private AndroidJavaObject _umGameAgent = new AndroidJavaClass("com.umeng.analytics.game.UMGameAgent");
        private AndroidJavaObject _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        public bool IsInit = true;

        private IUmInterface _umEvent;

        /// <summary>
        /// Created as UmengForAndroid on first read, so UmEvent is not null once accessed.
        /// </summary>
        public IUmInterface UmEvent => _umEvent ?? (_umEvent = new UmengForAndroid());

        /// <summary>
        /// 获取广告提示文字
        /// </summary>
        /// <param name="advType"></param>
        /// <returns></returns>
        public string GetAdvTips(AdPosition advType)
        {
            // Positions without a case leave this empty, so the result is just "_".
            var IndexAdvName = "";
            switch (advType)
            {
                case AdPosition.Game_Offline_Double:
                    IndexAdvName = "离线收益双倍金币广告";
                    break;
                case AdPosition.Game_Gem_None:
                    IndexAdvName = "获取钻石广告";
                    break;
                case AdPosition.Game_Coin_None:
                    IndexAdvName = "获取金币广告";
                    break;
                case AdPosition.Game_LevelUp_Triple:
                    IndexAdvName = "用户升级三倍广告";
                    break;
                case AdPosition.Game_UnLockSeat_None:
                    IndexAdvName = "解锁位置";
                    break;
                default:

                    break;
            }
            // The trailing underscore lets callers append the next label part directly.
            var tips = IndexAdvName + "_";
            return tips;
        }

        /// <summary>
        /// 广告展示请求
        /// </summary>
        /// <param name="advType"></param>
        public void AdvShowNum(AdPosition advType)
        {
            var tips = GetAdvTips(advType);
            // For Game_Coin_None the label is the coin text, an underscore, Game_Coin_None, an
            // underscore and the show suffix.
            string label = tips + advType.ToString() + "_展示";
            UmEvent?.PostOnEvent("AdvShowNum", label);
        }

        /// <summary>
        /// 广告展示点击
        /// </summary>
        /// <param name="advType"></param>
        public void AdvClickNum(AdPosition advType)
        {
            var tips = GetAdvTips(advType);
            string label = tips + advType.ToString() + "_点击";
            UmEvent?.PostOnEvent("AdvClickNum", label);
            // A click also posts CurLvAdv with the device id and player level, and AdvChapter with
            // the current level, both tagged with the click text.
            CurLvAdv(SystemInfo.deviceUniqueIdentifier, GameFlowManager.Instance.Data.PlayerLevel, advType, "点击广告");
            AdvChapter(advType, GameFlowManager.Instance.Data.CurLevel, "点击广告");
        }

        /// <summary>
        /// 广告播放成功
        /// </summary>
        /// <param name="advType"></param>
        public void AdvSuccessNum(AdPosition advType)
        {
            var tips = GetAdvTips(advType);
            string label = tips + advType.ToString() + "_成功";
            UmEvent?.PostOnEvent("AdvSuccessNum", label);

            // Posts the same two extra events as a click, tagged with the success text instead.
            CurLvAdv(SystemInfo.deviceUniqueIdentifier, GameFlowManager.Instance.Data.PlayerLevel, advType, "广告成功");
            AdvChapter(advType, GameFlowManager.Instance.Data.CurLevel, "广告成功");
        }

        /// <summary>
        /// 广告播放失败
        /// </summary>
        /// <param name="advType"></param>
        public void AdvFallNum(AdPosition advType)
        {
            var tips = GetAdvTips(advType);
            string label = tips + advType.ToString() + "_失败";
            // A failure posts only this one event.
            UmEvent?.PostOnEvent("AdvFallNum", label);
        }
        /// <summary>
        /// 各关卡广告
        /// </summary>
        /// <param name="advType"></param>
        /// <param name="Chapter">第几关</param>
        public void AdvChapter(AdPosition advType, int Chapter, string advState)
        {
            var tips = GetAdvTips(advType);
            // Chapter is the raw level number here, not shifted by one as in ChapterStartLevel;
            // level 3 yields the position text, "3_" and the state text.
            string label = tips + Chapter + "_" + advState;
            UmEvent?.PostOnEvent("AdvChapter", label);
        }

        /// <summary>
        /// 获取引导文字
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        private string GetTeachTips(int step)
        {
            // Steps 0 to 11 have text; any other step yields only "_".
            var tips = "";
            if (step == 0)
            {
                tips = "理发店开始营业";
            }
            else if (step == 1)
            {
                tips = "手动接单";               
            }
            else if (step == 2)
            {
                tips = "加快理发速度";
            }
            else if (step == 3)
            {
                tips = "点击升级提升";               
            }
            else if (step == 4)
            {
                tips = "升级加快客流量";
            }
            else if (step == 5)
            {
                tips = "解锁座位";
            }
            else if (step == 6)
            {
                tips = "升级发型";
            }
            else if (step == 7)
            {
                tips = "动画1";
            }
            else if (step == 8)
            {
                tips = "动画2";
            }
            else if (step == 9)
            {
                tips = "动画3";
            }
            else if (step == 10)
            {
                tips = "动画4";
            }
            else if (step == 11)
            {
                tips = "动画之后第一次点击开始按钮";
            }
            return "_" + tips;
        }

        /// <summary>
        /// teach
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="step"></param>
        public void TeachStep(string soleId, int step)
        {
            //关卡1以后不再统计
            if (GameFlowManager.Instance.Data.CurLevel > 0) return;

            var tips = GetTeachTips(step);
            // Step 5 for id "x" gives "x_5" followed by "_" and the seat-unlock text.
            string label = soleId + "_" + step + tips;
            UmEvent?.PostOnEvent("TeachStep", label);
        }

        /// <summary>
        /// 不同发型数量
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="hairType"></param>
        /// <param name="hairStyleLv"></param>
        public void HairStyle(string soleId, HairType hairType, int hairStyleLv)
        {
            //关卡1以后不再统计
            if (GameFlowManager.Instance.Data.CurLevel > 0) return;

            string label = soleId + "_" + hairType + "_" + hairStyleLv;
            // The event name is HairStyle1, not HairStyle.
            UmEvent?.PostOnEvent("HairStyle1", label);
        }

        /// <summary>
        /// 首次 拥有3个Waiter数量人数
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="waiterLv"></param>
        public void WaiterLv(string soleId, int waiterLv)
        {
            //关卡1以后不再统计
            if (GameFlowManager.Instance.Data.CurLevel > 0) return;
            // Uses the same level-0 gate as TeachStep, so later levels send nothing.
            string label = soleId + "_" + waiterLv;
            UmEvent?.PostOnEvent("WaiterLv", label);
        }

        /// <summary>
        /// 首次 Barber升级人数
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="barberLv"></param>
        public void BarberLv(string soleId, int barberLv)
        {
            //关卡1以后不再统计
            if (GameFlowManager.Instance.Data.CurLevel > 0) return;

            string label = soleId + "_" + barberLv;
            UmEvent?.PostOnEvent("BarberLv", label);
        }

        /// <summary>
        /// 首次 Publicity升级人数
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="publicityLv"></param>
        public void PublicityLv(string soleId, int publicityLv)
        {
            //关卡1以后不再统计
            if (GameFlowManager.Instance.Data.CurLevel > 0) return;

            string label = soleId + "_" + publicityLv;
            UmEvent?.PostOnEvent("PublicityLv", label);
        }

        /// <summary>
        /// 首次 UnlockPos升级人数
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="unlockPosLv"></param>
        public void UnlockPosLv(string soleId, int unlockPosLv)
        {
            //关卡1以后不再统计
            if (GameFlowManager.Instance.Data.CurLevel > 0) return;

            string label = soleId + "_" + unlockPosLv;
            UmEvent?.PostOnEvent("UnlockPosLv", label);
        }

        /// <summary>
        /// 首次 玩家等级人数 每40级
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="userLv"></param>
        public void UserLv(string soleId, int userLv)
        {
            // Unlike the upgrade events above, this event is posted at every level.
            string label = soleId + "_" + userLv;
            UmEvent?.PostOnEvent("UserLv", label);
        }

        /// <summary>
        /// 首次 每500级
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="userLv"></param>
        /// <param name="goldSpeed"></param>
        public void GoldSpeed(string soleId, int userLv, string goldSpeed)
        {
            // The speed arrives as a preformatted string and is appended after the id and level.
            string label = soleId + "_" + userLv + "_" + goldSpeed;
            UmEvent?.PostOnEvent("GoldSpeed", label);
        }

        /// <summary>
        /// 首次 当前级别广告次数
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="advType"></param>
        /// <param name="curLvAdv"></param>
        public void CurLvAdv(string soleId, int curLvAdv, AdPosition advType, string advState)
        {
            var tips = GetAdvTips(advType);
            // GetAdvTips already ends in "_", so advState follows it directly: "x_7_" plus the
            // position text, "_" and the state.
            string label = soleId + "_" + curLvAdv + "_" + tips + advState;
            UmEvent?.PostOnEvent("CurLvAdv", label);
        }

        /// <summary>
        /// app升级到现有版本时长
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="lvIntervalTime"></param>
        public void LvInterval(string soleId, string lvIntervalTime)
        {
            // The time is appended as given; no formatting happens here.
            string label = soleId + "_" + lvIntervalTime;
            UmEvent?.PostOnEvent("LvInterval", label);
        }

        /// <summary>
        /// 完整上线时长
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="finishOnlineTime"></param>
        public void FinishOnline(string soleId, string finishOnlineTime)
        {
            string label = soleId + "_" + finishOnlineTime;
            UmEvent?.PostOnEvent("FinishOnline", label);
        }

        /// <summary>
        /// 完成离线时长
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="finishOfflineTime"></param>
        public void FinishOffline(string soleId, string finishOfflineTime)
        {
            string label = soleId + "_" + finishOfflineTime;
            UmEvent?.PostOnEvent("FinishOffline", label);
        }

        /// <summary>
        /// 玩家进入xx关卡的次数
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="chapterLv"></param>
        public void ChapterOnce(string soleId, int chapterLv)
        {
            string label = soleId + "_" + chapterLv;
            UmEvent?.PostOnEvent("ChapterOnce", label);
        }

        /// <summary>
        /// 玩家剩余jinbi数量的，每过500
        /// </summary>
        /// <param name="soleId"></param>
        /// <param name="userLv"></param>
        /// <param name="coin"></param>
        /// <param name="gems"></param>
        public void SurplusCoin(string soleId, int userLv, string coin, string gems)
        {
            // Coin and gem amounts are inserted as strings after coin: and gems: tags, such as
            // "x_3_coin:1.2K_gems:40".
            string label = soleId + "_" + userLv + "_coin:" + coin + "_gems:" + gems;
            UmEvent?.PostOnEvent("SurplusCoin", label);
        }

        public void ChapterStartLevel(int level)
        {
            // level is zero-based, so level 0 posts BarberLevel1.
            UmEvent?.PostStartLevel("BarberLevel" + (level + 1));
        }

        public void ChapterFinishLevel(int level)
        {
            UmEvent?.PostFinishLevel("BarberLevel" + (level + 1));
        }

        public void ChapterFailLevel(string level)
        {
            // The string must parse as an int or int.Parse throws; "2" posts BarberLevel3.
            UmEvent?.PostFailLevel("BarberLevel" + (int.Parse(level) + 1));
        }


        public void UserLevelStartLevel(int level)
        {
            // Uses the same +1 shift as the chapter events, so level 4 posts UserLevel5.
            UmEvent?.PostStartLevel("UserLevel" + (level + 1));
        }

        public void UserLevelFinishLevel(int level)
        {
            UmEvent?.PostFinishLevel("UserLevel" + (level + 1));
        }

        public void UserLevelFailLevel(string level)
        {
            // Also relies on int.Parse, so a non-numeric level throws.
            UmEvent?.PostFailLevel("UserLevel" + (int.Parse(level) + 1));
        }

        public void PostBuy(string item, double price)
        {
            UmEvent?.PostBuy(item, price);
        }

        public void PostUse(string item, double price)
        {
            UmEvent?.PostUse(item, price);
        }

        /// <summary>
        /// item defaults to an empty string; price and type are passed on unchanged.
        /// </summary>
        public void PostBonus(double price, int type, string item = "")
        {
            UmEvent?.PostBonus(price, type, item);
        }
    }
}

/*
 * Plays reward videos through a Java activity object and reports the outcome through one stored
 * callback. Other ad types are answered at once without calling Java. The reward result arrives
 * later through OnRewardVideoPlay, which JavaMessageDistributor calls.
 */
using System;
using UnityEngine;
using Utilities;

namespace External
{
    public class PangleAD : IAdPlayer
    {
        private const string UNITY_PLAYER = "com.unity3d.player.UnityPlayerActivity";
        private const string REWARD_VIDEO_METHOD = "playRewardVideo";
        private System.Action<AdResult> _rvResultNow;
        private AndroidJavaObject _unityPlayer;

        public PangleAD()
        {
            _unityPlayer = new AndroidJavaObject(UNITY_PLAYER);
        }

        public void TryPlayRewardVideoAd(AdPosition position, Action<AdResult> result)
        {
            // Stored before the readiness check, so even a NotReady attempt replaces any callback
            // still waiting from an earlier play.
            _rvResultNow = result;
            if (IsReady(AdType.RewardVideo))
            {
                _unityPlayer.Call(REWARD_VIDEO_METHOD, position.ToString());
            }
            else 
            {
                result?.Invoke(new AdResult(AdType.RewardVideo, AdState.NotReady, null));
            }
        }

        public void TryPlayInterAd(AdPosition position, Action<AdResult> result)
        {
            Logger.Instance.Error("Inter is not implement in pangle ad", FilterType.None);
            result?.Invoke(new AdResult(AdType.Inter, AdState.NotReady, null));
        }

        public void TryPlayBannerAd(AdPosition position)
        {
            Logger.Instance.Error("Banner is not implement in pangle ad", FilterType.None);
        }

        public void CloseBannerAd()
        {
            return;
        }

        public void TryPlayVideoAd(AdPosition position, Action<AdResult> result)
        {
            Logger.Instance.Error("Video is not implement in pangle ad", FilterType.None);
            
            // Reports Competed right away, so a caller such as AdButton fires its completion event
            // although no video was shown.
            result?.Invoke(new AdResult(AdType.Video,AdState.Competed, null));
        }

        public bool IsReady(AdType type)
        {
            // Short-circuits, so Java is only asked about reward videos; every other type is never
            // ready.
            return AdType.RewardVideo == type && _unityPlayer.Call<bool>("isRewardVideoLoaded");
        }

        public void OnRewardVideoPlay(int state, string data)
        {
            _rvResultNow?.Invoke(new AdResult(AdType.RewardVideo, (AdState) state, data));
            // Only state 0 clears the callback; any other state keeps it, so later reports for the
            // same play still reach the caller.
            if (state == 0)
            {
                _rvResultNow = null;
            }
        }
    }
}

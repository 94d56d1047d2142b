/*
 * Drives a Java activity object to play reward, interstitial, banner and plain video ads, keeping
 * at most one waiting callback per ad type that has a result. A Try... call first answers NotReady
 * while that type's callback is still pending. Otherwise it asks Java whether the type is ready,
 * starts playback and stores the callback. The matching On...Play method, called with the Java
 * side's state and data, invokes that callback and clears it, which frees the slot for the next
 * play. Banners have no callback and are only shown or closed.
 */
using System;
using UnityEngine;

namespace External
{
    public class ZenromexAD : IAdPlayer
    {
        private const string UNITY_PLAYER = "com.unity3d.player.UnityPlayerActivity";
        private AndroidJavaObject _unityPlayer;

        private const string REWARD_VIDEO_METHOD = "playRewardVideo";
        private const string INTER_METHOD = "playInter";
        private const string BANNER_METHOD = "playBanner";
        private const string BANNER_CLOSE_METHOD = "closeBanner";
        private const string VIDEO_METHOD = "playVideo";
        private const string IS_READY_METHOD = "isReady";
        
        public ZenromexAD()
        {
            _unityPlayer = new AndroidJavaObject(UNITY_PLAYER);
        }
        
        /// <summary>
        /// Non-null means a reward video is in progress; only OnRewardVideoPlay frees this slot.
        /// </summary>
        private System.Action<AdResult> _rvResultNow;

        private System.Action<AdResult> _iResultNow;

        private System.Action<AdResult> _vResultNow;

        public void TryPlayRewardVideoAd(AdPosition position, Action<AdResult> result)
        {
            // A second request while one is pending gets NotReady instead of overwriting the first
            // caller's callback.
            if (_rvResultNow != null)
            {
                result?.Invoke(new AdResult(AdType.RewardVideo, AdState.NotReady, null));
                return;
            }

            if (IsReady(AdType.RewardVideo))
            {
                _unityPlayer.Call(REWARD_VIDEO_METHOD, position.ToString());

                _rvResultNow = result;
            }
            else
            {
                result?.Invoke(new AdResult(AdType.RewardVideo, AdState.NotReady, null));
            }
        }

        public void TryPlayInterAd(AdPosition position, Action<AdResult> result)
        {
            if (_iResultNow != null)
            {
                result?.Invoke(new AdResult(AdType.Inter, AdState.NotReady, null));
                return;
            }

            if (IsReady(AdType.Inter))
            {
                _unityPlayer.Call(INTER_METHOD, position.ToString());
                
                _iResultNow = result;
            }
            else
            {
                result?.Invoke(new AdResult(AdType.Inter, AdState.NotReady, null));
            }
        }

        public void TryPlayBannerAd(AdPosition position)
        {
            // When the banner is not ready nothing happens, and the caller is not told.
            if (IsReady( AdType.Banner))
            {
                _unityPlayer.Call(BANNER_METHOD, position.ToString());
            }
            
        }

        public void CloseBannerAd()
        {
            _unityPlayer.Call(BANNER_CLOSE_METHOD);
        }

        public void TryPlayVideoAd(AdPosition position, Action<AdResult> result)
        {
            if (_vResultNow != null)
            {
                result?.Invoke(new AdResult(AdType.Video, AdState.NotReady, null));
                return;
            }

            if (IsReady(AdType.Video))
            {
                _unityPlayer.Call(VIDEO_METHOD, position.ToString());

                _vResultNow = result;
            }
            else
            {
                result?.Invoke(new AdResult(AdType.Video, AdState.NotReady, null));
            }
        }

        public bool IsReady(AdType type)
        {
            // Java receives the AdType's numeric value, so reordering that enum changes which ad
            // is queried.
            return _unityPlayer.Call<bool>(IS_READY_METHOD, (int) type);
        }

        public void OnRewardVideoPlay(int state, string data)
        {
            _rvResultNow?.Invoke(new AdResult(AdType.RewardVideo, (AdState) state, data));
            // Cleared for every state, so each play delivers at most one result to its caller.
            _rvResultNow = null;
        }

        public void OnInterPlay(int state, string data)
        {
            _iResultNow?.Invoke(new AdResult(AdType.Inter, (AdState) state, data));
            _iResultNow = null;
        }

        public void OnVideoPlay(int state, string data)
        {
            _vResultNow?.Invoke(new AdResult(AdType.Video, (AdState) state, data));
            _vResultNow = null;
        }
    }
}

/*
 * Receives ad results as JSON strings on a persistent Unity object and parses each one into
 * AdJsonData. It then passes the state and data to the current ad player, but only when that
 * player is the concrete type the method expects; otherwise the message is dropped.
 */
using System;
using LitJson;
using UnityEngine;
using Utilities;

namespace External
{
    public class JavaMessageDistributor : MonoSingleton<JavaMessageDistributor>
    {
        /// <summary>
        /// Sets the singleton instance itself and survives scene loads, so the receiver stays
        /// available for messages.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        /// <summary>
        /// 激励视频回调
        /// </summary>
        /// <param name="json"></param>
        public void OnRewardVideoPlay(string json)
        {
            Logger.Instance.Error(json, FilterType.AD);
            var ad = Advertisement.Instance.AdPlayer as PangleAD;

            // Parsing happens before the type check, so a malformed payload throws even when the
            // message would be dropped.
            var result = JsonMapper.ToObject<AdJsonData>(json);
            if (ad == null) return;
            ad.OnRewardVideoPlay(result.state, result.data);
        }

        /// <summary>
        /// 插屏广告
        /// </summary>
        /// <param name="json"></param>
        public void OnInterPlay(string json)
        {
            var ad = Advertisement.Instance.AdPlayer as ZenromexAD;
            var result = JsonMapper.ToObject<AdJsonData>(json);
            if (ad == null) return;
            ad.OnInterPlay(result.state, result.data);
        }

        /// <summary>
        /// 视频广告
        /// </summary>
        /// <param name="json"></param>
        public void OnVideoPlay(string json)
        {
            var ad = Advertisement.Instance.AdPlayer as ZenromexAD;
            var result = JsonMapper.ToObject<AdJsonData>(json);
            if (ad == null) return;
            ad.OnVideoPlay(result.state, result.data);
        }
    }

    /// <summary>
    /// The players cast state to AdState, so its numbers follow that enum.
    /// </summary>
    [Serializable]
    public class AdJsonData
    {
        public int state;
        public string data;
    }
}

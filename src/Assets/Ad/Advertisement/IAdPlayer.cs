using System;

namespace External
{
    /// <summary>
    /// 广告播放器：各广告插件的统一接口
    /// </summary>
    public interface IAdPlayer
    {
        /// <summary>
        /// 播放激励视频
        /// </summary>
        void TryPlayRewardVideoAd(AdPosition position, Action<AdResult> result);

        /// <summary>
        /// 播放插屏广告
        /// </summary>
        void TryPlayInterAd(AdPosition position, Action<AdResult> result);

        /// <summary>
        /// 显示横幅广告
        /// </summary>
        void TryPlayBannerAd(AdPosition position);

        /// <summary>
        /// 关闭横幅广告
        /// </summary>
        void CloseBannerAd();

        /// <summary>
        /// 播放视频广告
        /// </summary>
        void TryPlayVideoAd(AdPosition position, Action<AdResult> result);

        /// <summary>
        /// 该种广告是否已准备好
        /// </summary>
        bool IsReady(AdType type);
    }
}

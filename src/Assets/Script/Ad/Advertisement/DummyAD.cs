/*
 * An ad player that plays nothing. Every reward, interstitial and video request immediately
 * reports Competed, banners do nothing, and every type counts as ready, so reward flows complete
 * without any Java call.
 */
using System;

namespace External
{
    public class DummyAD : IAdPlayer
    {
        public void TryPlayRewardVideoAd(AdPosition position, Action<AdResult> result)
        {
            result?.Invoke(new AdResult(AdType.RewardVideo, AdState.Competed,null));
        }

        public void TryPlayInterAd(AdPosition position, Action<AdResult> result)
        {
            result?.Invoke(new AdResult(AdType.Inter, AdState.Competed, null));
        }

        public void TryPlayBannerAd(AdPosition position)
        {
        }

        public void CloseBannerAd()
        {
        }

        public void TryPlayVideoAd(AdPosition position, Action<AdResult> result)
        {
            result?.Invoke(new AdResult(AdType.Video, AdState.Competed, null));
        }

        public bool IsReady(AdType type)
        {
            return true;
        }
    }
}

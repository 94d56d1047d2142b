/*
 * Turns a UI button into an ad trigger. A click asks the shared ad player to play the configured
 * ad type at the configured position. The result decides whether the inspector's completed event
 * fires or a not-ready notice appears.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities;

namespace External
{
    [RequireComponent(typeof(Button))]
    public class AdButton : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector; Awake subscribes to it without a null check.
        /// </summary>
        [SerializeField] private Button _button;
        [SerializeField] private AdPosition _position;
        [SerializeField] private AdType _adType;
        [SerializeField] private UnityEvent _completed;

        private void Reset()
        {
        }
        
        private void Awake()
        {
            _button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            switch (_adType)
            {
                case AdType.Video:
                    Advertisement.Instance.AdPlayer.TryPlayVideoAd(_position, ResultHandler); break;
                
                case AdType.Inter:
                    Advertisement.Instance.AdPlayer.TryPlayInterAd(_position, ResultHandler); break;
                
                case AdType.RewardVideo:
                    Advertisement.Instance.AdPlayer.TryPlayRewardVideoAd(_position, ResultHandler); break;
                
                // Banner and any other type land here and do nothing.
                default:
                    break;
            }
        }

        private void ResultHandler(AdResult result)
        {
            // States other than Competed and NotReady are ignored, so the button gives no feedback
            // for them.
            if (result.State == AdState.Competed)
            {
                _completed?.Invoke();
            } 
            else if(result.State == AdState.NotReady) {
                // Passes 1f as the second argument of ShowNotice.
                CommonNotice.Instance.ShowNotice(Mytools.Global.AD_NOT_READY, 1f);
            }
        }
    }
}

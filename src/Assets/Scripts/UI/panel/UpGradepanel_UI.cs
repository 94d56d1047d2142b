/*
 * Wires the level-up panel's three buttons: a plain claim, a reward-video claim for the triple
 * reward, and close. Each one closes the panel right away. The ad path records the click.
 * AdHandler later grants the triple reward only on success, shows a one-second notice when no ad
 * is ready, and records a failure on interruption.
 */
using Common;
using External;
using Game.Play;
using Mytools;
using Utilities;

namespace Game
{
    /// <summary>
    /// 玩家升级面板
    /// </summary>
    public class UpGradepanel_UI : PanelBase
    {
        /// <summary>
        /// 升级面板业务类
        /// </summary>
        private UpGradepanelLogic _upGradepanelLogic;

        private void Start()
        {
            // The logic object is created here, before any listener that uses it is added.
            _upGradepanelLogic = new UpGradepanelLogic(this);
            AddBtnClickListener("GetBtn_U", () =>
            {
                _upGradepanelLogic.UpGradeBtnClick();
                PanelState(gameObject.name, false);
            });
            AddBtnClickListener("GetThreeBtn_U", () =>
            {
                MonoSingleton<Umeng>.Instance.AdvClickNum(AdPosition.Game_LevelUp_Triple);
                MonoSingleton<Advertisement>.Instance.AdPlayer.TryPlayRewardVideoAd(AdPosition.Game_LevelUp_Triple, AdHandler);
                // The panel closes before the ad result arrives; the reward comes from AdHandler,
                // not from this click.
                PanelState(gameObject.name, false);
            });
            AddBtnClickListener("CloseBtn_U", () =>
            {
                PanelState(gameObject.name, false);
            });
        }

        private void AdHandler(AdResult result)
        {
            if (result.State == AdState.Success)
            {
                MonoSingleton<Umeng>.Instance.AdvSuccessNum(AdPosition.Game_LevelUp_Triple);
                _upGradepanelLogic.UpGradeThreeBtnClick();
            }
            else if (result.State == AdState.NotReady)
            {
                MonoSingleton<CommonNotice>.Instance.ShowNotice(Global.AD_NOT_READY, 1f);
            }
            else if (result.State == AdState.Interruption)
            {
                MonoSingleton<Umeng>.Instance.AdvFallNum(AdPosition.Game_LevelUp_Triple);
            }
        }
    }
}

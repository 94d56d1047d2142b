/*
 * Shows a message on a single Text and hides it after a delay counted by the shared Timer. Awake
 * creates the Text under this object when none is assigned and starts it hidden. Each ShowNotice
 * cancels the pending hide, so the latest message gets its full duration.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Common
{
    /// <summary>
    /// 通用提示：显示一段文字，数秒后隐藏
    /// </summary>
    public class CommonNotice : MonoSingleton<CommonNotice>
    {
        [SerializeField]
        private Text _text;

        private ITimer _hideTimer;

        private void Awake()
        {
            if (_text == null)
            {
                var textObj = new GameObject("NoticeText");
                textObj.transform.SetParent(transform, false);
                _text = textObj.AddComponent<Text>();
            }
            _text.gameObject.SetActive(false);
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="text">提示文字</param>
        /// <param name="seconds">显示的秒数</param>
        public void ShowNotice(string text, float seconds)
        {
            Debug.Log(text);
            _text.text = text;
            _text.gameObject.SetActive(true);
            //新的提示重新计时
            _hideTimer?.Terminate();
            _hideTimer = MonoSingleton<Timer>.Instance.Delay(seconds, () =>
            {
                // The hide may run after the Text was destroyed; Unity's null check skips it then.
                if (_text != null)
                {
                    _text.gameObject.SetActive(false);
                }
            });
        }
    }
}

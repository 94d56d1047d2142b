using UnityEngine;
using UnityEngine.UI;

namespace MyTools
{
    /// <summary>
    /// 按钮、图片按状态变色
    /// </summary>
    public static class ChangeColor
    {
        /// <summary>
        /// 各状态的颜色：0 钱不够，1 可以购买，2 满级
        /// </summary>
        private static readonly Color[] _stateColors =
        {
            Color.gray,
            Color.white,
            new Color(1f, 0.8f, 0.2f, 1f),
        };

        /// <summary>
        /// 改变控件的颜色（按钮改其Image）
        /// </summary>
        /// <param name="widget">Image或Button</param>
        /// <param name="state">0 钱不够，1 可以购买，2 满级</param>
        public static void ChangeWidgetColor(this Component widget, int state)
        {
            var image = widget as Image;
            if (image == null)
            {
                image = widget.GetComponent<Image>();
            }
            if (image != null)
            {
                image.color = _stateColors[state];
            }
        }
    }
}

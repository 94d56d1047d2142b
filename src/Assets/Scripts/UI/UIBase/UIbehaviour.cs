/*
 * Marks a UI widget and drives its text. On Awake it registers its GameObject with UImanager under
 * its nearest PanelBase parent's name and caches any Text component. ChangeText writes plain text,
 * writes a number formatted by Mytools.Global.UnitChange, or tweens from the shown number to the
 * new one with DOTween. Getter and Setter read and write the text as a float plus a trailing unit
 * character. When the unit changes during the tween, the animation is split at the unit boundary.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using System.Linq;

/// <summary>
/// 该组件标记在所有UI组件上，接受数据，用来显示
/// 还在面板Panel上作用了向Manager注册组件的功能
/// </summary>
public class UIbehaviour : MonoBehaviour
{

    private Text _text;

    [SerializeField] private string _target = "";
    private void Awake()
    {
        var _panel = GetComponentInParent<PanelBase>();
        if (_panel != null)
        {
            // If a widget with the same name is already registered under this panel, UImanager
            // keeps the first one.
            UImanager.Instance.RegistWidget(_panel.name, name, this.gameObject);
        }

        //注册组件时顺便初始化
        _text = this.gameObject.GetComponent<Text>();
    }
    /// <summary>
    /// 没传入按钮组件，知道当前的物体就是按钮组件，暂时就只能手动进行类型转换
    /// </summary>
    /// <param name="unityAction"></param>
    public void AddButtonClickListener(UnityAction unityAction)
    {
        // Does nothing when the object has no Button.
        var btn = this.gameObject.GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(unityAction);
        }
    }

    public void ChangeText(string str, bool isNumber, bool isAnim)
    {


        // Widgets without a Text component ignore every text change.
        if (_text == null)
            return;

        //如果为文字，直接改
        if (!isNumber)
        {
            _text.text = str;
            return;
        }
        //如果为数字且不为动效
        if (!isAnim)
        {
            _text.text = Mytools.Global.UnitChange(str);
            return;
        }
        //如果为数字且为动效

        char end = ' ';
        char originEnd = ' ';
        string localVar = Mytools.Global.UnitChange(str);
        //判断Text是单位为K还是空 默认是空
        var s = _text.text.ToCharArray().LastOrDefault();
        // If the current text ends in a non-digit, that character is the current unit; otherwise
        // originEnd stays ' '.
        if (!int.TryParse(s.ToString(), out int tmp))
            originEnd = _text.text.ToCharArray().LastOrDefault();
        // For values of 10000 or more, the formatted string is treated as ending in a unit
        // character, which is moved into end. A non-numeric str throws here.
        if (System.Numerics.BigInteger.Parse(str) >= 10000)
        {
            end = localVar.ToCharArray().LastOrDefault();
            localVar = localVar.Remove(localVar.Length - 1, 1);
        }

        float endVal = float.Parse(localVar);

        float duration = 3;

        //动画期间不变单位
        if (originEnd == end)
        {
            // When the unit is unchanged, a single 3-second tween runs from the shown value to
            // endVal.
            DOTween.To(Getter, (n) => Setter(n, end), endVal, duration);

        }
        else
        {
            float midVal;

            // When crossing between no unit and 'K', d1 is the whole distance in base units, and
            // dur1 and dur2 split the 3 seconds by each leg's share. Example with isLargerThan
            // true, showing 5000 and targeting 20K: d1 = 20000 − 5000 = 15000, dur1 = 3 × 5000 /
            // 15000 = 1 s, dur2 = 3 × 10000 / 15000 = 2 s.
            if (originEnd == 'K' && end == ' ' || originEnd == ' ' && end == 'K')
            {
                bool isLargerThan = Mytools.Global.IsLargeThan(end, originEnd);

                var current = Getter();

                midVal = isLargerThan ? 9999.99f : 10f;

                var _midVal = isLargerThan ? 10f : 9990.99f;

                var d1 = isLargerThan ? endVal * 1000 - Getter() : Getter() * 1000 - endVal;

                var dur1 = isLargerThan ? duration * (10000 - Getter()) / d1 : duration * (Getter() * 1000 - 10000) / d1;

                var dur2 = isLargerThan ? duration * (endVal * 1000 - 10000) / d1 : duration * (10000 - endVal) / d1;

                FixTime(ref dur1, ref dur2);

                Sequence localVQueue = DOTween.Sequence();

                // The first leg counts to midVal in the old unit, the callback jumps to _midVal in
                // the new unit, and the second leg tweens to endVal.
                localVQueue.Append(DOTween.To(Getter, n => Setter(n, originEnd), midVal, dur1))
                            .AppendCallback(() => Setter(_midVal, end))
                            .Append(DOTween.To(Getter, n => Setter(n, end), endVal, dur2))
                            .OnComplete(() => _text.text = Mytools.Global.UnitChange(str));
            }
            else
            {
                bool isLargerThan = Mytools.Global.IsLargeThan(end, originEnd);

                midVal = isLargerThan ? 0f : 999.99f;


                var d1 = isLargerThan ? endVal * 1000 - Getter() : Getter() * 1000 - endVal;

                var dur1 = isLargerThan ? duration * (1000 - Getter()) / d1 : duration * (Getter() * 1000 - 0) / d1;

                var dur2 = isLargerThan ? duration * (endVal * 1000 - 1000) / d1 : duration * (1000 - endVal) / d1;

                FixTime(ref dur1, ref dur2);

                Sequence localVQueue = DOTween.Sequence();

                // For other unit pairs, the display jumps straight to midVal in the new unit and
                // then tweens to endVal over dur2.
                localVQueue.AppendCallback(() => Setter(midVal, end))
                            .Append(DOTween.To(Getter, n => Setter(n, end), endVal, dur2))
                            .OnComplete(() => _text.text = Mytools.Global.UnitChange(str));

            }
        }

        void FixTime(ref float d1, ref float d2)
        {
            // Negative durations become positive. If either leg exceeds 3 seconds, both become 1.5
            // s; for example, 4 s and 0.5 s turn into 1.5 s and 1.5 s.
            d1 = Mathf.Abs(d1); d2 = Mathf.Abs(d2);
            if (d1 > duration || d2 > duration)
            {
                d1 = duration / 2f; d2 = duration / 2f;
            }
        }

    }

    /// <summary>
    /// Odin's Button attribute shows Test in the Inspector so the animated change to _target can be
    /// triggered by hand.
    /// </summary>
    [Button]
    private void Test()
    {
        ChangeText(_target, true, true);
    }



    /// <summary>
    /// Reads the shown value as a float. Text that parses as an integer is used whole; otherwise
    /// the last character (the unit) is dropped, so "12.50K" reads as 12.5.
    /// </summary>
    private float Getter()
    {
        string localVar = _text.text;
        if (int.TryParse(_text.text, out int localVal))
            localVar = localVal.ToString();
        else
            localVar = localVar.Remove(localVar.Length - 1, 1);
        return float.Parse(localVar);
    }
    private void Setter(float num, char end)
    {
        // Without a unit the value is written with no decimals plus a space, for example "5000 ".
        // Integer parsing in Getter accepts that trailing space. With a unit, two decimals are
        // used, for example "12.50K".
        if (end == ' ')
            _text.text = string.Format("{0:f0}{1}", num, end);
        else
            _text.text = string.Format("{0:f2}{1}", num, end);
    }
}

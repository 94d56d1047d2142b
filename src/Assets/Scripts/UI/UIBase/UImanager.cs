/*
 * Singleton registry of UI widget GameObjects, keyed first by panel name and then by widget name.
 * UIbehaviour fills it from its Awake, and PanelBase reads it through FindWeiget. LogoutWidget and
 * ResetDic destroy the registered GameObjects as well as dropping their entries.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using UnityEngine;
using Utilities;
/// <summary>
/// 负责保存面板，和交互
/// </summary>
public class UImanager : MonoSingleton<UImanager>
{
    // 面板字典
    private Dictionary<string, Dictionary<string, GameObject>> _widgets;

    private void Awake()
    {
        // The registry exists only after this Awake, so RegistWidget calls made earlier would find
        // _widgets null.
        _widgets = new Dictionary<string, Dictionary<string, GameObject>>();
    }


    /// <summary>
    /// 注册时会被控件绑定脚本调用
    /// </summary>
    /// <param name="panelName"></param>
    /// <param name="widgetName"></param>
    /// <param name="uIbehaviour"></param>
    public void RegistWidget(string panelName, string widgetName, GameObject uIbehaviour)
    {
        if (_widgets.ContainsKey(panelName))
        {
            // A duplicate widget name under the same panel is ignored, so the first registration
            // wins.
            if (_widgets[panelName].ContainsKey(widgetName))
                return;
            _widgets[panelName].Add(widgetName, uIbehaviour);
        }
        else
        {
            var newDic = new Dictionary<string, GameObject>();
            newDic.Add(widgetName, uIbehaviour);

            _widgets.Add(panelName, newDic);
        }
    }

    public void InitWeiget(string panelName, string widgetName)
    {


    }

    public GameObject FindWeiget(string panelName, string widgetName)
    {

        // A missing panel or widget yields null, and PanelBase callers treat that as "do nothing".
        if (!_widgets.ContainsKey(panelName))
            return null;
        if (!_widgets[panelName].ContainsKey(widgetName))
            return null;

        return _widgets[panelName][widgetName];

    }

    public void LogoutWidget(string panelName, string widgetName)
    {
        if (!_widgets.ContainsKey(panelName))
            return;
        if (!_widgets[panelName].ContainsKey(widgetName))
            return;
        // Unity's Destroy takes effect at the end of the frame, but the entry is removed at once,
        // so lookups fail immediately.
        Destroy(_widgets[panelName][widgetName]);
        _widgets[panelName].Remove(widgetName);
    }

    //清空字典
    public void ResetDic()
    {
        foreach (var item in _widgets)
        {
            foreach (var item1 in item.Value)
            {
                Destroy(item1.Value);
            }
            // Only the inner dictionaries are changed while the outer one is enumerated; the outer
            // dictionary is cleared after the loop ends.
            item.Value.Clear();
        }
        _widgets.Clear();
    }
}

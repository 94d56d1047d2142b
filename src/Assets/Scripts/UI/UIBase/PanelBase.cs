/*
 * On Awake, attaches a UIbehaviour to every Transform under this panel, itself included, whose
 * name ends in "_U". Each attached UIbehaviour registers with UImanager in its own Awake. The
 * remaining helpers look widgets up in UImanager by panel and widget name, then add click
 * listeners, change text, toggle active state or scale the widget. A lookup that finds nothing is
 * silently ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

public class PanelBase : MonoBehaviour
{
    private Transform[] widgetCtrls;

    private void Awake()
    {
        widgetCtrls = GetComponentsInChildren<Transform>();
        //注册控件
        for (int i = 0; i < widgetCtrls.Length; i++)
        {
            // Only objects named with the "_U" suffix become widgets that can be looked up by
            // name.
            if (widgetCtrls[i].name.EndsWith("_U"))
            {
                widgetCtrls[i].gameObject.AddComponent<UIbehaviour>();
            }
        }
    }

    public GameObject FindWidget(string widgetName)
    {
        // This object's name is the panel key, which matches the key UIbehaviour registers under
        // when this is its nearest PanelBase parent.
        return UImanager.Instance.FindWeiget(name, widgetName);
    }
    public GameObject FindWidget(string panelName, string widgetName)
    {
        return UImanager.Instance.FindWeiget(panelName, widgetName);
    }
    public GameObject FindOtherPanel(string PanelName, string widgetName)
    {
        return UImanager.Instance.FindWeiget(PanelName, widgetName);
    }
    public void AddBtnClickListener(string widgetName, UnityAction callBack)
    {
        var widgetObj = FindWidget(widgetName);
        if (widgetObj != null)
        {
            widgetObj.GetComponent<UIbehaviour>().AddButtonClickListener(callBack);
        }
    }

    public void ChangeText(string widgetName, string text, bool isNumber = true, bool IsAnim = false)
    {
        var widgetObj = FindWidget(widgetName);
        if (widgetObj != null)
        {
            widgetObj.GetComponent<UIbehaviour>().ChangeText(text, isNumber, IsAnim);
        }
    }

    #region 打开关比
    public void PanelState(string panelName, bool isOpen)
    {
        // The panel root is looked up as a widget that shares the panel's name, so the root must
        // itself carry the "_U" suffix to be found.
        var widgetObj = FindOtherPanel(panelName, panelName);
        if (widgetObj != null)
        {
            // SetActive is skipped when the object is already in the requested state.
            if (widgetObj.activeSelf != isOpen)
            {
                widgetObj.gameObject.SetActive(isOpen);
            }
        }
    }

    public void WidgetState(string widgetName, bool isOpen)
    {
        var widgetObj = FindWidget(widgetName);
        if (widgetObj != null)
        {
            if (widgetObj.activeSelf != isOpen)
            {
                widgetObj.gameObject.SetActive(isOpen);
            }
        }
    }

    public void PanelScale(string panelName, string rootName)
    {

        GameObject panel = FindOtherPanel(panelName, rootName);
        if (panel == null)
            return;
        BtnAndPanelScale.PanelDoScale(panel.transform);
    }
    #endregion

}

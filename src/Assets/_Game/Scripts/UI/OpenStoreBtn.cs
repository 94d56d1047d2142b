/*
 * On click, finds StorePanel_U through UImanager, activates it and scales its first child; nothing
 * happens if the panel or the Button is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class OpenStoreBtn : UIbehaviour
{
    private Button _button;

    private GameObject _panel;

    void Start()
    {
        _button = GetComponent<Button>();

        _button?.onClick.AddListener(() =>
        {
            _panel = MonoSingleton<UImanager>.Instance.FindWeiget("StorePanel_U", "StorePanel_U");
            if (_panel != null)
            {
                _panel.SetActive(true);
                BtnAndPanelScale.PanelDoScale(_panel.transform.GetChild(0));
            }
        });
    }
}

/*
 * Sets the starting panel visibility on Start: the main panel is shown, and the store, lucky bag
 * and offline panels are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 初始UI面面板状态
/// </summary>
public class OriginalPanelState : MonoBehaviour
{
    [SerializeField]
    GameObject _mainPanel, _storePanel,_selectLevelPanel,_LuckyBagPanel,_offlinePanel;
    void Start()
    {
        _mainPanel.SetActive(true);
        _storePanel.SetActive(false);
        _LuckyBagPanel.SetActive(false);
        _offlinePanel.SetActive(false);
    }
}

/*
 * Shows one mission's progress as now/total, turning on the tick object and tinting both texts
 * with _highlight once now reaches total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MissionUI : MonoBehaviour
    {

        [SerializeField]
        private MissionType _type;
        public MissionType Type => _type;

        [SerializeField]
        private GameObject _toggleOn;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _number;
        [SerializeField]
        private Color _highlight;

        /// <summary>
        /// Example: SetNum(3, 5) shows "3/5" in white with the tick off, while SetNum(5, 5) or
        /// SetNum(6, 5) highlights the texts and shows the tick.
        /// </summary>
        public void SetNum(int now, int total)
        {
            _toggleOn.SetActive(now >= total);
            _name.color = now >= total ? _highlight : Color.white;
            _number.color = now >= total ? _highlight : Color.white;
            _number.text = string.Format("{0}/{1}", now, total);
        }

    }
}

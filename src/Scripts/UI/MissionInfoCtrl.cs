/*
 * Forwards progress to the first MissionUI in _missions with a matching Type. With no match, Find
 * returns null and the SetNum call throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class MissionInfoCtrl : MonoBehaviour
    {

        [SerializeField]
        private List<MissionUI> _missions;

        public void SetMission(MissionType type, int now, int total)
        {
            var mission = _missions.Find(m => m.Type == type);
            mission.SetNum(now, total);
        }

    }
}

/*
 * Reuses hair style objects per HairType: UseHair moves a parked instance under the given parent,
 * or instantiates the prefab "HairStyle/hair{n}" there when none is parked. AddToDic parks a hair
 * for later and keeps at most four per type, destroying any beyond that. ResetDic destroys every
 * parked hair and empties the pool.
 */
using Const;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

public class HairStyleManager : MonoSingleton<HairStyleManager>
{

    Dictionary<HairType,List<Hair>> _hairs = new Dictionary<HairType, List<Hair>>();

    public void UseHair(HairType type,Transform parent)
    {
        if (_hairs.ContainsKey(type))
        {
            if(_hairs[type].Count > 0)
            {
                // Only reparents; the reused hair keeps its current local transform and active
                // state, which this method does not change.
                _hairs[type][0].transform.SetParent(parent);
                _hairs[type].RemoveAt(0);
            }  
            else
            {
                CreateHair(type, parent);
            }
        }
        else
        {
            CreateHair(type, parent);
        }
    }

    private void CreateHair(HairType type,Transform parent)
    {
        string path = string.Format("HairStyle/hair{0}", (int)type);

        // worldPositionStays is false, so the new hair takes the prefab's local position, rotation
        // and scale relative to the parent.
        GameObject hair = Instantiate(Resources.Load(path) as GameObject,parent, false);
    }

    public void AddToDic(HairType type,Hair hair)
    {
        if (_hairs.ContainsKey(type))
        {
            // Caps each type's pool at four: the fifth hair handed back is destroyed instead of
            // parked.
            if (_hairs[type].Count < 4)
            {
                _hairs[type].Add(hair);
            }
            else
            {
                GameObject.Destroy(hair.gameObject);
            }
            
        }
        else
        {
            List<Hair> tmp = new List<Hair>();
            _hairs.Add(type, tmp);
            _hairs[type].Add(hair);
        }
    }

    public void ResetDic()
    {
        foreach (var item in _hairs)
        {
            foreach (var item2 in item.Value)
            {
                GameObject.Destroy(item2.gameObject);
            }
            item.Value.Clear();
        }
        _hairs.Clear();
    }

}

/*
 * Asset that pairs a LevelInfo array with a FixedConfig; GetLevelInfo returns null for any index
 * at or past the array's end.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "BasicConfig", menuName = "Tools/BasicConfig")]
public class LevelSetting : ScriptableObject
{
    [SerializeField]
    private LevelInfo[] levelInfos;

    public FixedConfig FixedConfig;

    public LevelInfo GetLevelInfo(int index)
    {
        if (levelInfos.Length > index)
            return levelInfos[index];
        return null;
    }
}

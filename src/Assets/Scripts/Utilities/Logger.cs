/*
 * Singleton for filtered logging. Each message carries a FilterType flag and goes to the Unity
 * console only when it shares a bit with the _allowLogs mask chosen in the inspector. Awake
 * assigns this component as the singleton instance.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Utilities;

public class Logger : MonoSingleton<Logger>
{
    private void Awake()
    {
        _instance = this;
    }

    [EnumToggleButtons, SerializeField, LabelText("显示的Log过滤类型")]
    private FilterType _allowLogs = FilterType.All;

    public void Info(object info, FilterType filter = FilterType.None)
    {
        // The test is bitwise, so _allowLogs can combine several filters at once.
        if ((filter & _allowLogs) != 0)
        {
            // A line looks like "Gameflow -- Game Entry".
            var filterName = filter == FilterType.None ? "Undefine" : filter.ToString();
            var log = $"{filterName} -- {info}";
            Debug.Log(log);
        }
    }

    public void Warning(object info, FilterType filter = FilterType.None)
    {
        if ((filter & _allowLogs) != 0)
        {
            var filterName = filter == FilterType.None ? "Undefine" : filter.ToString();
            var log = $"{filterName} -- {info}";
            Debug.LogWarning(log);
        }
    }

    public void Error(object info, FilterType filter = FilterType.None)
    {
        if ((filter & _allowLogs) != 0)
        {
            var filterName = filter == FilterType.None ? "Undefine" : filter.ToString();
            var log = $"{filterName} -- {info}";
            Debug.LogError(log);
        }
    }
}

/// <summary>
/// 洗头师状态
/// </summary>
public enum WashState
{
    /// <summary>
    /// Values are numbered by position from 0, so reordering changes them.
    /// </summary>
    Wait,
    FindThings,
    MoveTowait,
    MoveToOrder,
    Order,
    MoveToWash,
    wash,
    MoveToClear,
    Clear,
}

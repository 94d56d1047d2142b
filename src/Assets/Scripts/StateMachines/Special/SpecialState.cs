/// <summary>
/// 特殊客人的状态
/// </summary>
public enum SpecialState
{
    /// <summary>
    /// Each value is the key passed to one state's Init in SpecialClient.
    /// </summary>
    Enter,
    ShowTime,
    Action,
    Interactive,
    GoOut,
}

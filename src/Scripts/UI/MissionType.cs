namespace UI
{
    /// <summary>
    /// 升级任务种类
    /// </summary>
    public enum MissionType
    {
        /// <summary>
        /// Total is 0 and the rest follow by position; keep the order.
        /// </summary>
        Total,
        HairStyle,
        HairWash,
        HairCut,
        Publicity,
    }
}

namespace External
{
    /// <summary>
    /// 广告位
    /// </summary>
    public enum AdPosition
    {
        Game_Offline_Double,
        Game_Gem_None,
        Game_Coin_None,
        Game_LevelUp_Triple,
        Game_UnLockSeat_None,
    }

    /// <summary>
    /// 广告种类，数值即插件 isReady 的参数
    /// </summary>
    public enum AdType
    {
        RewardVideo,
        Inter,
        Video,
        Banner,
    }

    /// <summary>
    /// 广告结果，数值即插件回调的 state：0 为播放完成
    /// </summary>
    public enum AdState
    {
        Success = 0,
        Succeed = Success,
        Competed = Success,
        NotReady = 1,
        Interruption = 2,
    }
}

namespace Game.Play
{
    /// <summary>
    /// 声音种类，名字即资源 Sound/{name} 的名字
    /// </summary>
    public enum SoundType
    {
        BGM,
        BillTemp,
        Cashierdesk,
        Create,
        GatherCoin,
        Unlock,
        Upgrade,
    }
}

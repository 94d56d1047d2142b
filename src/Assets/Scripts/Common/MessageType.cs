namespace Common
{
    /// <summary>
    /// 消息种类
    /// </summary>
    public enum MessageType
    {
        BarberLevelUp, //理发师升级
        WashLevelUp,   //洗头工升级
        CollectMoney,  //收集金币
    }
}

namespace Utilities
{
    /// <summary>
    /// 对象池种类
    /// </summary>
    public enum PoolType
    {
        Bottomless, //无底：池空时再实例化
    }
}

namespace Common
{
    /// <summary>
    /// 理发师升级消息的数据
    /// </summary>
    public class BarberLevelUpData
    {
        /// <summary>
        /// 升级后的等级
        /// </summary>
        public int Level;
    }
}

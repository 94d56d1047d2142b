namespace External
{
    /// <summary>
    /// 友盟统计接口，各平台分别实现
    /// </summary>
    public interface IUmInterface
    {
        /// <summary>
        /// 普通事件
        /// </summary>
        void PostOnEvent(string id, string val);

        /// <summary>
        /// 关卡开始
        /// </summary>
        void PostStartLevel(string data);

        /// <summary>
        /// 关卡完成
        /// </summary>
        void PostFinishLevel(string data);

        /// <summary>
        /// 关卡失败
        /// </summary>
        void PostFailLevel(string data);

        /// <summary>
        /// 购买
        /// </summary>
        void PostBuy(string item, double price);

        /// <summary>
        /// 使用
        /// </summary>
        void PostUse(string item, double price);

        /// <summary>
        /// 奖励
        /// </summary>
        void PostBonus(double price, int type, string item = "");

        /// <summary>
        /// 计数事件
        /// </summary>
        void PostEventValue(string id, string val);

        /// <summary>
        /// 玩家登录
        /// </summary>
        void OnProfileSignIn(string id);

        /// <summary>
        /// 玩家登出
        /// </summary>
        void OnProfileSignOff();

        /// <summary>
        /// 暂停
        /// </summary>
        void OnPause(string tips);

        /// <summary>
        /// 恢复
        /// </summary>
        void OnResume(string tips);
    }
}

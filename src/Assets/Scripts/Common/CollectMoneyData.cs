using UnityEngine;

namespace Common
{
    /// <summary>
    /// 收集金币消息的数据
    /// </summary>
    public class CollectMoneyData
    {
        /// <summary>
        /// 金币飞向的目标，为空时飞向默认目标
        /// </summary>
        public Transform Target;
    }
}

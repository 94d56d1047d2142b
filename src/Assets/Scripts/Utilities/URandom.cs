using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// 随机数工具
    /// </summary>
    public static class URandom
    {
        /// <summary>
        /// [min, max) 之间的随机整数
        /// </summary>
        public static int Next(int min, int max)
        {
            return Random.Range(min, max);
        }

        /// <summary>
        /// 随机方向的单位向量
        /// </summary>
        public static Vector3 RandomNormalizedVector3()
        {
            return Random.onUnitSphere;
        }
    }
}

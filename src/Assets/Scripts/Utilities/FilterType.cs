using System;

namespace Utilities
{
    /// <summary>
    /// Log过滤类型
    /// </summary>
    [Flags]
    public enum FilterType
    {
        None = 0,
        Gameflow = 1,
        AD = 1 << 1,
        Umeng = 1 << 2,
        All = Gameflow | AD | Umeng,
    }
}

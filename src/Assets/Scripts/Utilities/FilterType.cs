/*
 * Bit flags that select which log categories pass; All combines the four flags into 15.
 */
using System;

namespace Utilities
{
    /// <summary>
    /// Log过滤类型
    /// </summary>
    [Flags]
    public enum FilterType
    {
        None = 1 << 3,
        Gameflow = 1,
        AD = 1 << 1,
        Umeng = 1 << 2,
        All = None | Gameflow | AD | Umeng,
    }
}

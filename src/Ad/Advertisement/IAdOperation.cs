using System;

namespace External
{
    /// <summary>
    /// 一次广告操作，链式设置各阶段的回调
    /// </summary>
    public interface IAdOperation
    {
        IAdOperation OnError(Action<string> error);

        IAdOperation OnStart(Action<string> start);

        IAdOperation OnClick(Action<string> click);

        IAdOperation OnClose(Action<string> close);

        IAdOperation OnComplete(Action<string> complete);
    }
}

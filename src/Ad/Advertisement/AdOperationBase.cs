/*
 * Holds one optional string callback for each ad lifecycle event (error, start, click, close,
 * complete) and fires it when the matching method is called. Callbacks come from the constructor
 * or from the fluent On... setters. Each setter replaces any earlier callback for that event and
 * returns the same object, so calls can be chained. The lifecycle methods are virtual so
 * subclasses can add behavior, and an event whose callback is unset does nothing. Dispose drops
 * every callback, after which further events are silently ignored.
 */
using System;

namespace External
{
    internal abstract class AdOperationBase : IAdOperation, IDisposable
    {
        #region API

        public AdOperationBase(
            Action<string> error = null,
            Action<string> start = null,
            Action<string> click = null,
            Action<string> close = null,
            Action<string> complete = null)
        {
            _error = error;
            _start = start;
            _click = click;
            _close = close;
            _complete = complete;
        }

        /// <summary>
        /// Replaces the previous handler rather than adding to it; passing null clears it.
        /// </summary>
        public IAdOperation OnError(Action<string> error)
        {
            _error = error;
            return this;
        }

        public IAdOperation OnStart(Action<string> start)
        {
            _start = start;
            return this;
        }

        public IAdOperation OnClick(Action<string> click)
        {
            _click = click;
            return this;
        }

        public IAdOperation OnClose(Action<string> close)
        {
            _close = close;
            return this;
        }

        public IAdOperation OnComplete(Action<string> complete)
        {
            _complete = complete;
            return this;
        }

        #endregion

        #region Life Cycle

        public virtual void Error(string info)
        {
            _error?.Invoke(info);
        }

        public virtual void Start(string info)
        {
            _start?.Invoke(info);
        }

        public virtual void Click(string info)
        {
            _click?.Invoke(info);
        }


        public virtual void Close(string info)
        {
            _close?.Invoke(info);
        }

        public virtual void Complete(string info)
        {
            _complete?.Invoke(info);
        }


        /// <summary>
        /// Only clears references; it does not fire Close or Complete, so listeners get no final
        /// event.
        /// </summary>
        public virtual void Dispose()
        {
            _error = null;
            _start = null;
            _click = null;
            _close = null;
            _complete = null;
        }

        #endregion

        #region Memebrs

        protected Action<string> _error;
        protected Action<string> _start;
        protected Action<string> _click;
        protected Action<string> _close;
        protected Action<string> _complete;

        #endregion
    }
}

// Stand-in for DOTween (DG.Tweening): the tween types (Tween, Tweener, Sequence), their settings and callbacks,
// run frame by frame on the engine stand-in by a hidden DontDestroyOnLoad runner (see DOTween.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Called on a tween's completion, kill, or at a sequence's callback point.</summary>
    public delegate void TweenCallback();

    /// <summary>The shape of a tween's progress. Every ease named here is computed; unknown ones are linear.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutSine,
        OutQuart,
        OutQuint,
        OutBack,
    }

    /// <summary>How DORotate reaches its end angles.</summary>
    public enum RotateMode
    {
        /// <summary>The shortest way round, never beyond 360°.</summary>
        Fast,
        /// <summary>The end angles taken literally, so 0 → 360 turns a full circle.</summary>
        FastBeyond360,
    }

    /// <summary>A tween or sequence. It starts on its own at the next frame and is advanced by the runner.</summary>
    public abstract class Tween
    {
        internal float duration;          // one loop, in seconds
        internal int loops = 1;           // -1 = forever
        internal Ease ease = Ease.Linear;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal Sequence owner;          // set when nested in a sequence: the sequence then drives it
        internal UnityEngine.Object target; // for shortcuts: the tween dies quietly when this is destroyed

        internal bool started;            // start values captured
        internal bool isComplete;         // all loops done
        internal float elapsed;           // time within the current loop
        internal int completedLoops;

        /// <summary>True until the tween is killed.</summary>
        public bool active { get; internal set; } = true;

        /// <summary>Kills the tween: it stops where it is (or jumps to its end when complete is true), then OnKill.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (owner != null)
            {
                // A nested tween belongs to its sequence: stop it only.
                active = false;
                return;
            }
            if (complete && !isComplete)
            {
                if (!SafeStartup()) return;
                if (!SafeApplyEnd()) return;
                isComplete = true;
                DOTween.Invoke(onComplete);
            }
            DOTween.KillInternal(this);
        }

        internal float FullDuration => loops < 0 ? duration : duration * Math.Max(1, loops);

        internal bool TargetDestroyed => target is object && target == null;

        /// <summary>Captures start values. Runs once, when the tween first advances.</summary>
        internal abstract void Startup();

        /// <summary>Sets the value for the given time within one loop (0..duration).</summary>
        internal abstract void ApplyAt(float time);

        /// <summary>Back to the start of a loop (sequences reset their parts).</summary>
        internal virtual void OnLoopRestart() { }

        internal bool SafeStartup()
        {
            if (started) return true;
            if (TargetDestroyed) { Die(); return false; }
            try { Startup(); started = true; return true; }
            catch (Exception e) { Debug.LogException(e); Die(); return false; }
        }

        internal bool SafeApply(float time)
        {
            if (TargetDestroyed) { Die(); return false; }
            try { ApplyAt(time); return true; }
            catch (Exception e) { Debug.LogException(e); Die(); return false; }
        }

        internal bool SafeApplyEnd() => SafeApply(duration);

        private void Die()
        {
            if (owner != null) active = false;
            else DOTween.KillInternal(this);
        }

        /// <summary>
        /// Advances by dt. Returns false once the tween has died. Used both by the runner (free tweens)
        /// and by a sequence (nested ones, which never auto-kill or loop forever on their own).
        /// </summary>
        internal bool Advance(float dt)
        {
            if (!active || isComplete) return active;
            if (!SafeStartup()) return false;
            elapsed += dt;
            while (true)
            {
                if (elapsed < duration)
                    return SafeApply(elapsed) && active;
                // a loop ends: exact end value
                if (!SafeApplyEnd() || !active) return false;
                completedLoops++;
                bool forever = loops < 0 && owner == null;
                if (!forever && completedLoops >= Math.Max(1, loops))
                {
                    isComplete = true;
                    elapsed = duration;
                    DOTween.Invoke(onComplete);
                    if (owner == null && autoKill && active) DOTween.KillInternal(this);
                    return active;
                }
                elapsed -= duration;
                OnLoopRestart();
                if (duration <= 0f) return true; // a zero-length forever loop: once per frame
            }
        }
    }

    /// <summary>A tween that drives one value from its start to an end.</summary>
    public abstract class Tweener : Tween
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuart: { float u = 1 - t; return 1 - u * u * u * u; }
                case Ease.OutQuint: { float u = 1 - t; return 1 - u * u * u * u * u; }
                case Ease.OutBack:
                {
                    const float s = 1.70158f;
                    float u = t - 1;
                    return u * u * ((s + 1) * u + s) + 1;
                }
                default: return t;
            }
        }

        internal override void ApplyAt(float time)
        {
            float t = duration <= 0f ? 1f : time / duration;
            if (t >= 1f) { SetProgress(1f, true); return; }
            SetProgress(Evaluate(ease, t), false);
        }

        /// <summary>Sets the value at the eased progress; atEnd means the exact end value.</summary>
        internal abstract void SetProgress(float eased, bool atEnd);
    }

    /// <summary>A tween from the getter's value (read when the tween starts) to an end value, through the setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _end;
        private readonly Func<T, T, float, T> _lerp;
        private T _start;

        internal ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter; _setter = setter; _end = end; _lerp = lerp;
            this.duration = Math.Max(0f, duration);
        }

        internal override void Startup() { _start = _getter(); }

        internal override void SetProgress(float eased, bool atEnd)
        {
            _setter(atEnd ? _end : _lerp(_start, _end, eased));
        }
    }

    /// <summary>A tween that moves a value away from its start and back to it (punch, shake).</summary>
    internal sealed class OffsetTweener : Tweener
    {
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly Func<float, Vector3> _offset; // progress 0..1 → offset; 0 at both ends
        private Vector3 _start;

        internal OffsetTweener(Func<Vector3> getter, Action<Vector3> setter, float duration, Func<float, Vector3> offset)
        {
            _getter = getter; _setter = setter; _offset = offset;
            this.duration = Math.Max(0f, duration);
        }

        internal override void Startup() { _start = _getter(); }

        internal override void SetProgress(float eased, bool atEnd)
        {
            _setter(atEnd ? _start : _start + _offset(eased));
        }
    }

    /// <summary>Tweens and callbacks laid out on one time line.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float At;
            public Tween Tween;          // or
            public TweenCallback Callback;
            public bool Done;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastStart;         // where Join puts the next tween

        internal Sequence() { }

        /// <summary>Adds a tween at the end of the sequence.</summary>
        public Sequence Append(Tween t) => Insert(duration, t, true);

        /// <summary>Adds a tween at the start time of the previously added part.</summary>
        public Sequence Join(Tween t) => Insert(_lastStart, t, false);

        /// <summary>Adds a callback at the end of the sequence.</summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            _lastStart = duration;
            if (callback != null) _items.Add(new Item { At = duration, Callback = callback });
            return this;
        }

        /// <summary>Adds a wait at the end of the sequence.</summary>
        public Sequence AppendInterval(float interval)
        {
            _lastStart = duration;
            duration += Math.Max(0f, interval);
            return this;
        }

        private Sequence Insert(float at, Tween t, bool moveLastStart)
        {
            if (t == null || t == this || !t.active || t.owner != null) return this;
            if (t is Sequence s && s.started) return this;
            DOTween.Unregister(t);
            t.owner = this;
            if (t.loops < 0) t.loops = 1; // forever inside a sequence: once
            if (moveLastStart) _lastStart = at;
            _items.Add(new Item { At = at, Tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal override void Startup() { }

        internal override void ApplyAt(float time)
        {
            // Parts in the order added (which is also the order of their start times).
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                if (item.Done || time < item.At) continue;
                if (item.Callback != null)
                {
                    item.Done = true;
                    DOTween.Invoke(item.Callback);
                    if (!active) return; // the callback killed the sequence
                    continue;
                }
                var t = item.Tween;
                if (!t.active) { item.Done = true; continue; }
                float local = time - item.At;
                t.Advance(local - t.LocalTime());
                if (!t.active || t.isComplete) item.Done = true;
                if (!active) return;
            }
        }

        /// <summary>The sequence was killed: its parts die with it.</summary>
        internal void KillParts()
        {
            foreach (var item in _items)
            {
                var t = item.Tween;
                if (t == null || !t.active) continue;
                t.active = false;
                if (t is Sequence s) s.KillParts();
                DOTween.Invoke(t.onKill);
            }
        }

        internal override void OnLoopRestart()
        {
            foreach (var item in _items)
            {
                item.Done = false;
                if (item.Tween != null) item.Tween.ResetForLoop();
            }
        }
    }

    internal static class TweenTimeExtensions
    {
        /// <summary>Time the tween has run so far, over all its loops.</summary>
        internal static float LocalTime(this Tween t) =>
            t.isComplete ? t.FullDuration : t.completedLoops * t.duration + t.elapsed;

        /// <summary>Back to the start (start values kept, as DOTween's restart loops do).</summary>
        internal static void ResetForLoop(this Tween t)
        {
            t.isComplete = false;
            t.elapsed = 0f;
            t.completedLoops = 0;
            t.OnLoopRestart();
        }
    }
}

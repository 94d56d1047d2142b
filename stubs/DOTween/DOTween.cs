// Stand-in for DOTween (DG.Tweening): the DOTween entry point (To, Sequence), the list of live tweens, and the hidden
// runner object whose Update advances them by Time.deltaTime each engine frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Creates tweens and keeps the live ones running.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> _live = new List<Tween>();
        private static DOTweenRunner _runner;

        /// <summary>Tweens a float from the getter's value to endValue in duration seconds.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            if (getter == null) throw new ArgumentNullException(nameof(getter));
            if (setter == null) throw new ArgumentNullException(nameof(setter));
            return Register(new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration,
                (a, b, t) => a + (b - a) * t));
        }

        /// <summary>Tweens a Vector3 from the getter's value to endValue in duration seconds.</summary>
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            if (getter == null) throw new ArgumentNullException(nameof(getter));
            if (setter == null) throw new ArgumentNullException(nameof(setter));
            return Register(new ValueTweener<Vector3>(() => getter(), v => setter(v), endValue, duration, LerpV3));
        }

        /// <summary>An empty sequence, started on its own at the next frame.</summary>
        public static Sequence Sequence() => Register(new Sequence());

        internal static Vector3 LerpV3(Vector3 a, Vector3 b, float t) =>
            new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

        internal static T Register<T>(T tween) where T : Tween
        {
            EnsureRunner();
            _live.Add(tween);
            return tween;
        }

        internal static void Unregister(Tween tween) => _live.Remove(tween);

        /// <summary>Makes the runner object when there is none (first tween, or the old one was destroyed).</summary>
        private static void EnsureRunner()
        {
            if (_runner is object && _runner != null) return;
            if (_runner is object)
            {
                // The host wiped the world: the old tweens belonged to it; drop them without callbacks.
                foreach (var t in _live) t.active = false;
                _live.Clear();
            }
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<DOTweenRunner>();
        }

        internal static void Step(float dt)
        {
            if (_live.Count == 0) return;
            // Tweens made during this step start next frame; killed ones are skipped.
            var snapshot = _live.ToArray();
            foreach (var t in snapshot)
            {
                if (!t.active || t.owner != null) continue;
                t.Advance(dt);
            }
        }

        internal static void KillInternal(Tween t)
        {
            if (!t.active) return;
            t.active = false;
            _live.Remove(t);
            if (t is Sequence s) s.KillParts();
            Invoke(t.onKill);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>The hidden object's behaviour: advances the live tweens each frame.</summary>
    [AddComponentMenu("")]
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        /// <summary>
        /// Tweens advance only in Update, by scaled Time.deltaTime. The real DOTween can also run
        /// them in LateUpdate or FixedUpdate, or independent of timeScale.
        /// </summary>
        private void Update() => DOTween.Step(Time.deltaTime);
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Reads the tweened value.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes the tweened value.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // Imported by the scripts but nothing from it is used.
    internal static class PluginsOptionsNamespace { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Imported by the scripts but nothing from it is used.
    internal static class PathCoreNamespace { }
}

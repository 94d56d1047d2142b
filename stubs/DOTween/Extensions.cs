// Stand-in for DOTween (DG.Tweening): the chained settings (SetEase, SetLoops, SetAutoKill, OnComplete, OnKill, Play)
// and the Transform / Image shortcuts (DOMove, DOMoveY, DOLocalMove, DOScale, DORotate, DOPunchRotation,
// DOShakeRotation, DOFade) that the scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Settings that return the tween itself for chaining.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>Number of loops; -1 = forever. Restart loops: each starts again from the start values.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t.owner != null) return t; // nested: the sequence decides
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }
    }

    /// <summary>Controls on a tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Tweens play on their own; this is harmless on one already running.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    /// <summary>Transform shortcuts: the tween reads the start value when it starts and dies with its target.</summary>
    public static class ShortcutExtensions
    {
        private static T Bind<T>(T tween, UnityEngine.Object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Bind(DOTween.To(() => target.position, v => target.position = v, endValue, duration), target);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Bind(DOTween.To(() => target.position.y, y =>
            {
                var p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue, duration), target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Bind(DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Bind(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);

        /// <summary>Rotates to the given euler angles (world rotation).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = default;
            Vector3 end = endValue;
            var tween = new ValueTweener<Vector3>(
                () =>
                {
                    start = target.eulerAngles;
                    if (mode == RotateMode.Fast)
                        end = new Vector3(start.x + ShortestDelta(start.x, endValue.x),
                                          start.y + ShortestDelta(start.y, endValue.y),
                                          start.z + ShortestDelta(start.z, endValue.z));
                    return start;
                },
                v => target.rotation = Quaternion.Euler(v),
                endValue, duration,
                (a, b, t) => DOTween.LerpV3(a, end, t));
            return Bind(DOTween.Register(tween), target);
        }

        /// <summary>Shakes the local rotation out by punch and springs back to where it was.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            float swings = Math.Max(1, vibrato);
            float damp = Mathf.Clamp01(elasticity);
            var tween = new OffsetTweener(
                () => target.localEulerAngles,
                v => target.localRotation = Quaternion.Euler(v),
                duration,
                p =>
                {
                    // a swinging wave that dies away; less elastic punches die away sooner
                    float wave = (float)Math.Sin(p * (swings + 0.5f) * Math.PI);
                    float fade = (float)Math.Pow(1f - p, 2f - damp);
                    return new Vector3(punch.x * wave * fade, punch.y * wave * fade, punch.z * wave * fade);
                });
            return Bind(DOTween.Register(tween), target);
        }

        /// <summary>Shakes the local rotation by up to strength degrees and settles back where it was.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            float swings = Math.Max(1, vibrato) * Math.Max(0f, duration);
            if (swings < 1f) swings = 1f;
            var tween = new OffsetTweener(
                () => target.localEulerAngles,
                v => target.localRotation = Quaternion.Euler(v),
                duration,
                p =>
                {
                    float fade = fadeOut ? 1f - p : (p < 1f ? 1f : 0f);
                    double a = p * swings * Math.PI;
                    return new Vector3((float)Math.Sin(a * 1.3) * strength * fade,
                                       (float)Math.Sin(a * 0.7 + 1.0) * strength * fade,
                                       (float)Math.Sin(a) * strength * fade);
                });
            return Bind(DOTween.Register(tween), target);
        }

        /// <summary>Fades the image's alpha to endValue.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Bind(DOTween.To(() => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration), target);

        private static float ShortestDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}

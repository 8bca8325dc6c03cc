// Stand-in for the DOTween plug-in: the running tweens, moved each frame on the engine's tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Tweens
    {
        static readonly List<Tween> all = new List<Tween>();

        static Tweens()
        {
            Engine.Tick += Update;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            all.Add(tween);
            return tween;
        }

        internal static List<Tween> Of(object target)
        {
            return all.FindAll(t => t.active && t.target != null && t.target.Equals(target));
        }

        static void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween tween in all.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.target is UnityEngine.Object unityObject && unityObject == null)
                {
                    tween.active = false;
                    continue;
                }
                try
                {
                    tween.Advance(tween.ignoreTimeScale ? unscaled : scaled);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            all.RemoveAll(t => !t.active);
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return Add(new ValueTweener<float>(target, get, set, end, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Math.Abs(b - a)));
        }

        internal static Tweener Int(object target, Func<int> get, Action<int> set, int end, float duration)
        {
            return Add(new ValueTweener<int>(target, get, set, end, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b, (a, b) => Math.Abs(b - a)));
        }

        internal static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return Add(new ValueTweener<Vector2>(target, get, set, end, duration,
                (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t),
                (a, b) => new Vector2(a.x + b.x, a.y + b.y),
                (a, b) => (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y))));
        }

        internal static ValueTweener<Vector3> Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Add(new ValueTweener<Vector3>(target, get, set, end, duration, Lerp, Sum, Distance));
        }

        internal static Tweener Col(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return Add(new ValueTweener<Color>(target, get, set, end, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => Math.Max(Math.Max(Math.Abs(b.r - a.r), Math.Abs(b.g - a.g)), Math.Max(Math.Abs(b.b - a.b), Math.Abs(b.a - a.a)))));
        }

        internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return Float(target, () => get().a, a =>
            {
                Color c = get();
                set(new Color(c.r, c.g, c.b, a));
            }, end, duration);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Vector3 Sum(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        internal static Vector3 Scaled(Vector3 v, float s)
        {
            return new Vector3(v.x * s, v.y * s, v.z * s);
        }

        internal static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));
        }
    }
}

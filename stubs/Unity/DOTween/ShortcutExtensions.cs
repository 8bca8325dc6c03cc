// Stand-in for the DOTween plug-in: the Transform shortcuts and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> tweens = Tweens.Of(target);
            foreach (Tween tween in tweens)
            {
                tween.Kill(complete);
            }
            return tweens.Count;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vec3(target, () => target.position, SnapVector3(v => target.position = v, snapping), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.position.x, SnapFloat(x =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }, snapping), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.position.y, SnapFloat(y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, snapping), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vec3(target, () => target.localPosition, SnapVector3(v => target.localPosition = v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.localPosition.x, SnapFloat(x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.localPosition.y, SnapFloat(y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, snapping), endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(Tweens.Vec3(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration), mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(Tweens.Vec3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration), mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        /// <summary>
        /// elasticity is ignored here. In DOTween it sets how far the punch swings past the start
        /// on its way back.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // A swing out along punch and back, vibrato half-waves, fading out; the end value is the start.
            Tweener tween = Tweens.Add(new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, punch, duration,
                (start, p, t) => Tweens.Sum(start, Tweens.Scaled(p, (float)Math.Sin(Math.PI * vibrato * t) * (vibrato > 1 ? 1 - t : 1))),
                Tweens.Sum, Tweens.Distance));
            return tween.SetEase(Ease.Linear);
        }

        /// <summary>
        /// randomness is ignored, and the shake follows a fixed sine along strength. DOTween shakes
        /// in random directions spread by randomness.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato, fadeOut);
        }

        /// <summary>
        /// As with DOShakeRotation, randomness is ignored and the shake is deterministic, unlike
        /// DOTween's.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, fadeOut);
        }

        /// <summary>
        /// pathType, pathMode, resolution and gizmoColor are ignored. Every path is a Catmull-Rom
        /// curve from the current position through the waypoints, while DOTween uses resolution to
        /// subdivide the curve.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3 last = path.Length > 0 ? path[path.Length - 1] : Vector3.zero;
            return Tweens.Add(new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, last, duration,
                (start, end, t) => CatmullRom(start, path, t), Tweens.Sum, Tweens.Distance));
        }

        static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            // vibrato full waves a second around the start, ending on it.
            int waves = Math.Max(1, (int)Math.Round(vibrato * duration));
            Tweener tween = Tweens.Add(new ValueTweener<Vector3>(target, get, set, strength, duration,
                (start, s, t) => Tweens.Sum(start, Tweens.Scaled(s, (float)Math.Sin(2 * Math.PI * waves * t) * (fadeOut ? 1 - t : 1))),
                Tweens.Sum, Tweens.Distance));
            return tween.SetEase(Ease.Linear);
        }

        static Tweener Rotation(ValueTweener<Vector3> tween, RotateMode mode)
        {
            if (mode == RotateMode.Fast)
            {
                tween.adjustEnd = (a, b) => new Vector3(a.x + Shortest(b.x - a.x), a.y + Shortest(b.y - a.y), a.z + Shortest(b.z - a.z));
            }
            return tween;
        }

        static float Shortest(float delta)
        {
            delta %= 360;
            if (delta > 180)
            {
                delta -= 360;
            }
            else if (delta < -180)
            {
                delta += 360;
            }
            return delta;
        }

        static Vector3 CatmullRom(Vector3 start, Vector3[] waypoints, float t)
        {
            Vector3[] p = new Vector3[waypoints.Length + 1];
            p[0] = start;
            Array.Copy(waypoints, 0, p, 1, waypoints.Length);
            if (p.Length == 1)
            {
                return start;
            }
            float[] lengths = new float[p.Length - 1];
            float total = 0;
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = Tweens.Distance(p[i], p[i + 1]);
                total += lengths[i];
            }
            // Time is shared among the segments by their chord lengths, so a zero-length first step takes none.
            float along = t * total;
            int s = 0;
            while (s < lengths.Length - 1 && along > lengths[s])
            {
                along -= lengths[s];
                s++;
            }
            float u = lengths[s] > 0 ? along / lengths[s] : 1;
            Vector3 p0 = p[Math.Max(s - 1, 0)];
            Vector3 p1 = p[s];
            Vector3 p2 = p[s + 1];
            Vector3 p3 = p[Math.Min(s + 2, p.Length - 1)];
            return new Vector3(Spline(p0.x, p1.x, p2.x, p3.x, u), Spline(p0.y, p1.y, p2.y, p3.y, u), Spline(p0.z, p1.z, p2.z, p3.z, u));
        }

        static float Spline(float p0, float p1, float p2, float p3, float u)
        {
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u * u + (3 * p1 - p0 - 3 * p2 + p3) * u * u * u);
        }

        internal static Action<float> SnapFloat(Action<float> set, bool snapping)
        {
            return snapping ? x => set((float)Math.Round(x)) : set;
        }

        internal static Action<Vector2> SnapVector2(Action<Vector2> set, bool snapping)
        {
            return snapping ? v => set(new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y))) : set;
        }

        internal static Action<Vector3> SnapVector3(Action<Vector3> set, bool snapping)
        {
            return snapping ? v => set(new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z))) : set;
        }
    }
}

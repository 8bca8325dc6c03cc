// Stand-in for the DOTween plug-in: a tween moves its value from the start (read after its delay) to the end over its duration.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease? ease;
        internal int loops = 1;
        internal bool yoyo;
        internal bool relative;
        internal bool speedBased;
        internal bool ignoreTimeScale;
        /// <summary>
        /// Only start and complete callbacks exist here; DOTween also has update, step-complete and
        /// kill callbacks.
        /// </summary>
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal bool active = true;
        bool started;
        float waited;
        float elapsed;

        internal Tween()
        {
        }

        internal abstract void Begin();

        internal abstract void Apply(float t);

        internal virtual void Ended()
        {
        }

        internal void Advance(float dt)
        {
            if (!started)
            {
                waited += dt;
                if (waited < delay)
                {
                    return;
                }
                dt = waited - delay;
                Start();
                if (!active)
                {
                    return;
                }
            }
            elapsed += dt;
            if (loops > 0 && elapsed >= duration * loops)
            {
                Finish();
                return;
            }
            if (duration <= 0)
            {
                Apply(1);
                return;
            }
            int cycle = (int)(elapsed / duration);
            float f = elapsed / duration - cycle;
            if (yoyo && cycle % 2 == 1)
            {
                f = 1 - f;
            }
            Apply(Easing.Evaluate(ease, f));
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete && loops > 0)
            {
                if (!started)
                {
                    Start();
                }
                if (active)
                {
                    Finish();
                }
                return;
            }
            active = false;
        }

        void Start()
        {
            started = true;
            Begin();
            onStart?.Invoke();
        }

        void Finish()
        {
            active = false;
            Apply(yoyo && loops % 2 == 0 ? 0 : 1);
            Ended();
            onComplete?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly Func<T, T, float> distance;
        internal Func<T, T, T> adjustEnd;
        T start;
        T end;

        internal ValueTweener(object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            this.distance = distance;
        }

        internal override void Begin()
        {
            start = get();
            if (relative)
            {
                end = add(start, end);
            }
            if (adjustEnd != null)
            {
                end = adjustEnd(start, end);
            }
            if (speedBased)
            {
                duration = duration > 0 ? distance(start, end) / duration : 0;
            }
        }

        internal override void Apply(float t)
        {
            set(lerp(start, end, t));
        }
    }

    internal sealed class DelayTween : Tween
    {
        readonly TweenCallback callback;

        internal DelayTween(float delay, TweenCallback callback, bool ignoreTimeScale)
        {
            duration = delay;
            this.callback = callback;
            this.ignoreTimeScale = ignoreTimeScale;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float t)
        {
        }

        internal override void Ended()
        {
            callback?.Invoke();
        }
    }
}

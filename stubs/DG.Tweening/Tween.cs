// Stand-in for DOTween's tweens and sequences (headless, for running the game's scripts off-engine).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InQuart, OutQuart, OutQuint, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        const float Eps = 1e-4f;
        internal object target;
        internal float delay, duration, waited, elapsed, at;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, active = true, started, complete, nested;
        internal TweenCallback onUpdate, onComplete;

        internal bool IsPlaying => active && !complete;

        internal abstract void Startup();

        internal abstract void Render(float local, int loop);

        internal void Update(float dt)
        {
            if (complete)
            {
                return;
            }
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay)
                {
                    return;
                }
                dt = waited - delay;
                waited = delay;
            }
            elapsed += dt;
            if (loops < 0 && duration > 0 && elapsed >= 2 * duration)
            {
                elapsed -= 2 * duration;
            }
            Goto(elapsed);
        }

        internal void Goto(float p)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool end = loops >= 0 && p >= duration * loops - Eps;
            int k = 0;
            float local = 0;
            if (end)
            {
                k = loops - 1;
                local = duration;
            }
            else if (duration > 0)
            {
                k = (int)(p / duration);
                local = p - k * duration;
            }
            if (loopType == LoopType.Yoyo && (k & 1) == 1)
            {
                local = duration - local;
            }
            Render(local, k);
            if (!active)
            {
                return;
            }
            Call(onUpdate);
            if (end && !complete)
            {
                complete = true;
                if (!nested && autoKill)
                {
                    active = false;
                }
                Call(onComplete);
            }
            else if (!end)
            {
                complete = false;
            }
        }

        internal void Complete()
        {
            if (active && loops >= 0 && !complete)
            {
                Goto(duration * loops);
            }
        }

        static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0 || t >= 1)
            {
                return t <= 0 ? 0 : 1;
            }
            float u = 1 - t;
            switch (ease)
            {
                case Ease.OutQuad: return 1 - u * u;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - u * u * u * u;
                case Ease.OutQuint: return 1 - u * u * u * u * u;
                case Ease.OutElastic: return MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup()
        {
            apply = setup();
        }

        internal override void Render(float local, int loop)
        {
            apply(Evaluate(ease, duration > 0 ? local / duration : 1));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float lastInsert;
        int lastLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            lastInsert = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsert, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Insert(duration, new Tweener(null, 0, () => f => { }) { onComplete = callback });
        }

        Sequence Insert(float position, Tween t)
        {
            DOTween.Remove(t);
            t.nested = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.at = position + t.delay;
            duration = Math.Max(duration, t.at + t.duration * t.loops);
            items.Add(t);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float local, int loop)
        {
            if (loop != lastLoop)
            {
                lastLoop = loop;
                items.ForEach(t => t.complete = false);
            }
            if (duration > 0)
            {
                local = Evaluate(ease, local / duration) * duration;
            }
            foreach (var t in items)
            {
                if (!active)
                {
                    return;
                }
                // An item plays forward only once local time reaches its start, and stops updating
                // once complete, and items are never rewound. So on a restart loop, items that
                // start later keep their end values until they are reached. On a Yoyo loop, items
                // jump to their end instead of playing backwards as DOTween's sequences do.
                if (local >= t.at && !t.complete && !DOTween.Gone(t))
                {
                    t.Goto(local - t.at);
                }
            }
        }
    }
}

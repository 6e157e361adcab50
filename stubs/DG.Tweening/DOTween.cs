// Stand-in for DOTween's manager and its update loop (headless, for running the game's scripts off-engine).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        static DOTween()
        {
            Engine.Resetting += () =>
            {
                tweens.Clear();
                runner = null;
            };
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float s = getter();
                return f => setter(s + (endValue - s) * f);
            }));
        }

        public static int KillAll(bool complete = false)
        {
            return Kill(t => true, complete);
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            // Only the tween's target is compared here, by reference; DOTween also matches a
            // tween's id, which the tweens here do not have.
            return tweens.Exists(t => t.active && ReferenceEquals(t.target, targetOrId) && (!alsoCheckIfIsPlaying || t.IsPlaying));
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            tweens.Capacity = Math.Max(tweens.Count, tweenersCapacity + sequencesCapacity);
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]");
                runner.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static bool Gone(Tween t)
        {
            return t.target is UnityEngine.Object o && o == null;
        }

        internal static int Kill(Predicate<Tween> match, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && match(t))
                {
                    if (complete && !Gone(t))
                    {
                        t.Complete();
                    }
                    t.active = false;
                    n++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return n;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (Gone(t))
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Update(deltaTime);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}

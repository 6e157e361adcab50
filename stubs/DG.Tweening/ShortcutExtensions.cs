// Stand-in for DOTween's shortcut and settings extension methods (headless, for running the game's scripts off-engine).
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                var s = target.localScale;
                return f => target.localScale = s + (endValue - s) * f;
            }));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float s = target.localPosition.y;
                return f =>
                {
                    var p = target.localPosition;
                    p.y = s + (endValue - s) * f;
                    target.localPosition = p;
                };
            }));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, () => target.eulerAngles, v => target.eulerAngles = v);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, () => target.localEulerAngles, v => target.localEulerAngles = v);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            // Matches tweens by target reference only, whereas DOTween's DOKill also kills tweens
            // whose id is this component.
            return DOTween.Kill(t => ReferenceEquals(t.target, target), complete);
        }

        static Tweener Rotate(Transform target, Vector3 end, float duration, RotateMode mode, Func<Vector3> get, Action<Vector3> set)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                var s = get();
                var e = mode == RotateMode.Fast ? s + new Vector3(Shortest(s.x, end.x), Shortest(s.y, end.y), Shortest(s.z, end.z)) : end;
                return f => set(s + (e - s) * f);
            }));
        }

        static float Shortest(float from, float to)
        {
            return ((to - from) % 360 + 540) % 360 - 180;
        }

        static Tweener Fade(Component target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float s = get().a;
                return f =>
                {
                    var c = get();
                    c.a = s + (endValue - s) * f;
                    set(c);
                };
            }));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

// Stand-in for DOTween (DG.Tweening): a small tween engine, written from the game's calls, that
// moves the values they animate. Engine.Frame advances it once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        InBack
    }

    public enum LoopType
    {
        Yoyo
    }

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal Ease ease = Ease.OutQuad;
        internal bool realtime, yoyo, killed;
        internal int loops = 1, loop;
        internal Action complete;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// true: the tween runs in real time, so it goes on while timeScale is 0.
        /// </summary>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            realtime = isIndependentUpdate;
            return this;
        }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        /// <summary>
        /// Called after the last loop.
        /// </summary>
        public Tween OnComplete(Action action)
        {
            complete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOValue(this Slider slider, float endValue, float duration)
        {
            return ToFloat(slider, duration, () => slider.value, v => slider.value = v, endValue);
        }

        public static Tween DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return ToFloat(group, duration, () => group.alpha, v => group.alpha = v, endValue);
        }

        public static Tween DOScale(this Transform transform, float endValue, float duration)
        {
            return transform.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            return To(transform, duration, () =>
            {
                Vector3 from = transform.localScale;
                return p => transform.localScale = from + (endValue - from) * p;
            });
        }

        public static Tween DOLocalMoveY(this Transform transform, float endValue, float duration)
        {
            return ToFloat(transform, duration, () => transform.localPosition.y, v => transform.localPosition.y = v, endValue);
        }

        public static Tween DOMoveY(this Transform transform, float endValue, float duration)
        {
            return To(transform, duration, () =>
            {
                Vector3 from = transform.position;
                return p => transform.position = new Vector3(from.x, from.y + (endValue - from.y) * p, from.z);
            });
        }

        /// <summary>
        /// Swings the transform about its z axis, vibrato times, fading out when asked.
        /// </summary>
        public static Tween DOShakeRotation(this Transform transform, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            // This stub swings only about the z axis on a fixed sine and ignores randomness;
            // DOTween's DOShakeRotation shakes on all three axes in randomised directions.
            return To(transform, duration, () =>
            {
                Vector3 from = transform.localEulerAngles;
                return p => transform.localEulerAngles = from + new Vector3(0, 0, strength * (float)Math.Sin(p * vibrato * 2 * Math.PI) * (fadeOut ? 1 - p : 1));
            }).SetEase(Ease.Linear);
        }

        public static Tween DOColor(this Text text, Color endValue, float duration)
        {
            return To(text, duration, () =>
            {
                Color from = text.color;
                return p => text.color = new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p,
                    from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p);
            });
        }

        /// <summary>
        /// Kills the target's tweens without completing them.
        /// </summary>
        public static void DOKill(this Component target)
        {
            foreach (Tween tween in Core.TweenRunner.tweens)
            {
                if (tween.target == target)
                    tween.killed = true;
            }
            Core.TweenRunner.tweens.RemoveAll(t => t.killed);
        }

        static Tween ToFloat(Component target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return To(target, duration, () =>
            {
                float from = get();
                return p => set(from + (endValue - from) * p);
            });
        }

        static Tween To(Component target, float duration, Func<Action<float>> begin)
        {
            Tween tween = new Tween { target = target, duration = duration, begin = begin };
            Core.TweenRunner.tweens.Add(tween);
            return tween;
        }
    }
}

namespace DG.Tweening.Core
{
    internal static class TweenRunner
    {
        internal static List<Tween> tweens = new List<Tween>();

        // The start value is read on the tween's first step, as DOTween does.
        internal static void Step(float scaled, float real)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                    continue;
                if (tween.apply == null)
                    tween.apply = tween.begin();
                tween.elapsed += tween.realtime ? real : scaled;
                while (tween.elapsed >= tween.duration)
                {
                    tween.loop++;
                    if (tween.loops != -1 && tween.loop >= tween.loops)
                    {
                        tween.killed = true;
                        tweens.Remove(tween);
                        tween.apply(tween.yoyo && tween.loops % 2 == 0 ? 0 : 1);
                        if (tween.complete != null)
                            tween.complete();
                        break;
                    }
                    tween.elapsed -= tween.duration;
                }
                if (!tween.killed)
                {
                    float p = tween.elapsed / tween.duration;
                    tween.apply(Evaluate(tween.ease, tween.yoyo && tween.loop % 2 == 1 ? 1 - p : p));
                }
            }
        }

        static float Evaluate(Ease ease, float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutBack:
                    return (p - 1) * (p - 1) * ((s + 1) * (p - 1) + s) + 1;
                case Ease.InBack:
                    return p * p * ((s + 1) * p - s);
                default:
                    return -p * (p - 2);
            }
        }
    }
}

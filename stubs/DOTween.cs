// Stand-in for DOTween (DG.Tweening): a small working replacement for the tweens OUTRACE's scripts use. A tween moves
// its value from where it is to the end value over its duration in scaled time, ticked by Engine each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only three of DOTween's many eases exist here. OutQuad, the first member, is also what a
    /// tween gets when no ease is set, as in DOTween.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        Linear,
        OutElastic
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal Action onComplete;
        internal Ease ease;
        internal bool killed;

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        internal void Apply(float t)
        {
            if (ease == Ease.Linear || t >= 1)
            {
                apply(t);
            }
            else if (ease == Ease.OutElastic)
            {
                apply((float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1));
            }
            else
            {
                apply(t * (2 - t));
            }
        }

        internal void Complete()
        {
            killed = true;
            DOTween.tweens.Remove(this);
            try
            {
                Apply(1);
                onComplete?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static void KillAll() => tweens.Clear();

        internal static void Tick(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && (tween.elapsed += deltaTime) >= tween.duration)
                {
                    tween.Complete();
                }
                else if (!tween.killed)
                {
                    tween.Apply(tween.elapsed / tween.duration);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(Component target, float duration, Action<float> apply)
        {
            var tween = new Tween { target = target, duration = duration, apply = apply };
            DOTween.tweens.Add(tween);
            return tween;
        }

        static float L(float from, float to, float t) => from + (to - from) * t;

        static Vector3 L(Vector3 from, Vector3 to, float t) => new Vector3(L(from.x, to.x, t), L(from.y, to.y, t), L(from.z, to.z, t));

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector3 from = target.anchoredPosition;
            return To(target, duration, t => target.anchoredPosition = L(from, endValue, t));
        }

        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = target.anchoredPosition.x;
            return To(target, duration, t => target.anchoredPosition = new Vector2(L(from, endValue, t), target.anchoredPosition.y));
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float from = target.anchoredPosition.y;
            return To(target, duration, t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, L(from, endValue, t)));
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            return To(target, duration, t => target.localScale = L(from, new Vector3(endValue, endValue, endValue), t));
        }

        /// <summary>
        /// The mode is ignored here, and each Euler angle moves straight from its start to its end
        /// value. In DOTween, Fast takes the shortest way round and never turns past 360 degrees.
        /// </summary>
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = target.localEulerAngles;
            return To(target, duration, t => target.localEulerAngles = L(from, endValue, t));
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return To(target, duration, t => target.localPosition = L(from, new Vector3(from.x, endValue, from.z), t));
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.position;
            return To(target, duration, t => target.position = L(from, new Vector3(endValue, from.y, from.z), t));
        }

        public static Tween DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = target.color;
            return To(target, duration, t => target.color = new Color(L(from.r, endValue.r, t), L(from.g, endValue.g, t), L(from.b, endValue.b, t), L(from.a, endValue.a, t)));
        }

        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return target.DOColor(end, duration);
        }

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = target.volume;
            return To(target, duration, t => target.volume = L(from, endValue, t));
        }

        // Stops the target's tweens, completing them when asked.
        public static void DOKill(this Component target, bool complete = false)
        {
            foreach (Tween tween in DOTween.tweens.FindAll(tween => tween.target == target))
            {
                if (complete)
                {
                    tween.Complete();
                }
                tween.killed = true;
                DOTween.tweens.Remove(tween);
            }
        }
    }
}

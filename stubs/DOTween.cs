// Stand-in for DOTween (DG.Tweening), which is not served here: a small replacement with the members
// that the game's scripts call. Tweens move their values at the end of each engine frame; a tween's
// delay counts inside the sequence it is placed in; a completed tween is killed, then its OnComplete
// is called; a sequence takes no new tween once it has started.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum Ease
    {
        OutQuad,
        Linear
    }

    public abstract class Tween
    {
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool isRelative, isActive = true, started;
        internal TweenCallback onComplete;

        internal float Length => loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);

        public bool IsActive() => isActive;

        public virtual void Kill()
        {
            isActive = false;
            DOTween.tweens.Remove(this);
        }

        /// <summary>Moves the tween to that time after its delay; true once it has reached its end.</summary>
        internal abstract bool Goto(float time);

        internal void Update(float deltaTime)
        {
            started = true;
            elapsed += deltaTime;
            if (elapsed >= delay && Goto(elapsed - delay)) Complete();
        }

        internal void Complete()
        {
            Kill();
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<bool, Action<float>> setup;
        Action<float> apply;

        /// <summary>setup reads the start value when the tween begins and gives what sets a share of the way.</summary>
        internal Tweener(float duration, Func<bool, Action<float>> setup)
        {
            this.duration = duration;
            this.setup = setup;
        }

        internal override bool Goto(float time)
        {
            apply ??= setup(isRelative);
            bool done = time >= Length;
            int loop = done ? Math.Max(loops, 1) - 1 : (int)(time / duration);
            float share = done ? 1f : (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) share = 1f - share;
            apply(ease == Ease.Linear ? share : share * (2f - share));
            return done;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float position, Tween tween)> items = new List<(float, Tween)>();
        float lastInsertPosition;

        public Sequence Append(Tween tween) => Insert(duration, tween);
        public Sequence Join(Tween tween) => Insert(lastInsertPosition, tween);
        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Insert(atPosition, DOVirtual.DelayedCall(0f, callback));

        public Sequence Insert(float atPosition, Tween tween)
        {
            // A tween handed to a sequence plays only as part of it, so one refused here never plays.
            DOTween.tweens.Remove(tween);
            if (started || !isActive) return this;
            lastInsertPosition = atPosition;
            items.Add((atPosition + tween.delay, tween));
            duration = Math.Max(duration, atPosition + tween.delay + tween.Length);
            return this;
        }

        public override void Kill()
        {
            base.Kill();
            items.ForEach(x => x.tween.isActive = false);
        }

        internal override bool Goto(float time)
        {
            started = true;
            foreach ((float position, Tween tween) in items.ToArray())
            {
                if (tween.isActive && time >= position && tween.Goto(Math.Min(time - position, tween.Length))) tween.Complete();
            }
            return time >= duration;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.frameEnded += deltaTime =>
            {
                foreach (Tween tween in tweens.ToArray())
                {
                    if (tween.isActive) tween.Update(deltaTime);
                }
            };
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            To(getter, setter, endValue, duration, (a, b, share) => a + (b - a) * share, (a, b) => a + b);

        internal static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add) =>
            Add(new Tweener(duration, isRelative =>
            {
                T start = getter();
                T end = isRelative ? add(start, endValue) : endValue;
                return share => setter(lerp(start, end, share));
            }));

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        public static void KillAll()
        {
            foreach (Tween tween in tweens.ToArray()) tween.Kill();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            DOTween.Add(new Tweener(delay, isRelative => share => { }) { onComplete = callback });
    }

    public static class TweenExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.isRelative = true;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static Tweener DOScale(this Transform transform, float endValue, float duration) =>
            DOTween.To(() => transform.localScale, x => transform.localScale = x, new Vector3(endValue, endValue, endValue), duration, (a, b, share) => a + (b - a) * share, (a, b) => a + b);

        public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration) =>
            DOTween.To(() => transform.localPosition.y, y => transform.localPosition.y = y, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform rectTransform, Vector2 endValue, float duration) =>
            DOTween.To(() => rectTransform.anchoredPosition, x => rectTransform.anchoredPosition = x, endValue, duration, (a, b, share) => a + (b - a) * share, (a, b) => a + b);

        public static Tweener DOAnchorPosX(this RectTransform rectTransform, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => rectTransform.anchoredPosition.x, x => rectTransform.anchoredPosition.x = x, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform rectTransform, float endValue, float duration) =>
            DOTween.To(() => rectTransform.anchoredPosition.y, y => rectTransform.anchoredPosition.y = y, endValue, duration);

        public static Tweener DOFade(this Graphic graphic, float endValue, float duration) =>
            DOTween.To(() => graphic.color.a, a => graphic.color.a = a, endValue, duration);
    }
}

// Stand-in for DOTween (not DOTween's code): settings, control and shortcut extensions; null or killed tweens pass through.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Ok(Tween t)
        {
            return t != null && t.active;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (Ok(t))
                t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (Ok(t) && !t.sequenced)
                t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (Ok(t) && !t.sequenced)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (Ok(t))
                t.relative = isRelative;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (Ok(t))
                t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (Ok(t))
                t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Ok(t))
                t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Ok(t))
                t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Ok(t))
                t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            if (Ok(t) && !t.started)
                t.SetFrom();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return Ok(s) && Ok(t) && !t.sequenced && t != s ? s.Add(s.duration, t, null) : s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return Ok(s) && Ok(t) && !t.sequenced && t != s ? s.Add(s.lastInsert, t, null) : s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return Ok(s) && Ok(t) && !t.sequenced && t != s ? s.Add(atPosition, t, null) : s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return Ok(s) && callback != null ? s.Add(s.duration, null, callback) : s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            return Ok(s) && callback != null ? s.Add(atPosition, null, callback) : s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (Ok(s))
                s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        private static bool Ok(Tween t)
        {
            return t != null && t.active && !t.sequenced;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Ok(t) && !(t.backwards ? t.elapsed <= 0 : t.complete))
                t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Ok(t))
                t.playing = false;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (Ok(t))
            {
                t.backwards = false;
                t.Play();
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (Ok(t))
            {
                t.backwards = true;
                t.Play();
            }
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!Ok(t))
                return;
            t.playing = false;
            if (includeDelay)
                t.waited = 0;
            t.Goto(0, false);
            t.playedOnce = t.complete = false;
            if (t is Sequence s)
                s.cursor = -1;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!Ok(t))
                return;
            t.backwards = false;
            t.Rewind(includeDelay);
            t.playing = true;
        }

        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            if (!Ok(t) || t.loops < 0 || t.complete)
                return;
            t.waited = t.delay;
            t.Goto(t.Total, withCallbacks);
            if (t.complete && t.autoKill)
                t.Kill();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Ok(t))
                return;
            if (complete)
                t.Complete();
            t.Kill();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0 : includeLoops ? t.Total : t.duration;
        }

        public static int Loops(this Tween t)
        {
            return t == null ? 0 : t.loops;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener F(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration, bool snapping = false)
        {
            return new Core<float>(target, getter, setter, end, duration, (a, b, t) => snapping ? (float)Math.Round(a + (b - a) * t) : a + (b - a) * t, (a, b) => a + b);
        }

        private static Tweener V2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration, bool snapping = false)
        {
            return new Core<Vector2>(target, getter, setter, end, duration, (a, b, t) => Snap(a + (b - a) * t, snapping), (a, b) => a + b);
        }

        private static Vector2 Snap(Vector2 v, bool snapping)
        {
            return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
        }

        /// <summary>
        /// Here a punch is a sine with max(1, vibrato × duration) half-cycles whose amplitude falls
        /// linearly to zero, with negative swings scaled by elasticity. DOTween builds a punch as a
        /// path through discrete points, so the motion differs in shape, though both end back at
        /// the start value.
        /// </summary>
        private static float Punch(float t, float duration, int vibrato, float elasticity)
        {
            float s = (float)Math.Sin(t * Math.PI * Math.Max(1, (int)(vibrato * duration))) * (1 - t);
            return s < 0 ? s * elasticity : s;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Core<Vector3>(target, () => target.localScale, x => target.localScale = x, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return new Core<Vector3>(target, () => target.localScale, x => target.localScale = x, punch, duration, (a, b, t) => a + punch * Punch(t, duration, vibrato, elasticity), (a, b) => a).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);
        }

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return new Core<Vector2>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, punch, duration, (a, b, t) => Snap(a + punch * Punch(t, duration, vibrato, elasticity), snapping), (a, b) => a).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchorMin, x => target.anchorMin = x, endValue, duration, snapping);
        }

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchorMax, x => target.anchorMax = x, endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, snapping);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return F(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return F(target, () => target.color.a, x => target.color = new Color(target.color.r, target.color.g, target.color.b, x), endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Core<Color>(target, () => target.color, x => target.color = x, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), (a, b) => b);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = x, endValue, duration, snapping);
        }

        public static int DOKill(this object target, bool complete = false)
        {
            var killed = DOTween.TopLevel().FindAll(tween => Equals(tween.target, target));
            foreach (var tween in killed)
                tween.Kill(complete);
            return killed.Count;
        }
    }
}

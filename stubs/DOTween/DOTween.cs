// Stand-in for DOTween (not DOTween's code): the list of running tweens, ticked by a hidden "[DOTween]" object's Update.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static GameObject runner;

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                if (!ReferenceEquals(runner, null))
                {
                    foreach (var stale in tweens)
                        stale.Kill();
                    tweens.Clear();
                }
                runner = new GameObject("[DOTween]");
                runner.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            tweens.Add(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || tween.sequenced || !tween.playing)
                    continue;
                if (tween.target is UnityEngine.Object target && target == null)
                    tween.Kill();
                else
                    tween.Tick(tween.unscaled ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(tween => !tween.active || tween.sequenced);
        }

        internal static List<Tween> TopLevel()
        {
            return tweens.FindAll(tween => tween.active && !tween.sequenced);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Core<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new Core<int>(null, getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b);
        }

        public static int KillAll(bool complete = false)
        {
            var all = TopLevel();
            foreach (var tween in all)
                tween.Kill(complete);
            return all.Count;
        }

        /// <summary>
        /// When nothing is playing, this stub returns an empty list, whereas DOTween returns null.
        /// </summary>
        public static List<Tween> PlayingTweens()
        {
            return tweens.FindAll(tween => tween.active && !tween.sequenced && tween.playing);
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}

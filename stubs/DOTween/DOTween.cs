// Stand-in for DOTween (Demigiant), written from the game's calls: DOTween.Sequence,
// DOVirtual.DelayedCall and the chained settings (SetDelay, SetLoops, SetEase, OnComplete).
// All live top-level tweens are advanced once per frame from UnityEngine.PlayerLoop.OnLateTick.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> live = new List<Tween>();

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>Kills every live tween (for tests that start from a clean slate).</summary>
        public static int KillAll(bool complete = false)
        {
            var snapshot = live.ToArray();
            foreach (var tween in snapshot)
            {
                tween.Kill(complete);
            }
            live.Clear();
            return snapshot.Length;
        }

        /// <summary>Completes the top-level tweens whose target is the given object.</summary>
        internal static int CompleteTarget(object target)
        {
            int count = 0;
            foreach (var tween in live.ToArray())
            {
                if (tween.target != null && ReferenceEquals(tween.target, target) && tween.active)
                {
                    tween.Complete();
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The host's PlayerLoop.Reset (a new scene or test) drops the old scene's tweens without
        /// calling back; the tick is hooked again with the next tween.
        /// </summary>
        static DOTween()
        {
            UnityEngine.PlayerLoop.OnReset += () => live.Clear();
        }

        internal static void Add(Tween tween)
        {
            // Removing first keeps a single subscription.
            UnityEngine.PlayerLoop.OnLateTick -= Tick;
            UnityEngine.PlayerLoop.OnLateTick += Tick;
            live.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            live.Remove(tween);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("DOTween callback error: " + e);
            }
        }

        private static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in live.ToArray())
            {
                try
                {
                    tween.Advance(tween.ignoreTimeScale ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a tween whose target broke is killed, the others go on.
                    UnityEngine.Debug.LogError("DOTween: tween killed after an error: " + e.Message);
                    tween.active = false;
                    live.Remove(tween);
                }
            }
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds (real time unless ignoreTimeScale is false).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var tween = new DelayTween
            {
                duration = Math.Max(delay, 0f),
                ease = Ease.Linear,
                ignoreTimeScale = ignoreTimeScale,
                onComplete = callback
            };
            DOTween.Add(tween);
            return tween;
        }

        /// <summary>Tweens a bare number from one value to another, reporting each new value.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            var tween = new ValueTweener<float>(null, () => value, v =>
            {
                value = v;
                onVirtualUpdate?.Invoke(v);
            }, to, duration, (a, b, f) => a + (b - a) * f);
            DOTween.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = Math.Max(delay, 0f);
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            tween.loopType = loopType;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}

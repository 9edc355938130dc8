// Stand-in for DOTween (Demigiant), written from the game's calls: the Tween / Tweener / Sequence
// types, their timeline (delay, loops, ease) and the Ease, LoopType and TweenCallback types.
// Tweens really run on game time, driven by DOTween's update (see DOTween.cs).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// Base of every tween: a delay, then <c>loops</c> passes over a timeline of <c>duration</c>
    /// seconds. A top-level tween is advanced by DOTween each frame; a nested one is driven by its
    /// sequence.
    /// </summary>
    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool ignoreTimeScale;
        internal bool autoKill = true;
        internal object target;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal float elapsed;
        internal int loopDone;
        internal float lastSeqTime = float.NaN;

        /// <summary>Delay plus all loops (one loop when infinite, as a sequence child).</summary>
        internal float FullDuration => delay + duration * Math.Max(loops, 1);

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (parent != null)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            active = false;
            DOTween.Remove(this);
        }

        public void Complete()
        {
            if (!active || parent != null || completed || loops < 0)
            {
                return;
            }
            started = true;
            elapsed = FullDuration;
            GotoPosition(duration * loops);
            Finish();
        }

        public void Restart(bool includeDelay = true)
        {
            if (!active || parent != null)
            {
                return;
            }
            Rewind();
            elapsed = includeDelay ? 0f : delay;
            started = false;
            completed = false;
            loopDone = 0;
        }

        /// <summary>Top-level update: moves the tween dt seconds further along its timeline.</summary>
        internal void Advance(float dt)
        {
            if (!active || completed || parent != null)
            {
                return;
            }
            if (TargetDestroyed())
            {
                active = false;
                DOTween.Remove(this);
                return;
            }
            elapsed += dt;
            if (!started)
            {
                if (elapsed < delay)
                {
                    return;
                }
                started = true;
            }
            float pos = elapsed - delay;
            bool done = loops >= 0 && pos >= duration * loops;
            GotoPosition(done ? duration * loops : pos);
            if (done && active)
            {
                Finish();
            }
        }

        private void Finish()
        {
            completed = true;
            DOTween.Invoke(onComplete);
            if (autoKill && active)
            {
                active = false;
                DOTween.Remove(this);
            }
        }

        /// <summary>Goes to a position after the delay (0 .. duration * loops).</summary>
        internal void GotoPosition(float pos)
        {
            int loop;
            float local;
            if (duration <= 0f)
            {
                loop = Math.Max(loops, 1) - 1;
                local = 0f;
            }
            else if (loops >= 0 && pos >= duration * loops)
            {
                loop = loops - 1;
                local = duration;
            }
            else
            {
                loop = (int)Math.Floor(pos / duration);
                local = pos - loop * duration;
            }
            // Finish each loop that was passed over since the last update.
            while (loopDone < loop)
            {
                bool wasBackward = loopType == LoopType.Yoyo && loopDone % 2 == 1;
                ApplyTimeline(wasBackward ? 0f : duration, !wasBackward);
                if (loopType == LoopType.Restart)
                {
                    Rewind();
                }
                loopDone++;
            }
            bool backward = loopType == LoopType.Yoyo && loop % 2 == 1;
            float t = backward ? duration - local : local;
            if (duration <= 0f)
            {
                ApplyTimeline(0f, true);
                return;
            }
            float eased = duration * EaseFunction(ease, Math.Clamp(t / duration, 0f, 1f));
            ApplyTimeline(eased, !backward);
        }

        /// <summary>Sets the target to the timeline time t (0 .. duration).</summary>
        internal abstract void ApplyTimeline(float t, bool forward);

        /// <summary>Puts the target back to its start state, if it was ever started.</summary>
        internal abstract void Rewind();

        /// <summary>True when the Unity object this tween animates was destroyed.</summary>
        internal virtual bool TargetDestroyed()
        {
            return target is UnityEngine.Object unityObject && unityObject == null;
        }

        internal static float EaseFunction(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(x * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * x) - 1f) / 2f;
                case Ease.InQuad:
                    return x * x;
                case Ease.OutQuad:
                    return 1f - (1f - x) * (1f - x);
                case Ease.InOutQuad:
                    return x < 0.5f ? 2f * x * x : 1f - (-2f * x + 2f) * (-2f * x + 2f) / 2f;
                default:
                    return x;
            }
        }
    }

    /// <summary>A tween of one value of one target.</summary>
    public abstract class Tweener : Tween
    {
    }

    /// <summary>Tweens a value of type T from the value it has when the tween starts to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;
        private bool captured;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(duration, 0f);
            this.lerp = lerp;
        }

        internal override void ApplyTimeline(float t, bool forward)
        {
            if (!captured)
            {
                startValue = getter();
                captured = true;
            }
            float fraction = duration > 0f ? t / duration : 1f;
            setter(lerp(startValue, endValue, fraction));
        }

        internal override void Rewind()
        {
            if (captured && !TargetDestroyed())
            {
                setter(startValue);
            }
        }
    }

    /// <summary>A tween that only waits: DOVirtual.DelayedCall.</summary>
    internal sealed class DelayTween : Tween
    {
        internal override void ApplyTimeline(float t, bool forward)
        {
        }

        internal override void Rewind()
        {
        }
    }
}

// Stand-in for DOTween's Sequence (Demigiant), written from the game's calls: Append, Insert and
// PrependInterval build a timeline of nested tweens, which the sequence then drives on game time.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Position;
            public Tween Tween;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastTime;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            if (tween == null || tween.parent != null || !tween.active)
            {
                return this;
            }
            DOTween.Remove(tween);
            tween.parent = this;
            items.Add(new Item { Position = atPosition, Tween = tween });
            duration = Math.Max(duration, atPosition + tween.FullDuration);
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (var item in items)
            {
                item.Position += interval;
            }
            duration += interval;
            return this;
        }

        internal override void ApplyTimeline(float t, bool forward)
        {
            bool movingForward = t >= lastTime;
            lastTime = t;
            int count = items.Count;
            for (int n = 0; n < count; n++)
            {
                var item = items[movingForward ? n : count - 1 - n];
                var child = item.Tween;
                float childTime = t - item.Position;
                if (movingForward)
                {
                    if (childTime < 0f)
                    {
                        continue;
                    }
                    GotoChild(child, Math.Min(childTime, child.FullDuration));
                }
                else if (childTime <= 0f)
                {
                    RewindChild(child);
                }
                else
                {
                    GotoChild(child, Math.Min(childTime, child.FullDuration));
                }
            }
        }

        private void GotoChild(Tween child, float childTime)
        {
            if (childTime == child.lastSeqTime)
            {
                return;
            }
            float previous = child.lastSeqTime;
            if (childTime < child.delay)
            {
                RewindChild(child);
                return;
            }
            child.lastSeqTime = childTime;
            child.started = true;
            child.GotoPosition(childTime - child.delay);
            bool reachedEnd = childTime >= child.FullDuration && !(previous >= child.FullDuration);
            if (reachedEnd)
            {
                DOTween.Invoke(child.onComplete);
            }
        }

        private static void RewindChild(Tween child)
        {
            if (float.IsNaN(child.lastSeqTime))
            {
                return;
            }
            child.Rewind();
            child.loopDone = 0;
            child.lastSeqTime = float.NaN;
        }

        internal override void Rewind()
        {
            for (int n = items.Count - 1; n >= 0; n--)
            {
                RewindChild(items[n].Tween);
            }
            lastTime = 0f;
        }

        internal override bool TargetDestroyed()
        {
            foreach (var item in items)
            {
                if (item.Tween.TargetDestroyed())
                {
                    return true;
                }
            }
            return false;
        }
    }
}

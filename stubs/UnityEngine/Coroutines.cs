// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// Coroutines, yield instructions and Invoke, resumed by PlayerLoop.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int lastStepFrame;
        // What the routine waits for: nothing (next frame), a game time or the end of a frame.
        internal double resumeAt = double.NegativeInfinity;
        internal int endOfFrame = -1;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float rate;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            c.resumeAt = double.NegativeInfinity;
            c.endOfFrame = -1;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            // Only WaitForSeconds and WaitForEndOfFrame are recognised; any other yielded value,
            // including a Coroutine from StartCoroutine or a CustomYieldInstruction, resumes on
            // the next frame, whereas Unity waits until the nested coroutine finishes or the
            // instruction stops waiting.
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    c.resumeAt = Time.timeAsDouble + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.endOfFrame = PlayerLoop.InFrame && !PlayerLoop.InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                    break;
            }
        }

        private static bool CanResume(Coroutine c, bool endOfFramePhase)
        {
            if (c.endOfFrame >= 0)
            {
                return endOfFramePhase && Time.frameCount >= c.endOfFrame;
            }
            if (endOfFramePhase || c.lastStepFrame >= Time.frameCount)
            {
                return false;
            }
            return Time.timeAsDouble >= c.resumeAt - 1e-9;
        }

        internal static void ResumeAll(bool endOfFramePhase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (CanResume(c, endOfFramePhase))
                {
                    Step(c);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == owner)
            {
                c.done = true;
                running.Remove(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && ReferenceEquals(c.routine, routine))
                {
                    Stop(owner, c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && c.methodName == methodName)
                {
                    Stop(owner, c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                    running.Remove(c);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.timeAsDouble + delay, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner));
        }

        /// <summary>Calls the due Invoke entries; they run on game time while their behaviour lives.</summary>
        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e))
                {
                    continue;
                }
                if (e.owner.destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (Time.timeAsDouble + 1e-9 < e.time)
                {
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.time += e.rate;
                }
                else
                {
                    invokes.Remove(e);
                }
                PlayerLoop.CallByName(e.owner, e.method, null);
            }
        }

        internal static void Clear()
        {
            running.Clear();
            invokes.Clear();
        }
    }
}

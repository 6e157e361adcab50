// Stand-in for the Unity engine's coroutines and yield instructions (headless, resumed by Engine.Step in game time).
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        void IEnumerator.Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Seconds;
        double m_Until = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0)
                {
                    m_Until = Time.s_Unscaled + m_Seconds;
                }
                if (Time.s_Unscaled < m_Until - 1e-5)
                {
                    return true;
                }
                m_Until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;

        /// <summary>
        /// A handler added after the operation is done never runs, unlike Unity, which calls it at
        /// once when isDone is already true.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public float progress { get; protected internal set; }

        public virtual bool isDone
        {
            get => m_IsDone;
            protected internal set
            {
                bool raise = value && !m_IsDone;
                m_IsDone = value;
                if (raise)
                {
                    progress = 1f;
                    completed?.Invoke(this);
                }
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;
        internal double m_Until;
        internal bool m_Done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine (and the routines it nests) up to its next wait.
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner)
                {
                    c.m_Stack.Push(inner);
                    continue;
                }
                if (y is Coroutine other && other.m_Done)
                {
                    continue;
                }
                c.m_Wait = y;
                c.m_Frame = Time.s_Frame;
                c.m_Until = y is WaitForSeconds w ? Time.s_Time + w.m_Seconds : 0;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_All.Remove(c);
            foreach (Coroutine w in s_All.ToArray())
            {
                if (w.m_Wait == c && !w.m_Done)
                {
                    Advance(w);
                }
            }
        }

        // Resumes the routines waiting on a fixed step or the end of frame (by type), or else (null) on the frame phase.
        internal static void Resume(Type phase)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                bool ready;
                if (phase != null)
                {
                    ready = c.m_Wait != null && c.m_Wait.GetType() == phase;
                }
                else
                {
                    ready = c.m_Frame < Time.s_Frame && c.m_Wait switch
                    {
                        WaitForSeconds _ => Time.s_Time >= c.m_Until - 1e-5,
                        WaitForEndOfFrame _ => false,
                        WaitForFixedUpdate _ => false,
                        AsyncOperation op => op.isDone,
                        Coroutine o => o.m_Done,
                        _ => true,
                    };
                }
                if (ready)
                {
                    c.m_Wait = null;
                    Advance(c);
                }
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null && !c.m_Done)
            {
                c.m_Done = true;
                s_All.Remove(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine) =>
            Stop(s_All.Find(c => c.m_Owner == owner && c.m_Routine == routine));

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    Stop(c);
                }
            }
        }

        internal static void Clear() => s_All.Clear();
    }
}

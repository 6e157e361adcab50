// Stand-in for the Unity engine's UnityEvent and UnityAction (headless, for running the game's scripts off-engine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener stored with the event's data (as the editor wires them), so clones keep it.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        protected void InvokePersistent(params object[] args)
        {
            if (persistentCalls == null)
            {
                return;
            }
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo method = null;
                // A method is picked by name and parameter count alone, preferring one that takes
                // the event's arguments over a parameterless one, where Unity also matches the
                // stored call mode and argument types.
                foreach (var m in call.target.GetType().GetMethods(flags))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == call.methodName && (n == args.Length || (n == 0 && method == null)))
                    {
                        method = m;
                    }
                }
                if (method == null)
                {
                    throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                }
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> m_Calls;

        private List<UnityAction> Calls => m_Calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Calls.Add(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> m_Calls;

        private List<UnityAction<T0>> Calls => m_Calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Calls.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

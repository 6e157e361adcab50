// Stand-in for the Unity engine's Animator: records the played state and raises animation events set by scene data (headless).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
        public float speed;
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class StateEvent
        {
            public string state;
            public float time;
            public string methodName;
        }

        [SerializeField] private List<StateEvent> m_Events = new List<StateEvent>();
        [SerializeField] private List<StateEvent> m_Lengths = new List<StateEvent>();
        [NonSerialized] private HashSet<StateEvent> m_Fired;
        [NonSerialized] private int m_Plays;

        [field: NonSerialized] public string CurrentState { get; private set; }
        [field: NonSerialized] public float StateTime { get; private set; }

        public void AddState(string state, float length)
        {
            m_Lengths.Add(new StateEvent { state = state, time = length });
        }

        public void AddStateEvent(string state, float time, string methodName)
        {
            m_Events.Add(new StateEvent { state = state, time = time, methodName = methodName });
        }

        public float GetStateLength(string state)
        {
            return m_Lengths.Find(s => s.state == state)?.time ?? 1f;
        }

        /// <summary>
        /// layer is ignored because the stub keeps a single current state. Unity plays the state on
        /// that layer, or on the first layer holding it when layer is -1.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == CurrentState)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            m_Plays++;
            CurrentState = stateName;
            StateTime = normalizedTime * GetStateLength(stateName);
            m_Fired = new HashSet<StateEvent>(m_Events.FindAll(e => e.state == stateName && e.time < StateTime));
        }

        /// <summary>
        /// layerIndex is ignored and speed is always 1. Unity reports that layer's state with its
        /// actual speed.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = GetStateLength(CurrentState), speed = 1f };
        }

        private void Update()
        {
            if (CurrentState == null || m_Fired == null)
            {
                return;
            }
            StateTime += Time.deltaTime;
            int plays = m_Plays;
            foreach (var e in m_Events.FindAll(e => e.state == CurrentState && e.time <= StateTime && !m_Fired.Contains(e)))
            {
                m_Fired.Add(e);
                gameObject.SendMessage(e.methodName, SendMessageOptions.DontRequireReceiver);
                if (plays != m_Plays)
                {
                    break;
                }
            }
        }
    }
}

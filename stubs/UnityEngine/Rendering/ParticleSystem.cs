// Stand-in for the Unity engine's ParticleSystem: plays for its duration in game time and reports the stop (headless, no particles).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy,
        Callback
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
            public ParticleSystemStopAction stopAction { get => m_System.m_StopAction; set => m_System.m_StopAction = value; }
        }

        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private ParticleSystemStopAction m_StopAction;
        [NonSerialized] private float m_Time;

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            m_Time = 0f;
        }

        public void Stop()
        {
            if (isPlaying)
            {
                isPlaying = false;
                Stopped();
            }
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            isPlaying = false;
        }

        private void Update()
        {
            if (isPlaying && !m_Loop && (m_Time += Time.deltaTime) >= m_Duration)
            {
                Stop();
            }
        }

        private void Stopped()
        {
            if (m_StopAction == ParticleSystemStopAction.Disable)
            {
                gameObject.SetActive(false);
            }
            else if (m_StopAction == ParticleSystemStopAction.Destroy)
            {
                Destroy(gameObject);
            }
            else if (m_StopAction == ParticleSystemStopAction.Callback)
            {
                gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

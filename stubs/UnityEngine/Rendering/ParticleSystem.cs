// Stand-in for the Unity engine's ParticleSystem: plays for its duration in game time and reports the stop (headless, no particles).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopAction
    {
        None,
        Callback
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private ParticleSystemStopAction m_StopAction;
        [NonSerialized] private float m_Time;
        [NonSerialized] private bool m_Playing;

        // Plays on awake, once.
        private void OnEnable()
        {
            m_Playing = true;
            m_Time = 0f;
        }

        private void OnDisable()
        {
            m_Playing = false;
        }

        private void Update()
        {
            if (m_Playing && (m_Time += Time.deltaTime) >= m_Duration)
            {
                m_Playing = false;
                if (m_StopAction == ParticleSystemStopAction.Callback)
                {
                    gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}

// Stand-in for the Unity engine's VideoPlayer and VideoClip: playback advances in game time (headless, no frames decoded).
using System;
using UnityEngine;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        private double m_Length;
        private double m_FrameRate;

        public VideoClip(string name, double length, double frameRate = 30)
        {
            this.name = name;
            m_Length = length;
            m_FrameRate = frameRate;
        }

        public double length => m_Length;
        public double frameRate => m_FrameRate;
        public ulong frameCount => (ulong)Math.Round(m_Length * m_FrameRate);
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool playOnAwake = true;
        public bool isLooping;
        public double time;

        public bool isPlaying { get; private set; }
        public double length => clip != null ? clip.length : 0;
        public ulong frameCount => clip != null ? clip.frameCount : 0;

        public long frame
        {
            get => clip != null ? (long)Math.Min(Math.Floor(time * clip.frameRate), Math.Max(0, (double)clip.frameCount - 1)) : 0;
            set => time = clip != null ? value / clip.frameRate : 0;
        }

        public void Play()
        {
            isPlaying = clip != null;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Advances time by the frame's scaled delta and stops or wraps at the clip's end without
        /// decoding frames; Unity plays the decoded video.
        /// </summary>
        private void Update()
        {
            if (!isPlaying || length <= 0)
            {
                return;
            }
            time += Time.deltaTime;
            if (time >= length)
            {
                time = isLooping ? time % length : length;
                isPlaying = isLooping;
            }
        }
    }
}

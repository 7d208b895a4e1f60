// Stand-in for Unity's AudioClip and AudioSource, written for this project. No sound is made: a
// source holds its clip, volume and pitch, and Play makes it "playing" until the clip's length has
// run (at the pitch's rate) unless it loops.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        private AudioClip()
        {
        }

        /// <summary>Seconds.</summary>
        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip {name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f};
    }

    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> Playing = new List<AudioSource>();

        static AudioSource()
        {
            Engine.AfterUpdate += Advance;
            Engine.Resetting += Playing.Clear;
        }

        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;

        private float _time;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Math.Clamp(value, 0f, 1f);
        }

        public float pitch
        {
            get => m_Pitch;
            set => m_Pitch = value;
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public bool isPlaying => Playing.Contains(this);

        /// <summary>Plays the clip from its start; a disabled source or one without a clip stays silent, as in Unity.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled || m_Clip == null)
            {
                return;
            }

            _time = 0f;
            if (!Playing.Contains(this))
            {
                Playing.Add(this);
            }
        }

        public void Stop()
        {
            Playing.Remove(this);
            _time = 0f;
        }

        private void OnDisable() => Stop();

        // Sound runs on unscaled time, faster or slower with the pitch.
        private static void Advance()
        {
            foreach (var source in Playing.ToList())
            {
                if (!source || source.m_Clip == null)
                {
                    Playing.Remove(source);
                    continue;
                }

                source._time += Time.unscaledDeltaTime * Math.Abs(source.m_Pitch);
                float length = source.m_Clip.length;
                if (source._time >= length)
                {
                    if (!source.m_Loop)
                    {
                        Playing.Remove(source);
                    }
                    else
                    {
                        source._time = length > 0f ? source._time % length : 0f;
                    }
                }
            }
        }
    }
}

// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: nothing is heard; a source
// keeps clip, volume, pitch and loop, knows whether it plays, and records in Played what it played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        AudioClip m_clip;
        float m_volume = 1f;
        float m_pitch = 1f;
        bool m_loop;
        [NonSerialized] bool m_isPlaying;
        [NonSerialized] List<AudioClip> m_played;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Math.Max(0f, Math.Min(1f, value)); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool isPlaying { get { return m_isPlaying; } }

        // Host-readable: every clip started by Play or PlayOneShot, in order.
        public List<AudioClip> Played { get { return m_played ?? (m_played = new List<AudioClip>()); } }

        public void Play()
        {
            if (m_clip == null) return;
            m_isPlaying = true;
            Played.Add(m_clip);
        }

        public void Stop() { m_isPlaying = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) Played.Add(clip);
        }
    }

    public class AudioListener : Behaviour
    {
        static float s_volume = 1f;

        static AudioListener() { EngineHost.Host.Resetting += () => s_volume = 1f; }

        public static float volume { get { return s_volume; } set { s_volume = value; } }
    }
}

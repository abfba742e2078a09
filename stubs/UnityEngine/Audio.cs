// Stand-in for the engine's audio (UnityEngine, UnityEngine.Audio): clips with a name and a
// length, sources that keep time while "playing", mixers that keep their exposed values. Nothing
// is heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream argument is ignored here; in Unity it makes a clip that streams its data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        // Reads the length from a PCM WAV file's header; the clip is named after the file.
        internal static AudioClip FromWav(string file)
        {
            using BinaryReader r = new BinaryReader(File.OpenRead(file));
            r.ReadBytes(12);
            int channels = 1, rate = 44100, bits = 16, dataBytes = 0;
            while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
            {
                string id = new string(r.ReadChars(4));
                int size = r.ReadInt32();
                if (id == "fmt ")
                {
                    r.ReadInt16(); channels = r.ReadInt16(); rate = r.ReadInt32(); r.ReadInt32(); r.ReadInt16(); bits = r.ReadInt16();
                    r.BaseStream.Seek(size - 16, SeekOrigin.Current);
                }
                else if (id == "data") { dataBytes = size; break; }
                else r.BaseStream.Seek(size, SeekOrigin.Current);
            }
            return Create(Path.GetFileNameWithoutExtension(file), dataBytes / Math.Max(1, channels * bits / 8), channels, rate, false);
        }
    }

    // The time-keeping both kinds of source share.
    internal class Playback
    {
        private float startAt = -1, oneShotEnd = -1;
        public AudioClip clip;
        public bool loop;

        public void Play(float delay) { startAt = Time.time + delay; }
        public void PlayOneShot(AudioClip c) { oneShotEnd = Time.time + c.length; }
        public void Stop() { startAt = -1; oneShotEnd = -1; }

        public bool isPlaying =>
            Time.time < oneShotEnd - 1e-5f ||
            startAt >= 0 && !Object.IsNull(clip) && (loop || Time.time < startAt + clip.length - 1e-5f);

        public float time
        {
            get
            {
                if (startAt < 0 || Object.IsNull(clip)) return 0;
                float t = Math.Max(0, Time.time - startAt);
                return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
            }
        }
    }

    public class AudioSource : Behaviour, IEngineActivation
    {
        private readonly Playback m_Playback = new Playback();
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool spatialize;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public AudioClip clip { get => m_Playback.clip; set => m_Playback.clip = value; }
        public bool loop { get => m_Playback.loop; set => m_Playback.loop = value; }
        public bool isPlaying => m_Playback.isPlaying;
        /// <summary>
        /// Read-only here; in Unity setting AudioSource.time moves the playback position.
        /// </summary>
        public float time => m_Playback.time;

        public void Play() => m_Playback.Play(0);
        public void PlayDelayed(float delay) => m_Playback.Play(delay);
        public void Stop() => m_Playback.Stop();

        void IEngineActivation.OnActivated() { }
        void IEngineActivation.OnDeactivated() => Stop();
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer whose groups the host names; exposed parameters keep the values set.</summary>
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        public AudioMixer(params string[] groupPaths)
        {
            foreach (string p in groupPaths)
                m_Groups.Add(new AudioMixerGroup { name = p.Substring(p.LastIndexOf('/') + 1), path = p, audioMixer = this });
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            m_Groups.Where(g => g.path.Contains(subPath, StringComparison.Ordinal)).ToArray();

        /// <summary>
        /// Any name is stored and true is always returned; Unity's SetFloat returns false for a
        /// name that is not an exposed parameter of the mixer, and its GetFloat reports the mixer's
        /// own value for an exposed parameter never set, where this stub returns false.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        internal string path;
        public AudioMixer audioMixer { get; internal set; }
    }
}

// Stand-in for Unity's audio (UnityEngine.AudioClip, AudioSource, AudioListener, AudioSettings): no sound, only the
// play position, which advances in game time.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples, frequency = 44100, channels = 1;
        float[] data_ = new float[0];
        public float length { get { return (float)samples / frequency; } }

        public bool GetData(float[] data, int offsetSamples)
        {
            int from = offsetSamples * channels;
            Array.Copy(data_, from, data, 0, Math.Max(0, Math.Min(data.Length, data_.Length - from)));
            return true;
        }

        // Reads a PCM WAV file (8 or 16 bit): format from the "fmt " chunk, samples from the "data" chunk.
        internal static AudioClip FromWavFile(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            AudioClip c = new AudioClip();
            int bits = 16;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                p += 8;
                if (id == "fmt ")
                {
                    c.channels = BitConverter.ToInt16(b, p + 2);
                    c.frequency = BitConverter.ToInt32(b, p + 4);
                    bits = BitConverter.ToInt16(b, p + 14);
                }
                else if (id == "data")
                {
                    int n = Math.Min(size, b.Length - p) / (bits / 8);
                    c.data_ = new float[n];
                    for (int i = 0; i < n; i++)
                        c.data_[i] = bits == 8 ? (b[p + i] - 128) / 128f : BitConverter.ToInt16(b, p + 2 * i) / 32768f;
                }
                p += size + (size & 1);
            }
            c.samples = c.data_.Length / c.channels;
            return c;
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// This is game time here, so it stops whenever game time stops; Unity's DSP clock runs
        /// with the audio system.
        /// </summary>
        public static double dspTime { get { return Time.time; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pan;
        public bool loop, playOnAwake = true;
        public int priority = 128;
        float time_;
        bool playing_;
        double start_, end_ = double.MaxValue;

        public bool isPlaying { get { return playing_; } }
        public float time { get { return time_; } }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time_ * clip.frequency); }
            set { time_ = clip == null ? 0 : (float)value / clip.frequency; }
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayScheduled(double dspTime) { playing_ = clip != null; start_ = dspTime; end_ = double.MaxValue; }
        public void SetScheduledEndTime(double dspTime) { end_ = dspTime; }
        public void Pause() { playing_ = false; }
        public void Stop() { playing_ = false; time_ = 0; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            if (!playing_) return;
            double now = AudioSettings.dspTime;
            if (now >= end_) { playing_ = false; return; }
            if (now < start_) return;
            // The play position follows the host's frame steps here, rather than an audio clock as
            // in Unity.
            time_ += Time.deltaTime;
            if (time_ < clip.length) return;
            if (loop && clip.length > 0) time_ %= clip.length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
    }
}

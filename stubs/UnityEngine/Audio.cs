// Stand-in for Unity's audio: clips hold samples, a source plays them in game time (nothing is
// heard), and one stand-in microphone records silence for the length asked.
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN,
        WAV,
        MPEG,
        OGGVORBIS
    }

    public enum AudioSpeakerMode
    {
        Mono = 1,
        Stereo = 2
    }

    public class AudioClip : Object
    {
        internal float[] data;
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public int samples
        {
            get { return data.Length / Math.Max(1, channels); }
        }

        public float length
        {
            get { return (float)samples / frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                int j = offsetSamples * channels + i;
                // Reads past the end give zeros here; Unity wraps a read that runs over the end
                // back to the clip's start.
                buffer[i] = j < data.Length ? data[j] : 0f;
            }
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            // Writes past the end are cut off here instead of wrapping to the start as in Unity.
            Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        float playingUntil = -1f;
        /// <summary>The clips played, in order.</summary>
        public readonly System.Collections.Generic.List<AudioClip> played = new System.Collections.Generic.List<AudioClip>();

        public bool isPlaying
        {
            get { return Time.time < playingUntil; }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
                return;
            played.Add(clip);
            playingUntil = Math.Max(playingUntil, Time.time + (clip.data == null ? 0f : clip.length));
        }

        public void Stop()
        {
            playingUntil = -1f;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public static class AudioSettings
    {
        public static int outputSampleRate
        {
            // Fixed here; Unity reports the output device's rate.
            get { return 48000; }
        }

        public static AudioSpeakerMode speakerMode
        {
            get { return AudioSpeakerMode.Stereo; }
        }
    }

    /// <summary>A device: one stand-in microphone that records silence.</summary>
    public static class Microphone
    {
        static AudioClip recording;
        static float startTime;

        public static string[] devices
        {
            get { return new[] { "Stand-in microphone" }; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            // loop is ignored: recording stops at the clip's end, where Unity with loop set wraps
            // around.
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            startTime = Time.time;
            return recording;
        }

        public static bool IsRecording(string deviceName)
        {
            return recording != null && GetPosition(deviceName) < recording.samples;
        }

        public static int GetPosition(string deviceName)
        {
            if (recording == null)
                return 0;
            return Math.Min(recording.samples, (int)((Time.time - startTime) * recording.frequency));
        }

        public static void End(string deviceName)
        {
            recording = null;
        }
    }
}

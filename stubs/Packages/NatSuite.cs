// Stand-in for NatSuite.Recorders (NatCorder), a paid asset: a working replacement that hands the
// frames and samples it is given to Debian's ffmpeg and returns the MP4's path. The renderer is not
// rebuilt, so a camera's frames are blank; the listener's samples are silence.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using NatSuite.Recorders.Clocks;
using UnityEngine;

namespace NatSuite.Recorders
{
    public interface IMediaRecorder
    {
        (int width, int height) frameSize { get; }
        void CommitFrame(byte[] pixelBuffer, long timestamp);
        void CommitSamples(float[] sampleBuffer, long timestamp);
        Task<string> FinishWriting();
    }

    public class MP4Recorder : IMediaRecorder
    {
        readonly int width, height, frameRate, sampleRate, channelCount;
        readonly string videoPath = Path.Combine(Path.GetTempPath(), "recording_" + Guid.NewGuid().ToString("N"));
        readonly Process encoder;
        readonly List<float> samples = new List<float>();
        long frames;

        public MP4Recorder(int width, int height, float frameRate, int sampleRate, int channelCount, int videoBitRate = 10000000, int keyframeInterval = 3)
        {
            this.width = width;
            this.height = height;
            this.frameRate = (int)frameRate;
            this.sampleRate = sampleRate;
            this.channelCount = channelCount;
            string args = "-hide_banner -loglevel error -y -f rawvideo -pix_fmt rgba -s " + width + "x" + height + " -r " + this.frameRate
                + " -i - -c:v libx264 -pix_fmt yuv420p -b:v " + videoBitRate + " -g " + (keyframeInterval * this.frameRate) + " \"" + videoPath + "_video.mp4\"";
            encoder = Process.Start(new ProcessStartInfo("ffmpeg", args) { RedirectStandardInput = true, UseShellExecute = false });
        }

        public (int width, int height) frameSize
        {
            get { return (width, height); }
        }

        /// <summary>One RGBA frame; a frame is repeated or dropped to keep the frame rate at its timestamp.</summary>
        public void CommitFrame(byte[] pixelBuffer, long timestamp)
        {
            // Frames are laid at a fixed rate rather than at their own timestamps as in NatCorder:
            // at 30 fps, a timestamp of 100,000,000 ns gives due = 3 + 1 = 4, so the buffer is
            // written until four frames exist.
            long due = timestamp * frameRate / 1000000000L + 1;
            while (frames < due)
            {
                encoder.StandardInput.BaseStream.Write(pixelBuffer, 0, pixelBuffer.Length);
                frames++;
            }
        }

        public void CommitSamples(float[] sampleBuffer, long timestamp)
        {
            samples.AddRange(sampleBuffer);
        }

        /// <summary>Finishes the file before it returns.</summary>
        public Task<string> FinishWriting()
        {
            return Task.FromResult(Finish());
        }

        string Finish()
        {
            encoder.StandardInput.Close();
            encoder.WaitForExit();
            string output = videoPath + ".mp4";
            string raw = videoPath + ".f32";
            var bytes = new byte[samples.Count * 4];
            Buffer.BlockCopy(samples.ToArray(), 0, bytes, 0, bytes.Length);
            File.WriteAllBytes(raw, bytes);
            string args = "-hide_banner -loglevel error -y -i \"" + videoPath + "_video.mp4\" -f f32le -ar " + sampleRate + " -ac " + channelCount
                + " -i \"" + raw + "\" -c:v copy -c:a aac -shortest \"" + output + "\"";
            using (Process mux = Process.Start(new ProcessStartInfo("ffmpeg", args) { UseShellExecute = false }))
                mux.WaitForExit();
            File.Delete(raw);
            File.Delete(videoPath + "_video.mp4");
            return output;
        }
    }
}

namespace NatSuite.Recorders.Clocks
{
    public interface IClock
    {
        long timestamp { get; }
    }

    /// <summary>Nanoseconds of game time since the clock was made.</summary>
    public class RealtimeClock : IClock
    {
        readonly float start = Time.time;

        public long timestamp
        {
            // Game time, which stops whenever Time.time stops; NatCorder's RealtimeClock counts
            // wall-clock time with a stopwatch.
            get { return (long)((Time.time - start) * 1e9); }
        }
    }
}

namespace NatSuite.Recorders.Inputs
{
    /// <summary>Feeds the recorder from a script on the recorded object, once a frame.</summary>
    public class InputFeed : MonoBehaviour
    {
        internal Action feed;

        void Update()
        {
            feed?.Invoke();
        }
    }

    public class CameraInput : IDisposable
    {
        readonly InputFeed feedScript;

        public CameraInput(IMediaRecorder recorder, IClock clock, params Camera[] cameras)
        {
            var blank = new byte[recorder.frameSize.width * recorder.frameSize.height * 4];
            // Only the first camera gets the feed, where NatCorder's CameraInput renders every
            // camera it is given.
            feedScript = cameras[0].gameObject.AddComponent<InputFeed>();
            feedScript.feed = () => recorder.CommitFrame(blank, clock.timestamp);
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(feedScript);
        }
    }

    public class AudioInput : IDisposable
    {
        readonly InputFeed feedScript;

        public AudioInput(IMediaRecorder recorder, IClock clock, AudioListener audioListener)
        {
            int channels = (int)AudioSettings.speakerMode;
            feedScript = audioListener.gameObject.AddComponent<InputFeed>();
            feedScript.feed = () => recorder.CommitSamples(new float[(int)(AudioSettings.outputSampleRate * Time.deltaTime) * channels], clock.timestamp);
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(feedScript);
        }
    }
}

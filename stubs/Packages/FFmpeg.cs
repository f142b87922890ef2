// Stand-in for the FFmpeg asset (FFmpegParser, FFmpegCommands, DecodeEncodeData, ProgressView),
// which no registry serves: a working replacement that runs Debian's ffmpeg (the caller waits for
// it) and reports start, progress, success or failure and the end to the handler, on the main
// thread, from the next frame on.
using System.Collections.Concurrent;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace FFmpeg
{
    public interface IFFmpegHandler
    {
        void OnStart();
        void OnProgress(string message);
        void OnSuccess(string message);
        void OnFailure(string message);
        void OnFinish();
    }

    public class DecodeEncodeData
    {
        public string inputPath;
        public string soundPath;
        public string outputPath;
        public int fps;
    }

    public static class FFmpegParser
    {
        public static IFFmpegHandler Handler;
        static readonly ConcurrentQueue<Action<IFFmpegHandler>> events = new ConcurrentQueue<Action<IFFmpegHandler>>();

        internal static void Post(Action<IFFmpegHandler> e)
        {
            events.Enqueue(e);
        }

        /// <summary>Hands the queued reports to the handler; called each frame from the main thread.</summary>
        public static void Dispatch()
        {
            while (events.TryDequeue(out Action<IFFmpegHandler> e))
                if (Handler != null)
                    e(Handler);
        }
    }

    public static class FFmpegCommands
    {
        /// <summary>Encodes the numbered pictures at config.fps into config.outputPath, with the sound when asked.</summary>
        public static void Encode(DecodeEncodeData config, bool withSound)
        {
            string args = "-y -framerate " + config.fps + " -i \"" + config.inputPath + "\"";
            if (withSound)
                args += " -i \"" + config.soundPath + "\" -c:a aac";
            args += " -c:v libx264 -pix_fmt yuv420p -vf scale=trunc(iw/2)*2:trunc(ih/2)*2 \"" + config.outputPath + "\"";
            Run(args);
        }

        internal static void Run(string args)
        {
            FFmpegParser.Post(h => h.OnStart());
            var psi = new ProcessStartInfo("ffmpeg", "-hide_banner -nostdin " + args) { RedirectStandardError = true, UseShellExecute = false };
            Process p;
            try
            {
                p = Process.Start(psi);
            }
            catch (Exception e)
            {
                FFmpegParser.Post(h => h.OnFailure(e.Message));
                FFmpegParser.Post(h => h.OnFinish());
                return;
            }
            string line, last = "";
            while ((line = p.StandardError.ReadLine()) != null)
            {
                last = line;
                string progress = line;
                if (line.StartsWith("frame="))
                    FFmpegParser.Post(h => h.OnProgress(progress));
            }
            p.WaitForExit();
            bool ok = p.ExitCode == 0;
            FFmpegParser.Post(h =>
            {
                if (ok)
                    h.OnSuccess("Done");
                else
                    h.OnFailure(last);
            });
            FFmpegParser.Post(h => h.OnFinish());
        }
    }
}

namespace FFmpeg.Demo
{
    /// <summary>Shows what ffmpeg reports in its text.</summary>
    public class ProgressView : MonoBehaviour, IFFmpegHandler
    {
        public Text output;
        public bool running;

        void Update()
        {
            FFmpegParser.Dispatch();
        }

        public void OnStart()
        {
            running = true;
            output.text = "Started";
        }

        public void OnProgress(string message)
        {
            output.text = message;
        }

        public void OnSuccess(string message)
        {
            output.text = "Success: " + message;
        }

        public void OnFailure(string message)
        {
            output.text = "Failure: " + message;
        }

        public void OnFinish()
        {
            running = false;
            UnityEngine.Debug.Log("FFmpeg: " + output.text);
        }
    }
}

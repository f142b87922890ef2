/*
 * Exercises film making and recording on an opened project. Photos are copied into a numbered
 * sequence in timeline order and encoded with the project's wav into film.mp4, and playback can
 * also be recorded to that file. Two small demo components are checked as they react to enable and
 * collision. Results are read through ffprobe, run as an outside process, so it must be on the
 * path.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using FFmpeg.Demo;
using FFmpeg.Demo.REC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class VideoTests
{
    static string Probe(string file, string entries)
    {
        // Asks ffprobe for the given entries as CSV without key names, one value per line for each
        // stream, and returns the trimmed output.
        var psi = new ProcessStartInfo("ffprobe", "-v error -show_entries " + entries + " -of csv=p=0 \"" + file + "\"") { RedirectStandardOutput = true };
        using (Process p = Process.Start(psi))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }
    }

    [Fact]
    public void TheFilmIsMadeFromThePhotosInTimelineOrderWithTheSoundtrack()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            string project = s.SaveFolder + "/film0";
            // An unplayable film.mp4 already exists, so the probes below only pass once the new
            // film has been written over it.
            File.WriteAllText(project + "/film.mp4", "old");
            // One second of mono silence at 48 kHz gives the film its audio stream.
            SavWav.Save(project + "/film.wav", AudioClip.Create("s", 48000, 1, 48000, false));
            s.Do("key DownArrow", "key V", "key DownArrow", "click 翻转", "key UpArrow", "click insertCamera", "click btnsetup", "set inputfps 24");
            ProgressView view = Session.Obj("ProgressView").GetComponent<ProgressView>();
            s.Do("click btnpublish", "click Copymovepic");
            Slider slider = Session.Obj("Copyslider").GetComponent<Slider>();
            Assert.Equal(3, slider.maxValue);
            // Copying runs across frames, so just after the click the slider stands at 1 or 2 of 3
            // rather than at the end.
            Assert.InRange(slider.value, 1, 2);
            Session.WaitFor(() => view.output.text != null && !view.running && view.output.text.StartsWith("Success"));
            Assert.StartsWith("Success", view.output.text);
            // The sequence follows the timeline 0, -1, 2, 1, so its file 00001 holds photo 2, and
            // the -1 cell adds no image, leaving three frames.
            Assert.Equal(File.ReadAllBytes(project + "/拍摄图/2.jpg"), File.ReadAllBytes(project + "/序列图/00001.jpg"));
            Assert.Equal("video\naudio", Probe(project + "/film.mp4", "stream=codec_type").Replace("\r", ""));
            Assert.Equal("3", Probe(project + "/film.mp4", "stream=nb_frames").Split('\n')[0]);
            // The frame rate is the 24 fps set in the setup panel before publishing.
            Assert.Equal("24/1", Probe(project + "/film.mp4", "stream=r_frame_rate").Split('\n')[0]);
            Assert.Equal(new[] { 0, -1, 2, 1 }, Session.Timeline());
            s.Do("key Return", "key Return");
            Assert.Equal(new[] { 0, 3, -1, 2, 1 }, Session.Timeline());

            s.Do("key Backspace", "click Copymovepic");
            // The second run waits on the slider because the view still reads Success from the
            // first run; three frames again shows that Backspace removed the frame added with
            // Return.
            Session.WaitFor(() => slider.value == 3);
            s.Do("wait 0.1");
            Assert.Equal("3", Probe(project + "/film.mp4", "stream=nb_frames").Split('\n')[0]);
        }
    }

    [Fact]
    public void ThePlaybackIsRecordedToTheProjectsVideo()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            string video = s.SaveFolder + "/film0/film.mp4";
            NatCorderVideo natcorder = Session.Obj("Publish").GetComponent<NatCorderVideo>();
            natcorder.videoWidth = 320;
            natcorder.videoHeight = 180;
            s.Do("key End", "click btnpublish", "click CreatVideo");
            // Starting the recording moves playback back to the first cell, even though End was
            // pressed just before.
            Assert.Equal(0, PlayerScrollerController.cellindexmid);
            Session.WaitFor(() => File.Exists(video));
            Assert.Contains("OpenURL: " + s.SaveFolder + "/film0", Engine.Log);
            Assert.Contains("video", Probe(video, "stream=codec_type"));
        }
    }

    [Fact]
    public void TheDemoPartsSetTheirFieldAndBounceTheBall()
    {
        using (var s = new Session())
        {
            var go = new GameObject("field");
            var init = go.AddComponent<DefaultFieldInitializer>();
            init.placeholder = go.AddComponent<Text>();
            init.placeholder.text = "out.mp4";
            init.setter = new DefaultFieldInitializer.SetEvent();
            string set = null;
            init.setter.AddListener(v => set = v);
            go.SetActive(false);
            go.SetActive(true);
            // AddComponent enabled the field before its setter was set, so it is turned off and on
            // again to run the enable step with the listener in place.
            Assert.Equal("out.mp4", set);

            var ball = new GameObject("ball");
            var demo = ball.AddComponent<RecDemoBall>();
            demo.source = ball.AddComponent<AudioSource>();
            demo.body = ball.AddComponent<Rigidbody>();
            demo.ballHitSound = AudioClip.Create("hit", 10, 1, 48000, false);
            ball.SendMessage("OnCollisionEnter", new Collision());
            ball.SendMessage("OnCollisionEnter", new Collision());
            // Each collision plays the hit sound once, and the ball's upward speed is set to 20.
            Assert.Equal(2, demo.source.played.Count);
            Assert.Equal(20f, demo.body.velocity.y);
        }
    }
}

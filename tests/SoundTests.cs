/*
 * Tests recording, importing and deleting sounds, turning speech into a subtitle, editing
 * subtitles and exporting them as SRT, and reloading sounds on reopen. Frame reads a cell of the
 * live timeline. Tone writes a known wav into the session folder, which tests copy into 录音 as a
 * recorded sound.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests
{
    static PlayerData Frame(int i)
    {
        return PlayerScrollerController._instance._data[i];
    }

    /// <summary>
    /// Writes 0.5 s of mono tone to tone.wav: 24000 samples at 48000 Hz. Each block of 100 samples
    /// ramps from 0 to 0.3 over the first 50 and then holds 0.3; sample 25 is 0.15. The pattern
    /// repeats 480 times a second.
    /// </summary>
    static string Tone(Session s)
    {
        AudioClip clip = AudioClip.Create("tone", 24000, 1, 48000, false);
        clip.SetData(Enumerable.Range(0, 24000).Select(i => 0.3f * Mathf.Clamp01(i % 100 / 50f)).ToArray(), 0);
        string path = Path.Combine(s.Folder, "tone.wav");
        SavWav.Save(path, clip);
        return path;
    }

    [Fact]
    public void RecordingCountsDownRecordsWithPlaybackAndStopsOnTheSecondPress()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(24);
            // record counts down 3, 2, 1 in txttips, one second apart, then shows 开始 while
            // recording and playing run together. The tip clears later.
            s.Do("key R", "click record");
            Assert.Equal("3", Session.Text("txttips"));
            s.Do("wait 1");
            Assert.Equal("2", Session.Text("txttips"));
            s.Do("wait 1");
            Assert.Equal("1", Session.Text("txttips"));
            s.Do("wait 1.1");
            Assert.Equal("开始", Session.Text("txttips"));
            Assert.True(Uisoundset.isRecording);
            Assert.True(Session.Obj("PlayControl").GetComponent<Uiplaycontrol>().isplaying);
            s.Do("wait 1.4");
            Assert.True(string.IsNullOrEmpty(Session.Text("txttips")));
            int reached = PlayerScrollerController.cellindexmid;
            s.Do("click record");
            Assert.False(Uisoundset.isRecording);
            // The middle may move one more cell between reading it and the click, so the length on
            // frame 0 is the reached cell or one more. timelength is that length over 12 fps; 17
            // frames give 1.42.
            Assert.InRange(Frame(0).DvalueFrames, reached, reached + 1);
            Assert.True(Frame(0).isclip);
            Assert.True(File.Exists(s.SaveFolder + "/film0/录音/0.wav"));
            Assert.Equal("0.wav", Session.Text("uisoundset/name"));
            Assert.Equal("0", Session.Text("uisoundset/from"));
            Assert.Equal(Frame(0).DvalueFrames.ToString(), Session.Text("uisoundset/to"));
            Assert.Equal((Frame(0).DvalueFrames / 12f).ToString("F2"), Session.Text("timelength"));
            Assert.True(Session.Shown("Container/0/imgclip"));

            s.Do("click playaudio");
            Assert.Contains(Frame(0).clip, Session.Obj("PlayAudio").GetComponent<AudioSource>().played);
            s.Do("click delet");
            Assert.False(File.Exists(s.SaveFolder + "/film0/录音/0.wav"));
            Assert.False(Frame(0).isclip);
        }
    }

    [Fact]
    public void RecordingStopsByItselfAtTheEndOfTheSequenceTime()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            // Without a second press, recording has stopped by 5.2 s with a length of 3 frames and
            // a clip of 96000 samples, 2 s at 48000 Hz.
            s.Do("key R", "click record", "wait 5.2");
            Assert.False(Uisoundset.isRecording);
            Assert.Equal(3, Frame(0).DvalueFrames);
            Assert.Equal(2 * 48000, Frame(0).clip.samples);
        }
    }

    [Fact]
    public void ImportedWavIsCopiedAndTurnedIntoASubtitle()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            File.Copy(Tone(s), s.SaveFolder + "/film0/录音/2.wav");
            Frame(2).isclip = true;
            string speech = Path.Combine(s.Folder, "hello.wav");
            // espeak-ng, run as an outside process, speaks hello world into hello.wav for the
            // speech check. Frame 2 already carries the tone in 2.wav.
            System.Diagnostics.Process.Start("espeak-ng", "-v en-us+m1 -s 150 -w \"" + speech + "\" \"hello world\"").WaitForExit();
            s.Answers.Enqueue(speech);
            // The middle goes to 2 and back to 1, so the import lands on frame 1 as 1.wav.
            s.Do("key DownArrow", "key DownArrow", "key R", "key UpArrow", "click import", "wait 0.1");
            Assert.True(Frame(1).isclip);
            Assert.NotNull(Frame(1).clip);
            Assert.True(Session.Shown("Container/1/imgclip"));
            Assert.True(File.Exists(s.SaveFolder + "/film0/录音/1.wav"));

            s.Do("click btnAsr");
            Assert.Equal("转换成功", Session.Text("btnAsr/Text"));
            Assert.Equal("hello world", Frame(1).subtitle);

            // Deleting frame 1's sound leaves 2.wav in place. Converting that tone then reports
            // 转换失败.
            s.Do("click delet");
            Assert.False(File.Exists(s.SaveFolder + "/film0/录音/1.wav"));
            Assert.True(File.Exists(s.SaveFolder + "/film0/录音/2.wav"));

            s.Do("key DownArrow", "click btnAsr");
            Assert.Equal("转换失败", Session.Text("btnAsr/Text"));
        }
    }

    [Fact]
    public void SubtitlesAreStoredShownAlongTheTimelineAndExported()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(5);
            s.Do("key DownArrow", "key R", "click btnOpenSubpage");
            Assert.True(Session.Shown("subEditpage"));
            Assert.Equal("1", Session.Text("fromeditTxt"));
            string font = Font.GetOSInstalledFontNames().Last();
            // A subtitle from 1 to toeditTxt 3 gives length 2, saved as endframe 2, and the chosen
            // font is stored in the project data.
            s.Do("set subtitleEditText hello", "set toeditTxt 3", "gui " + font, "click btneditSUbOk");
            Assert.Equal("hello", Frame(1).subtitle);
            Assert.Equal(2, Frame(1).DvalueFrames);
            Assert.Equal(font, GameManager.myprojectdata.fontName);
            Assert.Contains("\"endframe\": 2", File.ReadAllText(s.SaveFolder + "/film0/项目序列.json"));

            s.Do("key DownArrow");
            Assert.Equal(1, PlayerScrollerController.cellindexmid);
            // The subtitle spans frames 1 to 3, so cell 3 still shows hello and cell 4 shows
            // nothing.
            s.Do("click btnpublish", "key Home", "key DownArrow", "key DownArrow", "key DownArrow");
            Assert.Equal("hello", Session.Text("subtitle"));
            s.Do("key DownArrow");
            Assert.Null(Session.Text("subtitle"));

            s.Do("gui " + font);
            Assert.Equal(font, Session.Obj("subtitle").GetComponent<Text>().font.name);

            s.Do("click ExportSrtMethos");
            // At 12 fps, frame 1 starts the entry at 1/12 s, 083 ms, and frame 3 ends it at 3/12
            // s, 250 ms. At 10 fps, frames 1 to 18 give 100 ms and 1800 ms. The file is named
            // after the project title.
            Assert.Equal(new[] { "1", "00:00:00,083-->00:00:00,250", "hello", "" }, File.ReadAllLines(s.SaveFolder + "/film0/film.txt"));

            s.Do("click btnsetup", "set inputfps 10", "key Home", "key DownArrow", "key R", "click btnOpenSubpage", "set toeditTxt 18", "click btneditSUbOk", "click btnpublish", "click ExportSrtMethos");
            Assert.Equal("00:00:00,100-->00:00:01,800", File.ReadAllLines(s.SaveFolder + "/film0/film.txt")[1]);
        }
    }

    [Fact]
    public void ReopeningLoadsTheMarkedSoundsAndDropsTheMissingOnes()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            // Only frame 0 has a wav. After SaveList and reopening, it loads the 24000-sample
            // tone, while frame 2's mark is dropped and its clip icon hidden.
            File.Copy(Tone(s), s.SaveFolder + "/film0/录音/0.wav");
            Frame(0).isclip = true;
            Frame(2).isclip = true;
            PlayerScrollerController._instance.SaveList();
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2", "click 0/OpenProject", "wait 0.5");
            Assert.Equal(24000, Frame(0).clip.samples);
            Assert.False(Frame(2).isclip);
            Assert.False(Session.Shown("Container/2/imgclip"));
        }
    }
}

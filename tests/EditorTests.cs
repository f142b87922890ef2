/*
 * Exercises the editing screen: loading a project, moving the middle cell, selections, PicEditor
 * cell edits, the camera cell, grid and onion skin, play control, set-up, panel switching and
 * quitting. Most tests start from OpenProjectWithFrames, so the timeline is pictures 0 to n-1
 * followed by the camera cell. Session.Timeline reports that cell as -1, and the middle position
 * is read from PlayerScrollerController.cellindexmid.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    static Texture Preview()
    {
        return Session.Obj("previewRaw").GetComponent<RawImage>().texture;
    }

    [Fact]
    public void OpeningLoadsTheFramesThatStillHavePicturesAndAppendsTheCamera()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2");
            // After leaving the editor, film0 is overwritten with four hand-made frames and
            // preview 2 is removed. Opening then drops frame 2 and gives 0,1,3 plus the camera
            // cell.
            Session.MakeFrames(s.SaveFolder + "/film0", 4);
            File.Delete(s.SaveFolder + "/film0/预览图/2.jpg");
            s.Do("click 0/OpenProject", "wait 0.5");

            foreach (string folder in new[] { "拍摄图", "预览图", "序列图", "录音" })
                Assert.True(Directory.Exists(s.SaveFolder + "/film0/" + folder));
            Assert.Equal(new[] { 0, 1, 3, -1 }, Session.Timeline());
            // The third cell, picture 3, shows position 2. The times follow from 3 frames at 12
            // fps: 3/12 is 0.25.
            Assert.Equal("2", Session.Text("Container/2/textposindex"));
            Assert.Equal("12", Session.Text("fps"));
            Assert.Equal("0/3", Session.Text("current frame"));
            Assert.Equal("0.00/0.25", Session.Text("currenttime"));
        }
    }

    [Fact]
    public void KeysAndButtonsMoveTheMiddleCell()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(4);
            var data = PlayerScrollerController._instance._data;
            // There are five cells, 0 to 3 and the camera at 4. DownArrow and Keypad2 each step
            // one ahead, to 2.
            s.Do("key DownArrow", "key Keypad2");
            Assert.Equal("2/4", Session.Text("current frame"));
            Assert.Same(data[2].texSst, Preview());
            Assert.Equal("2", Session.Text("Container/2/picnameindex"));
            s.Do("key End");
            Assert.Equal(4, PlayerScrollerController.cellindexmid);
            // The camera cell's preview is the texture named imgalpzero. Keypad4 and Keypad6 jump
            // to the first and last cells.
            Assert.Equal("imgalpzero", Preview().name);
            s.Do("key Keypad4");
            Assert.Equal(0, PlayerScrollerController.cellindexmid);
            s.Do("key Keypad6");
            Assert.Equal(4, PlayerScrollerController.cellindexmid);
            s.Do("key UpArrow", "key Keypad1");
            // UpArrow and Keypad1 each step back one, to 2. The time reads 2/12 rounded to 0.17
            // over 4/12 rounded to 0.33.
            Assert.Equal("0.17/0.33", Session.Text("currenttime"));
            s.Do("click 第一帧");
            Assert.Equal(0, PlayerScrollerController.cellindexmid);
            s.Do("click 最后一帧");
            Assert.Equal(4, PlayerScrollerController.cellindexmid);
            // 拍摄帧 jumps from the first cell straight to the camera cell at 4.
            s.Do("key Home", "click 拍摄帧");
            Assert.Equal(4, PlayerScrollerController.cellindexmid);
        }
    }

    [Fact]
    public void SelectionStretchesShrinksAndReturnsToItsAnchor()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            // Escape anchors the selection at position 1, and two DownArrows stretch it to 1,2,3.
            // UpArrows shrink it back to the anchor and then past it to 0,1. V clears it.
            s.Do("key Keypad2", "key Escape", "key DownArrow", "key DownArrow");
            Assert.Equal("1,2,3", Session.Marks());
            s.Do("key UpArrow");
            Assert.Equal("1,2", Session.Marks());
            s.Do("key UpArrow", "key UpArrow");
            Assert.Equal("0,1", Session.Marks());
            s.Do("key V");
            Assert.Equal("", Session.Marks());

            // Selecting from the camera cell at 3 and stepping out and back leaves only 3 marked,
            // with no error logged. Clicking previewRaw then clears the marks.
            s.Do("key End", "key V", "key UpArrow", "key DownArrow");
            Assert.Equal("3", Session.Marks());
            Assert.Empty(Engine.Errors);
            Assert.True(Session.Shown("PicEditor"));
            s.Do("click previewRaw");
            Assert.Equal("", Session.Marks());
        }
    }

    [Fact]
    public void PicEditorCopiesCutsPastesDeletesReversesAndUndoes()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(4);
            // Selecting 1 and 2 and copying puts the count 2 in 粘贴提示. Pasting with the middle on 3
            // inserts the copy before it, saves the new order to 项目序列.json and clears the hint.
            s.Do("key Keypad2", "key V", "key DownArrow", "click 复制");
            Assert.Equal("2", Session.Text("粘贴提示"));
            s.Do("key DownArrow", "click 粘贴");
            Assert.Equal(new[] { 0, 1, 2, 1, 2, 3, -1 }, Session.Timeline());
            Assert.Equal("0,1,2,1,2,3,-1", s.SavedTimeline());
            Assert.Equal("", Session.Text("粘贴提示"));

            s.Do("key LeftControl+Z");
            Assert.Equal(new[] { 0, 1, 2, 3, -1 }, Session.Timeline());

            // Reversing a selection of the first two cells swaps them to 1,0. Keypad7 then removes
            // those two and keeps them for pasting, showing 2 in the hint. After Ctrl+Z, Keypad9
            // pastes them again in front of picture 2.
            s.Do("key Home", "key Escape", "key Keypad2", "click 翻转");
            Assert.Equal(new[] { 1, 0, 2, 3, -1 }, Session.Timeline());
            s.Do("key Escape", "key Keypad2", "key Keypad7");
            Assert.Equal(new[] { 2, 3, -1 }, Session.Timeline());
            Assert.Equal("2", Session.Text("粘贴提示"));
            s.Do("key LeftControl+Z");
            Assert.Equal(new[] { 1, 0, 2, 3, -1 }, Session.Timeline());
            s.Do("key Keypad9");
            Assert.Equal(new[] { 1, 0, 1, 0, 2, 3, -1 }, Session.Timeline());

            // After Keypad5, Escape and UpArrow select picture 3, the one before the camera cell,
            // and 删除 removes it and saves. Keypad8 copies one cell, putting 1 in the hint, and 清空
            // empties the hint.
            s.Do("key Keypad5", "key Escape", "key UpArrow", "click 删除");
            Assert.Equal(new[] { 1, 0, 1, 0, 2, -1 }, Session.Timeline());
            Assert.Equal("1,0,1,0,2,-1", s.SavedTimeline());
            s.Do("key Escape", "key UpArrow", "key Keypad8");
            Assert.Equal("1", Session.Text("粘贴提示"));
            s.Do("click 清空");
            Assert.Equal("", Session.Text("粘贴提示"));
        }
    }

    [Fact]
    public void CameraCellMovesAndBackspaceRemovesTheFrameBeforeIt()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(3);
            // insertCamera moves the camera cell to just after middle cell 1. Insert from the
            // first cell moves it after cell 0, and Backspace removes the frame right before it.
            // Keypad5 then KeypadMultiply puts the camera cell back at the end.
            s.Do("key DownArrow", "click insertCamera");
            Assert.Equal(new[] { 0, 1, -1, 2 }, Session.Timeline());
            s.Do("key Home", "key Insert");
            Assert.Equal(new[] { 0, -1, 1, 2 }, Session.Timeline());
            s.Do("key Backspace");
            Assert.Equal(new[] { -1, 1, 2 }, Session.Timeline());
            s.Do("key Keypad5", "key KeypadMultiply");
            Assert.Equal(new[] { 1, 2, -1 }, Session.Timeline());
        }
    }

    [Fact]
    public void GridAndOnionSkinShowAndHide()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(2);
            Assert.False(Session.Shown("grid"));
            // 参考网格 shows the grid and Minus hides it. btnycp shows the onion skin with frame 1's
            // texture.
            s.Do("click 参考网格");
            Assert.True(Session.Shown("grid"));
            s.Do("key Minus");
            Assert.False(Session.Shown("grid"));
            s.Do("click btnycp");
            Assert.True(Session.Shown("ycpimg"));
            Assert.Same(PlayerScrollerController._instance._data[1].texSst, Session.Obj("ycpimg").GetComponent<RawImage>().texture);
            // Once Backspace has removed both frames, the onion skin falls back to imgalpzero
            // without errors, and the counter reads 0/0.
            s.Do("key Equals", "key Backspace", "key Backspace", "click btnycp", "key End");
            Assert.Empty(Engine.Errors);
            Assert.Equal("imgalpzero", Session.Obj("ycpimg").GetComponent<RawImage>().texture.name);
            Assert.Equal("0/0", Session.Text("current frame"));
            s.Do("key Equals");
            Assert.False(Session.Shown("ycpimg"));
        }
    }

    [Fact]
    public void PlayControlPlaysStopsLoopsStepsAndMutes()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(4);
            var data = PlayerScrollerController._instance._data;
            // Frame 2 gets a 4800-sample clip at 48000 Hz, which lasts 0.1 s. After 0.15 s the
            // middle is on 1. After another second, play has stopped at the camera cell, 4, and
            // the clip has been played.
            data[2].isclip = true;
            data[2].clip = AudioClip.Create("c", 4800, 1, 48000, false);
            s.Do("key P", "key Keypad1", "click stepforward", "click play");
            AudioSource audio = Session.Obj("PlayAudio").GetComponent<AudioSource>();
            s.Do("wait 0.15");
            Assert.Equal(1, PlayerScrollerController.cellindexmid);
            s.Do("wait 1");
            Assert.Equal(4, PlayerScrollerController.cellindexmid);
            Assert.False(Session.Obj("PlayControl").GetComponent<Uiplaycontrol>().isplaying);
            Assert.Contains(data[2].clip, audio.played);

            // With loop on, play is still going after 0.6 s and the middle is below 4. Keypad0
            // stops it, stepbackward from the end lands on 3, and KeypadPeriod turns loop off.
            s.Do("click tostart", "click loop", "key Space", "wait 0.6");
            Assert.True(Session.Obj("PlayControl").GetComponent<Uiplaycontrol>().isplaying);
            Assert.True(PlayerScrollerController.cellindexmid < 4);
            s.Do("key Keypad0");
            Assert.False(Session.Obj("PlayControl").GetComponent<Uiplaycontrol>().isplaying);
            s.Do("click toend", "click stepbackward");
            Assert.Equal(3, PlayerScrollerController.cellindexmid);
            s.Do("click soundmute");
            Assert.True(audio.mute);
            s.Do("key KeypadPeriod");
            Assert.False(Session.Obj("PlayControl").GetComponent<Uiplaycontrol>().Bloop);
        }
    }

    [Fact]
    public void SetUpChangesFpsRenamesOnCloseAndGoesBack()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            // The fps field takes 24 and ignores abc, keeping 24 in the view and in the project
            // data. The amcap button and Shift+C each log one OpenURL to amcap.exe, two in all.
            s.Do("click btnsetup", "set inputfps 24", "set inputfps abc");
            Assert.Equal("24", Session.Text("fps"));
            Assert.Equal(24, GameManager.myprojectdata.fps);
            s.Do("click amcap", "key LeftShift+C");
            Assert.Equal(2, Engine.Log.Count(l => l == "OpenURL: " + Application.streamingAssetsPath + "/amcap.exe"));
            // A title whose folder is taken keeps the old title and folder, and the project is saved.
            Directory.CreateDirectory(s.SaveFolder + "/taken0");
            s.Do("set inputtitle taken", "quit");
            // Project folders are the title plus 0, as film0 and movie0 show, so the clash is with
            // taken0 made above.
            Assert.True(File.Exists(s.SaveFolder + "/film0/项目序列.json"));
            Assert.Equal("film", Startcontrol._instance.prodata.Single().proname);
            Assert.Empty(Engine.Errors);

            s.Restart();
            // Each rename is checked after a Restart and a reopen from list slot 0. Renaming to
            // movie and quitting saves into movie0, and the start list then shows movie.
            s.Do("click 0/OpenProject", "wait 0.5", "click btnsetup", "set inputtitle movie", "quit");
            Assert.True(File.Exists(s.SaveFolder + "/movie0/项目序列.json"));
            Assert.Empty(Engine.Errors);

            s.Restart();
            s.Do("click 0/OpenProject", "wait 0.5", "click btnsetup", "key LeftControl+J", "wait 0.2");
            Assert.NotNull(Session.Obj("Startcontrol"));
            Assert.Equal("movie", Session.Text("ProjectList/0/proname"));
        }
    }

    [Fact]
    public void BottomButtonsAndKeysShowOnePanelAtATime()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            string[] panels = { "Set up", "TimeLapse", "PlayControl", "Publish", "uikeying", "uisoundset", "Cam set" };
            // Asserts that, of the seven panels, only the given one is active in the hierarchy.
            void OnlyShown(string panel) => Assert.Equal(new[] { panel }, panels.Where(Session.Shown).ToArray());
            OnlyShown("Cam set");
            s.Do("click btnsetup");
            OnlyShown("Set up");
            s.Do("click btntimelapse");
            OnlyShown("TimeLapse");
            s.Do("click btnplaycontrol");
            OnlyShown("PlayControl");
            s.Do("click btnpublish");
            OnlyShown("Publish");
            // btnkeying leaves Publish shown, while key K opens the keying panel.
            s.Do("click btnkeying");
            OnlyShown("Publish");
            s.Do("key K");
            OnlyShown("uikeying");
            s.Do("key R");
            OnlyShown("uisoundset");
            s.Do("key S", "key I");
            OnlyShown("TimeLapse");
            s.Do("key P", "key E");
            OnlyShown("Publish");
        }
    }

    [Fact]
    public void QuittingInTheEditorSavesAndTheNextStartListsItOnTop()
    {
        using (var s = new Session())
        {
            s.CreateProject("old");
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2");
            // Over a second of real time passes before the next project is created and before the
            // later save.
            System.Threading.Thread.Sleep(1100);
            s.CreateProject("film");
            // With film created last, slot 1 opens old. Saving old last with fps 6 puts it first
            // in the list at the next start.
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2", "click 1/OpenProject", "wait 0.5");
            System.Threading.Thread.Sleep(1100);
            s.Do("click btnsetup", "set inputfps 6", "quit");
            Assert.True(File.Exists(s.SaveFolder + "/old0/项目序列.json"));

            s.Restart();
            Assert.Equal("old", Session.Text("ProjectList/0/proname"));
            Assert.Equal(6, Startcontrol._instance.prodata[0].fps);
        }
    }
}

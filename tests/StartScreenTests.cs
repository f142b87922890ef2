/*
 * Drives the start screen through Session, which sets up a fresh save folder for each test and
 * sends scripted clicks, key presses, field values and waits. It then checks what the screen
 * shows, the project list file and the folders on disk. Each test builds on the state its own
 * earlier steps leave, so the order of the Do calls matters; for example, the editor is left with
 * the setup button and Ctrl+J before the list is used again. Texts are read by object name, and
 * list cells as "ProjectList/index/field", where index 0 is the newest project.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartScreenTests
{
    [Fact]
    public void FirstStartMakesTheSaveFolderAndLaterStartsListNewestFirst()
    {
        using (var s = new Session())
        {
            // On a first start the save path text shows the save folder, and an empty list file is
            // created there.
            Assert.Equal(s.SaveFolder, Session.Text("savePathtxt"));
            Assert.Equal("", File.ReadAllText(s.SaveFolder + "/projectjson.json"));

            Session.MakeFrames(s.SaveFolder + "/old0", 3);
            Directory.CreateDirectory(s.SaveFolder + "/new2");
            // The stored "new" entry has the later recent time, a copy count of 2 and a path of
            // "x", while "old" has three frames at 2 fps and no copies.
            File.WriteAllText(s.SaveFolder + "/projectjson.json", "{\"jsonprodata\":["
                + "{\"proname\":\"old\",\"director\":\"ann\",\"copytimes\":0,\"recenttime\":\"01/02/2025 10:00:00\",\"propath\":\"" + s.SaveFolder + "/old0\",\"fps\":2},"
                + "{\"proname\":\"new\",\"director\":\"bob\",\"copytimes\":2,\"recenttime\":\"03/04/2026 10:00:00\",\"propath\":\"x\",\"fps\":12}]}");
            s.Restart();

            // After the restart the list is sorted newest first, the copy count is appended to the
            // name, and the path is rebuilt from the save folder, name and count instead of taken
            // from the stored value: new plus 2 gives new2.
            Assert.Equal("new_副本2", Session.Text("ProjectList/0/proname"));
            Assert.Equal(s.SaveFolder + "/new2", Session.Text("ProjectList/0/propath"));
            Assert.Equal("old", Session.Text("ProjectList/1/proname"));
            Assert.Equal("ann", Session.Text("ProjectList/1/director"));
            // Film time is frames over fps: 3 frames at 2 fps gives 1.50, shown with two decimals.
            Assert.Equal("1.50", Session.Text("ProjectList/1/filmtime"));
            Assert.Equal("3", Session.Text("ProjectList/1/piclength"));
            Assert.Equal("01/02/2025 10:00:00", Session.Text("ProjectList/1/recenttime"));
            Assert.Equal(64, Session.Obj("ProjectList/1/proimg").GetComponent<UnityEngine.UI.RawImage>().texture.width);
        }
    }

    [Fact]
    public void CreatingAProjectOpensTheEditorThroughTheLoadingScreen()
    {
        using (var s = new Session())
        {
            // With an empty name the create button does nothing: the start screen stays and no
            // project is added.
            s.Do("set inputname", "click creatok", "wait 0.2");
            Assert.NotNull(Session.Obj("Startcontrol"));
            Assert.Empty(Startcontrol._instance.prodata);

            // Compress drop index 2 is saved as 4, and canvas index 1 as 1280 by 720, as the
            // asserts below check.
            s.Do("set inputname film", "set inputdirect ann", "set inputfps 24", "set dropCompressTimes 2", "set dropCanvas 1", "click creatok");
            Assert.NotNull(Session.Obj("LoadingAsync"));
            s.Do("wait 0.5");
            Assert.NotNull(Session.Obj("PlayerScrollerController"));
            Assert.True(Directory.Exists(s.SaveFolder + "/film0/拍摄图"));
            ProjectData saved = JsonUtility.FromJson<Jsondatapro>(File.ReadAllText(s.SaveFolder + "/projectjson.json")).jsonprodata.Single();
            Assert.Equal(4, saved.compresstimes);
            Assert.Equal(1280, saved.width);
            Assert.Equal(720, saved.height);
            Assert.Equal(24, saved.fps);
            // When no font is chosen, the first installed font name is saved.
            Assert.Equal(Font.GetOSInstalledFontNames()[0], saved.fontName);

            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2");
            // Leaving the editor and creating a second project with the same name takes the next
            // free folder number, film1.
            s.CreateProject("film");
            Assert.Equal(s.SaveFolder + "/film1", GameManager.myprojectdata.propath);
        }
    }

    [Fact]
    public void LoadingScreenRisesInStepsOfTwentyThenShowsTheTarget()
    {
        using (var s = new Session())
        {
            // The project data is set after EnterScene but before the first frame runs, so it is
            // in place when the target scene loads.
            LoadingAsync.EnterScene("Final");
            var seen = new System.Collections.Generic.List<string>();
            GameManager.myprojectdata = new ProjectData { proname = "p", propath = s.SaveFolder + "/p0", fps = 12, width = 64, height = 36, compresstimes = 1 };
            for (int i = 0; i < 20; i++)
            {
                Engine.Frame();
                GameObject text = Session.Obj("loadingText");
                // Only changed texts are recorded, so a percentage that holds over several frames
                // counts once.
                if (text != null && seen.LastOrDefault() != Session.Text("loadingText"))
                    seen.Add(Session.Text("loadingText"));
            }
            Assert.Equal("0%", seen.First());
            Assert.Equal("100%", seen.Last());
            Assert.All(seen, p => Assert.Equal(0, int.Parse(p.TrimEnd('%')) % 20));
            Assert.NotNull(Session.Obj("GameManager"));
            Assert.Null(Session.Obj("LoadingAsync"));
        }
    }

    [Fact]
    public void CellButtonsCopyDeleteOpenAndShowTheFolder()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2");
            Session.MakeFrames(s.SaveFolder + "/film0", 2);

            // Cell 0 is the newest project, so the copy appears at index 0, and its frames are
            // copied into its own numbered folder.
            s.Do("click 0/CopyProject");
            Assert.Equal("film_副本1", Session.Text("ProjectList/0/proname"));
            Assert.True(File.Exists(s.SaveFolder + "/film1/拍摄图/1.jpg"));

            // With copies 1 and 2, copy 1 deleted, the next copy is number 3.
            s.Do("click 1/CopyProject", "click 1/DeletProject", "click 1/CopyProject");
            Assert.Equal("film_副本3", Session.Text("ProjectList/0/proname"));
            Assert.Equal("film_副本2", Session.Text("ProjectList/1/proname"));

            // Index 2 is now the first project; deleting it removes its folder as well as its list
            // entry.
            s.Do("click 2/DeletProject");
            Assert.False(Directory.Exists(s.SaveFolder + "/film0"));
            Assert.Equal(2, Startcontrol._instance.prodata.Count);

            s.Do("click 0/GoProjectpath", "click openSavepath");
            // Each opened folder is recorded in Engine.Log with an "OpenURL: " prefix.
            Assert.Contains("OpenURL: " + s.SaveFolder + "/film3", Engine.Log);
            Assert.Contains("OpenURL: " + s.SaveFolder, Engine.Log);

            // End moves to the end of the timeline and Return adds a frame there, saved as 2.jpg
            // after the two made frames, so the timeline reads 0, 1, 2 with a trailing -1.
            s.Do("click 0/OpenProject", "wait 0.5", "key End", "key Return");
            Assert.Equal(s.SaveFolder + "/film3", GameManager.myprojectdata.propath);
            Assert.Equal(new[] { 0, 1, 2, -1 }, Session.Timeline());
            var photo = new Texture2D(2, 2);
            photo.LoadImage(File.ReadAllBytes(s.SaveFolder + "/film3/拍摄图/2.jpg"));
            Assert.Equal(1920, photo.width);
        }
    }

    [Fact]
    public void EachTabShowsItsPanelAndHidesTheLastOne()
    {
        using (var s = new Session())
        {
            Assert.True(Session.Shown("creatproui"));
            s.Do("click UserLogin");
            Assert.True(Session.Shown("UIUserLogin"));
            Assert.False(Session.Shown("creatproui"));
            s.Do("click WorksManager", "click UserManager");
            Assert.True(Session.Shown("UIUserManager"));
            Assert.False(Session.Shown("UIWorksManager"));
            Assert.False(Session.Shown("UIUserLogin"));
            s.Do("click creatpro");
            Assert.True(Session.Shown("creatproui"));
            Assert.False(Session.Shown("UIUserManager"));
        }
    }

    [Fact]
    public void TheTrialHasEndedSoTheProgramRunsUnregistered()
    {
        using (var s = new Session())
        {
            // With the trial period over, the console shows the expiry notice, the registration
            // page opens and isRegist stays false.
            Assert.Contains("试用版已经到期", Session.Text("MyConsole"));
            s.Do("click RegistSoftware");
            Assert.True(Session.Shown("page1"));
            Assert.False(Decrypt.isRegist);

            s.Do("click creatpro");
            s.CreateProject("film");
            // An unregistered project shows the watermark, disables the keying and sound buttons
            // and sets camphotos to 180.
            Assert.True(Session.Shown("waterMark"));
            Assert.False(Session.Obj("btnkeying").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(Session.Obj("btnsoundset").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal(180, Camerascript.instance.camphotos);
        }
    }

    [Fact]
    public void VersionIsShownAndCheckUpdateQuitsForTheInstaller()
    {
        using (var s = new Session())
        {
            Assert.Equal("1.0.0", Session.Text("versiontext"));
            s.Do("click CheckUpdate");
            Assert.True(Engine.QuitRequested);
            // The installer is opened from the program folder, not the save folder, and a quit is
            // requested.
            Assert.Contains("OpenURL: " + s.Folder + "/Install.exe", Engine.Log);
        }
    }

    [Fact]
    public void QuittingTheStartScreenSavesTheList()
    {
        using (var s = new Session())
        {
            // The entry is added only in memory, so finding it in the file shows that quitting
            // writes out the current list.
            Startcontrol._instance.prodata.Add(new ProjectData { proname = "kept", recenttime = "01/01/2026 00:00:00" });
            s.Do("quit");
            Assert.Contains("kept", File.ReadAllText(s.SaveFolder + "/projectjson.json"));
        }
    }
}

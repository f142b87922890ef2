/*
 * Checks the steps that go through a file or folder dialog: choosing the save folder, opening and
 * exporting projects, importing pictures and picking a keying background. Each test queues its
 * answers in s.Answers before the click. Every dialog takes the next queued string, or an empty
 * one when the queue is empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    [Fact]
    public void ChoosingTheSaveFolderKeepsItForTheNextStartUnlessCancelled()
    {
        using (var s = new Session())
        {
            string chosen = Path.Combine(s.Folder, "mine");
            Directory.CreateDirectory(chosen);
            // A folder that doesn't exist, and then the empty answer from an empty queue, both
            // leave the shown save path at the default. Only the real folder replaces it, and it
            // outlives Restart.
            s.Answers.Enqueue(s.Folder + "/missing");
            s.Do("click BtnsetSavePath");
            Assert.Equal(s.SaveFolder, Session.Text("savePathtxt"));
            s.Do("click BtnsetSavePath");
            Assert.Equal(s.SaveFolder, Session.Text("savePathtxt"));
            s.Answers.Enqueue(chosen);
            s.Do("click BtnsetSavePath");
            Assert.Equal(chosen, Session.Text("savePathtxt"));

            s.Restart();
            Assert.Equal(chosen, Session.Text("savePathtxt"));
        }
    }

    [Fact]
    public void OpeningAProjectFolderAddsItOnlyWhenItHoldsTheSequence()
    {
        using (var s = new Session())
        {
            string project = Path.Combine(s.Folder, "别的项目");
            Session.MakeFrames(project, 1);
            // s.Folder holds the project only in a subfolder, so opening it logs 项目不存在 and adds
            // nothing.
            s.Answers.Enqueue(s.Folder);
            s.Do("click Openfile");
            Assert.Contains("项目不存在", Engine.Log);
            Assert.Empty(Startcontrol._instance.prodata);

            s.Answers.Enqueue(project);
            s.Do("click Openfile");
            // The project folder itself is listed under its folder name with width 1920, fps 12
            // and compresstimes 1, although its pictures are 64 by 36.
            ProjectData added = Startcontrol._instance.prodata.Single();
            Assert.Equal("别的项目", Session.Text("ProjectList/0/proname"));
            Assert.Equal(project, added.propath);
            Assert.Equal(1920, added.width);
            Assert.Equal(12, added.fps);
            Assert.Equal(1, added.compresstimes);
        }
    }

    [Fact]
    public void ExportingCopiesTheFolderUnderTheProjectName()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2");
            string target = Path.Combine(s.Folder, "export");
            Directory.CreateDirectory(target);
            // With the queue empty, the dialog answers empty and nothing is copied. Once target is
            // answered, the project lands in target/film with its 项目序列.json.
            s.Do("click 0/ExportProject");
            Assert.Empty(Directory.GetDirectories(target));
            s.Answers.Enqueue(target);
            s.Do("click 0/ExportProject");
            Assert.True(File.Exists(target + "/film/项目序列.json"));
        }
    }

    [Fact]
    public void ImportedPicturesGoBeforeTheMiddleCellAndAPhotoAfterKeepsThem()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(2);
            string picture = Path.Combine(s.Folder, "in.jpg");
            File.WriteAllBytes(picture, new Texture2D(30, 20).EncodeToJPG());
            s.Answers.Enqueue(picture);
            // DownArrow puts the middle on frame 1, and the import lands before it as picture 2 at
            // its own 30 width, with a preview file written. The order survives reopening.
            s.Do("key DownArrow", "click Import/Openfile");
            Assert.Equal(new[] { 0, 2, 1, -1 }, Session.Timeline());
            Assert.Equal(30, PlayerScrollerController._instance._data[1].texSst.width);
            Assert.True(File.Exists(s.SaveFolder + "/film0/预览图/2.jpg"));
            s.Do("click btnsetup", "key LeftControl+J", "wait 0.2", "click 0/OpenProject", "wait 0.5");
            Assert.Equal(new[] { 0, 2, 1, -1 }, Session.Timeline());

            // The later photo becomes 3.jpg and leaves the imported 2.jpg in 拍摄图 at its 30 width.
            s.Do("key End", "key Return");
            var pic = new Texture2D(2, 2);
            pic.LoadImage(File.ReadAllBytes(s.SaveFolder + "/film0/拍摄图/2.jpg"));
            Assert.Equal(30, pic.width);
            Assert.True(File.Exists(s.SaveFolder + "/film0/拍摄图/3.jpg"));
        }
    }

    [Fact]
    public void TheKeyingBackgroundShowsTheChosenPicture()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            string picture = Path.Combine(s.Folder, "bg.png");
            // The bytes are JPG under a .png name. Keying is switched on first because btnchoicebg
            // is shown only then.
            File.WriteAllBytes(picture, new Texture2D(24, 12).EncodeToJPG());
            s.Answers.Enqueue(picture);
            s.Do("key K", "set togiskeying on", "click btnchoicebg");
            Assert.Equal(24, Session.Obj("cambg").GetComponent<RawImage>().texture.width);
        }
    }

    [Fact]
    public void ImportPicPrintsTheChosenPathAndPutsAFrameAtItsPlace()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            string picture = Path.Combine(s.Folder, "pic.jpg");
            File.WriteAllBytes(picture, new Texture2D(16, 8).EncodeToJPG());
            s.Answers.Enqueue(picture);
            s.Do("click ImportPic/Openfile");
            Assert.Contains(picture, Engine.Log);
            // One answer may name a folder followed by space-separated file names. The log then
            // holds the folder joined with b.jpg.
            s.Answers.Enqueue(s.Folder + " a.jpg b.jpg");
            s.Do("click ImportPic/Openfile");
            Assert.Contains(Path.Combine(s.Folder, "b.jpg"), Engine.Log);

            var frames = new System.Collections.Generic.List<PlayerData> { new PlayerData(), new PlayerData() };
            // Called directly on a two-item list, the import grows it to three, with the 16-wide
            // picture at index 1.
            Session.Obj("ImportPic").GetComponent<ImportPic>().ImportPicData(picture, GameManager.myprojectdata, frames);
            Assert.Equal(3, frames.Count);
            Assert.Equal(16, frames[1].texSst.width);
        }
    }
}

/*
 * Drives the camera side of the editor through Session command strings and checks the results in
 * scene objects, static fields and files under SaveFolder: live view, photo sizes, time-lapse
 * series, chroma-key controls and switching cameras. Each test runs in its own Session. Uck and
 * CreateSmall are shortcuts shared by the tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
    static UChromaKey Uck()
    {
        return Session.Obj("Camera拍照").GetComponent<UChromaKey>();
    }

    /// <summary>
    /// Creates project film from the start form without a director, so it is saved as film0, and
    /// waits half a second for the editor.
    /// </summary>
    static void CreateSmall(Session s)
    {
        s.Do("set inputname film", "set dropCanvas 1", "set dropCompressTimes 1", "click creatok", "wait 0.5");
    }

    [Fact]
    public void OpeningTheEditorStartsTheLiveViewWithTheEffectOnTheCameraCell()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(1);
            Assert.True(Uck().webCamTexture.isPlaying);
            Assert.Same(Uck().webCamTexture, Session.Obj("webcamraw").GetComponent<RawImage>().texture);
            // The effect stays off while the middle cell is the frame. It comes on once End moves
            // the middle to the last cell, which is the camera cell.
            Assert.False(Uck().imageEffect);
            s.Do("key End");
            Assert.True(Uck().imageEffect);
        }
    }

    [Fact]
    public void APhotoIsSavedAtTheProjectSizeAndItsPreviewShrunk()
    {
        using (var s = new Session())
        {
            CreateSmall(s);
            // The button and Return each shoot once. That gives pictures 0 and 1 before the camera
            // cell and two shutter sounds. The 拍摄图 picture keeps the full 1280 width, while the
            // 预览图 one is 360 high.
            s.Do("click btntakephoto", "key Return");
            var pic = new Texture2D(2, 2);
            pic.LoadImage(File.ReadAllBytes(s.SaveFolder + "/film0/拍摄图/0.jpg"));
            Assert.Equal(1280, pic.width);
            pic.LoadImage(File.ReadAllBytes(s.SaveFolder + "/film0/预览图/1.jpg"));
            Assert.Equal(360, pic.height);
            Assert.Equal(new[] { 0, 1, -1 }, Session.Timeline());
            Assert.Equal("0,1,-1", s.SavedTimeline());
            Assert.Equal(2, Session.Obj("Camera拍照").GetComponent<AudioSource>().played.Count(c => c.name == "shutter"));

            // From a frame cell, the first KeypadEnter only moves the middle to the camera cell at
            // 2. The second press, made on that cell, writes 2.jpg.
            s.Do("key Home", "key KeypadEnter");
            Assert.Equal(2, PlayerScrollerController.cellindexmid);
            Assert.False(File.Exists(s.SaveFolder + "/film0/拍摄图/2.jpg"));
            s.Do("key KeypadEnter");
            Assert.True(File.Exists(s.SaveFolder + "/film0/拍摄图/2.jpg"));

            var data = PlayerScrollerController._instance._data;
            // Fills the front with 178 cells that share frame 0's texture. Their picnames start at
            // 100, so none clashes with 0 to 2. After that, Return writes no 3.jpg.
            data.InsertRange(0, Enumerable.Range(0, 178).Select(i => new PlayerData { picname = 100 + i, texSst = data[0].texSst }));
            PlayerScrollerController._instance.Refreshmscroller(181);
            s.Do("key Return");
            Assert.False(File.Exists(s.SaveFolder + "/film0/拍摄图/3.jpg"));
        }
    }

    [Fact]
    public void TimeLapseTakesAPhotoEachIntervalUntilItsTimeIsOver()
    {
        using (var s = new Session())
        {
            s.Do("set inputname film", "set dropCanvas 1", "set dropCompressTimes 4", "click creatok", "wait 0.5");
            s.Do("click btntimelapse", "set inpt 1.2", "set inptimelapse 0.5", "click startTL", "key S", "wait 3", "key I");
            // A 1.2 series at 0.5 intervals yields three photos, 0 to 2, before the camera cell.
            Assert.Equal(new[] { 0, 1, 2, -1 }, Session.Timeline());
            s.Do("click startTL", "wait 0.1", "click startTL");
            // Starting and at once stopping still shoots one photo, taking the count from 4 to 5,
            // and none follows. Ctrl+L then shoots one by hand.
            Assert.Equal(5, Session.Timeline().Count);
            s.Do("wait 1");
            Assert.Equal(5, Session.Timeline().Count);
            s.Do("key LeftControl+L");
            Assert.Equal(6, Session.Timeline().Count);

            // A series started after a stopped one runs its own time.
            s.Do("click startTL", "wait 0.1", "click startTL", "set inpt 3", "click startTL", "wait 1.8");
            // From 7 cells, 1.8 s of the new series adds four photos, as one shot at the start and
            // one each 0.5 after would give.
            Assert.Equal(11, Session.Timeline().Count);
        }
    }

    [Fact]
    public void KeyingSlidersTogglesAndColourPicking()
    {
        using (var s = new Session())
        {
            s.CreateProject("film");
            Uckcontrol keying = Session.Obj("uikeying").GetComponent<Uckcontrol>();
            s.Do("key LeftControl+K");
            Assert.Equal(0.66f, Uck().Range);
            Assert.Equal(1f, Uck().opacity);
            s.Do("key LeftControl+K", "key K", "set sliderRgb 0.25", "set sliderHue 0.5", "set sliderOp 0.75", "set sliderEdgeshar 0.1");
            Assert.Equal(0.25f, Uck().Range);
            Assert.Equal(0.5f, Uck().HueRange);
            Assert.Equal(0.75f, Uck().opacity);
            Assert.Equal(0.1f, Uck().edgeSharpness);
            Assert.Equal("0.25", Session.Text("textRgb"));

            // togiskeying and uikeytog mirror each other both ways. btnchoicebg shows only while
            // keying is on, and each Ctrl+K flips the toggle.
            s.Do("set togiskeying on");
            Assert.True(keying.uikeytog.isOn);
            Assert.True(Session.Shown("btnchoicebg"));
            s.Do("set uikeytog off");
            Assert.False(keying.togiskeying.isOn);
            Assert.False(Session.Shown("btnchoicebg"));
            s.Do("key LeftControl+K");
            Assert.True(keying.togiskeying.isOn);
            s.Do("key LeftControl+K");
            Assert.False(keying.togiskeying.isOn);

            Assert.Equal(Color.green, keying.colordis.color);
            // After choiceclolr, the next click, at 10,10, picks black into both the swatch and
            // SelectedColor, replacing the green start value.
            s.Do("click choiceclolr", "mouse 10 10");
            Assert.Equal(Color.black, keying.colordis.color);
            Assert.Equal(Color.black, Uck().SelectedColor);
        }
    }

    [Fact]
    public void SwitchingCameraAndTheIpCameraAndLeavingStopsIt()
    {
        string store = Path.Combine(Path.GetTempPath(), "ipcam-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(store + "/127.0.0.1");
        File.WriteAllBytes(store + "/127.0.0.1/snapshot.jpg", new Texture2D(40, 30).EncodeToJPG());
        // Serves store, whose 40-wide snapshot tells a fetched frame apart from the webcam
        // picture.
        var server = new StandInServer(0, store);
        server.Start();
        using (var s = new Session())
        {
            s.CreateProject("film");
            s.Do("click btnsetup", "click switchcam");
            Assert.Equal(WebCamTexture.devices[1].name, Uck().webCamTexture.deviceName);
            s.Do("key C");
            Assert.Equal(WebCamTexture.devices[0].name, Uck().webCamTexture.deviceName);

            Uck().ipcamUrl = "http://127.0.0.1:" + server.Port + "/snapshot.jpg";
            s.Do("click OpenIPcam");
            // The fetch needs real time to pass, so each round sleeps 20 ms and runs 0.02 of
            // program time, up to 100 rounds.
            for (int i = 0; i < 100 && Session.Obj("webcamraw").GetComponent<RawImage>().texture.width != 40; i++)
            {
                System.Threading.Thread.Sleep(20);
                s.Do("wait 0.02");
            }
            Assert.Equal(40, Session.Obj("webcamraw").GetComponent<RawImage>().texture.width);
            Assert.True(Uisetting.isIpcamRun);

            s.Do("key C");
            // Kept in a local so the check after Ctrl+J, which leaves the editor, still reads this
            // component.
            UChromaKey uck = Uck();
            Assert.True(uck.webCamTexture.isPlaying);
            s.Do("key LeftControl+J", "wait 0.2");
            Assert.False(uck.webCamTexture.isPlaying);
        }
        server.Stop();
    }
}

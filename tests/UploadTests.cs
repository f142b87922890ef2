/*
 * Checks the publish panel's upload against a local HTTP server reached through the http_proxy
 * variable. The server saves each request under a temp folder named by host and path, so the test
 * can read the sent video and form fields back as files. The constructor starts the server and
 * points the proxy at it, and Dispose undoes both, so each test gets its own server and folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class UploadTests : IDisposable
{
    /// <summary>
    /// A new GUID for each test instance keeps the stored requests of different tests apart.
    /// </summary>
    readonly string store = Path.Combine(Path.GetTempPath(), "stand-in-" + Guid.NewGuid().ToString("N"));
    readonly StandInServer server;

    public UploadTests()
    {
        // Port 0 lets the system choose a free port, which is read back through server.Port.
        server = new StandInServer(0, store);
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        server.Stop();
    }

    static byte[] MakeVideo(Session s)
    {
        s.OpenProjectWithFrames(2);
        byte[] video = new byte[300000];
        // Seed 1 gives the same 300000 bytes on each run, so the stored upload can be compared
        // byte for byte.
        new System.Random(1).NextBytes(video);
        File.WriteAllBytes(s.SaveFolder + "/film0/film.mp4", video);
        s.Do("click btnpublish");
        return video;
    }

    [Fact]
    public void UploadSendsTheVideoAndTheProjectsForm()
    {
        using (var s = new Session())
        {
            byte[] video = MakeVideo(s);
            s.Do("click btnupload");
            // The panel shows 0% progress as soon as the upload starts, and the camera view is
            // hidden while it runs.
            Assert.Equal("正在上传.....进度0%", Session.Text("Myprocessview/output"));
            Assert.False(Session.Shown("webcamraw"));
            string form = store + "/api.example/config/production_add";
            Session.WaitFor(() => File.Exists(form + "/Onepic.jpg") && Session.Text("Myprocessview/output") == "上传成功！");
            Assert.Equal("上传成功！", Session.Text("Myprocessview/output"));
            Assert.True(Session.Shown("btnok") && Session.Shown("openurl") && Session.Shown("urltxt"));
            // The video goes to its own host folder under a name starting with film_dir_, and the
            // link text later contains that name.
            string stored = Directory.GetFiles(store + "/example-bucket.oss-cn-beijing.aliyuncs.com").Single();
            Assert.StartsWith("film_dir_", Path.GetFileName(stored));
            Assert.Equal(video, File.ReadAllBytes(stored));
            Assert.Equal("film", File.ReadAllText(form + "/film_title"));
            // Each form field is stored as its own file: the title from the project name, the
            // photo count, and the duration with two decimals.
            Assert.Equal("2", File.ReadAllText(form + "/photoNumber"));
            Assert.Equal("0.17", File.ReadAllText(form + "/duration"));
            Assert.Equal(File.ReadAllBytes(s.SaveFolder + "/film0/拍摄图/1.jpg"), File.ReadAllBytes(form + "/Onepic.jpg"));

            s.Do("click openurl");
            Assert.Contains("OpenURL: " + Session.Text("urltxt"), Engine.Log);
            Assert.Contains(Path.GetFileName(stored).Replace(".mp4", ""), Session.Text("urltxt"));
            s.Do("click btnok");
            Assert.False(Session.Shown("Myprocessview"));
            Assert.True(Session.Shown("webcamraw"));
        }
    }

    [Fact]
    public void WithoutAVideoNothingIsShownOrSent()
    {
        using (var s = new Session())
        {
            s.OpenProjectWithFrames(2);
            s.Do("click btnpublish", "click btnupload", "wait 0.2");
            Assert.False(Session.Shown("Myprocessview"));
            // The store folder is only made when a request arrives, so its absence shows that
            // nothing was sent.
            Assert.False(Directory.Exists(store));
        }
    }

    [Fact]
    public void AFailedUploadEndsOnTheFailureAndFramesGoOnWhileItWaits()
    {
        using (var s = new Session())
        {
            MakeVideo(s);
            // With the server stopped the connection is refused, and the panel ends on the failure
            // text.
            server.Stop();
            s.Do("click btnupload");
            Session.WaitFor(() => Session.Text("Myprocessview/output") == "上传失败");
            s.Do("wait 0.2");
            // The text is checked again after a further wait, so no later frame has replaced the
            // failure text.
            Assert.Equal("上传失败", Session.Text("Myprocessview/output"));

            // A server that takes the video and never answers: the frames go on meanwhile, and
            // when it goes away the upload ends on the failure, even with every byte sent.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            File.WriteAllBytes(s.SaveFolder + "/film0/film.mp4", new byte[1000]);
            s.Do("click btnupload", "wait 0.2");
            // While the listener is still up, the upload is waiting and the text is not yet the
            // failure.
            Assert.NotEqual("上传失败", Session.Text("Myprocessview/output"));
            System.Threading.Thread.Sleep(500);
            silent.Stop();
            Session.WaitFor(() => Session.Text("Myprocessview/output") == "上传失败");
            s.Do("wait 0.2");
            Assert.Equal("上传失败", Session.Text("Myprocessview/output"));
        }
    }
}

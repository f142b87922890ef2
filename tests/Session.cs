using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program started in a new empty folder, driven by the host's commands.
/// </summary>
public class Session : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "stopmotion-" + Guid.NewGuid().ToString("N"));
    public readonly Queue<string> Answers = new Queue<string>();

    public Session()
    {
        Directory.CreateDirectory(Folder);
        Directory.SetCurrentDirectory(Folder);
        Host.DialogAnswer = title => Answers.Count > 0 ? Answers.Dequeue() : "";
        Host.Start();
    }

    public string SaveFolder
    {
        get { return Folder + "/Data/StreamingAssets/qinghuaju"; }
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands)
            Host.Do(c);
    }

    /// <summary>Runs frames, as real time passes, until the condition holds or a minute is over.</summary>
    public static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 3000 && !condition(); i++)
        {
            Engine.Frame();
            System.Threading.Thread.Sleep(20);
        }
    }

    /// <summary>Starts the program again in the same folder.</summary>
    public void Restart()
    {
        Host.Start();
    }

    public static GameObject Obj(string name)
    {
        return Engine.Find(name, false);
    }

    public static string Text(string name)
    {
        GameObject go = Obj(name);
        Text t = go.GetComponent<Text>();
        return t != null ? t.text : go.GetComponent<InputField>().text;
    }

    public static bool Shown(string name)
    {
        return Obj(name).activeInHierarchy;
    }

    /// <summary>Creates a project from the start screen's form and waits for the editor.</summary>
    public void CreateProject(string name, string director = "dir")
    {
        Do("set inputname " + name, "set inputdirect " + director, "click creatok", "wait 0.5");
    }

    /// <summary>A project with that many frames, made by hand and opened from the start screen.</summary>
    public void OpenProjectWithFrames(int count)
    {
        CreateProject("film");
        Do("click btnsetup", "key LeftControl+J", "wait 0.2");
        MakeFrames(SaveFolder + "/film0", count);
        Do("click 0/OpenProject", "wait 0.5");
    }

    /// <summary>The saved timeline: the picture names in 项目序列.json.</summary>
    public string SavedTimeline()
    {
        JsonData data = JsonUtility.FromJson<JsonData>(File.ReadAllText(SaveFolder + "/film0/项目序列.json"));
        return string.Join(",", data.picdata.Select(p => p.picname));
    }

    public static string Marks()
    {
        return string.Join(",", PlayerScrollerController._instance._data.Where(d => d.selected).Select(d => d.posindex));
    }

    /// <summary>A project folder made by hand: pictures in 预览图 and 拍摄图 and a 项目序列.json listing them.</summary>
    public static void MakeFrames(string folder, int count, int width = 64, int height = 36)
    {
        Directory.CreateDirectory(folder + "/拍摄图");
        Directory.CreateDirectory(folder + "/预览图");
        var tex = new Texture2D(width, height);
        var entries = new List<string>();
        for (int i = 0; i < count; i++)
        {
            tex.SetPixel(0, 0, new Color(i / 10f, 0, 0));
            File.WriteAllBytes(folder + "/拍摄图/" + i + ".jpg", tex.EncodeToJPG());
            File.WriteAllBytes(folder + "/预览图/" + i + ".jpg", tex.EncodeToJPG());
            entries.Add("{\"posindex\":" + i + ",\"picname\":" + i + ",\"isclip\":false,\"endframe\":0,\"subtitle\":\"\"}");
        }
        File.WriteAllText(folder + "/项目序列.json", "{\"picdata\":[" + string.Join(",", entries) + "]}");
    }

    public static List<int> Timeline()
    {
        return PlayerScrollerController._instance._data.Select(d => d.texSst == PlayerScrollerController._instance.imgcam ? -1 : d.picname).ToList();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }
}

/*
 * Keeps the start screen's list of projects. Each project's settings are stored in one JSON file
 * under a root folder that is remembered in PlayerPrefs. Startcontrol loads the list at startup,
 * sorted newest first, and acts as the EnhancedScroller delegate that displays it. Creating,
 * opening, copying and deleting a project each change the in-memory list and rewrite the JSON.
 * Opening, copying and deleting also reload the scroller, while creating makes the new project
 * current in GameManager and loads the "Final" scene. Awake must run before Start because it sets
 * the root and JSON paths that Start uses. Folder dialogs go through shell32 P/Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using EnhancedUI.EnhancedScroller;
using System;
using System.Runtime.InteropServices;
using UnityEngine.Networking;
using Aliyun.OSS;
using System.Linq;
using System.Text;

/// <summary>
/// JsonUtility writes these public fields into the list JSON. A project's folder name is proname
/// followed by copytimes.
/// </summary>
[System.Serializable]
public class ProjectData
{
    public string proname;
    public string director;
    public int copytimes;
    public int piclength;
    public string recenttime;
    public string propath;
    public float fps;
    public int compresstimes;
    public int width;
    public int height;
    public string fontName;
}


public class Startcontrol : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Set in Awake, so the most recent Startcontrol to wake is the one reachable here.
    /// </summary>
    public static Startcontrol _instance;
    public List<ProjectData> prodata;
    public EnhancedScroller myscor;
    public CellView cellviewprafab;

    /// <summary>
    /// The root folder that holds every project folder and the list JSON. Being static, it can be
    /// read without an instance.
    /// </summary>
    public static string winAndropropath;
    string prodatajsonpath;


    public Button creatok;
    public InputField inputname, inputdirect, inputfps;
    public Dropdown dropCompressTimes, dropCanvas;
    public Text savePathtxt;
    public Button BtnsetSavePath;
    public Button openSavepath;

    string[] src;
    string[] srcs;

    void Awake()
    {
        _instance = this;
        Screen.SetResolution(1280, 720, false);
        QualitySettings.SetQualityLevel(5);
        Application.runInBackground = true;

        // GetString returns an empty string when the key is absent, Directory.Exists fails for it,
        // and the root falls back to the StreamingAssets folder.
        winAndropropath = PlayerPrefs.GetString("Qinghuajupath");
        if (!Directory.Exists(winAndropropath))
        {
            MyConsole.ConsoleTips("创建路径成功");
            winAndropropath = Application.streamingAssetsPath + "/qinghuaju";
            PlayerPrefs.SetString("Qinghuajupath", winAndropropath);
        }

        // Computed only here, so a root chosen later with SetWinpropath takes effect for the list
        // file at the next Awake.
        prodatajsonpath = winAndropropath + "/projectjson.json";
    }
    public void SetWinpropath()
    {
        
        // The dialog helper returns null on cancel or when the path does not exist, so the root
        // stays unchanged in that case.
        string path=GetPathFromWindowsExplorer("Select Save Path");
        if (Directory.Exists(path))
        {
            winAndropropath=path;
            PlayerPrefs.SetString("Qinghuajupath", path);
        }
        
        savePathtxt.text = winAndropropath;

    }


    void Start()
    {
        // The root has to exist before the empty list file is created inside it.
        if (!Directory.Exists(winAndropropath))
            Directory.CreateDirectory(winAndropropath);
        prodata = new List<ProjectData>();
        if (!File.Exists(prodatajsonpath))
        {
            // The handle is released at once so the later WriteAllText can open the file. The list
            // stays empty.
            File.Create(prodatajsonpath).Dispose();
        }
        else
        {
            ReadJson();
        }
        savePathtxt.text = winAndropropath;
        // From here on, the scroller asks this object for the cell count, sizes and views.
        myscor.Delegate = this;

        creatok.onClick.AddListener(CreatNewProject);
        openSavepath.onClick.AddListener(()=>Application.OpenURL(winAndropropath));

        BtnsetSavePath.onClick.AddListener(SetWinpropath);
    }

    private void CreatNewProject()
    {
        // An empty name cancels creation without any message.
        if (string.IsNullOrEmpty(inputname.text))
        {

            return;
        }
        ProjectData my_ProjectData = new ProjectData();
        my_ProjectData.proname = inputname.text;
        my_ProjectData.director = inputdirect.text;
        // Fps text that is not an integer throws here, before any folder or list entry is made.
        my_ProjectData.fps = int.Parse(inputfps.text);
        my_ProjectData.piclength = 0;
        // The copy count follows the name-plus-count folder scheme used by copies, so a listed
        // name gets a folder of its own.
        my_ProjectData.copytimes = NextCopytimes(inputname.text);
        // For a new name "film", copytimes is 0 and the folder is "film0". A second "film" gets
        // "film1".
        my_ProjectData.propath = winAndropropath + "/" + inputname.text + my_ProjectData.copytimes;
        if (!Directory.Exists(my_ProjectData.propath))
        {
            Directory.CreateDirectory(my_ProjectData.propath);
        }
        my_ProjectData.recenttime = System.DateTime.Now.ToString();

        // Dropdown indices 0 to 4 map to compression factors 1, 2, 4, 5 and 8. Any other index
        // leaves the factor at 0.
        switch (dropCompressTimes.value)
        {
            case 0:
                my_ProjectData.compresstimes = 1;
                break;
            case 1:
                my_ProjectData.compresstimes = 2;
                break;
            case 2:
                my_ProjectData.compresstimes = 4;
                break;
            case 3:
                my_ProjectData.compresstimes = 5;
                break;
            case 4:
                my_ProjectData.compresstimes = 8;
                break;
            default:
                break;
        }
        // Presets are 1920x1080, 1280x720 and 2592x1944. Any other index leaves width and height
        // at 0.
        switch (dropCanvas.value)
        {
            case 0:
                my_ProjectData.height = 1080;
                my_ProjectData.width = 1920;
                break;

            case 1:
                my_ProjectData.width = 1280;
                my_ProjectData.height = 720;
                break;
            case 2:

                my_ProjectData.height = 1944;
                my_ProjectData.width = 2592;
                break;
            default:
                break;
        }
        my_ProjectData.fontName = Font.GetOSInstalledFontNames()[0];

        prodata.Add(my_ProjectData);
        // ExportSrt reads the path and fps from this, so it is set before the scene change.
        GameManager.myprojectdata = my_ProjectData;
        // The list is saved before leaving the scene so the new entry is on disk.
        WriteProjectJson();
        
        LoadingAsync.EnterScene("Final");

    }

    public void WriteProjectJson()
    {
        Jsondatapro writepro = new Jsondatapro();
        writepro.jsonprodata = prodata;

        // The list is wrapped in Jsondatapro because JsonUtility serializes objects, not bare
        // lists. Pretty printing is on.
        string json = JsonUtility.ToJson(writepro, true);
        File.WriteAllText(prodatajsonpath, json);
    }

    public void ReadJson()
    {
        Jsondatapro readpro = JsonUtility.FromJson<Jsondatapro>(File.ReadAllText(prodatajsonpath));
        if (readpro != null)
        {
            prodata = readpro.jsonprodata;


            // Only a loaded list is sorted. Entries added later keep their insertion position
            // until the next load.
            prodata.Sort(SortList);
        }
    }
    int SortList(ProjectData data1, ProjectData data2)
    {
        // recenttime is written with DateTime.Now.ToString() and parsed here with the same current
        // culture.
        DateTime recen1 = System.DateTime.Parse(data1.recenttime);
        DateTime recen2 = System.DateTime.Parse(data2.recenttime);
        // The arguments are swapped, so later dates sort first.
        return DateTime.Compare(recen2, recen1);
    }


    /// <summary>
    /// Removes the entry with that name and folder (copies share the name), then deletes the
    /// folder with all its contents.
    /// </summary>
    public void DeletProject(string pronamedel, string filepath)
    {
        // When no entry matches, Find returns null and Remove leaves the list unchanged, but the
        // folder below is still deleted.
        prodata.Remove(prodata.Find((ProjectData p) =>
        {
            return p.proname == pronamedel && p.propath == filepath;
        }));

        if (Directory.Exists(filepath))
        {
            Directory.Delete(filepath, true);
        }


        // The scroller re-reads prodata, which has already changed.
        myscor.ReloadData();
        WriteProjectJson();
    }


    /// <summary>
    /// Adds an existing folder as a project only if it holds the frame-sequence JSON; size, fps and
    /// compression get fixed defaults of 1920x1080 at 12 fps, compression 1.
    /// </summary>
    public void Openfile()
    {
        // On cancel the path is null, which concatenates as empty, so the check then looks for the
        // file at the drive root.
        string path = GetPathFromWindowsExplorer("Open Project");


        if (File.Exists(path + "/项目序列.json"))
        {
            Debug.Log("添加项目成功");
            ProjectData my_ProjectData = new ProjectData();
            // The last path segment becomes the name. copytimes stays 0, and director and fontName
            // stay null.
            my_ProjectData.proname = Path.GetFileNameWithoutExtension(path);
            my_ProjectData.propath = path;
            my_ProjectData.width = 1920;
            my_ProjectData.height = 1080;
            my_ProjectData.compresstimes = 1;





            Debug.Log(path);
            my_ProjectData.recenttime = System.DateTime.Now.ToString();
            my_ProjectData.fps = 12;
            // Appended at the end, unlike copies, which go to the top.
            prodata.Add(my_ProjectData);
            WriteProjectJson();
            myscor.ReloadData();
        }
        else
        {
            Debug.Log("项目不存在");
        }
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {

        // Cell views are pooled by the scroller. dataIndex indexes prodata directly.
        CellView cellview = scroller.GetCellView(cellviewprafab) as CellView;
        cellview.SetData(prodata[dataIndex]);
        return cellview;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return prodata.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {

        // Every cell has the same fixed size.
        return 420f;
    }

    private void OnApplicationQuit()
    {
        // Saves again on quit, so changes made since the last write are not lost.
        WriteProjectJson();
    }

    /// <summary>
    /// One past the highest copy count of the entries with that name, or 0 when none has it, e.g.
    /// "a" entries with counts 0 and 2 give 3 and folder "a3".
    /// </summary>
    int NextCopytimes(string name)
    {
        // DefaultIfEmpty(0) is needed because Max throws on an empty sequence.
        return prodata.Where(p => p.proname == name).Select(p => p.copytimes + 1).DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// The copy takes the next copy count of its name. The copy goes to the top of the list.
    /// </summary>
    public void Copyproject(ProjectData data)
    {
        ProjectData my_ProjectData = new ProjectData()
        {
            proname = data.proname,

            copytimes = NextCopytimes(data.proname),
        };
        // Size, compression, font and frame count are carried over to the copy.
        my_ProjectData.propath = winAndropropath + "/" + my_ProjectData.proname + my_ProjectData.copytimes;
        my_ProjectData.width = data.width;
        my_ProjectData.height = data.height;
        my_ProjectData.compresstimes = data.compresstimes;
        my_ProjectData.fontName = data.fontName;
        my_ProjectData.piclength = data.piclength;
        my_ProjectData.director = data.director;
        my_ProjectData.recenttime = System.DateTime.Now.ToString();
        my_ProjectData.fps = data.fps;
        // Because it is inserted at index 0, it shows first without a re-sort.
        prodata.Insert(0, my_ProjectData);
        WriteProjectJson();
        myscor.ReloadData();
        // The folder is copied after the list is saved and reloaded, so if copying throws, the
        // entry is already stored.
        CopyFolder(data.propath, my_ProjectData.propath);

    }


    public void CopyFolder(string sourcePath, string destPath)
    {
        // A missing source copies nothing and raises no error.
        if (Directory.Exists(sourcePath))
        {
            if (!Directory.Exists(destPath))
            {
                try
                {
                    Directory.CreateDirectory(destPath);
                }
                catch (Exception ex)
                {
                    // The rethrown exception keeps only the original message.
                    throw new Exception("创建目标目录失败：" + ex.Message);
                }
            }
            //获取源文件下所有文件
            List<string> files = new List<string>(Directory.GetFiles(sourcePath));
            files.ForEach(c =>
            {
                string destFile = Path.Combine(new string[] { destPath, Path.GetFileName(c) });
                // Files that already exist in the destination are overwritten.
                File.Copy(c, destFile, true);//覆盖模式
            });
            //获取源文件下所有目录文件
            List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));

            folders.ForEach(c =>
            {
                string destDir = Path.Combine(new string[] { destPath, Path.GetFileName(c) });
                //递归调用复制子目录
                CopyFolder(c, destDir);

            });
        }
    }





    public string GetPathFromWindowsExplorer(string dialogtitle)
    {

        //选择文件夹

        OpenDialogDir open = new OpenDialogDir();
        // A 2000-character buffer for the name the dialog fills in.
        open.pszDisplayName = new string(new char[2000]);
        open.lpszTitle = dialogtitle;
        // 0x40 is BIF_NEWDIALOGSTYLE, the resizable new-style folder dialog.
        open.ulFlags = 0x000040;
        // Returns zero on cancel. SHGetPathFromIDList then fails, the buffer stays all '\0', and
        // the path becomes empty, so null is returned.
        IntPtr pIDList = WindowsExplorer.SHBrowseForFolder(open);
        char[] charr = new char[2000];
        for (int i = 0; i < 2000; i++)
        {
            charr[i] = '\0';
        }
        WindowsExplorer.SHGetPathFromIDList(pIDList, charr);
        string path = new string(charr);
        // Keeps only the characters before the first terminator.
        path = path.Substring(0, path.IndexOf('\0'));
        // The item list is the caller's to free.
        Marshal.FreeCoTaskMem(pIDList);

        if (Directory.Exists(path))
            return path;
        else
            return null;
    }

}

/// <summary>
/// Wrapper type that JsonUtility can serialize in place of the bare list.
/// </summary>
public class Jsondatapro
{
    public List<ProjectData> jsonprodata;
}


//windows调用的dll接口
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
    /// <summary>
    /// The field order must match the native OPENFILENAME structure, since the layout is
    /// sequential. structSize has to be set to the marshalled size before a call.
    /// </summary>
    public int structSize;
    public IntPtr dlgOwner = IntPtr.Zero;
    public IntPtr instance = IntPtr.Zero;
    public string filter;
    public string customFilter;
    public int maxCustFilter;
    public int filterIndex;
    public string file;
    public int maxFile;
    public string fileTitle;
    public int maxFileTitle;
    public string initialDir;
    public string title;
    public int flags;
    public short fileOffset;
    public short fileExtension;
    public string defExt;
    public IntPtr custData = IntPtr.Zero;
    public IntPtr hook = IntPtr.Zero;
    public string templateName;
    public IntPtr reservedPtr = IntPtr.Zero;
    public int reservedInt;
    public int flagsEx;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenDialogDir
{
    /// <summary>
    /// The fields mirror BROWSEINFO in order for SHBrowseForFolder. Reordering them breaks the
    /// call.
    /// </summary>
    public IntPtr hwndOwner = IntPtr.Zero;
    public IntPtr pidlRoot = IntPtr.Zero;
    public string pszDisplayName;
    public string lpszTitle;
    public uint ulFlags = 0;
    public IntPtr lpfn = IntPtr.Zero;
    public IntPtr lParam = IntPtr.Zero;
    public int iImage = 0;
}


public class WindowsExplorer
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);
    [DllImport("shell32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern IntPtr SHBrowseForFolder([In, Out] OpenDialogDir ofn);
    [DllImport("shell32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool SHGetPathFromIDList([In] IntPtr pidl, [In, Out] char[] fileName);
}

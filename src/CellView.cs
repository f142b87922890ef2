/*
 * Shows one saved project in a scroller cell and routes the cell's buttons to project actions.
 * SetData fills the labels from a ProjectData and keeps that object in a field. The other methods
 * act on that stored object, so they need SetData to have run first. Delete, copy and export go
 * through the shared Startcontrol instance, and opening hands the data to GameManager before
 * switching scenes.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class CellView : EnhancedScrollerCellView
{
    private ProjectData thiscelldata;
    public RawImage proimg;
    public Text proname;
    public Text director;
    public Text filmtime;
    public Text piclength;
    public Text recenttime;
    public InputField propath;
    public void SetData(ProjectData data)
    {
        thiscelldata = data;
        // With a null project name the cell's labels and image are left as they were.
        if (data.proname!= null)
        {
            if (data.copytimes!=0)
            {
                // A copy's folder is rebuilt from the base path, the name and the copy count, e.g.
                // "Demo" with copytimes 2 becomes ".../Demo2"; this overwrites propath on the
                // shared data object.
                data.propath = Startcontrol.winAndropropath + "/" + data.proname+data.copytimes;
            }
            string Capturepath;
            if (File.Exists(data.propath + @"/拍摄图/0.jpg"))
            {
                byte[] bytes = File.ReadAllBytes(data.propath + @"/拍摄图/0.jpg");
                Texture2D tex = new Texture2D(384, 216);
                // LoadImage resizes the texture to the image's real size, so 384x216 is only the
                // starting size.
                tex.LoadImage(bytes);
                proimg.texture = tex;
            }
            Capturepath = data.propath + @"/拍摄图";
            if (Directory.Exists(Capturepath))
            {
                string[] subfiles = Directory.GetFileSystemEntries(Capturepath);
                // Counts every entry in the capture folder, files and subfolders alike, and stores
                // the count back on the data.
                data.piclength = subfiles.Length;
            }
            else
            {
                data.piclength = 0;
            }

            if (data.copytimes ==0)
            {
                proname.text = data.proname;
            }
            else
            {
                proname.text = data.proname+"_副本"+data.copytimes.ToString();
            }
            

            director.text = data.director;
            // For example, 120 pictures at an fps of 24 shows 5.00.
            filmtime.text = (data.piclength / data.fps).ToString("F2");
            piclength.text = data.piclength.ToString();
            recenttime.text = data.recenttime;
            propath.text = data.propath;
        }
        

    }

    public void DeletProject()
    {

            Startcontrol._instance.DeletProject(thiscelldata.proname,thiscelldata.propath);

    }
    public void OpenProject()
    {
        GameManager.myprojectdata = thiscelldata;
        LoadingAsync.EnterScene("Final");
    }
    public void GoProjectpath()
    {
        Application.OpenURL(thiscelldata.propath);
    }
    public void CopyProject()
    {
        Startcontrol._instance.Copyproject(thiscelldata);
    }

    public void ExportProject()
    {
        string newfolderpath = Startcontrol._instance.GetPathFromWindowsExplorer("请选择导出项目路径");
        // When the picker returns null, nothing is copied.
        if (newfolderpath!=null)
        {
            newfolderpath = newfolderpath + "/" + thiscelldata.proname;
            Startcontrol._instance.CopyFolder(thiscelldata.propath,newfolderpath);

        }

    }

}

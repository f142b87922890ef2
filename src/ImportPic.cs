/*
 * Shows a Windows open-file dialog through WindowDll.GetOpenFileName, with multi-selection
 * allowed, and prints each chosen path. ParseFilePaths turns the dialog's single returned string
 * into full paths. Separately, ImportPicData loads an image file into a texture and inserts it as
 * a new entry in the given list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
public class ImportPic : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// 打开文件选择对话框,导入文件传入文件后缀
    /// </summary>
    public void Openfile(string type)
    {
        OpenFileName ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "文件(*." + type + ")\0*." + type + "";

        // The dialog writes into these preallocated buffers, and maxFile and maxFileTitle tell it
        // their capacity in characters.
        ofn.file = new string(new char[256]);

        ofn.maxFile = ofn.file.Length;

        ofn.fileTitle = new string(new char[64]);

        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径  

        ofn.title = "选择" + type + "文件";

        ofn.defExt = "JPG";//显示文件的类型  
        //注意 一下项目不一定要全选 但是0x00000008项不要缺少  
        ofn.flags = 0x00000200 | 0x00000008;//OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR  

        //判断点击确定与否
        if (WindowDll.GetOpenFileName(ofn))
            foreach (string path in ParseFilePaths(ofn.file))
            {
                print(path);
            }
    }
    /// <summary>
    /// // 选择多文件处理
    /// </summary>
    /// <param name="longFilePath"></param> 
    /// <returns></returns>
    public string[] ParseFilePaths(string longFilePath)
    {
        // A multi-selection comes back as the folder followed by the file names, split here on
        // spaces. For example, "C:\pics a.jpg b.jpg" becomes C:\pics\a.jpg and C:\pics\b.jpg.
        string[] paths = longFilePath.Split(' ');
        string[] resultPaths = null;
        if (paths.Length > 1)
        {
            resultPaths = new string[paths.Length - 1];

            string pathPart = paths[0];
            for (int i = 1; i < paths.Length; i++)
            {
                // The first part is the folder; each file name is joined to it as a path.
                resultPaths[i - 1] = Path.Combine(pathPart, paths[i]);
            }
            return resultPaths;
        }
        else
        {
            // Here paths has exactly one element, so the whole string is a single path.
            resultPaths = new string[paths.Length];
            resultPaths[0] = longFilePath;
            return resultPaths;
        }
    }

    public void ImportPicData(string filepath, ProjectData pro, List<PlayerData> playdatas)
    {
        //读取图片
        byte[] fileData = File.ReadAllBytes(filepath);
        Texture2D tex2d = new Texture2D(pro.width/pro.compresstimes,pro.height/pro.compresstimes, TextureFormat.ARGB32, true);

        // LoadImage resizes the texture to the image's own dimensions, so the size given above is
        // replaced.
        tex2d.LoadImage(fileData);

        PlayerData dataadd = new PlayerData();
        // The posindex value is also the insert position, just after the middle cell. The name is
        // taken from GameManager.picnames and is not advanced here.
        dataadd.posindex = PlayerScrollerController.cellindexmid + 1;
        dataadd.picname = GameManager.picnames;
        dataadd.texSst = tex2d;
        dataadd.selected = false;
        playdatas.Insert(dataadd.posindex, dataadd);
    }
}

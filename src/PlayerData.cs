using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// One timeline frame: picname is the numeric file name of its image and audio, and selected is
/// set while it is in the selection.
/// </summary>
[Serializable]
public class PlayerData
{
    public int posindex;
    public int picname;
    public Texture texSst;
    public bool selected;
    public bool isclip;
    /// <summary>
    /// Saved to JSON as endframe.
    /// </summary>
    public int DvalueFrames;
    public string subtitle;
    public AudioClip clip;
}

/// <summary>
///
/// "PlayerScrollerController" controls the list for the scroller and
/// handles all the scroller's callbacks.
/// 
/// The callbacks required to be implemented by the scroller are:
/// 
/// * GetNumberOfCells(EnhancedScroller scroller) : int
/// * GetCellViewSize(EnhancedScroller scroller, int dataIndex) : float
/// * GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) : EnhancedScrollerCellView
///
/// </summary>
public class PlayerScrollerController : GameManager, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
{
    /// <summary>
    /// True while a range selection is active; the range runs from ShareData.onechoicenum to
    /// twochoicenum.
    /// </summary>
    public bool bselect;
    // internal private members
    private List<PlayerData> recordcopydata = new List<PlayerData>();
    private List<PlayerData> pastepldata = new List<PlayerData>();


    /// <summary>
    /// This is our singleton instance
    /// </summary>
    public static PlayerScrollerController _instance;

    /// <summary>
    /// This is our scroller we will be a delegate for
    /// </summary>
    public EnhancedUI.EnhancedScroller.EnhancedScroller myScroller;
    public EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType myScrollerTweenType;


    /// <summary>
    /// This will be the prefab of each cell in our scroller
    /// </summary>
    public PlayerCellView playerCellViewPrefab;

    /// <summary>
    /// This is our data to display in the scroller
    /// </summary>
    public List<PlayerData> _data;
    private List<PlayerData> RecordData;
    public Texture imgalpzero;
    public Texture imgcam;
    [HideInInspector]
    public static int cellindexmid;
    [HideInInspector]
    public static int precellindexmid;

    private RawImage rawpre;
    private RawImage ycpimg;
    private Transform fathercon;
    public FFmpeg.Demo.Creatvidoffmpeg creatvidoffmpeg;
    public Uisoundset uisoundset;
    public UisubtitleDisplayCon uisubtitleDisplayCon;




    void Awake()
    {
        _instance = this;
    }


    void Start()
    {

    }
    /// <summary>
    /// Builds the frame list, starts the async load and finds the scene objects by name.
    /// </summary>
    public void  Init()
    {
        _data = new List<PlayerData>();
        RecordData = new List<PlayerData>();  
        // The coroutine first yields, so _data is still empty here and fills in on a later frame.
        StartCoroutine(LoadMyscorller());
        // Makes RecordData point at the same list as _data, not a copy, until RecordCommand
        // replaces it.
        RecordData = _data;
        fathercon = GameObject.Find("Container").transform;
        DisplayCurrentFrame(0);
        // Nothing is shown yet: the first middle cell found once the list has loaded is displayed.
        precellindexmid = -1;
        bselect = false;
        ycpimg = GameObject.Find("ycpimg").GetComponent<RawImage>();
        ycpimg.gameObject.SetActive(false);
        rawpre= GameObject.Find("previewRaw").GetComponent<RawImage>();

    }
    /// <summary>
    /// Toggles selection; turning it on anchors both ends at the middle cell, turning it off clears
    /// every mark.
    /// </summary>
    public void SelectMidCell()
    {
        if (!bselect)
        {
            bselect = true;
            ShareData.onechoicenum = cellindexmid;
            ShareData.twochoicenum = ShareData.onechoicenum;
            _data[cellindexmid].selected = true;
            myScroller.RefreshActiveCellViews();
        }
        else
        {
            bselect = false;
            foreach (PlayerData p in _data.FindAll(d => d.selected))
            {
                p.selected = false;
            }
            myScroller.RefreshActiveCellViews();
        }
    }

    public void  ClearRecordata()
    {
        recordcopydata.Clear();
        Uipiceditor.pasteTip.text = "";
    }
    public void OnionSkinMethod() 
    {
        if (ycpimg.gameObject.activeInHierarchy)
        {
            ycpimg.gameObject.SetActive(false);
            return;
        }
        ycpimg.gameObject.SetActive(true);
        // Onion skin shows the frame just before the camera cell, and nothing when the camera cell
        // is at index 0.
        ycpimg.texture = ShareData.shotindex > 0 ? _data[ShareData.shotindex - 1].texSst : imgalpzero;

    }
    // Update is called once per frame
    void Update()
    {
        if (ycpimg.gameObject.activeInHierarchy)
        {
            ycpimg.texture = ShareData.shotindex > 0 ? _data[ShareData.shotindex - 1].texSst : imgalpzero;
        }

        // Cells are 120 units wide, so positions outside 0 to Count*120+50 are overscroll and this
        // frame is skipped.
        if (myScroller.ScrollPosition<0||myScroller.ScrollPosition >_data.Count * 120+50)
            return;
        // Rounds to the nearest cell, for example a position of 250 gives 250/120 = 2.08, which
        // becomes index 2.
        cellindexmid = (int)Mathf.Round(myScroller.ScrollPosition /120);
        if (_data.Count - 1 < cellindexmid)
            return;
        CellindexmidChange();

        // The camera cell is recognised by sharing the imgcam texture, and showing it turns on the
        // chroma-key effect and a blank preview.
        if (_data[cellindexmid].texSst == imgcam)
        {
            ShareData.shotindex = cellindexmid;
            rawpre.texture = imgalpzero;
            uChromaKey.imageEffect = true;
        }
        else
        {
            uChromaKey.imageEffect = false;
            if (rawpre.texture != _data[cellindexmid].texSst)
            {
                rawpre.texture = _data[cellindexmid].texSst;

            }
        }


        // While selecting, the range is stretched from the anchor onechoicenum to the current
        // cell, and cells the cursor has moved back over are unmarked.
        if (bselect)
        {
            if (ShareData.twochoicenum != cellindexmid)
            {
                if (cellindexmid > ShareData.onechoicenum)
                {
                    if (cellindexmid < ShareData.twochoicenum)
                    {
                        // The cursor moved back toward the anchor, so marks past it up to the old
                        // end are cleared.
                        for (int i = cellindexmid + 1; i < ShareData.twochoicenum + 1; i++)
                        {
                            _data[i].selected = false;

                        }
                    }
                    for (int i = ShareData.onechoicenum; i < cellindexmid + 1; i++)
                    {
                        if (!_data[i].selected)
                            _data[i].selected = true;
                    }
                }
                else if (cellindexmid < ShareData.onechoicenum)
                {
                    if (cellindexmid > ShareData.twochoicenum)
                    {
                        for (int i = ShareData.twochoicenum; i < cellindexmid; i++)
                        {
                            _data[i].selected = false;
                        }
                    }
                    for (int i = cellindexmid; i < ShareData.onechoicenum + 1; i++)
                    {
                        if (!_data[i].selected)
                            _data[i].selected = true;
                    }


                }
                else
                {
                    // Back on the anchor, only the neighbours are cleared; at either end only the
                    // one that exists.
                    if (cellindexmid == 0)
                        _data[cellindexmid + 1].selected = false;
                    else if (cellindexmid == _data.Count - 1)
                        _data[cellindexmid - 1].selected = false;
                    else
                    {
                        _data[cellindexmid + 1].selected = false;
                        _data[cellindexmid - 1].selected = false;

                    }



                }

                // Stores the new moving end so the next frame works only on the change.
                ShareData.twochoicenum = cellindexmid;
                myScroller.RefreshActiveCellViews();
            }
        }

        // When scrolling is slow and the mouse is up, it snaps to the nearest cell so one cell
        // always sits in the centre.
        if(myScroller.LinearVelocity < 30 && myScroller.LinearVelocity > -30 && !Input.GetMouseButton(0))
        {
            myScroller.JumpToDataIndex(cellindexmid, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType);

        }

    }
    /// <summary>
    /// Refreshes preview, sound text and subtitle only when the middle cell changes, and not during
    /// recording.
    /// </summary>
    public void CellindexmidChange()
    {
        // Recording freezes precellindexmid, so changes made during it are picked up on the next
        // change once recording ends.
        if (precellindexmid != cellindexmid && !Uisoundset.isRecording)
        {
            precellindexmid = cellindexmid;
            DisplayCurrentFrame(cellindexmid);
            uisoundset.DisplaySoundtxt(_data[cellindexmid]);
            uisubtitleDisplayCon.DisplaySubtitleTxt(_data[cellindexmid]);
        }
    }
    IEnumerator LoadMyscorller()
    {

        // Waiting zero seconds still defers the work by one frame.
        yield return new WaitForSeconds(0);

        if (!Directory.Exists(photopath))
        {
            Directory.CreateDirectory(photopath);
        }
        if (!Directory.Exists(filepathsst))
        {
            Directory.CreateDirectory(filepathsst);
        }
        if (!Directory.Exists(imgffpath))
        {
            Directory.CreateDirectory(imgffpath);
        }
        if (!File.Exists(jsonpath))
        {
            // Dispose releases the handle that File.Create opens, so a later write does not fail
            // on a locked file.
            File.Create(jsonpath).Dispose();
            picnames = 0;
        }
        else
        {
            // The next file name number starts at the count of files in photopath; photos and
            // imports use it, then count it up.
            picnames = Directory.GetFileSystemEntries(photopath).Length;

            string productString = File.ReadAllText(jsonpath);
            JsonData jsonData = JsonUtility.FromJson<JsonData>(productString);
            if (jsonData != null && jsonData.picdata != null && jsonData.picdata.Count!=0)
            {
                for (int i = 0; i < jsonData.picdata.Count; i++)
                {
                    string picpath = filepathsst + "/" + jsonData.picdata[i].picname.ToString() + ".jpg";
                    // Entries whose image file is missing are dropped, and posindex is the
                    // frame's place in the list.
                    if (File.Exists(picpath))
                    {
                        byte[] byt = System.IO.File.ReadAllBytes(picpath);
                        Texture2D tex2D = new Texture2D(384, 216);                      
                        tex2D.LoadImage(byt);
                        _data.Add(new PlayerData() { posindex = _data.Count, picname = jsonData.picdata[i].picname, texSst = tex2D, selected = false,isclip= jsonData.picdata[i].isclip,DvalueFrames=jsonData.picdata[i].endframe,clip=null,subtitle= jsonData.picdata[i].subtitle });
                    }
                }
            }
        }
        // The camera cell is always appended last on load; its name is -1, as in TakePhotos, so the
        // saved timeline never names an existing picture with it.
        _data.Add(new PlayerData() { posindex = _data.Count, picname = -1, texSst=imgcam, selected = false,DvalueFrames=0,subtitle="",isclip=false});
        // _data is never empty here because the camera cell was just added.
        uisoundset.DisplaySoundtxt(_data[0]);
        ShareData.shotindex = _data.Count - 1;
        
        Roloadaudio();
        // The delegate is set only after the list is built and its missing sounds cleared, so the
        // scroller's first query sees the full list with the right clip marks.
        myScroller.Delegate = this;
    }
    /// <summary>
    /// Queues an async WAV load for each clip frame, and clears the flag where the file is gone so
    /// the next save drops it.
    /// </summary>
    private void Roloadaudio()
    {
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].isclip)
            {
                string recordpathone = recordpath + "/" + _data[i].picname + ".wav";
                if (File.Exists(recordpathone))
                {
                    StartCoroutine(Roload(recordpathone, _data[i]));
                }
                else
                {
                    _data[i].isclip = false;
                }
            }
        }
    }
    /// <summary>
    /// The frame is captured when the request starts, so the clip reaches it wherever edits to
    /// _data have moved it before the request finishes.
    /// </summary>
    IEnumerator Roload(string url, PlayerData frame)
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else
            {
               
                frame.clip = DownloadHandlerAudioClip.GetContent(www);

            }

        }


    }

    /// <summary>
    /// This function is part of the IEnhancedScrollerDelegate. The scroller will call
    /// this function to find out how many cells it basically has to setup. The scroller
    /// will loop through the data sources of the passed-in scroller, determine their
    /// counts and dynamically setup the cells to display.
    /// </summary>
    /// <param name="scroller">The scroller that is calling for cell information.</param>
    /// <returns>An integer value representing the number of cells that should
    /// be configured for the passed-in scroller.</returns>
    public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
    {
        return _data.Count;
    }

    /// <summary>
    /// This function is part of the IEnhancedScrollerDelegate. The scroller will call this
    /// function to find out how big a particular cell is within a given scroller
    /// based on the data index that is passed in.
    /// </summary>
    /// <param name="scroller">The scroller the is requesting the cell size.</param>
    /// <param name="dataIndex">The data index of the cell that the scroller is requesting.</param>
    /// <returns>A float value representing the size (width or height) of the cell. Note that
    /// even if your scroller is vertically based, this will be the height of the cell. If
    /// your scroller is horizontally based, this will be the width of the cell.</returns>
    
   
    public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
    {
        // Every cell is 120 units, which matches the /120 used to find the middle index in Update.
        return 120f;
    }

    /// <summary>
    /// This function is part of the IEnhancedScrollerDelegate. The scroller will call this function
    /// when it needs a cell for a particular data index. This function gets the cell from the
    /// passed in scroller (to help with cell recycling), then passes the appropriate data to the cell view.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell.</param>
    /// <param name="dataIndex">The data index the scroller is requesting.</param>
    /// <param name="cellIndex">The index of the list.  This will likely be different from the dataIndex if the scroller is looping.</param>
    /// <returns>An EnhancedUI.EnhancedScroller.EnhancedScrollerCellView instance that represents the cell view.</returns>
    public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
    {

        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise it will create a new cell.
        PlayerCellView cellView = scroller.GetCellView(playerCellViewPrefab) as PlayerCellView;

        // In this example, we just pass the data to our cell's view which will update its UI
        cellView.SetData(_data[dataIndex]);

        // return the cell to the scroller
        return cellView;
    }

    /// <summary>
    /// Removes the selected range; when it held the camera cell, a new camera cell goes in at the
    /// start of the gap.
    /// </summary>
    public void DeletPic()
    {
        RecordCommand();
        CompareMaxMin();
        // Range is inclusive, for example 3 to 5 removes 3 items.
        int numshot = ShareData.twochoicenum - ShareData.onechoicenum + 1;
        _data.RemoveRange(ShareData.onechoicenum, numshot);
        if (ShareData.shotindex >= ShareData.onechoicenum && ShareData.shotindex <= ShareData.twochoicenum)
        {
            PlayerData p = new PlayerData();
            p.posindex = ShareData.shotindex;
            p.picname = -1;
            p.texSst = imgcam;
            p.selected = false;
            _data.Insert(ShareData.onechoicenum, p);
        }
        // Deleting at the tail keeps the jump target on the last valid index.
        if (ShareData.onechoicenum == _data.Count)
        {
            ShareData.onechoicenum = _data.Count - 1;
        }
        Refreshmscroller(ShareData.onechoicenum);
        SaveList();
    }
    public void FilpIndex()
    {
        RecordCommand();
        CompareMaxMin();

        // Reverses the inclusive range in place, then clears the selection marks on it.
        _data.Reverse(ShareData.onechoicenum, ShareData.twochoicenum - ShareData.onechoicenum + 1);
        for (int i = ShareData.onechoicenum; i < ShareData.twochoicenum + 1; i++)
        {
            _data[i].selected = false;
        }
        Refreshmscroller(ShareData.onechoicenum);
        SaveList();
    }
    public void DeletLastpic()//键盘删除最后一张。
    {
        // The snapshot is taken even when the method returns early, so undo then restores the
        // current state.
        RecordCommand();
        if (bselect)
            return;
        if (ShareData.shotindex == 0)
            return;
        _data.RemoveAt(ShareData.shotindex - 1);
        Refreshmscroller(ShareData.shotindex - 1);
        SaveList();
    }
    /// <summary>
    /// Copies texture and name only, so pasted frames share textures and lose clip, subtitle and
    /// frame-count data.
    /// </summary>
    public void CopyPic()
    {
        recordcopydata.Clear();
        CompareMaxMin();
        for (int i = ShareData.onechoicenum; i < ShareData.twochoicenum + 1; i++)
        {

            recordcopydata.Add(new PlayerData { texSst = _data[i].texSst,picname= _data[i].picname });

        }
        recordcopydata.RemoveAll(d => d.texSst == imgcam);
        Uipiceditor.pasteTip.text = recordcopydata.Count.ToString();
    }
    public void Pastepic()
    {
        RecordCommand();
        if (recordcopydata.Count == 0)
            return;
        for (int i=0;i< recordcopydata.Count; i++)
        {
            pastepldata.Add(new PlayerData { texSst = recordcopydata[i].texSst,picname=recordcopydata[i].picname });
        }
        Uipiceditor.pasteTip.text = "";
        // Pasted frames go before the middle cell, and the view then jumps past the inserted
        // block.
        _data.InsertRange(cellindexmid, pastepldata);
        pastepldata.Clear();
        Refreshmscroller(cellindexmid + recordcopydata.Count);
        SaveList();
    }
    public void CutPic()
    {
        RecordCommand();
        recordcopydata.Clear();
        CompareMaxMin();
        // Always removes at the range start, since each removal shifts the next frame down; a
        // camera cell there stops further removal.
        for (int i = ShareData.onechoicenum; i < ShareData.twochoicenum + 1; i++)
        {
            if (_data[ShareData.onechoicenum].texSst != imgcam)
            {
                recordcopydata.Add(new PlayerData { texSst = _data[ShareData.onechoicenum].texSst, picname = _data[ShareData.onechoicenum].picname });
                _data.RemoveAt(ShareData.onechoicenum);
            }
        }
        recordcopydata.RemoveAll(d => d.texSst == imgcam);
        Uipiceditor.pasteTip.text = recordcopydata.Count.ToString();
        Refreshmscroller(ShareData.onechoicenum);
        SaveList();
    }
    /// <summary>
    /// Orders the selection ends so onechoicenum is never greater than twochoicenum.
    /// </summary>
    public void CompareMaxMin()
    {
        if (ShareData.twochoicenum < ShareData.onechoicenum)
        {
            int temp = ShareData.onechoicenum;
            ShareData.onechoicenum = ShareData.twochoicenum;
            ShareData.twochoicenum = temp;
            return;
        }

    }

    /// <summary>
    /// Moves the camera cell to sit just after the middle cell, or onto it when the middle cell is
    /// past it.
    /// </summary>
    public void InsertCamBtn()
    {
        RecordCommand();
        if (cellindexmid == ShareData.shotindex || bselect)
            return;
        // Removing first shifts indices after the old camera position down by one, which the two
        // branches below allow for.
        _data.RemoveAll(d => d.texSst == imgcam);
        PlayerData p = new PlayerData();
        p.posindex = ShareData.shotindex;
        p.picname = -1;
        p.texSst = imgcam;
        p.selected = false;
        if (cellindexmid < ShareData.shotindex)
        {
            ShareData.shotindex = cellindexmid + 1;
        }
        if (cellindexmid > ShareData.shotindex)
        {
            ShareData.shotindex = cellindexmid;
        }
        _data.Insert(ShareData.shotindex, p);
        Refreshmscroller(ShareData.shotindex);
    }
    /// <summary>
    /// Renumbers posindex, clears selection, finds the camera cell again and reloads the scroller.
    /// </summary>
    public void Refreshmscroller(int jumpindex)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            _data[i].posindex = i;
            _data[i].selected = false;
        }
        // Find returns null with no camera cell, which throws here, so the list must always keep
        // exactly one.
        ShareData.shotindex= _data.Find(d => d.texSst == imgcam).posindex;
        myScroller.ReloadData();
        myScroller.RefreshActiveCellViews();
        myScroller.JumpToDataIndex(jumpindex, 0.5f, 0.5f, true, _instance.myScrollerTweenType);
    }
    void OnApplicationQuit()
    {
        SaveList();
    }
    /// <summary>
    /// Saves only names, order and metadata; textures and audio stay in their own files, matched by
    /// picname.
    /// </summary>
    public void SaveList()
    {
        if (!File.Exists(jsonpath))
        {
            File.Create(jsonpath).Dispose();
        }
        JsonData jsonData = new JsonData();

        jsonData.picdata = new List<Jsondatapic>();
        for (int i = 0; i < _data.Count; i++)
        {
            Jsondatapic jsondatashotinfo = new Jsondatapic { };
            jsondatashotinfo.posindex = i;
            jsondatashotinfo.picname = _data[i].picname;
            jsondatashotinfo.isclip = _data[i].isclip;
            jsondatashotinfo.endframe = _data[i].DvalueFrames;
            jsondatashotinfo.subtitle = _data[i].subtitle;
            jsonData.picdata.Add(jsondatashotinfo);
        }
        string productjson = JsonUtility.ToJson(jsonData, true);
        File.WriteAllText(jsonpath, productjson);

    }
    public void GotomyscorllerFrame(int i)
    {
        myScroller.JumpToDataIndex(i, 0.5f, 0.5f, true, _instance.myScrollerTweenType);
    }
    /// <summary>
    /// Takes a shallow snapshot: the list is new but holds the same PlayerData objects, so flag
    /// changes are not undone.
    /// </summary>
    public void RecordCommand()
    {
        RecordData = new List<PlayerData>();
        for (int i = 0; i < _data.Count; i++)
        {

            RecordData.Add(_data[i]);

        }
    }

    public void UndoCommand()
    {
        // Uses the snapshot list directly, so a second undo without a new snapshot does not
        // restore anything older.
        _data = RecordData;
        Refreshmscroller(cellindexmid);
    }
    public void Openfile()
    {
        OpenFileName ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "图片文件(*.jpg*.png)\0*.jpg;*.png";
        // Buffer sizes tell the dialog how many characters it may write, 1024 for paths and 64 for
        // the title.
        ofn.file = new string(new char[1024]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');
        ofn.title = "选择图片文件";
        ofn.defExt = "JPG";
        // Win32 OFN flags passed together to set the dialog's behaviour.
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008 | 0x00000200;
        if (WindowDll.GetOpenFileName(ofn)) //这个程序是当选取到文件后点击确定后运行的。
        {
            // When several files are chosen the buffer holds the folder first and then each file
            // name, with null characters between them.
            string[] fileNames = ofn.file.Split(new char[1] { '\0' }, StringSplitOptions.RemoveEmptyEntries); //分割文件名
          
            int iadd = cellindexmid;
            for (int i = 0; i < fileNames.Length; i++)
            {
                // The first item is the folder for a multi-select, or the full path for a single
                // file, and names are joined onto it.
                string fileName = fileNames[0];
                if (i > 0)
                    fileName += "/" + fileNames[i];
                if (File.Exists(fileName))
                {

                    string newpath = photopath + "/" + picnames.ToString() + ".jpg";
                    string pathsst = filepathsst + "/" + picnames.ToString() + ".jpg";
                    byte[] bytes = System.IO.File.ReadAllBytes(fileName);
                    Texture2D tex2D = new Texture2D(1920, 1080);
                    tex2D.LoadImage(bytes);
                    // Each image goes in before the middle cell in selection order, and copies go
                    // to both photo folders under the new number.
                    _data.Insert(iadd, new PlayerData() { picname = picnames, texSst = tex2D });
                    picnames++;
                    iadd += 1;
                    File.Copy(fileName, newpath);
                    File.Copy(fileName, pathsst);
                }
            }
            Refreshmscroller(cellindexmid);
        }
    }

    public void UpdateCam()
    {
        myScroller.ReloadData();
        myScroller.RefreshActiveCellViews();
    }
}
public class JsonData
{
    public List<Jsondatapic> picdata;
}
[Serializable]
public class Jsondatapic
{
    public int posindex;
    public int picname;
    public bool isclip;
    public int endframe;
    public string subtitle;
}

public class ShareData
{
    public static int onechoicenum;
    public static int twochoicenum;

    public static int shotindex;






}

/*
 * Controls the shooting and editing scene. Awake builds the project's file paths from the static
 * myprojectdata, which must be set before this scene loads, and creates the recording folder.
 * Start finds UI objects by name, wires the bottom-bar buttons, and hides every panel except
 * camera settings. It also limits features when Decrypt.isRegist is false. Panels switch through
 * SetUIpanel, which keeps track of the one visible panel in uipanel. On quit, settings and the
 * project are saved and scene 0 is loaded.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// 项目参数
    /// </summary>
    public static ProjectData myprojectdata;

    /// <summary>
    /// The panel SetUIpanel last showed. It starts as the camera settings panel.
    /// </summary>
    private GameObject uipanel;       //当前打开的page 

    private GameObject uipiceditor;   //设置参数    //最开始打开的page
    private GameObject uisetup;       //设置参数
    private GameObject uitimelapse;   //延时预览
    private GameObject uisoundsetting;//声音设置
    private GameObject uikeying;      //keying
    private GameObject uiplaycontrol; //播放控制
    private GameObject uicamset;       //摄影机设置
    private GameObject uipublish;      //发布

    private Button btninsertcam;
    private Button btnsetup;
    private Button btntimelapse;
    private Button btnsoundset;
    private Button btnkeying;
    private Button btnplaycontrol;
    private Button btntakephoto;
    private Button btnpublish;

    public static Text texcurframe;
    public static Text txtcurtime;
    public static Text txtfps;
    public static string photopath;       //保存拍摄图文件名
    public static string filepathsst;     //保存序列图文件夹名称
    public static string imgffpath;
    public static string recordpath;      //录制保存
    public static string jsonpath;
    public static string videopath;
    public static int picnames;           //保存拍摄图的名称

    public static bool iscamset;   //是否打开拍摄设置
    public Uiplaycontrol uiplayc;
    GameObject waterMark;
    /// <summary>
    /// 背景置换控制
    /// </summary>
    public UChromaKey uChromaKey;

    Uisetting uisetting;

    //初始化   
    private void Awake()
    {
        // All paths are under the project folder. With propath "P", the recordings folder is
        // "P/录音".
        jsonpath = myprojectdata.propath + "/项目序列.json";

        photopath = myprojectdata.propath + "/拍摄图";
        filepathsst = myprojectdata.propath + "/预览图";
        imgffpath = myprojectdata.propath + "/序列图";
        recordpath = myprojectdata.propath + "/录音";
        // Spaces are removed for the video file name, so the project "My Film" gives
        // "P/MyFilm.mp4".
        string npn= myprojectdata.proname.Replace(" ", "");
        videopath = myprojectdata.propath + "/"+npn+".mp4";
        if (!Directory.Exists(recordpath))
        {
            Directory.CreateDirectory(recordpath);
        }
    }

    void Start()
    {
        // GameObject.Find only returns active objects, so every panel must be active when the
        // scene loads. That is why they are found here first and hidden afterwards.
        texcurframe = GameObject.Find("current frame").GetComponent<Text>();
        txtcurtime = GameObject.Find("currenttime").GetComponent<Text>();
        txtfps = GameObject.Find("fps").GetComponent<Text>();
        btnsetup = GameObject.Find("btnsetup").GetComponent<Button>();
        btninsertcam = GameObject.Find("insertCamera").GetComponent<Button>();
        btntakephoto= GameObject.Find("btntakephoto").GetComponent<Button>();
        btntimelapse = GameObject.Find("btntimelapse").GetComponent<Button>();
        btnplaycontrol = GameObject.Find("btnplaycontrol").GetComponent<Button>();
        btnsoundset = GameObject.Find("btnsoundset").GetComponent<Button>();

        btnpublish = GameObject.Find("btnpublish").GetComponent<Button>();
        btnsoundset = GameObject.Find("btnsoundset").GetComponent<Button>();
        btnkeying = GameObject.Find("btnkeying").GetComponent<Button>();

        uisetup = GameObject.Find("Set up");
        uicamset = GameObject.Find("Cam set");
        uitimelapse = GameObject.Find("TimeLapse");
        uiplaycontrol = GameObject.Find("PlayControl");
        uipiceditor = GameObject.Find("PicEditor");
        uipublish = GameObject.Find("Publish");
        uisoundsetting = GameObject.Find("uisoundset");
        uikeying = GameObject.Find("uikeying");
        waterMark = GameObject.Find("waterMark");
        // The camera settings panel is the only one not hidden below, so it is the first current
        // panel.
        uipanel = uicamset;
        iscamset = true;
        uisetting = uisetup.GetComponent<Uisetting>();
        uChromaKey = GameObject.Find("Camera拍照").GetComponent<UChromaKey>();

        // Depends on PlayerScrollerController._instance already existing when this Start runs.
        btninsertcam.onClick.AddListener(PlayerScrollerController._instance.InsertCamBtn);
        btnsetup.onClick.AddListener(ClickSetup);
        btntimelapse.onClick.AddListener(ClickTimles);
        btnplaycontrol.onClick.AddListener(Clickplaycon);
        btnpublish.onClick.AddListener(Clickpublish);
        btnkeying.onClick.AddListener(ClickKey);
        btntakephoto.onClick.AddListener(ClickTakePhoto);
        btnsoundset.onClick.AddListener(ClickSoundset);

        uisetup.SetActive(false);
        uitimelapse.SetActive(false);
        uiplaycontrol.SetActive(false);
        uipiceditor.SetActive(false);
        uipublish.SetActive(false);
        uisoundsetting.SetActive(false);
        uikeying.SetActive(false);

        txtfps.text = myprojectdata.fps.ToString();
      

        // Unregistered use disables keying and sound settings, sets camphotos to 180, and shows
        // the watermark.
        if (!Decrypt.isRegist)
        {
            btnkeying.interactable = false;
            Camerascript.instance.camphotos = 180;
            btnsoundset.interactable = false;
            waterMark.SetActive(true);
        }
        else
        {
            waterMark.SetActive(false);
        }

        // Runs last, after the buttons are wired and the panels are set.
        InitAll();
       
    }
    /// <summary>
    /// 全部初始化
    /// </summary>
    public void InitAll()
    {
        PlayerScrollerController._instance.Init();
        uChromaKey.Initcam();
    }
    //退出
    private void OnApplicationQuit()
    {
        QuitSceneAll();
    }
    /// <summary>
    /// 退出保存
    /// </summary>
    public void QuitSceneAll()
    {
        uisetting.QuitScene();
        uChromaKey.QuitScene();
        //项目参数保存  
        myprojectdata.recenttime = System.DateTime.Now.ToString();
        Startcontrol._instance.WriteProjectJson();
        PlayerScrollerController._instance.SaveList();
        SceneManager.LoadScene(0);
      
    }
    #region 按钮 显示面板 转换显示
    /// <summary>
    /// // 按钮 显示面板 转换显示  从当前面板 转换到uipan
    /// </summary>
    /// <param name="uipan"></param>
    public void SetUIpanel(GameObject uipan)
    {
        // Hides the old panel before showing the new one. Passing the current panel just leaves it
        // visible.
        uipanel.SetActive(false);
        uipanel = uipan;
        uipanel.SetActive(true);
    }
    #endregion
    #region 底部按钮  播放控制和预览图
    /// <summary>
    /// 显示 设置 页面
    /// </summary>
    public void ClickSetup()
    {
        SetUIpanel(uisetup);
    }
    public void ClickTimles()
    {
        SetUIpanel(uitimelapse);

    }
    /// <summary>
    /// 播放控制
    /// </summary>
    public void Clickplaycon()
    {
        SetUIpanel(uiplaycontrol);

    }
    public void Clickpublish()
    {
        SetUIpanel(uipublish);
    }
    public void ClickKey()
    {
        SetUIpanel(uikeying);
    }
    public void ClickSoundset()
    {
        SetUIpanel(uisoundsetting);
        // Fills the sound panel with the data of the cell at the scroller's middle index.
        PlayerScrollerController._instance.uisoundset.DisplaySoundtxt(PlayerScrollerController._instance._data[PlayerScrollerController.cellindexmid]);
    }
    public void Clickuipiceditor()
    {
        // The middle cell is selected even when the editor is already open. Only the panel switch
        // is skipped.
        PlayerScrollerController._instance.SelectMidCell();
        if (uipanel==uipiceditor)
        {
            return;
        }

        SetUIpanel(uipiceditor);
    }
    #endregion
    void Update()
    {
        //当拍摄页面第一次打开的是 拍摄图的设置
        iscamset = uicamset.activeInHierarchy;
    }

    #region 底部按钮转换  预览与上次图片跳转
    /// <summary>
    /// 点击预览图按
    /// </summary>
    public void ClickKeyZero()
    {
        // A second click while play control is showing toggles playback instead of switching
        // panels.
        if (uipanel==uiplaycontrol)
        {

             uiplayc.Contronplay();
        }
        else
        {
            SetUIpanel(uiplaycontrol);
        }
       
    }

    /// <summary>
    /// 在拍摄面 拍摄图和预览图面板来回转换了
    /// </summary>
    public void ClickTakePhoto()
    {
       
        // The first press, or a press while the scroller is off the shot index, only opens camera
        // settings and scrolls to ShareData.shotindex. A photo is taken only once both are already
        // true.
        if (!uicamset.activeInHierarchy || PlayerScrollerController.cellindexmid != ShareData.shotindex)
        {

            uipanel.SetActive(false);
            uipanel = uicamset;
            uipanel.SetActive(true);
            PlayerScrollerController._instance.myScroller.JumpToDataIndex(ShareData.shotindex,0.5f,0.5f,true, PlayerScrollerController._instance.myScrollerTweenType, 0,
            null);
            return;
        }
        else
        {

            Camerascript.instance.TakePhotos(picnames, photopath, filepathsst, myprojectdata);
            // Incremented after each photo, so the next shot gets the next number.
            picnames++;
        }

    }
    #endregion

    public void DisplayCurrentFrame(float currentframe)
    {
        // Frames count from 0 to Count-1. With 101 cells, frame 25 and fps 25, this shows "25/100"
        // and then "1.00/4.00".
        texcurframe.text = currentframe + "/" +(PlayerScrollerController._instance._data.Count-1);
       
        txtcurtime.text = (currentframe / myprojectdata.fps).ToString("f2") + "/" + ((PlayerScrollerController._instance._data.Count-1) / myprojectdata.fps).ToString("f2");
    }
}

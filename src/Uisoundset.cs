/*
 * Edits the sound and subtitle of the current timeline frame. DisplaySoundtxt takes a frame's
 * PlayerData, keeps it in myplayerdata and sets the labels and the buttons that can be used.
 * Recording counts down with Tipsthreesec, then starts the microphone and Uiplaycontrol playback.
 * It stops on a second click or after a timed Invoke, then writes a wav named after the frame's
 * picname and stores how many frames the recording covered. A wav can also be imported through the
 * Windows open-file dialog and copied to the same path. The subtitle page edits the text and the
 * frame span, can fill the text by speech recognition, and saves the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 音效与字幕 问混响显示
/// </summary>
public class Uisoundset : MonoBehaviour
{
    #region private variable
    //录音文件路径
    private string filePath;
    //录制音效，结束录制，删除，加载音效，开始输入标题
    private Button btnrecord, btndelet, btnimport, btnplayaudio;
    //录制音效时点击后开始倒数时间
    public Text txttips;
    //样式提示
    private Text txtfrom, txtto, txtlength, txtname;
    #endregion
    #region public variable
    //录制声音脚本
    public RecMicAudio recMicAudio;
    /// <summary>
    /// Recording starts and stops this player's playback, so the frames move on while the
    /// microphone runs.
    /// </summary>
    public Uiplaycontrol uiplaycontrol;
    //一个录音状态开关
    [HideInInspector]
    public static bool isRecording;//判断是录音状态
    public Sprite startrecord;//录音开关图片
    public Sprite endrecord;
    public AudioSource audioSource;
    /// <summary>
    /// 记录开始录音当前在哪一帧。
    /// </summary>
    public static int recordmidcell;
    /// <summary>
    /// The frame being edited. It starts as an empty PlayerData and is replaced each time
    /// DisplaySoundtxt runs; every edit and import writes to it.
    /// </summary>
    private PlayerData myplayerdata;
    //在窗口输入字幕
    public Text subtitleEditText;
    //显示字幕处
    public Text subtitleTextDisplay;
    public Button btnAsr;
    public Button btnOpenSubpage;
    public Button btneditSUbOk;
    public GameObject subEditpage;
    private string audiopath;
    //可选字体
    private string[] fonts;
    private Vector2 scrollPos;
    //字幕起止帧
    public Text fromeditTxt;
    public Text toeditTxt;
    #endregion
    // Use this for initialization
    void Awake()
    {
        // The static flag keeps its value across scene loads, so it is reset each time this object
        // wakes.
        isRecording = false;
        myplayerdata = new PlayerData();

        btnrecord = transform.Find("record").GetComponent<Button>();
        btnimport = transform.Find("import").GetComponent<Button>();
        btndelet = transform.Find("delet").GetComponent<Button>();
        txttips.text = null;
        txtname = transform.Find("name").GetComponent<Text>();
        txtfrom = transform.Find("from").GetComponent<Text>();
        txtto = transform.Find("to").GetComponent<Text>();
        txtlength = transform.Find("timelength").GetComponent<Text>();
        btnplayaudio = transform.Find("playaudio").GetComponent<Button>();
        btnplayaudio.interactable = false;
        // The subtitle page starts hidden, which also keeps OnGUI from drawing the font list.
        subEditpage.SetActive(false);
    }

    //===isplaying和islive状态同步
    private void Start()
    {
        btnrecord.onClick.AddListener(Readyrecoding);
        btndelet.onClick.AddListener(
            () =>
        {
            // audiopath is the file of the frame last shown with a clip by DisplaySoundtxt or given
            // one by import.
            if (File.Exists(audiopath))
            {
                File.Delete(audiopath);
            }

            // Delete clears the clip from the middle cell. DisplaySoundtxt then resets the labels
            // and buttons, and the refresh redraws the cells without the clip mark.
            PlayerScrollerController._instance._data[PlayerScrollerController.cellindexmid].isclip = false;
            PlayerScrollerController._instance._data[PlayerScrollerController.cellindexmid].clip = null;
            DisplaySoundtxt(PlayerScrollerController._instance._data[PlayerScrollerController.cellindexmid]);

            PlayerScrollerController._instance.myScroller.RefreshActiveCellViews();
        });

        btnplayaudio.onClick.AddListener(() =>
        {
            // One button toggles: it stops the source if it is playing, otherwise it plays the
            // current frame's clip once. The sprites are loaded from Resources by name.
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
                btnplayaudio.image.sprite = Resources.Load<Sprite>("play");
            }
            else
            {
                audioSource.PlayOneShot(myplayerdata.clip);
                btnplayaudio.image.sprite = Resources.Load<Sprite>("pause");
            }
        });

        btnimport.onClick.AddListener(() =>
        {
            Openfile();
        });
        btnAsr.onClick.AddListener(SoundTotext);
        btneditSUbOk.onClick.AddListener(EditSubtitle);//确定编辑字幕
        btnOpenSubpage.onClick.AddListener(() =>
        {
            subEditpage.SetActive(true);
            subtitleTextDisplay.text = myplayerdata.subtitle;
            // The end frame shown is posindex plus DvalueFrames; for example, posindex 10 and 24
            // frames show 10 to 34.
            toeditTxt.text = (myplayerdata.DvalueFrames + myplayerdata.posindex).ToString();
            fromeditTxt.text = myplayerdata.posindex.ToString();
        });//编辑字幕
        fonts = Font.GetOSInstalledFontNames();
        subtitleEditText.font = Font.CreateDynamicFontFromOSFont(GameManager.myprojectdata.fontName, subtitleEditText.fontSize);
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region 语音转文字
    /// <summary>
    /// 语音转文字
    /// </summary>
    public void SoundTotext()
    {
        // This local path shadows the field and is built from the current frame's picname; without
        // that file the method does nothing.
        string audiopath = GameManager.recordpath + "/" + myplayerdata.picname + ".wav";
        if (File.Exists(audiopath))
        {
            btnAsr.GetComponentInChildren<Text>().text = "正在转换";
            string recognized = Speech.Asr(audiopath);

            // A null result from Speech.Asr is taken as failure, and the subtitle stays as it was.
            if (recognized == null)
            {
                //这个只是为了告诉大家请返回重启软件
                btnAsr.GetComponentInChildren<Text>().text = "转换失败";
                return;
            }
            // The Chinese full stop is removed before the text goes to both text fields and the
            // frame.
            recognized = recognized.Replace("。", "");
            subtitleEditText.text = recognized;
            subtitleTextDisplay.text = recognized;
            myplayerdata.subtitle = recognized;
            btnAsr.GetComponentInChildren<Text>().text = "转换成功";
            Debug.Log("语音转文字" + recognized);
        }
    }
    #endregion

    /// <summary>
    /// 字幕编辑页打开时显示字体选择列表
    /// </summary>
    private void OnGUI()
    {
        if (!subEditpage.activeInHierarchy)
        {
            return;
        }
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        foreach (string fontName in fonts)
        {
            if (GUILayout.Button(fontName))
            {
                GUI.skin.font = Font.CreateDynamicFontFromOSFont(fontName, 20);
                subtitleEditText.font = Font.CreateDynamicFontFromOSFont(fontName, subtitleEditText.fontSize);
            }
        }
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// 设置字幕
    /// </summary>
    private void EditSubtitle()
    {
        myplayerdata.subtitle = subtitleEditText.text;
        // The span is to minus from, for example 34 - 10 = 24. Text that isn't an integer throws
        // FormatException after the subtitle is already stored, and then nothing is saved.
        myplayerdata.DvalueFrames = int.Parse(toeditTxt.text) - int.Parse(fromeditTxt.text);
        subtitleTextDisplay.text = subtitleEditText.text;
        // The chosen font name is stored in the project data, where the Start methods read it as
        // the default.
        GameManager.myprojectdata.fontName = subtitleEditText.font.name;
        DisplaySoundtxt(myplayerdata);
        PlayerScrollerController._instance.SaveList();
    }
    public void DisplaySoundtxt(PlayerData ply)
    {
        // The frame is stored even while this panel is inactive, so later edits go to it; only the
        // labels and buttons are left unchanged then.
        myplayerdata = ply;
        subtitleEditText.text = ply.subtitle;
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (ply.isclip)
        {
            txtname.text = ply.picname.ToString() + ".wav";
            txtto.text = (ply.DvalueFrames + ply.posindex).ToString();
            txtfrom.text = ply.posindex.ToString();

            audiopath = GameManager.recordpath + "/" + ply.picname + ".wav";
            // The length in seconds is frames divided by fps; for example, 30 frames at 12 fps
            // shows 2.50.
            txtlength.text = (ply.DvalueFrames / GameManager.myprojectdata.fps).ToString("F2");


            // A frame with a clip can't be recorded over or imported into; it can only be played,
            // deleted or transcribed. The else branch reverses this.
            btnrecord.interactable = false;
            btnimport.interactable = false;
            btndelet.interactable = true;
            btnplayaudio.interactable = true;
            btnAsr.interactable = true;

        }
        else
        {
            btnrecord.interactable = true;
            btnimport.interactable = true;
            btndelet.interactable = false;
            btnplayaudio.interactable = false;
            txtname.text = null; txtto.text = null; txtfrom.text = null; txtlength.text = null;
            btnAsr.interactable = false;
        }
        // The speech button's label goes back to its idle text after any earlier success or
        // failure message.
        btnAsr.GetComponentInChildren<Text>().text = "转文字";
    }

    int countdown = 4;
    /// <summary>
    /// 录制音效
    /// </summary>
    public void Readyrecoding()
    {
        // The same method stops a recording, both from the button and from the timed Invoke set in
        // StartRecording.
        if (isRecording)
        {
            StopRecording();
        }
        else
        {
            // countdown starts at 4 because Tipsthreesec first runs at once and decrements, which
            // gives a countdown of 3, 2, 1, then recording starts at 0.
            countdown = 4;
            InvokeRepeating("Tipsthreesec", 0, 1);
            btnrecord.image.sprite = endrecord;
        }
    }

    /// <summary>
    /// 设置录音开始时间
    /// </summary>
    private void Tipsthreesec()
    {
        // The record button stays disabled through the countdown and is enabled again when
        // countdown reaches -1, one second after recording began.
        btnrecord.interactable = false;
        countdown--;
        txttips.text = countdown.ToString();
        if (countdown == 0)
        {
            StartRecording();
        }

        if (countdown == -1)
        {
            txttips.text = null;
            btnrecord.interactable = true;
            CancelInvoke("Tipsthreesec");
        }
    }

    /// <summary>
    /// 开始录音
    /// </summary>
    private void StartRecording()
    {
        txttips.text = "开始";

        print("开始录音");

        recMicAudio.StartRecording();
        // The start frame is kept so that StopRecording can attach the clip and its span to it.
        recordmidcell = PlayerScrollerController.cellindexmid;
        // fps is a float, so 30 frames at 12 fps gives Ceil(2.5) + 1 = 4 seconds until the
        // automatic stop.
        int indexnumber = (int)Mathf.Ceil(PlayerScrollerController._instance._data.Count / GameManager.myprojectdata.fps) + 1;
        Invoke("Readyrecoding", indexnumber);
        isRecording = true;
        // isRecording is set before playback starts, so TakeVideoForward plays no existing clips
        // over the microphone.
        uiplaycontrol.Contronplay();
    }

    /// <summary>
    /// 停止录音
    /// </summary>
    private void StopRecording()
    {
        print("停止录音");
        // Playback may already have stopped itself at the last frame, and calling Contronplay then
        // would start it again.
        if (uiplaycontrol.isplaying)
        {
            uiplaycontrol.Contronplay();
        }
        // The span is the number of frames playback moved; for example, starting at 5 and stopping
        // at 29 gives 24.
        PlayerScrollerController._instance._data[recordmidcell].DvalueFrames = PlayerScrollerController.cellindexmid - recordmidcell;
        PlayerScrollerController._instance._data[recordmidcell].isclip = true;
        filePath = GameManager.recordpath + "/" + PlayerScrollerController._instance._data[recordmidcell].picname + ".wav";
        recMicAudio.StopRecording(filePath);
        isRecording = false;
        btnrecord.image.sprite = startrecord;

        PlayerScrollerController._instance.GotomyscorllerFrame(recordmidcell);//让所有项定位在音效那一动作上
        DisplaySoundtxt(PlayerScrollerController._instance._data[recordmidcell]);
        // CancelInvoke with no name drops every pending Invoke on this component, both the timed
        // Readyrecoding and any remaining countdown ticks.
        CancelInvoke();
    }

    /// <summary>
    /// 打开文件
    /// </summary>
    public void Openfile()
    {
        OpenFileName ofn = new OpenFileName();
        // GetOpenFileName needs structSize set to the marshalled size of the struct.
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "文件(*.wav)\0*.wav";
        // Filled strings make fixed buffers, 256 characters for the path and 64 for the title, and
        // their lengths are passed as the maximum sizes.
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径
        ofn.title = "选择wav文件";
        ofn.defExt = "WAV";//显示文件的类型
        ofn.flags = 0x00080000 | 0x00000800 | 0x00001000 | 0x00000200 | 0x00000008;
        if (WindowDll.GetOpenFileName(ofn))//选择完文件返回为yes
        {
            // With multi-select, the buffer holds the folder and then file names separated by
            // nulls. Only the first name is joined to the folder, so the loop ends after it.
            string[] pathbuff = ofn.file.Split(new string[] { "\0" }, StringSplitOptions.RemoveEmptyEntries);
            string filepath = "";
            // Choosing a single file gives one entry, which is the full path and is used as it is.
            for (int i = 0; i < pathbuff.Length && i < 2; i++)
            {
                filepath = pathbuff[0];
                if (i == 1)
                {
                    filepath = filepath + "/" + pathbuff[i];
                }
            }
            if (File.Exists(filepath))
            {
                Debug.Log(filepath);
                StartCoroutine(RoloadWav(filepath));
            }
        }
    }

    /// <summary>
    /// 加载音效
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator RoloadWav(string url)
    {
        // The using block disposes the request when the coroutine ends, on both the error path and
        // the success path.
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
        {
            yield return www.SendWebRequest();
            // Only network errors are checked here; any other failure goes to the else branch.
            if (www.isNetworkError)
            {
                print(www.error);
            }
            else
            {
                AudioClip myclip = DownloadHandlerAudioClip.GetContent(www);
                myplayerdata.clip = myclip;
                myplayerdata.isclip = true;
                txtname.text = myplayerdata.picname.ToString();
                txtfrom.text = myplayerdata.posindex.ToString();
                // Here the length is the clip's own duration in seconds, unformatted, while
                // DisplaySoundtxt shows a length computed from frames.
                txtlength.text = myclip.length.ToString();
                btnrecord.interactable = false;
                btnimport.interactable = false;
                btndelet.interactable = true;
                btnplayaudio.interactable = true;
                btnAsr.interactable = true;
                // The imported file is copied over the frame's recording path, replacing any file
                // already there, and the cells are redrawn to show its clip mark.
                audiopath = GameManager.recordpath + "/" + myplayerdata.picname.ToString() + ".wav";
                new FileInfo(url).CopyTo(audiopath, true);
                PlayerScrollerController._instance.myScroller.RefreshActiveCellViews();
            }
        }
    }
}

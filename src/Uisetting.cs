using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 相机显示界面
/// </summary>
public class Uisetting : MonoBehaviour
{
    //影片标题及保存地址，播放，停止，下一帧，帧率，直播图像大小。显示直播画面，调用直播摄像头。上一帧
    private Button btnswitchcam;
    //放置调节帧率的地方
    private Button frameV;
    //放置调用amcap.exe
    private Button btnamcap;
    //展示出来帧率
    private InputField inputfps, inputtitle, inputauthor;
    /// <summary>
    /// ucks must be set in the Inspector. Awake hooks its SetTexture method, and a missing
    /// reference fails there.
    /// </summary>
    public UChromaKey ucks;
    public static bool isIpcamRun;

    // Use this for initialization
    void Awake()
    {
        frameV = transform.Find("帧率").GetComponent<Button>();
        btnswitchcam = transform.Find("switchcam").GetComponent<Button>();
        inputfps = transform.Find("inputfps").GetComponent<InputField>();
        inputtitle = transform.Find("inputtitle").GetComponent<InputField>();
        inputfps.text = GameManager.myprojectdata.fps.ToString();
        inputtitle.text = GameManager.myprojectdata.proname;
        btnamcap = transform.Find("amcap").GetComponent<Button>();
        btnamcap.onClick.AddListener(() =>
        {
            Application.OpenURL(Application.streamingAssetsPath + "/amcap.exe");
        });
        btnswitchcam.onClick.AddListener(ucks.SetTexture);
        inputfps.onValueChanged.AddListener(InputFps);
        isIpcamRun = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Holding Shift takes priority over Ctrl, so Shift+C opens amcap and never switches the
        // camera.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if (Input.GetKeyDown(KeyCode.C))
            {
                Application.OpenURL(Application.streamingAssetsPath + "/amcap.exe");
            }
        }
        else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.J))
            {
                // The chroma key component is turned off and the project and its timeline are saved
                // before the start scene (index 0) is loaded.
                ucks.enabled = false;
                GameManager.myprojectdata.recenttime = DateTime.Now.ToString();
                Startcontrol._instance.WriteProjectJson();
                PlayerScrollerController._instance.SaveList();
                SceneManager.LoadScene(0);
            }
        }
        else
        {
            // A plain C with no modifier key switches the camera.
            if (Input.GetKeyDown(KeyCode.C))
            {
                //摄像机切换
                ucks.SetTexture();
            }
        }
    }

    /// <summary>
    /// 帧率输入回调
    /// </summary>
    /// <param name="txt"></param>
    public void InputFps(string txt)
    {
        int fps;
        // Text that is not a number is ignored and the last valid fps is kept. Zero and negative
        // numbers still pass through.
        if (!int.TryParse(txt, out fps))
        {
            return;
        }
        GameManager.myprojectdata.fps = fps;
        GameManager.txtfps.text = txt;
    }

    /// <summary>
    /// 关闭场景
    /// </summary>
    public void QuitScene()
    {
        //保存标题
        if (GameManager.myprojectdata.proname != inputtitle.text)
        {
            string oldname = GameManager.myprojectdata.proname;
            GameManager.myprojectdata.proname = inputtitle.text;
            // The folder is renamed as title plus copytimes, and propath is then changed to match.
            // Where the folder can't be moved (the target exists, or the title is no folder name),
            // the project keeps its old title and folder, and is still saved.
            try
            {
                Directory.Move(GameManager.myprojectdata.propath, Startcontrol.winAndropropath + "/" + GameManager.myprojectdata.proname + GameManager.myprojectdata.copytimes);
                GameManager.myprojectdata.propath = Startcontrol.winAndropropath + "/" + GameManager.myprojectdata.proname + GameManager.myprojectdata.copytimes;
                // The timeline is saved after this, into the moved folder.
                GameManager.jsonpath = GameManager.myprojectdata.propath + "/项目序列.json";
            }
            catch (IOException)
            {
                GameManager.myprojectdata.proname = oldname;
            }
        }
        GameManager.myprojectdata.recenttime = DateTime.Now.ToString();
        Startcontrol._instance.WriteProjectJson();
    }

    public void OpenIPcam() {
        ucks.OpenIpcam();
        isIpcamRun = true;
    }
}

/*
 * Plays the timeline of frames held by PlayerScrollerController and gives the buttons that move
 * through it. The first, previous, next and last buttons move the scroller to a cell found from
 * the shared cellindexmid and the size of _data. The play button starts or stops a repeating
 * TakeVideoForward at the project fps. Each call shows one frame's texture in the preview
 * RawImage, plays that frame's clip unless Uisoundset.isRecording is set, and moves the scroller
 * to that frame. At the last frame, playback either goes back to where it started or stops. Awake
 * must find the child buttons before Start sets Bloop, because the Bloop setter writes to the loop
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 直播操作控制
/// </summary>
public class Uiplaycontrol : MonoBehaviour
{
    //开始，上一帧，停止播放，下一帧，结束，播放
    private Button btnplay, btnstepforward, btntoend, btnloop, btnstepbackward, btntostart;

    [HideInInspector]
    public UnityEngine.UI.Button btnsoundmute;

    /// <summary>
    /// framindexone is the next frame to show, framindextwo is the last frame of the run, and
    /// recordstartframe is the frame the run began on, which is where a loop goes back to.
    /// </summary>
    private int framindexone, framindextwo, recordstartframe;
    private RawImage playpicraw;//播放画面
    [HideInInspector]
    public bool isplaying;//是否正在播放
    public Sprite playimg;//图片开始播放图片
    public Sprite pauseimg;//停止播放图片
    public Sprite singleimg;//显示单循环图片
    public Sprite loopimg;//显示循环图片
    public Sprite imgsound;
    public Sprite imgmute;
    public AudioSource audioSource;
    private bool bloop;//是否循环
    public bool Bloop
    {
        //设置返回循环图片
        get { return bloop; }
        // The setter changes the loop button's sprite before it stores the value, so it needs
        // btnloop from Awake and can't be used before then.
        set
        {
            if (value == true)
            {
                btnloop.image.sprite = loopimg;
            }
            else
            {
                btnloop.image.sprite = singleimg;
            }
            bloop = value;
        }
    }

    /// <summary>
    /// transform.Find searches only the direct children by name, so a renamed child makes
    /// GetComponent throw here; previewRaw is looked up across the whole scene instead.
    /// </summary>
    private void Awake()
    {
        btntostart = transform.Find("tostart").GetComponent<Button>();
        btnplay = transform.Find("play").GetComponent<Button>();
        btnstepbackward = transform.Find("stepbackward").GetComponent<Button>();
        btnstepforward = transform.Find("stepforward").GetComponent<Button>();
        btntoend = transform.Find("toend").GetComponent<Button>();
        btnsoundmute = transform.Find("soundmute").GetComponent<Button>();
        playpicraw = GameObject.Find("previewRaw").GetComponent<RawImage>();
        btnloop = transform.Find("loop").GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        // Bloop is set through the property, not the field, so the loop button starts with the
        // single-play sprite.
        Bloop = false;

        framindexone = 0;
        // With an empty _data this gives -1.
        framindextwo = PlayerScrollerController._instance._data.Count - 1;
        isplaying = false;


        btntostart.onClick.AddListener(
            () =>
            {
                PlayerScrollerController._instance.myScroller.JumpToDataIndex(0, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType, 0f, null);
            }
            );

        btnstepbackward.onClick.AddListener(
            () =>
            {
                // The previous button does nothing at index 0, so the scroller is never sent to
                // index -1.
                if (PlayerScrollerController.cellindexmid == 0)
                {
                    return;
                }
                PlayerScrollerController._instance.myScroller.JumpToDataIndex(PlayerScrollerController.cellindexmid - 1, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType, 0f, null);
            }
            );


        btnplay.onClick.AddListener(Contronplay);

        btnstepforward.onClick.AddListener(
            () =>
            {
                // The next button does nothing at the last index, for the same reason.
                if (PlayerScrollerController.cellindexmid == (PlayerScrollerController._instance._data.Count - 1))
                {
                    return;
                }
                PlayerScrollerController._instance.myScroller.JumpToDataIndex(PlayerScrollerController.cellindexmid + 1, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType, 0f, null);
            }
            );


        btntoend.onClick.AddListener(
            () =>
            {
                PlayerScrollerController._instance.myScroller.JumpToDataIndex(PlayerScrollerController._instance._data.Count - 1, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType, 0f, null);
            }
            );

        btnloop.onClick.AddListener(
            () =>
            {
                Bloop = !Bloop;
            }
            );

        btnsoundmute.onClick.AddListener(() =>
        {
            // The button sprite is swapped together with the mute flag, so the icon always shows
            // the state the click has just set.
            if (audioSource.mute == true)
            {
                btnsoundmute.image.sprite = imgsound;
                audioSource.mute = false;
            }
            else
            {
                audioSource.mute = true;
                btnsoundmute.image.sprite = imgmute;
            }
        });

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 控制开始和停止播放
    /// </summary>
    public void Contronplay()
    {
        // Stopping cancels the repeating call and cuts off any clip that is still sounding.
        if (isplaying)
        {
            //停止翻拍角度
            isplaying = false;
            CancelInvoke("TakeVideoForward");
            btnplay.image.sprite = playimg;
            audioSource.Stop();
        }
        else
        {
            //开始翻拍角度
            framindexone = PlayerScrollerController.cellindexmid;
            framindextwo = PlayerScrollerController._instance._data.Count - 1;

            recordstartframe = framindexone;
            //前面两个是延迟播放时间
            InvokeRepeating("TakeVideoForward", 0.1f, 1f / GameManager.myprojectdata.fps);
            isplaying = true;
            btnplay.image.sprite = pauseimg;
        }
    }
    /// <summary>
    /// 播放画面
    /// </summary>
    public void TakeVideoForward()
    {

        // isplaying is already true from Contronplay, which started the run.
        isplaying = true;
        // This swaps the two bounds through recordstartframe so that the run counts upward.
        if (framindexone > framindextwo)
        {
            recordstartframe = framindexone;
            framindexone = framindextwo;
            framindextwo = recordstartframe;
        }

        // The frame at ShareData.shotindex isn't drawn, so the preview keeps its current texture
        // for that step.
        if (framindexone != ShareData.shotindex)
        {
            playpicraw.texture = PlayerScrollerController._instance._data[framindexone].texSst;
        }

        if (PlayerScrollerController._instance._data[framindexone].isclip &&
            PlayerScrollerController._instance._data[framindexone].clip != null)
        {
            if (!Uisoundset.isRecording)
            {
                audioSource.PlayOneShot(PlayerScrollerController._instance._data[framindexone].clip);
            }

        }

        // The scroller is moved to the frame that was just shown, so the list follows playback.
        PlayerScrollerController._instance.myScroller.JumpToDataIndex(framindexone, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType, 0f, null);
        framindexone += 1;
        // Past the end: with framindextwo 19, showing frame 19 makes the index 20. Looping sets it
        // back to recordstartframe. Otherwise it goes back to 19, the repeat is cancelled and the
        // play sprite is restored.
        if (framindexone > framindextwo)
        {
            audioSource.Stop();
            if (Bloop)
            {
                framindexone = recordstartframe;
            }
            else
            {
                framindexone -= 1;
                CancelInvoke("TakeVideoForward");
                isplaying = false;
                btnplay.image.sprite = playimg;
            }
        }

    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 延时摄影，手动拍照
/// </summary>
public class Uitimelapsephoto : MonoBehaviour
{
    private Button starttimelapse;
    private float duration;
    private float timelapse;

    private InputField inptimelapse, inpt;
    private bool yssy;
    public Sprite startimg;//开启延时摄影图片
    public Sprite stopimg;//停止延时摄影图片
    private void Start()
    {
        starttimelapse = transform.Find("startTL").GetComponent<Button>();
        // The listener reads inpt and inptimelapse only when clicked, so they are assigned after
        // it. float.Parse throws on empty or non-numeric text.
        starttimelapse.onClick.AddListener(() => { TimeLapseTakephoto(float.Parse(inpt.text), float.Parse(inptimelapse.text)); });
        inptimelapse = transform.Find("inptimelapse").GetComponent<InputField>();
        inpt = transform.Find("inpt").GetComponent<InputField>();
    }

    /// <summary>
    /// 差分拍照
    /// </summary>
    public void Cfpaizhao()
    {
        Camerascript.instance.TakePhotos(GameManager.picnames, GameManager.photopath, GameManager.filepathsst, GameManager.myprojectdata);
        // The counter is increased after each photo so each one gets the next picture name.
        GameManager.picnames++;
    }

    /// <summary>
    /// 手动差分拍照
    /// </summary>
    /// <param name="duration"></param>
    /// <param name="timelapse"></param>
    public void TimeLapseTakephoto(float duration, float timelapse)
    {
        // A second click stops the series at once by running the close routine, and drops the
        // series' own timed stop so that it can't end a later series.
        if (yssy)
        {
            //关闭间隔拍照
            CancelInvoke("CloseTimeLapse");
            CloseTimeLapse();
        }
        else
        {
            //开始间隔拍照
            starttimelapse.image.sprite = stopimg;
            // The series stops itself after duration seconds, by Invoke, which goes on while the
            // panel is hidden as a coroutine would not. The first photo is taken right away and
            // then one every timelapse seconds.
            Invoke("CloseTimeLapse", duration);
            this.InvokeRepeating("Cfpaizhao", 0, timelapse);
            yssy = true;
        }
    }

    /// <summary>
    /// 关闭时间间隔
    /// </summary>
    void CloseTimeLapse()
    {
        CancelInvoke("Cfpaizhao");
        yssy = false;
        starttimelapse.image.sprite = startimg;
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            // GetKey is true on every frame while the key is held, so this call repeats each
            // frame.
            if (Input.GetKey(KeyCode.L))
            {
                //帧与帧之间的延时摄影
                TimeLapsePhoto();
            }
        }
    }

    /// <summary>
    /// 逐帧延时摄影
    /// </summary>
    public void TimeLapsePhoto()
    {
        Cfpaizhao();
    }
}

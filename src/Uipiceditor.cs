/*
 * Frame-editing toolbar that forwards copy, cut, paste, delete, flip and clear to
 * PlayerScrollerController. Buttons are found in Awake and wired in Start, so every lookup is done
 * before wiring. Copy, cut, delete and flip also clear the controller's bselect flag. Paste and
 * clear leave the flag unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Uipiceditor : MonoBehaviour
{


    Button btncopy, btnshear, btnpaste, btndelet, btncancel, btnfilpindex;
    /// <summary>
    /// Static, so it can be reached without an instance. It is the text under the paste button.
    /// </summary>
    public static Text pasteTip;

    bool shear;
    void Awake()
    {
        btncopy = transform.Find("复制").GetComponent<Button>();
        btnshear = transform.Find("剪切").GetComponent<Button>();
        btnpaste = transform.Find("粘贴").GetComponent<Button>();
        btndelet = transform.Find("删除").GetComponent<Button>();
        btncancel = transform.Find("清空").GetComponent<Button>();
        btnfilpindex = transform.Find("翻转").GetComponent<Button>();
        pasteTip = btnpaste.transform.Find("粘贴提示").GetComponent<Text>();
    }
    void Start()
    {
        btnshear.onClick.AddListener(() =>

        {
            PlayerScrollerController._instance.CutPic();
            // For cut and copy, the flag is cleared after the operation.
            PlayerScrollerController._instance.bselect = false;
        });
        btncopy.onClick.AddListener(() =>

        {
            PlayerScrollerController._instance.CopyPic();
            PlayerScrollerController._instance.bselect = false;
        });
        btnpaste.onClick.AddListener(() =>

        {
            PlayerScrollerController._instance.Pastepic();
        });
        btndelet.onClick.AddListener(() =>
        {
            // For delete and flip, the flag is cleared before the operation runs.
            PlayerScrollerController._instance.bselect = false;
            PlayerScrollerController._instance.DeletPic();


        });

        btnfilpindex.onClick.AddListener(() =>
        {
            PlayerScrollerController._instance.bselect = false;
            PlayerScrollerController._instance.FilpIndex();

        });

        btncancel.onClick.AddListener(() =>
        {
            // Clear calls ClearRecordata and does not touch bselect.
            PlayerScrollerController._instance.ClearRecordata();

        });

    }
    // Update is called once per frame
    void Update()
    {

    }




}

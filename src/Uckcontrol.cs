/*
 * Drives a chroma-key component from UI controls and lets the user pick the key colour from the
 * screen or load a background picture. Start sets the first key values, copies them into the
 * sliders and then hooks each slider to push its value to the key and to its label. The colour
 * button starts a pick mode run by Update: the next left click grabs the drawn screen, and the
 * pixel under the cursor becomes the key colour. Two toggles share Iskeying and mirror each other,
 * and Openfile loads a chosen picture as the background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class Uckcontrol : MonoBehaviour
{
    public UChromaKey uck;
    public Button btnchoicebg;
    public Button choiceclolr;
    public Toggle togiskeying;
    public Toggle uikeytog;
    public Slider sliderRgb;
    public Slider sliderHue;
    public Slider sliderOp;
    public Slider sliderEdgeshar;
    public Text textRgb;
    public Text textHue;
    public Text textOp;
    public Text textEdgeshar;
    Texture2D m_textrue;
    public Texture2D keycursor;
    private bool bkeycolor = false;
    public Image colordis;
    public RawImage cambg;
    public Color thiscolor;
    void Start()
    {
        uck.Range = 0.66f;
        uck.HueRange = 0.63f;
        uck.SelectedColor = thiscolor;
        colordis.color = uck.SelectedColor;
        // The sliders are set before their listeners are added below, so these assignments leave
        // the text labels unchanged.
        sliderRgb.value = uck.Range;
        sliderHue.value = uck.HueRange;
        sliderEdgeshar.value = uck.edgeSharpness;
        sliderOp.value = uck.opacity;
        togiskeying.onValueChanged.AddListener(Iskeying);
        uikeytog.onValueChanged.AddListener(Iskeying);
        sliderRgb.onValueChanged.AddListener(a =>
        {
            textRgb.text = sliderRgb.value.ToString();
            uck.Range = sliderRgb.value;
        });
        sliderHue.onValueChanged.AddListener(a =>
        {
            textHue.text = sliderHue.value.ToString();
            uck.HueRange = sliderHue.value;
        });
        sliderOp.onValueChanged.AddListener(a =>
        {
            textOp.text = sliderOp.value.ToString();
            uck.opacity = sliderOp.value;
        });
        sliderEdgeshar.onValueChanged.AddListener(a =>
        {
            textEdgeshar.text = sliderEdgeshar.value.ToString();
            uck.edgeSharpness = sliderEdgeshar.value;
        });
        choiceclolr.onClick.AddListener(() =>
        {
            bkeycolor = true;
        });
    }
    private void Update()
    {
        if (bkeycolor)
        {
            // The pick cursor is set again on every frame of pick mode and cleared right after the
            // click.
            Cursor.SetCursor(keycursor, new Vector2(0, 0), CursorMode.Auto);
            if (Input.GetMouseButtonDown(0))
            {

                StartCoroutine(Capturescreenshot());

                Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
                bkeycolor = false;
            }
        }

    }
    IEnumerator Capturescreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels copy the finished frame rather than one
        // still being drawn.
        yield return new WaitForEndOfFrame();
        Vector2 mp = Input.mousePosition;
        int mpx = (int)mp.x;
        int mpy = (int)mp.y;
        // The grab of the last pick is let go before the next is made.
        if (m_textrue != null)
            Destroy(m_textrue);
        m_textrue = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        m_textrue.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        m_textrue.Apply();
        // Mouse position and the grabbed texture both count from the bottom-left, so the click
        // point indexes the grab directly.
        uck.SelectedColor = m_textrue.GetPixel(mpx, mpy);
        colordis.color = uck.SelectedColor;
        StopCoroutine(Capturescreenshot());
    }

    public void Iskeying(bool iskey)
    {
        if (iskey)
        {
            btnchoicebg.gameObject.SetActive(true);
            uck.Range = sliderRgb.value;
            uck.HueRange = sliderHue.value;
            uck.opacity = sliderOp.value;
            // A toggle set to the value it already holds raises no event, so the mirroring between
            // the two toggles stops after one call.
            uikeytog.isOn = true;
            togiskeying.isOn = true;
        }
        else
        {
            btnchoicebg.gameObject.SetActive(false);
            uikeytog.isOn = false;
            togiskeying.isOn = false;
        }
    }
    public void Openfile()
    {
        OpenFileName ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "图片文件(*.jpg*.png)\0*.jpg;*.png";
        // The dialog writes into this 1024-character buffer, and several results come back
        // separated by null characters.
        ofn.file = new string(new char[1024]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径
        ofn.title = "选择图片文件";
        ofn.defExt = "JPG";
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
        if (WindowDll.GetOpenFileName(ofn))
        {
            string[] path = ofn.file.Split(new string[] { "\0" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < path.Length; i++)
            {
                // The first entry is used as it stands, and later entries are joined under it.
                // Each file that exists replaces the background, so the last one loaded stays
                // shown.
                string allpath = path[0];
                if (i > 0)
                {
                    allpath = string.Concat(allpath, @"/", path[i]);
                }
                if (File.Exists(allpath))
                {
                    byte[] data = File.ReadAllBytes(allpath);
                    Texture2D imgTexture = new Texture2D(1920, 1080);
                    // LoadImage resizes the texture to the picture's own size, so 1920x1080 is
                    // only a starting size.
                    imgTexture.LoadImage(data);
                    cambg.texture = imgTexture; //这是在你需要显示图片的地方
                }
            }
        }

    }
}

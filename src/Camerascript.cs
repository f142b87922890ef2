/*
 * Takes a photo and files it into the shot list. The image comes from the keyed render texture
 * when the key toggle is on or Decrypt.isRegist is false, and otherwise from the live camera feed.
 * A full-size JPG and a shrunken sequence JPG are written under the same numeric name. The current
 * slot at ShareData.shotindex then gets the thumbnail, and a fresh camera placeholder is inserted
 * after it before the scroller refreshes and saves.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Camerascript : MonoBehaviour
{
    public static Camerascript instance=new Camerascript();
    public UChromaKey uck;
    public RawImage webcamraw;
    AudioSource m_audio;
    public AudioClip m_clip;
    public RenderTexture rt;
    public Toggle iskeytog;
    public int camphotos=500;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        m_audio = GetComponent<AudioSource>();

        // The render texture is sized to the project at start, so a keyed capture comes out at
        // project size.
        rt.height = GameManager.myprojectdata.height;
        rt.width = GameManager.myprojectdata.width;


    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    ///拍照
    /// </summary>
    /// <param name="tpicname"></param>拍摄保存图名称
    /// <param name="tphotopath"></param>拍摄保存图路径名称
    /// <param name="sstpath"></param>序列图路径
    public void TakePhotos(int tpicname,string tphotopath, string sstpath, ProjectData pro)
    {
        Debug.Log("1313");
        // Shooting stops once the list holds more than camphotos entries.
        if (PlayerScrollerController._instance._data.Count > camphotos) { return; }
        Texture2D tex;
        Texture2D sstTex;
        // If the project exceeds the camera in either dimension, the camera size is used instead.
        // For example, a 1920x1080 project with a 1280x720 camera and compresstimes 4 gives tex
        // 1280x720 and sstTex 320x180, with integer division truncating.
        if (pro.width>uck.webCamTexture.width || pro.height > uck.webCamTexture.height)
        {
            tex = new Texture2D(uck.webCamTexture.width, uck.webCamTexture.height, TextureFormat.ARGB32, true);
            sstTex = new Texture2D(uck.webCamTexture.width / pro.compresstimes, uck.webCamTexture.height / pro.compresstimes, TextureFormat.ARGB32, true);
        }
        else
        {
             tex = new Texture2D(pro.width, pro.height, TextureFormat.ARGB32, true);
             sstTex = new Texture2D(pro.width / pro.compresstimes, pro.height/ pro.compresstimes, TextureFormat.ARGB32, true);
        }
        if (iskeytog.isOn || !Decrypt.isRegist)
        {
            // ReadPixels reads from whatever render texture is active, so rt is made active and
            // the previous one is put back afterwards.
            RenderTexture currentActiveRT = RenderTexture.active;

            RenderTexture.active = rt;

            Texture2D selfie = new Texture2D(rt.width, rt.height);

            selfie.ReadPixels(new Rect(0, 0, selfie.width, selfie.height), 0, 0);

            // The texture allocated above is replaced by the capture, so it is freed here first.
            Destroy(tex);
            tex = selfie;
            RenderTexture.active = currentActiveRT;
        }
        else
        {
            // A camera picture larger than the project is cut to the project's size about its
            // centre.
            tex.SetPixels(uck.webCamTexture.GetPixels((uck.webCamTexture.width - tex.width) / 2, (uck.webCamTexture.height - tex.height) / 2, tex.width, tex.height));
            tex.Apply();
        }
        //放大的细节图 保存
        var data = tex.EncodeToJPG();
        File.WriteAllBytes(tphotopath + "/" + tpicname + ".jpg", data);
        //序列图 保存
        for (int h = 0; h < sstTex.height; h++)
        {
            for (int w = 0; w < sstTex.width; w++)
            {
                // The thumbnail is a nearest-pixel downsample: thumbnail pixel (2,3) with
                // compresstimes 4 reads tex pixel (8,12).
                Color c = tex.GetPixel(w* pro.compresstimes,h* pro.compresstimes);
                sstTex.SetPixel(w, h, c);
            }
        }
        sstTex.Apply();
        byte[] datasst = sstTex.EncodeToJPG();
        File.WriteAllBytes(sstpath + "/" + tpicname + ".jpg", datasst);
        // The finished slot keeps sstTex, which is why only tex is destroyed at the end.
        PlayerScrollerController._instance._data[ShareData.shotindex].texSst = sstTex;
        PlayerScrollerController._instance._data[ShareData.shotindex].picname = tpicname;
        ShareData.shotindex++;
        // The new slot has picname -1 and shows the camera image, so the placeholder always sits
        // just after the latest shot.
        PlayerData add = new PlayerData()
        {
            posindex = ShareData.shotindex,
            picname = -1,
            texSst = PlayerScrollerController._instance.imgcam,
            selected = false,
        };
        PlayerScrollerController._instance._data.Insert(ShareData.shotindex, add);
        PlayerScrollerController._instance.Refreshmscroller(ShareData.shotindex);
        PlayerScrollerController._instance.SaveList();

        Destroy(tex);
        m_audio.PlayOneShot(m_clip);
    }
}

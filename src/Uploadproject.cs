/*
 * Uploads a recorded video to an OSS bucket and posts the project's details, with one photo, to a
 * web endpoint, showing the upload's progress in a view. Start builds a unique object name, shows
 * the playback link, creates the client and wires the button to Upload. Upload starts two
 * coroutines side by side: one sends the video in a background task, the other posts the form. The
 * SDK's progress callback writes two static fields that Update reads every frame to draw the bar
 * and report success. Serializable UnityEvent subclasses for several argument types follow.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using UnityEngine.UI;
using System.Web;

public class Uploadproject : MonoBehaviour
{
	private string m_info;
	private OssClient client;

    string accessKeyId;
    string accessKeySecret;
    string endpoint;
    string bucketName;
    string objectName;
    string localFileName;
    public Myprocessview myprocessview;
    private string[] dirs;

    /// <summary>
    /// These are static because the static progress callback writes them while PutObject runs in
    /// its task; Update reads them on the main thread.
    /// </summary>
    private static bool isprogress=false;
    private static float progresscount = 0.0f;
    public Button btnupload;

    private void OnEnable()
    {
        
    }

    void Start () {
        endpoint = "oss-cn-beijing.aliyuncs.com";
        accessKeyId = "YOUR_ACCESS_KEY_ID";
        accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        bucketName = "example-bucket";

        localFileName = GameManager.videopath;




        // The name joins project name, director, a fourteen-digit stamp of year and zero-padded
        // month, day, hour, minute and second, and a random 10 to 98 (the upper bound is
        // exclusive), e.g. "A_B_" + stamp + "_42.mp4".
        objectName = GameManager.myprojectdata.proname + "_" + GameManager.myprojectdata.director+"_"+System.DateTime.Now.Year+string.Format("{0:D2}", System.DateTime.Now.Month) +string.Format("{0:D2}", System.DateTime.Now.Day)+ string.Format("{0:D2}", System.DateTime.Now.Hour) + string.Format("{0:D2}", System.DateTime.Now.Minute) + string.Format("{0:D2}", System.DateTime.Now.Second) +"_"+ UnityEngine.Random.Range(10, 99) + ".mp4";
        // UrlEncode turns spaces into '+', while the photoVideo field escapes them as "%20".
        myprocessview.urltxt.text = "https://www.video-portal.example/user/play.html?movie=" + HttpUtility.UrlEncode(objectName);
        // 创建OssClient实例。
        client = new OssClient(endpoint, accessKeyId, accessKeySecret);
        btnupload.onClick.AddListener(Upload);
    }

    void Update()
    {
        if(isprogress)
        {
            myprocessview.Updateprogressimg(progresscount / 100.0f, "正在上传....." + "进度" + progresscount + "%");
        }
        // Once the count passes 99, this shows success and calls BtnOk on every frame until Upload
        // resets the count.
        if (progresscount > 99)
        {
            myprocessview.Updateprogressimg(1.0f, "上传成功！");
            myprocessview.BtnOk();
        }
    }

    /// <summary>
    /// 外部调用此函数进行上传
    /// </summary>
    public void Upload()
    {
        //判断视频文件是否有
        if (!File.Exists(localFileName))
        {
            // With no video file nothing is shown and neither coroutine starts.
            return;
        }

        Camerascript.instance.webcamraw.gameObject.SetActive(false);

        myprocessview.ProInitali("正在上传.....进度0%");
        myprocessview.gameObject.SetActive(true);

        isprogress = true;
        // Resetting here keeps a 100 left by an earlier upload from being reported as success at
        // once.
        progresscount = 0;
        StartCoroutine(UploadVideo());
        // The form post does not wait for the video upload to finish.
        StartCoroutine(PostProjectData());
    }


    IEnumerator UploadVideo()
    {
        //上传视频文件
        yield return new WaitForEndOfFrame();
        print("开始上传");
        // PutObject runs beside the frame loop, so the frames and the progress go on while it
        // sends; its failure is met below when it has ended.
        System.Threading.Tasks.Task put = System.Threading.Tasks.Task.Run(() =>
        {
            using (FileStream fs = File.Open(localFileName, FileMode.Open))
            {
                PutObjectRequest putObjectRequest = new PutObjectRequest(bucketName, objectName, fs);
                putObjectRequest.StreamTransferProgress += streamProgressCallback;
                client.PutObject(putObjectRequest);
            }
        });
        // Polling once per frame keeps the coroutine on the main thread while the task runs.
        while (!put.IsCompleted)
        {
            yield return null;
        }
        try
        {
            // GetResult rethrows the task's own exception, not an AggregateException, so the catch
            // below can match OssException; other exception types are not caught here.
            put.GetAwaiter().GetResult();
            yield break;
        }
        catch (Aliyun.OSS.Common.OssException ex)
        {
            print("上传败" + ex.Message);
            isprogress = false;
            // A failure after the last byte was sent is not taken for success by Update.
            progresscount = 0;
            myprocessview.Updateprogressimg(0, "上传失败");
        }
    }

    private static void streamProgressCallback(object sender, StreamTransferProgressArgs args)
    {
        // The long math truncates: 512 of 1024 bytes gives 50, and 1023 of 1024 gives 99, which is
        // not yet taken as done.
        progresscount = args.TransferredBytes * 100 / args.TotalBytes;
        isprogress = true;
        if (progresscount > 99)
        {
           
            // At 100 the progress branch in Update stops and only the success branch runs.
            isprogress = false;
        }

    }
    
    IEnumerator PostProjectData()
    {
        //上传项目资料
        byte[] bytes = File.ReadAllBytes(GameManager.photopath + "/1.jpg");

        WWWForm fm = new WWWForm();
        fm.AddField("film_title", GameManager.myprojectdata.proname);
        fm.AddField("director", GameManager.myprojectdata.director);
        // The list holds the camera cell beside the photos, so it is not counted.
        int photos = PlayerScrollerController._instance._data.Count - 1;
        fm.AddField("photoNumber", photos.ToString());
        // 照片数量/项目帧率
        fm.AddField("duration", (photos / GameManager.myprojectdata.fps).ToString("F2"));
        // This address must use the same bucket, region and objectName as the PutObject call; the
        // name is escaped as a path, as the upload's address escapes it.
        fm.AddField("photoVideo", "https://example-bucket.oss-cn-beijing.aliyuncs.com/" + System.Uri.EscapeDataString(objectName));
        

        // The photo is always sent under the file name "Onepic.jpg", whatever its name on disk.
        fm.AddBinaryData("workphoto", bytes, "Onepic.jpg", "image/jpg");

        WWW www = new WWW("http://api.example/config/production_add", fm);

        yield return www;

        // On error the message is only logged; the progress view is not changed.
        if (www.error != null)
        {
            print(www.error);
            yield break;
        }
        print("上传项目资料成功");


    }
}

// UnityEvent 类型 - 开始 -
//如下脚本制作了几个不同类型的UnityEvent类型，方便多个脚本调用。


[System.Serializable]
public class UnityEventFloat : UnityEvent<float>
{
};

/// <summary>
/// Unity serializes these concrete subclasses, so they can be serialized fields edited in the
/// Inspector.
/// </summary>
[System.Serializable]
public class UnityEventInt : UnityEvent<int>
{
};

[System.Serializable]
public class UnityEventBool : UnityEvent<bool>
{
};

[System.Serializable]
public class UnityEventString : UnityEvent<string>
{
};

[System.Serializable]
public class UnityEventByteArray : UnityEvent<byte[]>
{
};

[System.Serializable]
public class UnityEventTexture2D : UnityEvent<Texture2D>
{
};

/// <summary>
/// This behaviour has no members.
/// </summary>
public class UnityEventClass: MonoBehaviour
{

}
// UnityEvent 类型 - 结束 -

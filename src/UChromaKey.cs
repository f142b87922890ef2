using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The camera's live view and its chroma key: the keying values are those a renderer would use;
/// the live view is the webcam, or an IP camera's JPEG snapshots fetched over HTTP.
/// </summary>
public class UChromaKey : MonoBehaviour
{
    public bool imageEffect;
    public Color SelectedColor = Color.green;
    public float Range = 0.66f;
    public float HueRange = 0.63f;
    public float opacity = 1f;
    public float edgeSharpness = 0.5f;
    public WebCamTexture webCamTexture;
    /// <summary>Where the live view shows.</summary>
    public RawImage liveView;
    /// <summary>The IP camera's snapshot address.</summary>
    public string ipcamUrl;
    int camindex;
    bool ipcamRunning;

    /// <summary>Starts the first camera into the live view.</summary>
    public void Initcam()
    {
        camindex = 0;
        StartCam();
    }

    /// <summary>Switches the live view to the next camera.</summary>
    public void SetTexture()
    {
        camindex = (camindex + 1) % WebCamTexture.devices.Length;
        StartCam();
    }

    void StartCam()
    {
        ipcamRunning = false;
        if (webCamTexture != null)
            webCamTexture.Stop();
        webCamTexture = new WebCamTexture(WebCamTexture.devices[camindex].name);
        webCamTexture.Play();
        liveView.texture = webCamTexture;
    }

    /// <summary>Shows the IP camera's snapshots in place of the webcam.</summary>
    public void OpenIpcam()
    {
        if (webCamTexture != null)
            webCamTexture.Stop();
        ipcamRunning = true;
        StartCoroutine(FetchSnapshots());
    }

    IEnumerator FetchSnapshots()
    {
        Texture2D snapshot = new Texture2D(2, 2);
        while (ipcamRunning)
        {
            WWW www = new WWW(ipcamUrl);
            yield return www;
            if (www.error == null && ipcamRunning && snapshot.LoadImage(www.bytes))
                liveView.texture = snapshot;
            else if (www.error != null)
                Debug.Log(www.error);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>Turning the component off stops the camera.</summary>
    void OnDisable()
    {
        QuitScene();
    }

    /// <summary>Stops the camera.</summary>
    public void QuitScene()
    {
        ipcamRunning = false;
        if (webCamTexture != null)
            webCamTexture.Stop();
    }
}

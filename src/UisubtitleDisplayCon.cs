using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示字幕
/// </summary>
public class UisubtitleDisplayCon : MonoBehaviour
{
    private Text subtitleText;
    [SerializeField]
    int endSubIndex;
    [SerializeField]
    int startSubIndex;
    int endSubtxt;

    // Start is called before the first frame update
    void Start()
    {
        subtitleText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void DisplaySubtitleTxt(PlayerData data)
    {
        // A frame with a subtitle starts a new display range from the centred frame to that frame
        // plus its length in frames.
        if (!string.IsNullOrEmpty(data.subtitle))
        {
            subtitleText.text = data.subtitle;
            startSubIndex = PlayerScrollerController.cellindexmid;
            endSubIndex = PlayerScrollerController.cellindexmid + data.DvalueFrames;
        }
        // Frames without a subtitle keep the previous text until the centred frame passes the end
        // of that range.
        if (PlayerScrollerController.cellindexmid > endSubIndex)
        {
            subtitleText.text = null;
        }
    }
}

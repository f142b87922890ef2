/*
 * Drives a progress panel: a radial fill and status text, plus buttons that appear when the job
 * finishes. ProInitali resets it and hides the buttons, Updateprogressimg reports progress, and
 * BtnOk reveals the close and open-link controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class Myprocessview : MonoBehaviour
{
    private Image imgprogress;
    private Text txt;
    private Button btnok;
    public Button openurl;
    public InputField urltxt;

    void Awake()
    {
        imgprogress = transform.Find("progress").GetComponent<Image>();
        txt= transform.Find("output").GetComponent<Text>();
        btnok= transform.Find("btnok").GetComponent<Button>();
        btnok.onClick.AddListener(() =>
        {
            // Closing the panel brings the webcam preview back.
            gameObject.SetActive(false);
            Camerascript.instance.webcamraw.gameObject.SetActive(true);
        });
        // Hidden only after the listeners are wired, so the panel starts closed but ready.
        gameObject.SetActive(false);
        openurl.onClick.AddListener(() =>
        {
            Application.OpenURL(urltxt.text);
        });
    }

    public void Updateprogressimg(float progress, string outputtxt)
    {
        // fillAmount expects a value from 0 to 1.
        imgprogress.fillAmount = progress;
        txt.text = outputtxt;

    }
    public void BtnOk()
    {
        btnok.gameObject.SetActive(true);
        openurl.gameObject.SetActive(true);
        urltxt.gameObject.SetActive(true);
    }
    public void ProInitali(string outputtxt)
    {
        imgprogress.fillAmount = 0;
        txt.text = outputtxt;
        btnok.gameObject.SetActive(false);
        openurl.gameObject.SetActive(false);
        urltxt.gameObject.SetActive(false);
    }
}

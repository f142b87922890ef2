/*
 * Shows a progress bar while another scene loads in the background. EnterScene stores the target
 * name in a static field and switches to the loading scene. This object's Start then keeps it
 * alive across the switch and runs the loading coroutine. The coroutine moves the bar toward
 * Unity's reported progress, activates the target scene, finishes the bar and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LoadingAsync : MonoBehaviour
{
    /// <summary> 载入下一场景 </summary>
    static string _nextSceneName = "";
    [SerializeField]
    Slider loadingSlider;
    [SerializeField]
    Text loadingText;

    int currentProgress = 0;
    int targetProgress = 0;

    public static void EnterScene(string name)
    {
        _nextSceneName = name;
        SceneManager.LoadScene("LoadingScene");
    }

    // Use this for initialization
    void Start()
    {
        // Without this the coroutine would stop when the target scene replaces the loading scene.
        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        targetProgress = 0;
        currentProgress = 0;
        SetPercentUI(0);

        yield return new WaitForEndOfFrame();

        // 异步读取场景。
        AsyncOperation operation = SceneManager.LoadSceneAsync(_nextSceneName);
        // While activation is held back, Unity stops progress at 0.9, which is why the loop
        // switches branches there.
        operation.allowSceneActivation = false;
        while (!operation.isDone)
        {
            
            if (operation.progress < 0.9f)
            {
                targetProgress = (int)(operation.progress * 100);
                yield return LoadProgress();
            }
            else
            {
                operation.allowSceneActivation = true;
            }
            yield return null;
        }

        // Once the scene is active, the bar is pushed to 100% before the object removes itself.
        targetProgress = 100;
        yield return LoadProgress();
        Destroy(gameObject);
    }

    IEnumerator<WaitForEndOfFrame> LoadProgress()
    {
        while (currentProgress < targetProgress)
        {
            // The bar moves in steps of 20, one per frame, so it can pass the target: with a
            // target of 90 it shows 20, 40, 60, 80, 100.
            currentProgress += 20;
            SetPercentUI(currentProgress);
            yield return new WaitForEndOfFrame();
        }
    }

    void SetPercentUI(int progress)
    {
        loadingSlider.value = progress / 100f;
        loadingText.text = string.Format("{0}%", progress);
    }
}

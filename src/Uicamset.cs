/*
 * Camera-view toolbar. In Start its buttons are wired to jump the frame scroller to the first
 * frame, the last frame or the shot frame, to toggle a reference grid, and to run the onion-skin
 * method on PlayerScrollerController.
 */
using UnityEngine;
using UnityEngine.UI;

public class Uicamset : MonoBehaviour
{

    Button btntofirstframe, btntolastframe, btntoshotframe, btngrid,btnonionskin;

    public static GameObject grid;
    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find finds only active objects, so the grid must be active in the scene when
        // this runs. It is hidden right after.
        grid = GameObject.Find("grid");
        grid.SetActive(false);

        btntofirstframe = transform.Find("第一帧").GetComponent<Button>();
        btntolastframe = transform.Find("最后一帧").GetComponent<Button>();
        btntoshotframe = transform.Find("拍摄帧").GetComponent<Button>();
        btngrid = transform.Find("参考网格").GetComponent<Button>();
        btnonionskin = transform.Find("btnycp").GetComponent<Button>();

        btntofirstframe.onClick.AddListener(() =>
        {
            PlayerScrollerController._instance.GotomyscorllerFrame(0);

        });
        btntolastframe.onClick.AddListener(() =>
        {
            // With an empty frame list this passes -1.
            PlayerScrollerController._instance.GotomyscorllerFrame(PlayerScrollerController._instance.
            _data.Count-1);
        });
        btntoshotframe.onClick.AddListener(() =>
        {

            // shotindex is read at click time, not at Start.
            PlayerScrollerController._instance.GotomyscorllerFrame(ShareData.shotindex);


        });
        btngrid.onClick.AddListener(() =>
        {
            grid.SetActive(!grid.activeInHierarchy);
        });
        // _instance is read here in Start, so PlayerScrollerController must already be set up when
        // this Start runs.
        btnonionskin.onClick.AddListener(PlayerScrollerController._instance.OnionSkinMethod);

    }

    // Update is called once per frame
    void Update()
    {

    }













}

/*
 * Maps keyboard shortcuts, each frame, to timeline, camera and panel actions on the
 * PlayerScrollerController singleton and the GameManager. Update polls Unity's Input directly.
 * While Control is held, one group handles cut, copy, paste, reverse, keying and undo. Plain and
 * keypad keys then run navigation, capture and panel commands. Nothing runs while the sub object
 * is active, and most keypad keys fire on release while letter keys fire on press.
 */
using FFmpeg.Demo;
using UnityEngine;

public class KeyboardManger : MonoBehaviour
{

    /// <summary>
    /// Shown or hidden by the Minus keys.
    /// </summary>
    public GameObject grid;
    /// <summary>
    /// While this object is active in the hierarchy, Update returns at once, so no shortcut reaches
    /// the timeline.
    /// </summary>
    public GameObject sub;
    public GameManager gameManager;
    public Uckcontrol uckcontrol;
    void Awake()
    {
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (sub.activeInHierarchy)
        {
            return;
        }
        // Either Control key must be held.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if(Input.GetKeyDown(KeyCode.X))
            {
                // Clearing bselect afterwards stops the scroller's Update from growing the
                // selection as the middle cell moves.
                PlayerScrollerController._instance.CutPic();
                PlayerScrollerController._instance.bselect = false;
            }
            if (Input.GetKeyUp(KeyCode.V))
            {
                PlayerScrollerController._instance.Pastepic();
            }
            if (Input.GetKeyUp(KeyCode.C))
            {
                PlayerScrollerController._instance.CopyPic();
                PlayerScrollerController._instance.bselect = false;
            }
            // Control and Shift together with R reverse the selected range of frames.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if(Input.GetKeyDown(KeyCode.R))
                {
                    PlayerScrollerController._instance.FilpIndex();
                }

            }
            if(Input.GetKeyDown(KeyCode.K))
            {
                // Passes the opposite of the toggle's current state, so each press flips keying.
                uckcontrol.Iskeying(!uckcontrol.togiskeying.isOn);
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                PlayerScrollerController._instance.UndoCommand();
            }
        }
        // The checks below also run while Control is held, so a key such as K can trigger both its
        // Control action and its plain action in the same frame.
        if (Input.GetKeyUp(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Space))
        {
            gameManager.ClickKeyZero();

        }
        if (Input.GetKeyUp(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The return leaves Update entirely, so later shortcuts are skipped that frame. For
            // example, at cellindexmid 0 Up does nothing.
            if (PlayerScrollerController.cellindexmid < 1)
                return;
            PlayerScrollerController._instance.myScroller.JumpToDataIndex(PlayerScrollerController.cellindexmid - 1, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType); 
        }
        if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            // This keeps the jump inside the list. With 5 frames, index 4 is the last, and 4 > 3
            // returns.
            if (PlayerScrollerController.cellindexmid > PlayerScrollerController._instance._data.Count - 2)
                return;
            PlayerScrollerController._instance.myScroller.JumpToDataIndex(PlayerScrollerController.cellindexmid + 1, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType);
        }
        if (Input.GetKeyUp(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.V))
        {
            gameManager.Clickuipiceditor();

        }
        if (Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Home))
        {
            // Only this jump uses the immediate tween; the others use the scroller's configured
            // tween type.
            PlayerScrollerController._instance.myScroller.JumpToDataIndex(0, 0.5f, 0.5f, true, EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.immediate);

        }
        if (Input.GetKeyUp(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.End))
        {
            PlayerScrollerController._instance.myScroller.JumpToDataIndex(PlayerScrollerController._instance._data.Count - 1, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType);
        }
        if (Input.GetKeyUp(KeyCode.Keypad6))
        {
            // shotindex is the camera cell's index, so this scrolls back to the live camera.
            PlayerScrollerController._instance.myScroller.JumpToDataIndex(ShareData.shotindex, 0.5f, 0.5f, true, PlayerScrollerController._instance.myScrollerTweenType);

        }
        if (Input.GetKeyUp(KeyCode.Keypad7))
        {
            PlayerScrollerController._instance.CutPic();
            PlayerScrollerController._instance.bselect = false;
        }
        if (Input.GetKeyUp(KeyCode.Keypad8))
        {
            PlayerScrollerController._instance.CopyPic();
            PlayerScrollerController._instance.bselect = false;
        }
        if (Input.GetKeyUp(KeyCode.Keypad9))
        {
            PlayerScrollerController._instance.Pastepic();

        }
        if (Input.GetKeyUp(KeyCode.KeypadPlus) || Input.GetKeyUp(KeyCode.Equals))
        {
            PlayerScrollerController._instance.OnionSkinMethod();


        }
        if (Input.GetKeyUp(KeyCode.KeypadMultiply) || Input.GetKeyDown(KeyCode.Insert))
        {
            PlayerScrollerController._instance.InsertCamBtn();

        }
        if (Input.GetKeyUp(KeyCode.KeypadDivide))
        {
            PlayerScrollerController._instance.SaveList();

        }
        if (Input.GetKeyUp(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus))
        {
            grid.SetActive(!grid.activeInHierarchy);

        }
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            gameManager.ClickTakePhoto();
        }
        if (Input.GetKeyDown(KeyCode.Backspace)) {
            // Removes the frame just before the camera cell, unless a selection is active or the
            // camera cell is first.
            PlayerScrollerController._instance.DeletLastpic();
        
        }
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            PlayerScrollerController._instance.bselect = false;
            // bselect was just cleared, so SelectMidCell starts a fresh selection anchored on the
            // middle cell instead of clearing one.
            PlayerScrollerController._instance.SelectMidCell();
        }
        if (Input.GetKeyDown(KeyCode.E)) //导出
        {
            gameManager.Clickpublish();
        }

        if (Input.GetKeyDown(KeyCode.R))//录音
        {
            gameManager.ClickSoundset();
        }
        if (Input.GetKeyDown(KeyCode.S))//设置
        {
            gameManager.ClickSetup();
        }
        if (Input.GetKeyDown(KeyCode.I))//静帧
        {
            gameManager.ClickTimles();
        }
        if (Input.GetKeyDown(KeyCode.K))//绿幕
        {
            gameManager.ClickKey();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            gameManager.Clickplaycon();
        }

        if (Input.GetKeyDown(KeyCode.KeypadPeriod))
        {
            // Flips the playback loop flag.
            gameManager.uiplayc.Bloop=!gameManager.uiplayc.Bloop;
        }
        if (Input.GetKeyDown(KeyCode.KeypadEquals))
        {
            PlayerScrollerController._instance.UndoCommand();
        }

    }
}

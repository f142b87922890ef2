/*
 * Records the playback of the scroller's data as an MP4 with sound. CreatVideo rewinds the
 * scroller and resets the play controls, then starts a coroutine. After one second, that coroutine
 * starts playback and attaches a camera input and an audio input to one recorder, both driven by a
 * shared realtime clock. Update watches the scroller's middle cell and calls StopRecording once it
 * reaches the last data index. StopRecording finishes the file, opens the project folder and moves
 * the video to the game's video path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NatSuite.Recorders;
using NatSuite.Recorders.Inputs;
using NatSuite.Recorders.Clocks;

public class NatCorderVideo : MonoBehaviour
{
    //natcorder Section
    private IMediaRecorder recorder;
    private CameraInput cameraInput;
    private AudioInput audioInput;
    public AudioListener audioListener;
    public int videoWidth = 1920;
    public int videoHeight = 1080;
    public Camera cam;
    public Uiplaycontrol uiplaycontrol;
    private bool bexportaudio;
    void Start()
    {
    }
    void Update()
    {
        // bexportaudio is set only while a recording runs and is cleared here, so reaching the
        // last cell stops the recording once.
        if (PlayerScrollerController.cellindexmid == PlayerScrollerController._instance._data.Count - 1 && bexportaudio)
        {
            StopRecording();
            bexportaudio = false;
        }
    }
    public void CreatVideo()
    {
        PlayerScrollerController._instance.myScroller.JumpToDataIndex(0, 0.5f, 0.5f,
           true, PlayerScrollerController._instance.myScrollerTweenType, 0,
           null);
        uiplaycontrol.Bloop = false;
        uiplaycontrol.isplaying = false;
        uiplaycontrol.audioSource.mute = false;
        Uicamset.grid.SetActive(false);
        uiplaycontrol.btnsoundmute.image.sprite = uiplaycontrol.imgsound;

        StartCoroutine(StartRecording());
    }
    IEnumerator StartRecording()
    {
        yield return new WaitForSeconds(1f);
        uiplaycontrol.Contronplay();
        bexportaudio = true;
        // set the camera recorder / artifical FPS - Final frame rate of the recording
        var frameRate = 24;
        int sampleRate = AudioSettings.outputSampleRate;
        // The speaker-mode enum is cast straight to a channel count, so Stereo gives 2 channels.
        int channelCount = (int)AudioSettings.speakerMode;

        //Create a recorder
        var clock = new RealtimeClock();
        recorder = new MP4Recorder(videoWidth, videoHeight, frameRate, sampleRate, channelCount, 5909760, 3);

        // Create recording inputs
        cameraInput = new CameraInput(recorder, clock, cam);
        audioInput = new AudioInput(recorder, clock, audioListener);
    }
    public async void StopRecording()
    {
        // Both inputs are disposed before FinishWriting, so no frames or samples are added while
        // the file is being closed.
        audioInput?.Dispose();
        cameraInput.Dispose();
        Debug.Log(Time.deltaTime);
        // Stop recording
        var path = await recorder.FinishWriting();
        Debug.Log($"Saved recording to: { path}");
        Debug.Log(Time.deltaTime);
        Application.OpenURL(GameManager.myprojectdata.propath);
        // File.Move throws when the target already exists, so an older video at that path is
        // removed first.
        if (File.Exists(GameManager.videopath))
        {
            File.Delete(GameManager.videopath);
        }
        File.Move(path, GameManager.videopath);
    }

}

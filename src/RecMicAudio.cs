/*
 * Records microphone sound into a clip for one scroller cell and shows the live input level on an
 * image. StartRecording sizes a non-looping microphone buffer from the frame count, and GetVolume
 * reads that buffer every frame while recording runs. StopRecording ends the capture, gives the
 * clip to the cell at Uisoundset.recordmidcell, refreshes that cell and saves the clip as a WAV.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecMicAudio : MonoBehaviour, IRecAudio
{
    public Image image;
    private AudioClip buffer;
    void Update()
    {
        image.fillAmount = GetVolume();
    }
    public float GetVolume()
    {
        //检查连接的麦克风
        if (Microphone.devices.Length < 1)
        {
            //无麦克风
            return 0;
        }

        if (Microphone.IsRecording(null))
        {
            int sampleData = 128;
            //录取声音采样
            float[] samples = new float[sampleData];
            // Takes the 128 samples just behind the write position, clamped to the clip's start
            // during the first moments of recording.
            int position = Microphone.GetPosition(null) - sampleData;
            if (position < 0)
            {
                position = 0;
            }

            buffer.GetData(samples, position);
            float level = 0;
            for (int i = 0; i < sampleData; ++i)
            {
                // The peak is the largest swing either side of zero.
                float wavePeak = Mathf.Abs(samples[i]);

                if (level < wavePeak)
                {
                    level = wavePeak;
                }
            }

            // The loudest sample is scaled by 100, so a peak of 0.5 returns 50.
            return level * 100f;
        }
        return 0;
    }

    public void StartRecording()
    {
        if (Microphone.devices.Length < 1)
        {
            return;
        }

        // The buffer length in seconds is the frame count over the frame rate plus one spare
        // second; for example, 48 cells at 24 fps give 3 seconds.
        int recordSec = Mathf.CeilToInt(PlayerScrollerController._instance._data.Count / GameManager.myprojectdata.fps) + 1;

        buffer = Microphone.Start(null, false, recordSec, AudioSettings.outputSampleRate);
    }

    public void StopRecording(string savePath)
    {
        if (Microphone.devices.Length < 1)
        {
            return;
        }

        Microphone.End(null);
        
        PlayerScrollerController._instance._data[Uisoundset.recordmidcell].clip = buffer;
        PlayerScrollerController._instance.Refreshmscroller(Uisoundset.recordmidcell);
        SavWav.Save(savePath, buffer);
    }
}

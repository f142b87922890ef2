/*
 * Builds a SubRip-style subtitle file from the frame list held by PlayerScrollerController.
 * ExportSrt fixes the output path at Start from the current project in GameManager.
 * ExportSrtMethos turns each frame entry whose subtitle is not empty into a four-line
 * SubtitleBlock (counter, time range, text, blank line) and writes all lines in one call.
 * SubtitleBlock converts frame positions to times using the project fps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;
using System;

public class ExportSrt:MonoBehaviour
{
    List<SubtitleBlock> subtitleBlocks = new List<SubtitleBlock>();
    List<string> strs = new List<string>();
    string srtfilepath;
    private void Start()
    {
        // The path is read once, so it follows the project that is current when this component
        // starts.
        srtfilepath = GameManager.myprojectdata.propath + "/"+GameManager.myprojectdata.proname+".txt";
    }
    private void Update()
    {
        
    }
    public void ExportSrtMethos()
    {
        // Both lists are cleared so that a repeated export does not carry over blocks from an
        // earlier run.
        subtitleBlocks.Clear();
        strs.Clear();
        for (int i = 0; i < PlayerScrollerController._instance._data.Count; i++)
        {
            if (!string.IsNullOrEmpty(PlayerScrollerController._instance._data[i].subtitle))
            {
                // The counter comes from the blocks added so far, so numbering starts at 1 and
                // skips entries without text; subtitles on entries 0 and 5 get numbers 1 and 2.
                SubtitleBlock subtitleBlock = new SubtitleBlock(PlayerScrollerController._instance._data[i], subtitleBlocks.Count+1);
                subtitleBlocks.Add(subtitleBlock);
                

            }
        }

        for (int i = 0; i < subtitleBlocks.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                strs.Add(subtitleBlocks[i].blockStrs[j]);
            }
            
        }

        File.WriteAllLines(srtfilepath, strs);

    }
    
}

[SerializeField]
public class SubtitleBlock
{
    public string[] blockStrs=new string[4];
    public SubtitleBlock(PlayerData data,int indexnum)
    {
        blockStrs[0] = indexnum.ToString();
        // The end time is the start frame plus DvalueFrames.
        blockStrs[1] = Timestr(data.posindex) +"-->"+ Timestr(data.posindex + data.DvalueFrames);
        blockStrs[2] = data.subtitle;
        blockStrs[3] = "" ;
    }
    public string Timestr(int index)
    {
        float fps = GameManager.myprojectdata.fps;
        // At 12 fps, index 30 gives 2.5 s, so sec is 2, milsec is 500 and the result is
        // "00:00:02,500".
        float time = index / fps;
        int sec = (int)time;
        // Rounded to the nearest millisecond, as a float such as 1.3 is held as 1.2999999.
        int milsec =(int)Mathf.Round((time-sec)*1000);
        // TimeSpan prints hh:mm:ss, and "D3" pads milliseconds to three digits, so 5 ms becomes
        // "005".
        string strtime = new TimeSpan(0, 0, sec)+","+ milsec.ToString("D3");
        return strtime;
    }
}

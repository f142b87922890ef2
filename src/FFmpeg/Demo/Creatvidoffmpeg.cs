using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
using System.IO;
using UnityEngine.Networking;

namespace FFmpeg.Demo
{
    public class Creatvidoffmpeg : MonoBehaviour
    {
        public ProgressView progresss;
        DecodeEncodeData config=new DecodeEncodeData();
        void Start()
        {
            // Set before any encode so FFmpeg progress reaches this view.
            FFmpegParser.Handler = progresss;
            config.fps = 12;
        }
        public void Copymovepic(UnityEngine.UI.Slider myslider)
        {
            print("复制开始");
            StartCoroutine(CopyMovePic(myslider));
        }
        IEnumerator CopyMovePic(UnityEngine.UI.Slider myslider)
        {
            // Drop the camera entry first so slider max and frame numbers count photos only; it is
            // re-added where it stood after copying.
            PlayerScrollerController._instance._data.RemoveAll(b => b.texSst == PlayerScrollerController._instance.imgcam);
            myslider.maxValue = PlayerScrollerController._instance._data.Count;
            myslider.value = 0;
            // The numbered pictures of an earlier, longer film are removed, so that %05d takes
            // this film's alone.
            foreach (string old in Directory.GetFiles(GameManager.imgffpath, "?????.jpg"))
            {
                File.Delete(old);
            }
            int copied = 0;
            for (int i = 0; i < PlayerScrollerController._instance._data.Count; i++)
            {
                string oldpath = GameManager.photopath + "/" + PlayerScrollerController._instance._data[i].picname.ToString() + ".jpg";
                if (File.Exists(oldpath))
                {
                    // The photos are numbered as they are copied, e.g. the eighth gives 00007.jpg,
                    // matching %05d; a missing photo is skipped without leaving a gap.
                    new FileInfo(oldpath).CopyTo(GameManager.imgffpath + "/" + (copied++).ToString("00000") + ".jpg", true);
                }
                // Advanced even for missing photos so the slider reaches its maximum.
                myslider.value++;
                yield return new WaitForEndOfFrame();
            }
            myslider.gameObject.SetActive(false);
            PlayerScrollerController._instance._data.Insert(ShareData.shotindex, new PlayerData() { posindex = ShareData.shotindex, picname = -1, texSst = PlayerScrollerController._instance.imgcam, selected = false, isclip = false });
            CreatVideo();
        }
        public void CreatVideo()
        {
            progresss.gameObject.SetActive(true);
            // The film plays at the project's frame rate, as set when it is made.
            config.fps = (int)GameManager.myprojectdata.fps;
            config.inputPath = GameManager.imgffpath + "/%05d.jpg";
            config.soundPath = GameManager.myprojectdata.propath + "/" + GameManager.myprojectdata.proname + ".wav";
            config.outputPath = GameManager.videopath;

            if (File.Exists(config.outputPath))
            {
                File.Delete(config.outputPath);
            }

            // Soundtrack is added only when the project's wav file exists.
            FFmpegCommands.Encode(config, File.Exists(config.soundPath));
        }
    }
}

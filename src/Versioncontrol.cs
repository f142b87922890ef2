/*
 * Shows the app version and hands updates to an external installer. Start logs the patcher
 * version, displays Application.version and records Install.exe in the working directory.
 * CheckUpdate quits and opens that file.
 */
using SIDGIN.Patcher.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Versioncontrol : MonoBehaviour
{
    public Text versiontext;

    string updateinstaller;
    // Start is called before the first frame update
    void Start()
    {
        print(SGPatcher.Version);
        versiontext.text =   Application.version;
        updateinstaller = System.IO.Directory.GetCurrentDirectory() + "/Install.exe";
    }

    // Update is called once per frame
    void Update()
    {

    }




    public string RemoveNotNumber(string key)
    {
        // Strips every non-digit character, so "v1.2.3" becomes "123".
        return System.Text.RegularExpressions.Regex.Replace(key, @"[^\d]*", "");
    }



    public void CheckUpdate()
    {
        Application.Quit();
        Application.OpenURL(updateinstaller);
    }

    IEnumerator OpenInstall()
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(3f);
        Application.OpenURL(updateinstaller);
    }



}

/*
 * Shows every installed OS font as a scrollable IMGUI button list. Start applies the project's
 * saved font to subFont. Clicking a name switches both the IMGUI skin, at size 20, and subFont, at
 * its own size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UisetFont : MonoBehaviour
{
    public Text subFont;

    private Vector2 scrollPos;
    private string[] fonts;

    private void Start()
    {
        fonts = Font.GetOSInstalledFontNames();
        subFont.font = Font.CreateDynamicFontFromOSFont(GameManager.myprojectdata.fontName, subFont.fontSize);
    }
    private void OnGUI()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        foreach (string s in fonts)
        {
            if (GUILayout.Button(s))
            {
                //线程为游戏线程
                GUI.skin.font = Font.CreateDynamicFontFromOSFont(s, 20);
                subFont.font = Font.CreateDynamicFontFromOSFont(s, subFont.fontSize);
            }
        }
        GUILayout.EndScrollView();
    }
}

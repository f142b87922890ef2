// Stand-in for Unity's fonts and immediate-mode GUI: font names come from fontconfig; a GUILayout
// button returns true when the host pressed the button of that label in this frame.
using System;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    public class Font : Object
    {
        static string[] installed;

        public static string[] GetOSInstalledFontNames()
        {
            if (installed == null)
            {
                try
                {
                    var psi = new ProcessStartInfo("fc-list", ": family") { RedirectStandardOutput = true, UseShellExecute = false };
                    using (Process p = Process.Start(psi))
                    {
                        string output = p.StandardOutput.ReadToEnd();
                        p.WaitForExit();
                        installed = output.Split('\n').Select(l => l.Split(',')[0].Trim()).Where(l => l.Length > 0).Distinct().OrderBy(l => l, StringComparer.Ordinal).ToArray();
                    }
                }
                catch (Exception)
                {
                    installed = new string[0];
                }
            }
            return installed;
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            // The size is ignored and no glyph data is loaded, unlike Unity, which builds a usable
            // font from the OS font.
            return new Font { name = fontname };
        }
    }

    public class GUISkin
    {
        public Font font;
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }

    public static class GUILayout
    {
        static bool pressed;

        internal static void Begin()
        {
            pressed = false;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static bool Button(string text)
        {
            if (pressed || Engine.GuiClick == null || Engine.GuiClick != text)
                return false;
            pressed = true;
            Engine.GuiClick = null;
            return true;
        }
    }
}

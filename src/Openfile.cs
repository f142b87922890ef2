using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;




/// <summary>
/// P/Invoke binding for the Win32 common open-file dialog; it works only on Windows.
/// </summary>
public class WindowDll
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]

    public static extern bool GetOpenFileName(
    [In, Out] OpenFileName ofn
    );
}




public class OpenUrl : MonoBehaviour
{
    public static System.Diagnostics.Process process;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hands the url to the OS through Process.Start and keeps the last started process.
    /// </summary>
    public void Openweb(string url)
    {
        process=System.Diagnostics.Process.Start(url);
    }

   
}

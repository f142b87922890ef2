/*
 * Lets both dialog libraries call back into managed code: Install gives one delegate to each
 * SetDialogHandler export, and Answer writes Host.DialogAnswer's reply to the UTF-8 title into the
 * caller's buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Hands the dialogs of the Windows stand-in (stubs/dialogs) to Host.DialogAnswer.
/// </summary>
public static class Dialogs
{
    delegate int Handler(IntPtr title, IntPtr path, int size);

    /// <summary>
    /// Kept in a static field so the delegate that native code holds stays reachable and is not
    /// garbage-collected.
    /// </summary>
    static readonly Handler handler = Answer;

    [DllImport("Comdlg32.dll", EntryPoint = "SetDialogHandler")]
    static extern void SetFileHandler(Handler h);

    [DllImport("shell32.dll", EntryPoint = "SetDialogHandler")]
    static extern void SetFolderHandler(Handler h);

    public static void Install()
    {
        SetFileHandler(handler);
        SetFolderHandler(handler);
    }

    static int Answer(IntPtr title, IntPtr path, int size)
    {
        string chosen = Host.DialogAnswer(Marshal.PtrToStringUTF8(title)) ?? "";
        byte[] bytes = Encoding.UTF8.GetBytes(chosen);
        // One byte is kept for the terminating zero: with size 8 and a 12-byte reply, 7 bytes are
        // copied and 7 is returned.
        int n = Math.Min(bytes.Length, size - 1);
        Marshal.Copy(bytes, 0, path, n);
        Marshal.WriteByte(path, n, 0);
        return n;
    }
}

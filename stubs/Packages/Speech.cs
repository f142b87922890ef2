// Stand-in for the speech-recognition service behind Speech.Asr, which can't be had: the WAV is
// converted to 16 kHz mono by Debian's ffmpeg and handed to Debian's pocketsphinx with its en-us
// model. Returns the text it hears, or null where it fails or hears nothing.
using System;
using System.Diagnostics;
using System.IO;

public static class Speech
{
    public static string Asr(string wavPath)
    {
        string temp = Path.Combine(Path.GetTempPath(), "asr_" + Guid.NewGuid().ToString("N") + ".wav");
        try
        {
            if (Run("ffmpeg", "-hide_banner -loglevel error -nostdin -y -i \"" + wavPath + "\" -ar 16000 -ac 1 -acodec pcm_s16le \"" + temp + "\"", out _) != 0)
                return null;
            if (Run("pocketsphinx_continuous", "-infile \"" + temp + "\" -logfn /dev/null", out string text) != 0)
                return null;
            string heard = string.Join(" ", text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)).Trim();
            return heard.Length > 0 ? heard : null;
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            File.Delete(temp);
        }
    }

    static int Run(string program, string args, out string output)
    {
        var psi = new ProcessStartInfo(program, args) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        using (Process p = Process.Start(psi))
        {
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
        }
    }
}

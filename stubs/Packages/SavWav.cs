// Stand-in for SavWav, a script from outside that no registry serves: writes a clip as a 16-bit
// PCM WAV file.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class SavWav
{
    public static bool Save(string filename, AudioClip clip)
    {
        if (clip == null)
            return false;
        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        // The name is used as given; the widely used SavWav script puts it under
        // Application.persistentDataPath and appends .wav when missing.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
        using (var w = new BinaryWriter(File.Create(filename)))
        {
            int dataSize = samples.Length * 2;
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + dataSize);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)clip.channels);
            w.Write(clip.frequency);
            w.Write(clip.frequency * clip.channels * 2);
            w.Write((short)(clip.channels * 2));
            w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(dataSize);
            foreach (float s in samples)
                w.Write((short)Math.Round(Math.Max(-1f, Math.Min(1f, s)) * 32767));
        }
        return true;
    }
}

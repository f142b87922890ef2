/// <summary>
/// A sound recorder: RecMicAudio records the microphone.
/// </summary>
public interface IRecAudio
{
    float GetVolume();
    void StartRecording();
    void StopRecording(string savePath);
}

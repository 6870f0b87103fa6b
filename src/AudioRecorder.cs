using System;
using UnityEngine;

/// <summary>
/// Records from the default microphone. EndRecording hands the clip, cut to what was recorded, to
/// the callback given to StartRecording.
/// </summary>
public class AudioRecorder
{
    private const int Frequency = 44100;
    private AudioClip recording;
    private Action<AudioClip> onFinished;

    public void StartRecording(Action<AudioClip> onFinished, int lengthSec)
    {
        this.onFinished = onFinished;
        recording = Microphone.Start(null, false, lengthSec, Frequency);
    }

    public void EndRecording()
    {
        int position = Microphone.GetPosition(null);
        Microphone.End(null);
        float[] samples = new float[position * recording.channels];
        recording.GetData(samples, 0);
        AudioClip clip = AudioClip.Create("Recording", position, recording.channels, recording.frequency, false);
        clip.SetData(samples, 0);
        onFinished(clip);
    }
}

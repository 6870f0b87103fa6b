/*
 * Opens the audio recorder panel by loading its prefab through Dialog.Create and passing onExit
 * along.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioRecorderDialog : Dialog
{
    [Header("Global Objects")]
    [SerializeField] private GameObject dialogBase = null;

    public static AudioRecorderDialog Create(System.Action onExit = null)
    {
        return (AudioRecorderDialog)Dialog.Create("Dialogs/MiniApps/AudioRecorder", onExit);
    }
}

/*
 * Opens the percussion library panel by loading its prefab through Dialog.Create and casting the
 * result, passing onExit along.
 */
using UnityEngine;
using UnityEngine.UI;
using YoutubePlayer;

public class PercussionLibraryDialog : Dialog
{
    [Header("Global Objects")]
    [SerializeField] private GameObject dialogBase = null;

    public static PercussionLibraryDialog Create(System.Action onExit = null)
    {
        return (PercussionLibraryDialog)Dialog.Create("Dialogs/MiniApps/PercussionLibrary", onExit);
    }
}

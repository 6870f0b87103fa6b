/*
 * Opens the metronome panel by loading its prefab through Dialog.Create, passing onExit along.
 */
using UnityEngine;
using UnityEngine.UI;

public class MetronomeDialog : Dialog
{
    [Header("Global Objects")]
    [SerializeField] private GameObject dialogBase = null;

    public static MetronomeDialog Create(System.Action onExit = null)
    {
        return (MetronomeDialog)Dialog.Create("Dialogs/MiniApps/Metronome", onExit);
    }
}

/*
 * Opens the drums sequencer panel by loading its prefab through Dialog.Create, passing onExit
 * along.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrumsSequencerDialog : Dialog
{
    [Header("Global Objects")]
    [SerializeField] private GameObject dialogBase = null;

    public static DrumsSequencerDialog Create(System.Action onExit = null)
    {
        return (DrumsSequencerDialog)Dialog.Create("Dialogs/MiniApps/DrumsSequencer", onExit);
    }
}

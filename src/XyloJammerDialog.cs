/*
 * Opens the xylophone jammer panel by loading its prefab through Dialog.Create and casting the
 * result; the serialized fields are set only in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class XyloJammerDialog : Dialog
{
    [Header("Global Objects")]
    [SerializeField] private GameObject dialogBase = null;

    [Header("Buttons")]

    //Dialog Elements
    [Header("Dialog Elements")]
    [SerializeField] private TextMeshProUGUI appNameText = null;

    public static XyloJammerDialog Create(System.Action onExit = null)
    {
        return (XyloJammerDialog)Dialog.Create("Dialogs/MiniApps/XyloJammer", onExit);
    }
}

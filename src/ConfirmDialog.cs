using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the user to confirm. The confirm button runs onConfirm and closes; the cancel button only
/// closes, through the prefab.
/// </summary>
public class ConfirmDialog : Dialog
{
    [SerializeField] private TextMeshProUGUI messageText = null;
    [SerializeField] private Button confirmButton = null;

    public static new ConfirmDialog Create(string message, Action onConfirm)
    {
        ConfirmDialog dialog = (ConfirmDialog)Dialog.Create("Dialogs/Confirm Dialog", null);
        dialog.messageText.text = message;
        dialog.confirmButton.onClick.AddListener(() =>
        {
            onConfirm?.Invoke();
            dialog.Close(true);
        });
        return dialog;
    }
}

using System;
using UnityEngine;

/// <summary>
/// Base of every dialog. Create loads the dialog's prefab from Resources and instantiates it; the
/// prefab's close button calls Close(true) as a persistent call.
/// </summary>
public class Dialog : MonoBehaviour
{
    private Action onExit;

    public static Dialog Create(string resourcePath, Action onExit)
    {
        Dialog dialog = Instantiate(Resources.Load<GameObject>(resourcePath)).GetComponent<Dialog>();
        dialog.onExit = onExit;
        return dialog;
    }

    /// <summary>
    /// Destroys the dialog. onExit runs only when invokeOnExit is set, so a dialog that is rebuilt
    /// in place can close without it.
    /// </summary>
    public void Close(bool invokeOnExit)
    {
        Destroy(gameObject);
        if (invokeOnExit)
        {
            onExit?.Invoke();
        }
    }
}

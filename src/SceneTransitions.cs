using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Leaves the current scene for another behind the white overlay.
/// </summary>
public class SceneTransitions
{
    /// <summary>
    /// additive loads the scene beside the current one; onSceneLoaded runs once it is loaded.
    /// </summary>
    public void ExitSceneTo(bool additive = false, Action onSceneLoaded = null, GameObject whiteOverlay = null, string sceneName = null)
    {
        whiteOverlay.SetActive(true);
        SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        onSceneLoaded?.Invoke();
    }
}

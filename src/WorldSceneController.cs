using UnityEngine;

/// <summary>
/// The world scene's controller, on its "Controller" object. Dialogs that leave the world go
/// through its white overlay.
/// </summary>
public class WorldSceneController : MonoBehaviour
{
    public GameObject whiteOverlay;
}

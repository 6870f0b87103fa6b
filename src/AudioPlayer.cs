using UnityEngine;

/// <summary>
/// The recorder dialog's player object; the recorder only holds a reference to it.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
}

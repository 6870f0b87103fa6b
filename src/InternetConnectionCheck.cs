using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Tells whether the internet can be reached: any answer from checkUrl means it can.
/// </summary>
public class InternetConnectionCheck : MonoBehaviour
{
    [SerializeField] private string checkUrl = "https://www.example.com";
    public bool isInternetAvailable;

    public IEnumerator CheckInternetAccess()
    {
        using (UnityWebRequest request = UnityWebRequest.Get(checkUrl))
        {
            yield return request.SendWebRequest();
            isInternetAvailable = !request.isNetworkError;
        }
    }
}

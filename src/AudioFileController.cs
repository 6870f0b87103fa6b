using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;

public class AudioFileController : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI textFilename;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private Button buttonPlay;
    [SerializeField] private Sprite spritePlay;
    [SerializeField] private Sprite spriteStop;
    [SerializeField] private Button buttonDeleteFile;
    [SerializeField] private Slider progressBar;

    private AudioClip audioClip;
    private string path;
    private Coroutine audioStartRoutine;

    /// <summary>
    /// AudiofileLister sets this right after Instantiate, before Start runs, so Start builds the
    /// path from the real name.
    /// </summary>
    public string audioFilename = "Filename here.wav";
    public bool isThisAudioPlaying = false;

    void Start()
    {
        textFilename.text = audioFilename;
        // The folder and name are already joined with "/", so Combine receives a single string and
        // returns it unchanged.
        path = System.IO.Path.Combine(ProfileHandler.loadedProfileData.recordingsPath + "/" + audioFilename); //Get path

        StartCoroutine(GetAudioClip());

        buttonPlay.onClick.AddListener(() =>
        {
            // Until the file has loaded as audio there is no clip, and nothing to play.
            if (audioClip == null) { return; }
            if (!isThisAudioPlaying)
            {
                buttonPlay.gameObject.GetComponent<Image>().sprite = spriteStop;
                audioSource.Play();
                
                isThisAudioPlaying = !isThisAudioPlaying;

                progressBar.gameObject.SetActive(true);

                // The handle is kept so that pressing stop can cancel the timer before it resets
                // the row.
                audioStartRoutine = StartCoroutine(AudioStart());
            }
            else
            {
                buttonPlay.gameObject.GetComponent<Image>().sprite = spritePlay;
                audioSource.Stop();
                isThisAudioPlaying = !isThisAudioPlaying;

                progressBar.gameObject.SetActive(false);

                // Stopping the timer keeps an old wait from resetting the row during a later play.
                if (audioStartRoutine != null) { StopCoroutine(audioStartRoutine); }
            }
        });

        buttonDeleteFile.onClick.AddListener(() =>
        {
            ConfirmDialog.Create(Language.Get("recorder-delete-confirm"), () =>
            {
                DeleteCurrentFile();
            });
        });
    }

    private void DeleteCurrentFile()
    {
        Debug.Log("Deleting file: " + path);
        System.IO.File.Delete(path);
        // Rebuilds the list from the folder with no highlight, so the deleted file's row is gone.
        GameObject.Find("File List Controller").GetComponent<AudiofileLister>().InstantiateAudioFiles(false);
    }

    void Update()
    {
        // In a frame with no click, the playback position is copied into the bar; for example, 3 s
        // into a 12 s clip gives 0.25. In a frame with a click, it goes the other way and seeks
        // the clip to the bar's value.
        if (isThisAudioPlaying)
        {
            if (!Input.GetMouseButtonDown(0))
            {
                progressBar.value = audioSource.time / audioClip.length;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                audioSource.time = progressBar.value * audioClip.length;
            }
        }

        // Hides the bar once it reaches the end, whether or not playback is still flagged.
        if (progressBar.value == 1)
        {
            progressBar.gameObject.SetActive(false);
        }
    }

    IEnumerator GetAudioClip()
    {
        // AudioType.UNKNOWN lets Unity choose the decoder from the file itself.
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + path, AudioType.UNKNOWN))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else
            {
                AudioClip tempClip = DownloadHandlerAudioClip.GetContent(www);
                // Only a decoded clip is kept. Otherwise audioClip stays null and the play button
                // does nothing.
                if (tempClip != null)
                {
                    audioClip = tempClip;
                    audioSource.clip = audioClip;
                }
            }
        }
    }

    IEnumerator AudioStart()
    {
        while (isThisAudioPlaying)
        {
            // Waits one full clip length from the moment play was pressed, then resets the button,
            // the bar and the flag, which also ends the loop.
            yield return new WaitForSeconds(audioClip.length);
            isThisAudioPlaying = false;
            buttonPlay.gameObject.GetComponent<Image>().sprite = spritePlay;
            progressBar.value = 0;
            progressBar.gameObject.SetActive(false);
        }
    }
}

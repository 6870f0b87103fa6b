/*
 * Runs the recorder panel. Awake makes sure the profile has a recordings folder, creating a
 * default one under Documents and saving the profile when the path is empty. The record button
 * alternates between StartRecording and EndRecording. AudioRecorder later hands the clip to
 * FinishRecording, which saves it under a start timestamp and rebuilds the list with the new row
 * highlighted. A loading overlay covers each list rebuild until restoreSlider hides it 1.5 s later
 * and scrolls the list; Update shows the elapsed time and spins the loading image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System;
using System.Collections;
using TMPro;

public class AudioRecorderController : MonoBehaviour
{
    [SerializeField] private AudioRecorderDialog recorderDialog;
    [SerializeField] private Button buttonRec = null;
    [SerializeField] private GameObject onOffGlow = null;
    [SerializeField] private GameObject microphonePrefab = null;
    [SerializeField] private AudioPlayer audioPlayer = null;
    [SerializeField] private AudiofileLister audiofileLister = null;
    [SerializeField] private TextMeshProUGUI audioTimeText = null;
    [SerializeField] private Text textRecording = null;
    [SerializeField] private Slider sliderFileList = null;
    [SerializeField] private GameObject loadingOverlay = null;
    [SerializeField] private GameObject loadingImage = null;
    [SerializeField] private Button buttonSetRecordingFolder;
    [SerializeField] private TextMeshProUGUI textPath;
    [SerializeField] private GameObject infoMessage;
    [SerializeField] private Button buttonMessageOk;
    [SerializeField] private GameObject emptySpace1;
    [SerializeField] private GameObject emptySpace2;
    [SerializeField] private GameObject textPressAgain;
    [SerializeField] private GameObject recordingPathObj;
    [SerializeField] private RectTransform scrollViewObj;
    public List<string> microphoneDevicesList;
    private AudioRecorder recorderMain;
    [SerializeField] private AudioSource audioSource = null;
    /// <summary>
    /// Full path of the most recent recording: the folder plus the start timestamp.
    /// </summary>
    public string pathSave;
    private bool isRecording = false;
    /// <summary>
    /// Becomes the file name, so two recordings started within the same second get the same name.
    /// </summary>
    private string dateRecordingStart;
    /// <summary>
    /// minutes counts whole minutes; seconds holds the running remainder below a minute.
    /// </summary>
    private float seconds = 0f, minutes = 0f;
    private string min, sec;
    private float roundSec;
    private string path;

    void Awake()
    {
        recorderMain = new AudioRecorder();

        // An empty path means the folder has never been set. Awake runs before any Start in the
        // same loaded dialog, so the Start methods that read recordingsPath see it already set.
        if(ProfileHandler.loadedProfileData.recordingsPath == "")
        {
            ProfileHandler.loadedProfileData.recordingsPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Cyrolia/World of Music Recordings");
            Directory.CreateDirectory(ProfileHandler.loadedProfileData.recordingsPath);
            ProfileHandler.SaveDataToJson();
        }
    }

    void Start()
    {
        textPath.text = ProfileHandler.loadedProfileData.recordingsPath;

        // A one-time notice; the flag is saved at once, so it does not appear again on a later
        // open.
        if (!ProfileHandler.loadedProfileData.showedRecorderWarning)
        {
            infoMessage.SetActive(true);
            ProfileHandler.loadedProfileData.showedRecorderWarning = true;
            ProfileHandler.SaveDataToJson();
        }

        buttonMessageOk.onClick.AddListener(() =>
        {
            infoMessage.SetActive(false);
        });

        buttonRec.onClick.AddListener(() =>
        {
            // isRecording is flipped only after this branch, so the test sees the state from
            // before the click.
            if (!isRecording)
            {
                StartRecording();

                Debug.Log("Recording Start.");
                minutes = 0;
                seconds = 0;

                textRecording.gameObject.SetActive(true);
                emptySpace1.SetActive(true);
                emptySpace2.SetActive(true);
                textPressAgain.SetActive(true);

                textRecording.text = "<AT>" + Language.Get("recording");
            }
            else
            {
                Debug.Log("Recording Stop");

                textRecording.gameObject.SetActive(false);
                emptySpace1.SetActive(false);
                emptySpace2.SetActive(false);
                textPressAgain.SetActive(false);

                EndRecording();
                textRecording.text = "";
            }

            isRecording = !isRecording;
            onOffGlow.SetActive(isRecording);
        });

        buttonSetRecordingFolder.onClick.AddListener(() =>
        {
            // An empty result leaves the folder unchanged. On a pick, the dialog is closed and
            // created again so that every part reads the new folder.
            var paths = SFB.StandaloneFileBrowser.OpenFolderPanel("Set Recordings Folder", ProfileHandler.loadedProfileData.recordingsPath, false);

            if(paths.Length != 0)
            {
                ProfileHandler.loadedProfileData.recordingsPath = paths[0];
                ProfileHandler.SaveDataToJson();
                recorderDialog.Close(false);
                AudioRecorderDialog.Create(null);
            }
        });

        // The overlay stays up while the first list loads; restoreSlider hides it.
        loadingOverlay.SetActive(true);
        StartCoroutine(restoreSlider());
    }

    public void Update()
    {
        //Timing
        if (isRecording)
        {
            seconds += Time.deltaTime;
            // The timer rolls over once the shown seconds reach 60, and keeps the remainder.
            if (Mathf.RoundToInt(seconds) >= 60) { minutes++; seconds -= 60; }
            if (minutes < 10) { min = "0" + minutes.ToString(); } else { min = minutes.ToString(); }
            roundSec = Mathf.RoundToInt(seconds);
            // Example: at 59.6 s the rollover leaves seconds at -0.4, which rounds to 0, so the
            // display shows 01:00; 5.2 s later it shows 01:05.
            if (Mathf.RoundToInt(seconds) < 10) { sec = "0" + roundSec.ToString(); } else { sec = roundSec.ToString(); }
            audioTimeText.text = min + ":" + sec;
        }

        if(loadingOverlay.activeSelf)
        {
            // Turns at 150 degrees per second while the overlay is visible.
            loadingImage.transform.Rotate(new Vector3(0, 0, -150 * Time.deltaTime));
        }
    }

    public void StartRecording()
    {
        dateRecordingStart = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        // FinishRecording is registered as the callback that receives the finished clip.
        recorderMain.StartRecording(FinishRecording, 99);
    }

    public void EndRecording()
    {
        // Clears the display, because Update stops writing it once isRecording is false.
        audioTimeText.text = "00:00";
        recorderMain.EndRecording();
    }

    private void FinishRecording(AudioClip clip)
    {
        loadingOverlay.SetActive(true);

        pathSave = System.IO.Path.Combine(ProfileHandler.loadedProfileData.recordingsPath + "/" + dateRecordingStart);

        SavWav.Save(pathSave, clip);
        // true highlights the newest row, which the lister places first.
        audiofileLister.InstantiateAudioFiles(true);
        StartCoroutine(restoreSlider());
    }

    IEnumerator restoreSlider()
    {
        yield return new WaitForSeconds(1.5f);
        // After 1.5 s the list is scrolled to value 1 and the overlay is hidden.
        sliderFileList.value = 1;
        loadingOverlay.SetActive(false);
    }
}

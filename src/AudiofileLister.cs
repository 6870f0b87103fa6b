/*
 * Rebuilds the recordings list from the profile's folder. Every row with the recorder tag is
 * destroyed, one row is created for each .wav file in creation-time order, and a coroutine checks
 * one second later whether to show the EmptyList placeholder. Each new row is moved to the front,
 * so the newest file ends up first.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;

public class AudiofileLister : MonoBehaviour
{
    [SerializeField] private GameObject parentObject;
    [SerializeField] private GameObject prefabFileObject;
    [SerializeField] private Sprite uiBaseHightlight;
    private string pathRecordings;

    void Start()
    {
        // The folder is read once here; picking a new folder recreates the whole dialog so that
        // this runs again.
        pathRecordings = System.IO.Path.Combine(ProfileHandler.loadedProfileData.recordingsPath);
        InstantiateAudioFiles(false);
    }

    public void InstantiateAudioFiles(bool highlightNew)
    {
        // The placeholder stays hidden until CheckEmptyFolder decides from the final row count.
        GameObject.Find("EmptyList").transform.localScale = new Vector2(0, 0);
        int count = 0;

        // Destroy old prefabs before instantiating
        foreach (GameObject oldRow in GameObject.FindGameObjectsWithTag("RecorderAudioFile"))
        {
            // Destroys the rows at once rather than at the end of the frame, so from here on the
            // parent holds only the new rows.
            DestroyImmediate(oldRow);
        }

        // supported extensions
        string supportedExtensions = "*.wav";
        
        // The extension check ignores case: "take.WAV" becomes "*.wav" and matches. Files are
        // taken oldest first, and subfolders are skipped.
        foreach (string fileToLoad in Directory.GetFiles(pathRecordings, "*.*", SearchOption.TopDirectoryOnly).Where(s => supportedExtensions == "*" + Path.GetExtension(s).ToLower()).OrderBy(d => new FileInfo(d).CreationTime))
        {
            count++;
            string filename = Path.GetFileName(fileToLoad);

            //Instantiates a prefab per each file found in the path, sets the name and creates a button to play the audio source.
            GameObject currentFileInstance = Instantiate(prefabFileObject, transform.position, transform.rotation, parentObject.transform);
            currentFileInstance.GetComponent<AudioFileController>().audioFilename = filename;
            currentFileInstance.GetComponent<AudioFileController>().textFilename.text = filename;
            // Moving each row to the front as it is made leaves the newest file at child 0.
            currentFileInstance.transform.SetAsFirstSibling();
        }

        StartCoroutine(CheckEmptyFolder());

        if(highlightNew)
        {
            // Only FinishRecording passes true, right after saving a file, so child 0 exists and
            // is that new file.
            parentObject.transform.GetChild(0).Find("Base").GetComponent<Image>().sprite = uiBaseHightlight;
        }
    }

    IEnumerator CheckEmptyFolder()
    {
        yield return new WaitForSeconds(1);
        // Counts the rows one second after the rebuild and shows the placeholder only when there
        // are none.
        if (parentObject.transform.childCount == 0)
        {
            GameObject.Find("EmptyList").transform.localScale = new Vector2(1, 1);
            Debug.Log("No files...");
        }
        else
        {
            GameObject.Find("EmptyList").transform.localScale = new Vector2(0, 0);
        }
    }
}

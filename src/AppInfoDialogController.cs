/*
 * Fills an app's info panel with a trailer video and a localized description, both chosen by the
 * name already shown in appNameText. Start picks the trailer link and description key, hides a
 * click blocker, starts an internet check, loads and pauses the video, and wires the play/pause
 * button. Setup subscribes to the player's buffering and loaded events and shows a thumbnail from
 * Resources. Update spins the loading image while it is active. ShowButton and HideButton change
 * the play button only while the internet check reports access and the video is playing.
 */
using Classplash.Flow.Helpers;
using DG.Tweening;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class AppInfoDialogController : MonoBehaviour
{
    private static readonly Regex[] VideoIdPatterns = new Regex[2] { new Regex("/watch\\?v=(.+)"), new Regex("youtu\\.be/(.+)") };

    /// <summary>
    /// Set in Start for each of the seven known app names.
    /// </summary>
    public string youtubeUrl;
    [SerializeField] TextMeshProUGUI appNameText;
    [SerializeField] InternetConnectionCheck InternetConnectionCheck;

    [Header("YouTube")]
    [SerializeField] Button videoPlayButton; //The nice little button in the middle of the trailer image
    /// <summary>
    /// Put on the play button's Image as playback toggles: the play sprite when paused, the pause
    /// sprite when playing.
    /// </summary>
    [SerializeField] Sprite videoPlayButtonPlaySprite;
    [SerializeField] Sprite videoPlayButtonPauseSprite;

    [SerializeField] YouTubePlayer youtubePlayer;

    [SerializeField] VideoPlayer videoPlayer;
    [SerializeField] public Image loadingImage;
    [SerializeField] RawImage trailerThumbnail;
    [SerializeField] Image trailerThumbnailAlternative;

    [SerializeField] TextMeshProUGUI appDescriptionText;

    Image trailerImage;

    /// <summary>
    /// Starts false and changes only in the play button's listener.
    /// </summary>
    bool isVideoPlaying;

    /// <summary>
    /// appNameText must already hold the app's display name when Start runs. A name outside the
    /// seven cases leaves youtubeUrl and the description unchanged.
    /// </summary>
    void Start()
    {
        //Find and disable the click blocker.
        GameObject.Find("Wom Click Blocker").SetActive(false);
        //Get Correct YT link and play it.
        switch (appNameText.text)
        {
            case "Baby Composer":
                youtubeUrl = "https://vendor.example/redirect/product-trailer-baby-composer";
                appDescriptionText.text = Language.Get("bc-description");
                break;
            case "Rhythmic Village":
                youtubeUrl = "https://vendor.example/redirect/product-trailer-rhythmic-village";
                appDescriptionText.text = Language.Get("rv-description");
                break;
            case "Flute Master":
                youtubeUrl = "https://vendor.example/redirect/product-trailer-flute-master";
                appDescriptionText.text = Language.Get("fm-description");
                break;
            case "Hello Music":
                youtubeUrl = "https://vendor.example/redirect/product-trailer-hello-music";
                appDescriptionText.text = Language.Get("hm-description");
                break;
            case "Cornelius Composer":
                youtubeUrl = "https://vendor.example/redirect/product-trailer-cornelius-composer";
                appDescriptionText.text = Language.Get("cc-description");
                break;
            case "Harmony City":
                youtubeUrl = "https://www.vendor.example/video/hc-trailer";
                appDescriptionText.text = Language.Get("hc-description");
                break;
            case "Astro Whacker":
                youtubeUrl = "https://vendor.example/redirect/product-trailer-astro-whacker";
                appDescriptionText.text = Language.Get("aw-description");
                break;
        }

        // The internet check runs as a coroutine, so its result is not known yet when LoadVideo is
        // called on the next lines.
        youtubePlayer.ClearVideoImage();
        StartCoroutine(InternetConnectionCheck.CheckInternetAccess());
        youtubePlayer.LoadVideo(youtubeUrl);
        youtubePlayer.SetVolume(0.65f);
        // The video starts paused and isVideoPlaying starts false, so the first press always takes
        // the Play branch.
        videoPlayer.Pause();

        //Listener to video play or pause
        videoPlayButton.onClick.AddListener(() =>
        {
            if (isVideoPlaying)
            {
                videoPlayer.Pause();
                isVideoPlaying = false;
                videoPlayButton.GetComponent<Image>().sprite = videoPlayButtonPlaySprite;

            }
            else
            {
                videoPlayer.Play();
                isVideoPlaying = true;
                videoPlayButton.GetComponent<Image>().sprite = videoPlayButtonPauseSprite;
                // Once playback starts, the button and the alternative thumbnail are hidden;
                // ShowButton can bring the button back.
                videoPlayButton.gameObject.SetActive(false);
                trailerThumbnailAlternative.gameObject.SetActive(false);
            }
        });
        StartCoroutine("Setup");
    }

    void Update()
    {
        //Rotate loading spinner
        if (loadingImage.gameObject.activeSelf)
        {
            // Turns 150 degrees per second around the negative z axis, scaled by deltaTime so the
            // speed does not depend on frame rate; at 60 fps that is 2.5 degrees per frame.
            loadingImage.transform.Rotate(new Vector3(0, 0, -150f) * Time.deltaTime);
        }
    }

    async void Setup()
    {
        // Shows the spinner while the player buffers and hides it when buffering ends.
        youtubePlayer.OnBufferingStateChanged += (isBuffering) =>
        {
            loadingImage.gameObject.SetActive(isBuffering);
        };

        // Show play button after video is loaded
        youtubePlayer.OnVideoLoaded += HideLoadingImage;

        // The thumbnail is loaded by the app's exact display name from the Resources folder. If no
        // sprite has that name, Resources.Load returns null and the Image is left without a
        // sprite.
        trailerThumbnailAlternative.gameObject.SetActive(true);
        trailerThumbnailAlternative.sprite = Resources.Load<Sprite>("Trailer Thumbnails/" + appNameText.text);
    }

    /// <summary>
    /// Runs when the video has loaded: it hides the spinner and shows the play button so playback
    /// can start.
    /// </summary>
    void HideLoadingImage()
    {
        loadingImage.gameObject.SetActive(false);
        videoPlayButton.gameObject.SetActive(true);
    }
    /// <summary>
    /// Both conditions must hold, so before the first press, or with no internet, this does
    /// nothing; HideButton follows the same rule.
    /// </summary>
    public void ShowButton()
    {
        if (InternetConnectionCheck.isInternetAvailable && isVideoPlaying)
        {
            videoPlayButton.gameObject.SetActive(true);
        }
    }
    public void HideButton()
    {
        if (InternetConnectionCheck.isInternetAvailable && isVideoPlaying)
        {
            videoPlayButton.gameObject.SetActive(false);
        }
    }
}

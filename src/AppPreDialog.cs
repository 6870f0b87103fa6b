/*
 * Builds and wires a pop-up that describes one app. Create loads the dialog prefab through the
 * base Dialog.Create, fills in the texts, icon and position, then turns the loaded profile's
 * per-app build string into an install type. That install type is used twice: to pick the badge
 * sprite and to look up whether the build is installed, which sets the play button's label to play
 * or download. The play button's click handler reads the profile again at click time before asking
 * AppExecutor to launch the app; two app names instead open a web page or switch scene. A
 * coroutine rebuilds the tag row's layout one frame after creation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using UnityEngine.EventSystems;

public class AppPreDialog : Dialog
{
    // Global Objects
    [Header("Global Objects")]
    [SerializeField] private GameObject whiteOverlay = null;
    /// <summary>
    /// Root panel that Create moves to the caller's position, relative to its parent.
    /// </summary>
    [SerializeField] private GameObject dialogBase = null;

    // Buttons
    [Header("Buttons")]
    [SerializeField] private Button playNowButton = null;
    [SerializeField] private Button closeButton = null;
    /// <summary>
    /// Opens a second, fuller info dialog built from the same text and icon.
    /// </summary>
    [SerializeField] private Button expandButton = null;

    //Dialog Elements
    [Header("Dialog Elements")]
    [SerializeField] private TextMeshProUGUI appNameText = null;
    [SerializeField] private TextMeshProUGUI appTaglineText = null;
    [SerializeField] private TextMeshProUGUI appTag1Text = null;
    [SerializeField] private TextMeshProUGUI appTag2Text = null;
    [SerializeField] private TextMeshProUGUI appTag3Text = null;
    /// <summary>
    /// Layout container of the three tag labels; ForceLayoutRefresh rebuilds it one frame after
    /// creation.
    /// </summary>
    [SerializeField] private RectTransform tagsParent = null;
    [SerializeField] private Image appIconImage = null;
    /// <summary>
    /// Badge on the dialog that shows the standalone sprite or the store sprite, depending on the
    /// build the profile selects.
    /// </summary>
    [SerializeField] private Image buildIcon = null;
    [SerializeField] private Sprite iconStandalone = null;
    [SerializeField] private Sprite iconWindowsStore = null;
    [SerializeField] private Sprite iconAppleStore = null;
    /// <summary>
    /// Shown only for the app whose click loads an embedded scene.
    /// </summary>
    [SerializeField] private GameObject betaStamp = null;
    /// <summary>
    /// CheckBuildType writes this as a side effect, but Create stores the returned value in its own
    /// parameter of the same name, which shadows this field inside the static method.
    /// </summary>
    private AppInstallType currentInstallType;

    /// <summary>
    /// appName fills the title and also selects a per-app branch below, so it must match a case
    /// label exactly. Any other name leaves currentAppName and currentInstallType at whatever the
    /// caller passed, which defaults to None.
    /// </summary>
    public static AppPreDialog Create(string appName, string appTagline, string appTag1, string appTag2, string appTag3, Vector2 dialogPosition, Sprite appIcon, System.Action onExit = null, AppName currentAppName = AppName.None, AppInstallType currentInstallType = AppInstallType.None)
    {
        // The cast assumes that the prefab at this resource path carries an AppPreDialog as its
        // Dialog component.
        AppPreDialog dialog = (AppPreDialog)Dialog.Create("Dialogs/App Pre Dialog", onExit);
        dialog.appNameText.text = appName;
        dialog.appTaglineText.text = appTagline;
        dialog.appTag1Text.text = appTag1;
        dialog.appTag2Text.text = appTag2;
        dialog.appTag3Text.text = appTag3;
        dialog.dialogBase.transform.localPosition = dialogPosition;
        dialog.appIconImage.sprite = appIcon;

        Debug.Log(appName);

        // Closing also deactivates an object found by name on each click. GameObject.Find returns
        // only active objects, so that object must be active at click time or the call fails.
        dialog.closeButton.onClick.AddListener(() =>
        {
            GameObject.Find("Wom Click Blocker").SetActive(false);
        });

        // Maps the display name to its AppName and to an install type. Example: a profile value of
        // "Standalone" gives WindowsStandalone and the standalone badge, while any other value,
        // including an empty string, gives UWPNormal and the store badge.
        switch (appName)
        {
            case "Baby Composer":
                currentAppName = AppName.BabyComposer;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeBC);
                if(currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                break;
            case "Rhythmic Village":
                    currentAppName = AppName.RhythmicVillage;
                    currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeRV);
                    if (currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                    break;
            case "Flute Master":
                currentAppName = AppName.FluteMaster;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeFM);
                if (currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                break;
            case "Hello Music":
                currentAppName = AppName.HelloMusic;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeHM);
                if (currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                break;
            case "Cornelius Composer":
                    currentAppName = AppName.CorneliusComposer;
                    currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeCC);
                    if (currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                    break;
            case "Harmony City":
                    currentAppName = AppName.HarmonyCity;
                    currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeHC);
                    if (currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                    break;
            case "Astro Whacker":
                currentAppName = AppName.AstroWhacker;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeAW);
                if (currentInstallType == AppInstallType.WindowsStandalone) { dialog.buildIcon.sprite = dialog.iconStandalone; } else { dialog.buildIcon.sprite = dialog.iconWindowsStore; }
                break;
        }

        // Assumes the play button's second child holds its label. Auto sizing caps that label at
        // 36 so longer translations shrink to fit.
        dialog.playNowButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().enableAutoSizing = true;
        dialog.playNowButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().fontSizeMax = 36;

        //Checks if app is already installed
        AppInstallInfo appToLaunch = new AppInstallInfo();

        // A store build of this app (any build type but "Standalone") can come in two variants,
        // chosen by user type. So the install lookup has to query the same variant that the click
        // handler later launches.
        if (ProfileHandler.loadedProfileData.buildTypeCC != "Standalone" && (appName == "Cornelius Composer"))
        {
            if (ProfileHandler.loadedProfileData.userType == "Educator")
            {
                appToLaunch = AppExecutor.SearchAppInstallInfo(currentAppName, AppInstallType.UWPSchools);
            }
            else
            {
                appToLaunch = AppExecutor.SearchAppInstallInfo(currentAppName, AppInstallType.UWPNormal);
            }
        }
        else
        {
            // Every app except the one with the educator split looks up exactly the type that the
            // switch above chose.
            appToLaunch = AppExecutor.SearchAppInstallInfo(currentAppName, currentInstallType);
        }
        Debug.Log(currentInstallType);
        // The label reflects install state only at creation; nothing here updates it while the
        // dialog stays open.
        if (appToLaunch.IsInstalled)
        {
            dialog.playNowButton.GetComponentInChildren<TextMeshProUGUI>().text = Language.Get("play-now");
        }
        else
        {
            dialog.playNowButton.GetComponentInChildren<TextMeshProUGUI>().text = Language.Get("download");
        }

        //Check if Harmony City
        if (appName == "Harmony City")
        {
            // For the web-page app, the label and both badges are hidden and a "Soon" child is
            // shown instead. These child names must match the prefab, or Find returns null.
            dialog.playNowButton.transform.Find("Button Text").gameObject.SetActive(false);
            dialog.playNowButton.transform.Find("Build Icon").gameObject.SetActive(false);
            dialog.playNowButton.transform.Find("Soon").gameObject.SetActive(true);

            dialog.buildIcon.gameObject.SetActive(false);
        }

        if (appName == "Astro Whacker")
        {
            // This app always reads play, whatever the install lookup found, because its click
            // loads a scene here instead of launching an installed build.
            dialog.playNowButton.transform.Find("Build Icon").gameObject.SetActive(true);
            dialog.playNowButton.GetComponentInChildren<TextMeshProUGUI>().text = Language.Get("play-now");
            dialog.betaStamp.SetActive(true);
        }

        // The build type is worked out afresh from the profile on each click. A profile change
        // after creation therefore changes what is launched, but not the label.
        dialog.playNowButton.onClick.AddListener(() =>
        {
            // Stays None for the web-page case, which does not use it.
            AppInstallType currentBuildType = AppInstallType.None;
            switch (appName)
            {
                case "Baby Composer":
                    if (ProfileHandler.loadedProfileData.buildTypeBC == "Standalone") { currentBuildType = AppInstallType.WindowsStandalone; }
                    else { currentBuildType = AppInstallType.UWPNormal; }

                    AppExecutor.ExecuteApp(AppName.BabyComposer, currentBuildType);
                break;
                case "Rhythmic Village":
                    if (ProfileHandler.loadedProfileData.buildTypeRV == "Standalone") { currentBuildType = AppInstallType.WindowsStandalone; }
                    else { currentBuildType = AppInstallType.UWPNormal; }

                    AppExecutor.ExecuteApp(AppName.RhythmicVillage, currentBuildType);
                break;
                case "Flute Master":
                    if (ProfileHandler.loadedProfileData.buildTypeFM == "Standalone") { currentBuildType = AppInstallType.WindowsStandalone; }
                    else { currentBuildType = AppInstallType.UWPNormal; }

                    AppExecutor.ExecuteApp(AppName.FluteMaster, currentBuildType);
                break;
                case "Hello Music":
                    if (ProfileHandler.loadedProfileData.buildTypeHM == "Standalone") { currentBuildType = AppInstallType.WindowsStandalone; }
                    else { currentBuildType = AppInstallType.UWPNormal; }

                    AppExecutor.ExecuteApp(AppName.HelloMusic, currentBuildType);
                break;
                case "Cornelius Composer":
                    // Same rule as CheckBuildType, except that non-standalone builds are split by
                    // user type so that the launch matches the variant whose install state was
                    // looked up.
                    if (ProfileHandler.loadedProfileData.buildTypeCC == "Standalone") {
                        currentBuildType = AppInstallType.WindowsStandalone;
                    }
                    else
                    {
                        if (ProfileHandler.loadedProfileData.userType == "Educator")
                        {
                            currentBuildType = AppInstallType.UWPSchools;
                        }
                        else
                        {
                            currentBuildType = AppInstallType.UWPNormal;
                        }
                    }
                    AppExecutor.ExecuteApp(AppName.CorneliusComposer, currentBuildType);
                break;
                case "Harmony City":
                    // Opens a web page instead of launching anything.
                    Application.OpenURL("https://www.musicstudio.example/harmonycity");
                break;
                case "Astro Whacker":
                    currentBuildType = AppInstallType.WindowsStandalone;

                    SceneTransitions st = new SceneTransitions();
                    // Runs every close-button listener, including the one above that hides the
                    // click blocker, before the transition starts.
                    dialog.closeButton.onClick.Invoke();
                    // The fade overlay comes from the WorldSceneController on the scene's
                    // Controller object, which must exist.
                    st.ExitSceneTo(whiteOverlay: GameObject.Find("Controller").GetComponent<WorldSceneController>().whiteOverlay, sceneName: "Main/Scenes/Embedded/AstroWhacker");
                    break;
            }
        });

        dialog.expandButton.onClick.AddListener(() =>
        {
            // The info dialog is centred at (0, 0) rather than at this dialog's position.
            AppInfoDialog.Create(appName, appTagline, appTag1, appTag2, appTag3, new Vector2(0, 0), appIcon);
        });

        // Started on the dialog itself, so the coroutine ends if the dialog is destroyed before
        // the frame passes.
        dialog.StartCoroutine(dialog.ForceLayoutRefresh());

        return dialog;
    }

    /// <summary>
    /// The match is exact and case-sensitive. Example: "Standalone" gives WindowsStandalone, but
    /// "standalone" or "Store" both give UWPNormal.
    /// </summary>
    private AppInstallType CheckBuildType(string buildType)
    {
        if (buildType == "Standalone")
        {
            currentInstallType = AppInstallType.WindowsStandalone;
        }
        else
        {
            currentInstallType = AppInstallType.UWPNormal;
        }
        return currentInstallType;
    }

    public IEnumerator ForceLayoutRefresh()
    {
        yield return null; // wait one frame
        // Waiting a frame lets the new tag texts take their sizes; the immediate rebuild then
        // applies those sizes to the container straight away instead of at a later layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(tagsParent);
    }

}

/*
 * Builds and wires an info dialog for one of several apps, chosen by the app's display name. The
 * static Create instantiates the dialog prefab and fills its texts, position and icon. It then
 * maps the name to an AppName and an install type, using the loaded profile's build type string
 * for that app. It looks up install info to label the main button as play or download, and applies
 * extra settings for Harmony City and Astro Whacker. Click handlers recompute the install type and
 * then launch the app, open a page or change scene, and a coroutine rebuilds the tag layout on a
 * later frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;

/// <summary>
/// Dialog for educating the user about the apps and also for installing them
/// </summary>
public class AppInfoDialog : Dialog
{
    /// <summary>
    /// Root element that is moved to the position the caller passes in.
    /// </summary>
    [Header("Global Objects")]
    [SerializeField] GameObject dialogBase;

    [Header("Buttons")]
    [SerializeField] Button playNowButton;
    /// <summary>
    /// Turned on in Create only for Flute Master, Harmony City and Astro Whacker; for other apps it
    /// keeps whatever state the prefab gives it.
    /// </summary>
    [SerializeField] Button videoLessonsButton;
    [SerializeField] Button closeButton;
    [SerializeField] Button expandButton;

    [Header("Dialog Elements")]
    [SerializeField] TextMeshProUGUI appNameText;
    [SerializeField] TextMeshProUGUI appTaglineText;
    [SerializeField] TextMeshProUGUI appTag1Text;
    [SerializeField] TextMeshProUGUI appTag2Text;
    [SerializeField] TextMeshProUGUI appTag3Text;
    [SerializeField] RectTransform tagsParent;
    [SerializeField] Image trailerThumbnail;
    [SerializeField] Image appIconImage;
    [SerializeField] Image buildIcon;
    /// <summary>
    /// The build icon gets iconStandalone when the app's build type resolves to WindowsStandalone,
    /// and iconWindowsStore for any other value.
    /// </summary>
    [SerializeField] Sprite iconStandalone;
    [SerializeField] Sprite iconWindowsStore;
    [SerializeField] Sprite iconAppleStore;
    /// <summary>
    /// Turned on only for Astro Whacker.
    /// </summary>
    [SerializeField] GameObject betaStamp;

    /// <summary>
    /// CheckBuildType writes this field each time it runs. Create works with its own parameter of
    /// the same name, which takes the value CheckBuildType returns.
    /// </summary>
    AppInstallType currentInstallType;

    /// <summary>
    /// Create this dialog to educate the user about the app and offer to install it
    /// </summary>
    public static AppInfoDialog Create(string appName, string appTagline, string appTag1, string appTag2, string appTag3, Vector2 dialogPosition, Sprite appIcon, Action onExit = null, AppName currentAppName = AppName.None, AppInstallType currentInstallType = AppInstallType.None)
    {
        //Instantiate dialog
        AppInfoDialog dialog = Create("Dialogs/App Info Dialog", onExit) as AppInfoDialog;

        //Set variables
        dialog.appNameText.text = appName;
        dialog.appTaglineText.text = appTagline;
        dialog.appTag1Text.text = appTag1;
        dialog.appTag2Text.text = appTag2;
        dialog.appTag3Text.text = appTag3;
        // This is a local position, so the coordinates are relative to the base's parent in the
        // prefab, not to the screen.
        dialog.dialogBase.transform.localPosition = dialogPosition;
        dialog.appIconImage.sprite = appIcon;

        // Maps the display name to an AppName and an install type, so the strings must match the
        // names callers pass exactly. An unknown name matches no case: currentAppName and
        // currentInstallType keep the values passed in (None by default), and the build icon is
        // left untouched.
        switch (appName)
        {
            case "Baby Composer":
                currentAppName = AppName.BabyComposer;
                // CheckBuildType returns WindowsStandalone only when the profile string is exactly
                // "Standalone", and UWPNormal otherwise. Each case below repeats this rule with
                // its own profile field.
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeBC);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                break;
            case "Rhythmic Village":
                currentAppName = AppName.RhythmicVillage;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeRV);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                break;
            case "Flute Master":
                currentAppName = AppName.FluteMaster;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeFM);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                dialog.videoLessonsButton.gameObject.SetActive(true);
                break;
            case "Hello Music":
                currentAppName = AppName.HelloMusic;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeHM);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                break;
            case "Cornelius Composer":
                currentAppName = AppName.CorneliusComposer;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeCC);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                break;
            case "Harmony City":
                currentAppName = AppName.HarmonyCity;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeHC);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                dialog.videoLessonsButton.gameObject.SetActive(true);
                break;
            case "Astro Whacker":
                currentAppName = AppName.AstroWhacker;
                currentInstallType = dialog.CheckBuildType(ProfileHandler.loadedProfileData.buildTypeAW);
                if (currentInstallType == AppInstallType.WindowsStandalone)
                {
                    dialog.buildIcon.sprite = dialog.iconStandalone;
                }
                else
                {
                    dialog.buildIcon.sprite = dialog.iconWindowsStore;
                }
                dialog.videoLessonsButton.gameObject.SetActive(true);
                break;
        }

        //Update playNowButton language text
        dialog.playNowButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().enableAutoSizing = true;
        // Auto sizing with a 36 point ceiling lets longer translated labels shrink to fit. The
        // label is taken from the button's second child, so the prefab's child order matters.
        dialog.playNowButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().fontSizeMax = 36;

        // This empty instance is replaced in every branch below by the result of a lookup.
        AppInstallInfo app = new AppInstallInfo();

        // On a store build (any build type but "Standalone"), Cornelius Composer has separate
        // schools and normal installs, chosen by userType. The lookup here must pick the same
        // install type as the click handler below, or the label and the launched app disagree.
        if (ProfileHandler.loadedProfileData.buildTypeCC != "Standalone" && appName == "Cornelius Composer")
        {
            // userType must equal "Educator" exactly; any other value, including null, selects the
            // normal install.
            if (ProfileHandler.loadedProfileData.userType == "Educator")
            {
                app = AppExecutor.SearchAppInstallInfo(currentAppName, AppInstallType.UWPSchools);
            }
            else
            {
                app = AppExecutor.SearchAppInstallInfo(currentAppName, AppInstallType.UWPNormal);
            }
        }
        else
        {
            // Every app except a store-build Cornelius Composer uses the install type chosen in
            // the switch above.
            app = AppExecutor.SearchAppInstallInfo(currentAppName, currentInstallType);
        }
        Debug.Log(currentInstallType);
        
        // IsInstalled only decides the label text here: "play-now" or "download". The click
        // handler does not read it.
        if (app.IsInstalled)
        {
            dialog.playNowButton.GetComponentInChildren<TextMeshProUGUI>().text = Language.Get("play-now");
        }
        else
        {
            dialog.playNowButton.GetComponentInChildren<TextMeshProUGUI>().text = Language.Get("download");
        }

        //Setting play button for Harmony City
        if (appName == "Harmony City")
        {
            // Harmony City swaps the label and button icon for a "Soon" marker and hides the build
            // icon. These child names must exist in the prefab, or Find returns null and SetActive
            // throws.
            dialog.playNowButton.transform.Find("Button Text").gameObject.SetActive(false);
            dialog.playNowButton.transform.Find("Build Icon").gameObject.SetActive(false);
            dialog.playNowButton.transform.Find("Soon").gameObject.SetActive(true);
            dialog.buildIcon.gameObject.SetActive(false);
        }

        //Setting icons for Astro Whacker
        if (appName == "Astro Whacker")
        {
            // Astro Whacker always shows "play-now" and overwrites the label set above. This
            // matches its click handler, which loads a scene inside this program instead of
            // launching an install.
            dialog.playNowButton.transform.Find("Build Icon").gameObject.SetActive(true);
            dialog.playNowButton.GetComponentInChildren<TextMeshProUGUI>().text = Language.Get("play-now");
            dialog.betaStamp.SetActive(true);
        }

        //Create click action on buttons
        dialog.playNowButton.onClick.AddListener(() =>
        {
            // The install type is worked out again from the profile at click time rather than
            // reused from above. Keep these rules in step with the switch and the Cornelius
            // Composer lookup, or the label and the launched app can disagree.
            AppInstallType installType = AppInstallType.None;
            switch (appName)
            {
                case "Baby Composer":
                    if (ProfileHandler.loadedProfileData.buildTypeBC == "Standalone")
                    {
                        installType = AppInstallType.WindowsStandalone;
                    }
                    else
                    {
                        installType = AppInstallType.UWPNormal;
                    }
                    AppExecutor.ExecuteApp(AppName.BabyComposer, installType);
                    break;
                case "Rhythmic Village":
                    if (ProfileHandler.loadedProfileData.buildTypeRV == "Standalone")
                    {
                        installType = AppInstallType.WindowsStandalone;
                    }
                    else
                    {
                        installType = AppInstallType.UWPNormal;
                    }
                    AppExecutor.ExecuteApp(AppName.RhythmicVillage, installType);
                    break;
                case "Flute Master":
                    if (ProfileHandler.loadedProfileData.buildTypeFM == "Standalone")
                    {
                        installType = AppInstallType.WindowsStandalone;
                    }
                    else
                    {
                        installType = AppInstallType.UWPNormal;
                    }
                    AppExecutor.ExecuteApp(AppName.FluteMaster, installType);
                    break;
                case "Hello Music":
                    if (ProfileHandler.loadedProfileData.buildTypeHM == "Standalone")
                    {
                        installType = AppInstallType.WindowsStandalone;
                    }
                    else
                    {
                        installType = AppInstallType.UWPNormal;
                    }
                    AppExecutor.ExecuteApp(AppName.HelloMusic, installType);
                    break;
                case "Cornelius Composer":
                    if (ProfileHandler.loadedProfileData.buildTypeCC == "Standalone")
                    {
                        installType = AppInstallType.WindowsStandalone;
                    }
                    else
                    {
                        if (ProfileHandler.loadedProfileData.userType == "Educator")
                        {
                            installType = AppInstallType.UWPSchools;
                        }
                        else
                        {
                            installType = AppInstallType.UWPNormal;
                        }
                    }
                    AppExecutor.ExecuteApp(AppName.CorneliusComposer, installType);
                    break;
                case "Harmony City":
                    // Harmony City opens a web page instead of launching anything.
                    Application.OpenURL("https://www.vendor.example/harmonycity");
                    break;
                case "Astro Whacker":
                    installType = AppInstallType.WindowsStandalone;
                    var t = new SceneTransitions();
                    // Invoking the close button runs its listeners, so the dialog is dismissed
                    // before the scene transition starts. The transition needs a GameObject named
                    // "Controller" carrying a WorldSceneController for its white overlay.
                    dialog.closeButton.onClick.Invoke();
                    t.ExitSceneTo(false, null, GameObject.Find("Controller").GetComponent<WorldSceneController>().whiteOverlay, "Main/Scenes/Embedded/AstroWhacker");
                    break;
                // A name that matches no case does nothing on click.
                default:
                    break;
            }
        });

        dialog.videoLessonsButton.onClick.AddListener(() =>
        {
            // Builds the lessons page suffix from the display name in lower case with the spaces
            // removed, so "Harmony City" becomes "harmonycity".
            string s = appName.ToLower();
            s = s.Replace(" ", "");
            Application.OpenURL("http://www.vendor-de.example/videolessons-" + s);
        });

        //Force layout refresh
        dialog.StartCoroutine(dialog.ForceLayoutRefresh());

        // The layout coroutine is already running on the dialog, so the rebuild happens on a later
        // frame, after the caller has the dialog.
        return dialog;
    }

    /// <summary>
    /// Returns WindowsStandalone for exactly "Standalone" and UWPNormal for anything else,
    /// including null or different casing, and stores the result in the instance field.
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

    /// <summary>
    /// Refresh the Layout of the parent so all tags are in place!
    /// </summary>
    /// <returns></returns>
    public IEnumerator ForceLayoutRefresh()
    {
        //Wait till end of frame so that stuff can be open first
        yield return null;
        //Refresh the layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(tagsParent);
    }
}

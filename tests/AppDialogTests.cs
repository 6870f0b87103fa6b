/*
 * Tests the app preview and info dialogs: what a dialog shows for an app (name, tags, build icon,
 * button text, Soon or Beta marks) and what its Play Now button then does. Each test sets profile
 * fields or installed files first, opens a dialog with Run, and checks the widgets. It then checks
 * the OpenURL or LoadScene lines printed to the captured console, or a file touched by a fake
 * launcher.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppDialogTests : SceneTest
{
    /// <summary>
    /// SceneTest clears XDG_DATA_HOME, so data folders fall back to .local/share under the test's
    /// own home, where these tests place installed builds.
    /// </summary>
    private string LocalData(string path) => Path.Combine(home, ".local/share", path);

    [Fact]
    public void PreviewFillsTheDialogAndOpensTheDownloadPageOfAStoreBuildThatIsNotInstalled()
    {
        // The fields after the name are split on '|': "Little songs" comes first and the three
        // tags follow, so Tag 3 is "Fun". With no build type in the empty profile, the store icon
        // and Download are expected.
        Run("open AppPreDialog Baby Composer|Little songs|Kids|Music|Fun");

        Assert.Equal("Baby Composer", Text("App Name"));
        Assert.Equal("Fun", Text("Tag 3"));
        Assert.Equal("icon-windows-store", Get<Image>("Build Icon").sprite.name);
        Assert.Equal("Download", Text("Button Text"));
        Run("click Play Now Button");
        Assert.Contains("OpenURL https://www.vendor.example/download/babycomposer", Printed);
    }

    [Fact]
    public void InstalledStandaloneBuildReadsPlayNowAndIsStarted()
    {
        string started = Path.Combine(home, "started");
        Directory.CreateDirectory(LocalData("Programs/BabyComposer"));
        // The fake executable is a shell script whose only effect is creating the started file, so
        // a launch can be seen from the test.
        File.WriteAllText(LocalData("Programs/BabyComposer/BabyComposer.exe"), "#!/bin/sh\ntouch " + started + "\n");
        // Without the execute bit the script could not be started as a program.
        File.SetUnixFileMode(LocalData("Programs/BabyComposer/BabyComposer.exe"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
        ProfileHandler.loadedProfileData.buildTypeBC = "Standalone";

        Run("open AppPreDialog Baby Composer");
        Assert.Equal("icon-standalone", Get<Image>("Build Icon").sprite.name);
        Assert.Equal("Play now", Text("Button Text"));
        Run("click Play Now Button");
        // The process starts on its own, so this polls for up to five seconds (50 tries of 100 ms)
        // before asserting.
        for (int i = 0; i < 50 && !File.Exists(started); i++) { Thread.Sleep(100); }
        Assert.True(File.Exists(started));
    }

    [Fact]
    public void EducatorsGetTheSchoolsVariantInLookupAndLaunchWorkedOutAtClickTime()
    {
        // An empty package folder is enough for the schools variant to count as installed.
        Directory.CreateDirectory(LocalData("Packages/Vendor.CorneliusComposerSchools"));
        ProfileHandler.loadedProfileData.buildTypeCC = "UWP";
        ProfileHandler.loadedProfileData.userType = "Educator";

        Run("open AppPreDialog Cornelius Composer", "click Play Now Button");
        Assert.Equal("Play now", Text("Button Text"));
        Assert.Contains("OpenURL vendor.corneliuscomposerschools:", Printed);

        // The dialog is not reopened: changing userType after opening still changes the target,
        // which shows the launch is worked out when clicked.
        ProfileHandler.loadedProfileData.userType = "Student";
        Run("click Play Now Button");
        Assert.Contains("OpenURL https://www.vendor.example/download/corneliuscomposer", Printed);
    }

    [Theory]
    [InlineData("AppPreDialog", "https://www.musicstudio.example/harmonycity")]
    [InlineData("AppInfoDialog", "https://www.vendor.example/harmonycity")]
    public void WebOnlyAppShowsSoonAndOpensItsPage(string dialog, string page)
    {
        // Each data row pairs a dialog with the page it opens, because the preview and info
        // dialogs open different pages for the same web-only app.
        Run("open " + dialog + " Harmony City", "click Play Now Button");

        Assert.True(Shown("Soon"));
        Assert.False(Shown("Button Text"));
        Assert.False(Shown("Build Icon"));
        Assert.Contains("OpenURL " + page, Printed);
    }

    [Theory]
    [InlineData("AppPreDialog", "App Pre Dialog(Clone)")]
    [InlineData("AppInfoDialog", "App Info Dialog(Clone)")]
    public void EmbeddedAppShowsBetaThenClosesAndChangesScene(string dialog, string root)
    {
        Run("open " + dialog + " Astro Whacker");
        Assert.True(Shown("Beta Stamp"));
        Assert.Equal("Play now", Text("Button Text"));

        Run("click Play Now Button");
        // After the click the dialog and its click blocker are gone, and the white overlay stays
        // over the scene change.
        Assert.False(Shown(root));
        Assert.False(Shown("Wom Click Blocker"));
        Assert.True(Shown("White Overlay"));
        Assert.Contains("LoadScene Main/Scenes/Embedded/AstroWhacker Single", Printed);
    }

    [Fact]
    public void UnknownAppIsNeitherLookedUpNorLaunched()
    {
        Run("open AppPreDialog Other App", "click Play Now Button");

        // An unknown app leaves the icon without a sprite and the default Download text, and
        // clicking prints no OpenURL at all.
        Assert.Null(Get<Image>("Build Icon").sprite);
        Assert.Equal("Download", Text("Button Text"));
        Assert.DoesNotContain("OpenURL", Printed);
    }

    [Fact]
    public void ExpandedPreviewIsAnInfoDialogThatGetsTheAppAndOpensItsLessons()
    {
        Run("open AppPreDialog Flute Master|Play the flute", "click Expand Button");

        Assert.True(Shown("App Info Dialog(Clone)"));
        // The info dialog names its own launch button "Play Now Button 2", next to the lessons
        // button.
        Run("click Video Lessons Button", "click Play Now Button 2");
        Assert.Contains("OpenURL http://www.vendor-de.example/videolessons-flutemaster", Printed);
        Assert.Contains("OpenURL https://www.vendor.example/download/flutemaster", Printed);
    }
}

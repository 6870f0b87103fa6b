/*
 * Tests behaviour shared by dialogs. Each mini tool dialog shows its prefab clone and a click
 * blocker, and its Close Button removes both. The flag given to Close decides whether the exit
 * callback runs, and ConfirmDialog runs its action only on Confirm but closes on either button.
 * The profile JSON is read from and written back to the config folder under the test's home.
 */
using System.IO;
using Xunit;

public class DialogTests : SceneTest
{
    [Theory]
    [InlineData("AudioRecorderDialog", "AudioRecorder")]
    [InlineData("DrumsSequencerDialog", "DrumsSequencer")]
    [InlineData("MetronomeDialog", "Metronome")]
    [InlineData("PercussionLibraryDialog", "PercussionLibrary")]
    [InlineData("TubeJammerDialog", "TubeJammer")]
    [InlineData("XyloJammerDialog", "XyloJammer")]
    public void MiniToolOpensAndClosesThroughItsCloseButton(string dialog, string prefab)
    {
        Run("open " + dialog);
        Assert.True(Shown(prefab + "(Clone)"));
        Assert.True(Shown("Wom Click Blocker"));

        Run("click Close Button");
        Assert.False(Shown(prefab + "(Clone)"));
        Assert.False(Shown("Wom Click Blocker"));
    }

    [Fact]
    public void CloseRunsOnExitOnlyWhenAsked()
    {
        int exits = 0;
        // Close(false) must skip the callback given to Create, so the count stays at zero until
        // Close(true).
        MetronomeDialog.Create(() => exits++).Close(false);
        Assert.Equal(0, exits);
        MetronomeDialog.Create(() => exits++).Close(true);
        Assert.Equal(1, exits);
    }

    [Fact]
    public void ConfirmDialogRunsItsActionOnlyOnConfirm()
    {
        int confirmed = 0;
        ConfirmDialog.Create("Sure?", () => confirmed++);
        Assert.Equal("Sure?", Text("Message"));
        Run("click Cancel");
        Assert.Equal(0, confirmed);
        // Cancel still closes the dialog; it only skips the action.
        Assert.False(Shown("Confirm Dialog(Clone)"));

        ConfirmDialog.Create("Sure?", () => confirmed++);
        Run("click Confirm");
        Assert.Equal(1, confirmed);
        Assert.False(Shown("Confirm Dialog(Clone)"));
    }

    [Fact]
    public void ProfileEditedByHandIsReadAndSavedBack()
    {
        string file = Path.Combine(home, ".config/Program/profile.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The hand-written file holds a single field, so every other field has to take its default
        // when loaded.
        File.WriteAllText(file, "{\"buildTypeBC\": \"Standalone\"}");
        ProfileHandler.LoadDataFromJson();
        Run("open AppPreDialog Baby Composer");
        Assert.Equal("icon-standalone", Get<UnityEngine.UI.Image>("Build Icon").sprite.name);

        ProfileHandler.loadedProfileData.recordingsPath = "/recordings";
        ProfileHandler.SaveDataToJson();
        // Reloading after saving proves both the hand-set field and the new one went through the
        // file. userType, never set, comes back as an empty string.
        ProfileHandler.LoadDataFromJson();
        Assert.Equal("Standalone", ProfileHandler.loadedProfileData.buildTypeBC);
        Assert.Equal("/recordings", ProfileHandler.loadedProfileData.recordingsPath);
        Assert.Equal("", ProfileHandler.loadedProfileData.userType);
    }
}

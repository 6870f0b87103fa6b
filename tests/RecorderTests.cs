/*
 * Tests the audio recorder dialog against real WAV files in the test's home folder. A recording is
 * saved under a timestamp name and listed, highlighted, at the top. The list shows only .wav
 * files, newest first, and rows play, seek, stop and reset. Deleting needs a confirm. The folder
 * panel reads its answer from the console and saves the choice into the profile.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RecorderTests : SceneTest
{
    /// <summary>
    /// Creates the folder and makes it the profile's recordings path, returning its full path for
    /// the test's file checks.
    /// </summary>
    private string Folder(string name)
    {
        string folder = Directory.CreateDirectory(Path.Combine(home, name)).FullName;
        ProfileHandler.loadedProfileData.recordingsPath = folder;
        return folder;
    }

    /// <summary>
    /// Writes a silent mono clip at 44100 Hz through SavWav; one second gives 44100 samples.
    /// </summary>
    private static void Wav(string folder, string name, float seconds) =>
        SavWav.Save(Path.Combine(folder, name), AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false));

    /// <summary>
    /// Reads the name text of each active Filename object in scene order, which the tests treat as
    /// the list's order.
    /// </summary>
    private static string[] Rows() => Engine.Active().Where(g => g.name == "Filename").Select(g => g.GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();

    [Fact]
    public void RecordingIsSavedUnderItsStartTimeAndListedFirstHighlighted()
    {
        Run("open AudioRecorderDialog", "wait 1.1");
        Assert.True(Shown("EmptyList"));
        Assert.True(Shown("Info Message"));
        Run("click OK Button", "click Rec Button", "wait 2");
        Assert.Equal("00:02", Text("Audio Time"));
        Run("click Rec Button");

        // With no folder set in the profile, recordings go to this default folder under Documents,
        // and Single requires exactly one file there.
        string file = Directory.GetFiles(Path.Combine(home, "Documents/Cyrolia/World of Music Recordings")).Single();
        Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d\.wav$", Path.GetFileName(file));
        // The length comes from the file size: a 44-byte header, then 2 bytes per mono sample at
        // 44100 Hz. For 2 s that is 176400 data bytes, or 2.0 s; the upper bound allows for a late
        // stop.
        Assert.InRange((new FileInfo(file).Length - 44) / 2 / 44100.0, 2.0, 2.1);
        Assert.Equal(Path.GetFileName(file), Rows().Single());
        Assert.Equal("row-highlight", GameObject.Find("Recording Row(Clone)").transform.Find("Base").GetComponent<Image>().sprite.name);
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void InfoMessageShowsOnlyOnAProfilesFirstOpen()
    {
        Folder("rec");
        // The second open, after closing, must not show the message again, so the profile has to
        // remember the first open.
        Run("open AudioRecorderDialog", "click Close Button", "open AudioRecorderDialog");
        Assert.False(Shown("Info Message"));
    }

    [Fact]
    public void TimerRollsOverPastAMinute()
    {
        Folder("rec");
        Run("open AudioRecorderDialog", "click Rec Button", "wait 61");
        // 61 seconds show as one minute and one second, "01:01".
        Assert.Equal("01:01", Text("Audio Time"));
    }

    [Fact]
    public void ChosenFolderIsSavedAndListedAndACancelledPanelChangesNothing()
    {
        string old = Folder("old");
        string chosen = Folder("chosen");
        Wav(chosen, "take.wav", 1);
        ProfileHandler.loadedProfileData.recordingsPath = old;
        // The panel reads its answer from the console. The first line is empty, which acts as a
        // cancelled panel, and the second line names the chosen folder.
        Console.SetIn(new StringReader("\n" + chosen + "\n"));

        Run("open AudioRecorderDialog", "click Set Folder Button");
        Assert.Equal(old, Text("Path"));
        Run("click Set Folder Button", "wait 0.1");
        Assert.Equal(chosen, Text("Path"));
        Assert.Equal(new[] { "take.wav" }, Rows());
        // Reloading from disk proves the choice was saved to the profile file, not only kept in
        // memory.
        ProfileHandler.LoadDataFromJson();
        Assert.Equal(chosen, ProfileHandler.loadedProfileData.recordingsPath);
    }

    [Fact]
    public void RowsAreTheWavFilesNewestFirst()
    {
        string folder = Folder("rec");
        Wav(folder, "older.wav", 1);
        // The pause gives the two files different write times, so newest first has one answer. The
        // .txt file must not be listed.
        Thread.Sleep(20);
        Wav(folder, "newer.wav", 1);
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "");

        Run("open AudioRecorderDialog", "wait 1.1");
        Assert.Equal(new[] { "newer.wav", "older.wav" }, Rows());
        Assert.False(Shown("EmptyList"));
    }

    [Fact]
    public void RecordingPlaysSeeksStopsAndResetsAfterItsLength()
    {
        Wav(Folder("rec"), "take.wav", 2);
        Run("open AudioRecorderDialog", "wait 0.1", "click Play", "wait 0.5");
        AudioSource source = Get<AudioSource>("Recording Row(Clone)");
        Assert.True(source.isPlaying);
        Assert.Equal("button-stop", Get<Image>("Play").sprite.name);
        // After 0.5 s of a 2 s clip the bar should be near 0.25; the upper bound allows for frame
        // steps.
        Assert.InRange(Get<Slider>("Progress Bar").value, 0.25, 0.3);

        // Sliding to 0.75 of a 2 s clip seeks to about 1.5 s.
        Run("slide Progress Bar 0.75");
        Assert.InRange(source.time, 1.5, 1.55);
        // Clicking Play while playing stops the clip and hides the bar.
        Run("click Play");
        Assert.False(source.isPlaying);
        Assert.False(Shown("Progress Bar"));

        // Waiting 2.1 s outlasts the 2 s clip, so the row resets to the play sprite by itself.
        Run("click Play", "wait 2.1");
        Assert.Equal("button-play", Get<Image>("Play").sprite.name);
        Assert.False(Get<AudioFileController>("Recording Row(Clone)").isThisAudioPlaying);
        Assert.False(Shown("Progress Bar"));
    }

    [Fact]
    public void RecordingIsDeletedOnlyAfterConfirming()
    {
        string folder = Folder("rec");
        Wav(folder, "take.wav", 1);
        // Cancelling the confirm must leave the file on disk.
        Run("open AudioRecorderDialog", "wait 0.1", "click Delete", "click Cancel");
        Assert.True(File.Exists(Path.Combine(folder, "take.wav")));

        Run("click Delete", "click Confirm", "wait 1.1");
        Assert.False(File.Exists(Path.Combine(folder, "take.wav")));
        Assert.Empty(Rows());
        Assert.True(Shown("EmptyList"));
    }
}

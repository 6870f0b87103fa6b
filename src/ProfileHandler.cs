using System.IO;
using UnityEngine;

/// <summary>
/// Holds the user's profile. It is read from profile.json under the persistent data path before
/// first use, and written back by SaveDataToJson.
/// </summary>
public static class ProfileHandler
{
    public static ProfileData loadedProfileData;

    private static string ProfilePath => Path.Combine(Application.persistentDataPath, "profile.json");

    static ProfileHandler()
    {
        LoadDataFromJson();
    }

    public static void LoadDataFromJson()
    {
        loadedProfileData = File.Exists(ProfilePath) ? JsonUtility.FromJson<ProfileData>(File.ReadAllText(ProfilePath)) : new ProfileData();
    }

    public static void SaveDataToJson()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(ProfilePath, JsonUtility.ToJson(loadedProfileData, true));
    }
}

/// <summary>
/// The saved profile. A build type of "Standalone" means the standalone build of that app; any
/// other value means its store build. An empty recordingsPath means no folder has been chosen.
/// </summary>
[System.Serializable]
public class ProfileData
{
    public string buildTypeBC = "", buildTypeRV = "", buildTypeFM = "", buildTypeHM = "", buildTypeCC = "", buildTypeHC = "", buildTypeAW = "";
    public string userType = "";
    public string recordingsPath = "";
    public bool showedRecorderWarning;
}

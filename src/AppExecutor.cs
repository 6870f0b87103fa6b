using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public enum AppName { None, BabyComposer, RhythmicVillage, FluteMaster, HelloMusic, CorneliusComposer, HarmonyCity, AstroWhacker }

public enum AppInstallType { None, WindowsStandalone, UWPNormal, UWPSchools }

public class AppInstallInfo
{
    public bool IsInstalled;
    public string path;
}

/// <summary>
/// Finds whether a build of an app is installed on this computer, and starts it, or opens the page
/// that gets it when it is not installed.
/// </summary>
public static class AppExecutor
{
    // Where each build installs, under the user's local application data; {0} is the app.
    private static readonly Dictionary<AppInstallType, string> installPaths = new Dictionary<AppInstallType, string>
    {
        { AppInstallType.WindowsStandalone, "Programs/{0}/{0}.exe" },
        { AppInstallType.UWPNormal, "Packages/Vendor.{0}" },
        { AppInstallType.UWPSchools, "Packages/Vendor.{0}Schools" },
    };

    public static AppInstallInfo SearchAppInstallInfo(AppName appName, AppInstallType installType)
    {
        AppInstallInfo info = new AppInstallInfo();
        if (appName != AppName.None && installPaths.TryGetValue(installType, out string path))
        {
            info.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), string.Format(path, appName));
            info.IsInstalled = File.Exists(info.path) || Directory.Exists(info.path);
        }
        return info;
    }

    /// <summary>
    /// A standalone build is started as a program, a store build through its package's launch URI.
    /// </summary>
    public static void ExecuteApp(AppName appName, AppInstallType installType)
    {
        AppInstallInfo info = SearchAppInstallInfo(appName, installType);
        if (info.path == null)
        {
            return;
        }
        if (!info.IsInstalled)
        {
            Application.OpenURL("https://www.vendor.example/download/" + appName.ToString().ToLower());
        }
        else if (installType == AppInstallType.WindowsStandalone)
        {
            Process.Start(info.path);
        }
        else
        {
            Application.OpenURL(Path.GetFileName(info.path).ToLower() + ":");
        }
    }
}

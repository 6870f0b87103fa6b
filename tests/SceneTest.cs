using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The stand-in's scene, the profile and the console are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own home folder (with Documents), an empty profile and a new world from the
/// start, and drives it with the start's commands.
/// </summary>
public abstract class SceneTest
{
    protected readonly string home = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        Console.SetOut(output);
        ProfileHandler.LoadDataFromJson();
        Program.MakeWorld();
    }

    protected string Printed => output.ToString();

    protected static void Run(params string[] commands) => Array.ForEach(commands, Program.Command);

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static bool Shown(string name) => Engine.Active().Any(g => g.name == name && g.transform.localScale.x != 0);
}

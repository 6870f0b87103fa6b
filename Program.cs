// The start: does what the engine and the world scene would do and no more. It makes the world's
// "Controller" and click blocker, then runs the commands read from standard input, one a line,
// with a frame after each (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private static GameObject blocker;

    public static void Main()
    {
        MakeWorld();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Command(line);
        }
    }

    public static void MakeWorld()
    {
        Engine.roots.ToList().ForEach(GameObject.DestroyImmediate);
        GameObject whiteOverlay = new GameObject("White Overlay");
        whiteOverlay.SetActive(false);
        new GameObject("Controller").AddComponent<WorldSceneController>().whiteOverlay = whiteOverlay;
        blocker = new GameObject("Wom Click Blocker");
        blocker.SetActive(false);
    }

    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ');
        string[] args = words.Skip(1).ToArray();
        try
        {
            switch (words[0])
            {
                case "open":
                    Open(args[0], string.Join(" ", args.Skip(1)));
                    break;
                case "click":
                    Input.mouseDown = true;
                    Find(args).GetComponent<Button>().onClick.Invoke();
                    break;
                case "slide":
                    // The value is the last word, or the one before a trailing index.
                    int at = args.Length > 2 && int.TryParse(args[^1], out _) && float.TryParse(args[^2], CultureInfo.InvariantCulture, out _) ? args.Length - 2 : args.Length - 1;
                    Input.mouseDown = true;
                    Find(args.Where((_, i) => i != at).ToArray()).GetComponent<Slider>().value = float.Parse(args[at], CultureInfo.InvariantCulture);
                    break;
                case "hover":
                    Find(args).GetComponent<EventTrigger>().pointerEnter.Invoke();
                    break;
                case "leave":
                    Find(args).GetComponent<EventTrigger>().pointerExit.Invoke();
                    break;
                case "wait":
                    for (float end = Time.time + float.Parse(args[0], CultureInfo.InvariantCulture); Time.time < end;)
                    {
                        Engine.Frame();
                    }
                    break;
                case "show":
                    Engine.roots.ForEach(root => Show(root, ""));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Engine.Frame();
        Input.mouseDown = false;
    }

    // The world's click on a building: the blocker comes up and the class's Create gets the strings
    // given, split at '|', in its string parameters; the others keep their defaults. A Create that
    // takes only onExit gets one that takes the blocker down.
    private static void Open(string className, string argText)
    {
        blocker.SetActive(true);
        MethodInfo create = typeof(Dialog).Assembly.GetType(className).GetMethod("Create");
        ParameterInfo[] parameters = create.GetParameters();
        string[] given = argText == "" ? new string[0] : argText.Split('|');
        int next = 0;
        create.Invoke(null, parameters.Select(p =>
            p.ParameterType == typeof(string) && next < given.Length ? given[next++]
            : parameters.Length == 1 ? (Action)(() => blocker.SetActive(false)) : (object)null).ToArray());
    }

    // The n-th active object of that name (n from 1, the last word if it is a number).
    private static GameObject Find(string[] words)
    {
        int n = 0;
        bool numbered = words.Length > 1 && int.TryParse(words[^1], out n);
        string name = string.Join(" ", numbered ? words[..^1] : words);
        return Engine.Active().Where(g => g.name == name).ElementAtOrDefault(numbered ? n - 1 : 0) ?? throw new ArgumentException("No active object named " + name);
    }

    // An object hidden by a zero scale is not shown, nor what it holds.
    private static void Show(GameObject g, string indent)
    {
        if (!g.activeSelf || g.transform.localScale.x == 0)
        {
            return;
        }
        Console.WriteLine(indent + g.name + string.Concat(g.components.Select(c => c.Describe()).Where(d => d != null).Select(d => " " + d)));
        g.transform.children.ForEach(child => Show(child.gameObject, indent + "  "));
    }
}

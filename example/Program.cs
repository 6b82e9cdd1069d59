using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: registers the scenes, loads scene 0 (or scene 1 with "record"), runs frames
/// for the commands on standard input and prints the texts that changed.
/// </summary>
public static class Host
{
    static Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        Scenes.Recording = args.Contains("record");
        // A developer who records has played the tutorial; it would load a chosen song afterwards.
        if (Scenes.Recording) PlayerPrefs.SetInt("Tutorial", 1);
        Scenes.Register();
        Engine.Load(Scenes.Recording ? 1 : 0);
        Engine.Frame();
        PrintTexts();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim().Length == 0) continue;
            Run(line.Trim());
            PrintTexts();
        }
        if (Scenes.Recording)
            Console.WriteLine("saved beats: " + string.Join(" ", Scenes.RecordedBeats.BeatTimes.Select(t => t.ToString("F2", CultureInfo.InvariantCulture))));
    }

    /// <summary>wait SECONDS, key NAME, swipe left|right, click NAME.</summary>
    public static void Run(string command)
    {
        var words = command.Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.keysDown.Add(Enum.Parse<KeyCode>(arg, true));
                Engine.Frame();
                break;
            case "swipe":
                Input.mousePosition = new Vector3(400, 300, 0);
                Input.mouseDown = true;
                Engine.Frame();
                Input.mousePosition = new Vector3(arg == "left" ? 200 : 600, 300, 0);
                Input.mouseUp = true;
                Engine.Frame();
                break;
            case "click":
                var button = Engine.Live<Button>().FirstOrDefault(b => b.name == arg && b.interactable);
                if (button == null)
                {
                    Console.WriteLine("no active, interactable button " + arg);
                    break;
                }
                button.onClick.Invoke();
                Engine.Frame();
                break;
            default:
                Console.WriteLine("commands: wait SECONDS, key NAME, swipe left|right, click NAME");
                break;
        }
        // A scene loaded at the end of the last frame shows after its own first frame.
        if (Time.timeSinceLevelLoad == 0) Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.Step); i++) Engine.Frame();
    }

    static void PrintTexts()
    {
        var now = new Dictionary<string, string>();
        foreach (var text in Engine.Live<Text>()) now.TryAdd(text.name, text.text.Replace("\n", " | "));
        foreach (var pair in now.Where(p => !shown.TryGetValue(p.Key, out var old) || old != p.Value))
            Console.WriteLine(pair.Key + ": " + pair.Value);
        foreach (var gone in shown.Keys.Except(now.Keys)) Console.WriteLine(gone + ": (gone)");
        shown = now;
    }
}

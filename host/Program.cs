// The engine's part at run time: loads Boot, runs frames at a fixed step in real time, and plays the
// player's touches from standard input, one command a line. After each frame it prints the UI texts, input
// fields, home skin, camera target, music, listener pause and banner textures that changed; logs, scene
// loads, opened URLs, ads and vibrations print as they happen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cinemachine;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program
{
    const float Frame = 0.02f;
    static Vector2? held;
    static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static int Main(string[] args)
    {
        if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1") Advertisement.Offline = true;
        Scenes.Register();
        EngineLoop.LoadSceneNow("Boot");
        Step(1f);
        Console.WriteLine("Commands: tap NAME | type NAME TEXT | toggle NAME | hold X Y | release | key K | wait SECONDS | pause | resume | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (parts[0] == "quit") break;
                Run(parts);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        // A phone pauses an app before it is closed.
        EngineLoop.SendApplicationPause(true);
        return 0;
    }

    static void Run(string[] parts)
    {
        switch (parts[0])
        {
            case "tap":
                Find<Button>(parts[1]).onClick.Invoke();
                Step(Frame);
                break;
            case "type":
                Find<InputField>(parts[1]).text = parts.Length > 2 ? parts[2] : "";
                Step(Frame);
                break;
            case "toggle":
                var toggle = Find<Toggle>(parts[1]);
                toggle.isOn = !toggle.isOn;
                Step(Frame);
                break;
            case "hold":
                held = new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                Step(Frame);
                break;
            case "release":
                held = null;
                Step(Frame);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                Step(Frame);
                break;
            case "wait":
                Step(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "pause":
                EngineLoop.SendApplicationPause(true);
                break;
            case "resume":
                EngineLoop.SendApplicationPause(false);
                break;
            default:
                throw new ArgumentException("unknown command " + parts[0]);
        }
    }

    static T Find<T>(string name) where T : Component
    {
        var go = GameObject.Find(name);
        var component = go == null ? null : go.GetComponent<T>();
        if (component == null) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        return component;
    }

    static void Step(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
        for (int i = 0; i < frames; i++)
        {
            long start = Stopwatch.GetTimestamp();
            if (held.HasValue)
            {
                var joystick = UnityEngine.Object.FindObjectOfType<ETCJoystick>();
                if (joystick != null) joystick.onMove.Invoke(held.Value);
            }
            EngineLoop.Step(Frame);
            Report();
            // A frame lasts at least its time on the wall clock, so downloads and DateTime.Now keep pace.
            var left = TimeSpan.FromSeconds(Frame) - Stopwatch.GetElapsedTime(start);
            if (left > TimeSpan.Zero) Thread.Sleep(left);
        }
    }

    static Dictionary<string, string> Snapshot()
    {
        var texts = new Dictionary<string, string>();
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            var key = Path(text.transform);
            if (!texts.ContainsKey(key)) texts[key] = text.text;
        }
        foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>())
        {
            texts[Path(field.transform)] = field.text;
        }
        // The home character's skin, which the rewarded ad changes.
        foreach (var skin in UnityEngine.Object.FindObjectsOfType<CharacterRandomSkin>().Where(n => n.GetComponent<Character>() == null))
        {
            foreach (var renderer in skin.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (renderer.sharedMaterial != null) texts[Path(renderer.transform) + " material"] = renderer.sharedMaterial.name;
            }
        }
        foreach (var camera in UnityEngine.Object.FindObjectsOfType<CinemachineVirtualCamera>())
        {
            if (camera.Follow != null) texts[Path(camera.transform) + " follow"] = camera.Follow.name;
        }
        foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            texts.TryAdd(Path(source.transform) + " playing", source.isPlaying.ToString());
        }
        texts["AudioListener.pause"] = AudioListener.pause.ToString();
        foreach (var image in UnityEngine.Object.FindObjectsOfType<RawImage>())
        {
            if (image.texture != null) texts[Path(image.transform) + " texture"] = image.texture.width + "x" + image.texture.height;
        }
        return texts;
    }

    /// <summary>Prints the active UI texts that changed since the last frame.</summary>
    static void Report()
    {
        var now = Snapshot();
        foreach (var pair in now.Where(n => !texts.TryGetValue(n.Key, out var old) || old != n.Value))
        {
            if (pair.Value.Length > 0) Console.WriteLine("[" + pair.Key + "] " + pair.Value.Replace("\r\n", " | ").Replace("\n", " | "));
        }
        texts = now;
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}

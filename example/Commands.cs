/*
 * Turns one typed line into actions on the running scene through Host: frames to advance, keys
 * held or released, mouse motion, methods called by name, and slider or toggle changes made as the
 * UI would. Execute drops comments, dispatches on the first word and returns whether the reading
 * loop in Program should go on; bad names become ArgumentException, which that loop prints. Show
 * builds a text report of the active objects and their UI and gameplay state, plus the camera,
 * cursor, music, recent sounds and mixer values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The typed commands: each turns into frames, keyboard and mouse input, or what a UI button would do,
/// and show prints what a player would see and hear.
/// </summary>
public static class Commands
{
    private static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// Runs one line. Returns false when the program should end.
    /// </summary>
    public static bool Execute(string line)
    {
        // Text from the first # on is dropped and the rest is split on whitespace, so "press E   #
        // jump" gives press and E, while a blank or comment-only line gives no words and is
        // skipped.
        string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "wait":
                // Numbers parse with the invariant culture, so 0.5 reads the same everywhere; a
                // missing word or a bad number throws IndexOutOfRangeException or FormatException,
                // which Program prints before reading on.
                Host.Run(float.Parse(words[1], invariant));
                break;
            case "down":
            case "up":
                Host.Hold(Key(words[1]), words[0] == "down");
                break;
            case "press":
                // The key gets one frame held and then one released, so each state lasts a frame.
                Host.Hold(Key(words[1]), true);
                Host.Frame();
                Host.Hold(Key(words[1]), false);
                Host.Frame();
                break;
            case "look":
                Host.MoveMouse(float.Parse(words[1], invariant), float.Parse(words[2], invariant));
                Host.Frame();
                break;
            case "call":
                Call(words);
                break;
            case "slide":
                Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], invariant);
                break;
            case "toggle":
                Toggle toggle = Find(words[1]).GetComponent<Toggle>();
                toggle.isOn = !toggle.isOn;
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
        // A quit requested during the frames this command ran also ends the loop.
        return !Host.QuitRequested;
    }

    private static KeyCode Key(string name)
    {
        // Case is ignored, so space gives KeyCode.Space; an unknown name throws ArgumentException.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    private static GameObject Find(string name)
    {
        return Host.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    private static void Call(string[] words)
    {
        // A fourth word, if given, is passed to the method as a string, else null; a false result
        // from Host.Call becomes an error naming object and method.
        object argument = words.Length > 3 ? words[3] : null;
        if (!Host.Call(Find(words[1]), words[2], argument)) throw new ArgumentException(words[1] + " has no method " + words[2]);
    }

    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("scene: " + Host.SceneName);
        // Only objects active in the hierarchy count, and the list is built once because it is
        // walked twice: positions first, then component lines.
        List<GameObject> active = Host.SceneObjects().Where(g => g.activeInHierarchy).ToList();
        s.AppendLine("objects:");
        foreach (GameObject go in active)
        {
            s.AppendLine("  " + go.name + " " + go.transform.position);
        }
        foreach (GameObject go in active)
        {
            if (go.GetComponent<TMP_Text>() is TMP_Text text && text.enabled) s.AppendLine($"text {go.name}: {text.text}");
            // Fill always shows two decimals, so 0.5 prints 0.50; slider and health drop trailing
            // zeros, so 1 and 10 print bare.
            if (go.GetComponent<Image>() is Image image) s.AppendLine($"fill {go.name}: {image.fillAmount.ToString("0.00", invariant)}");
            if (go.GetComponent<Slider>() is Slider slider) s.AppendLine($"slider {go.name}: {slider.value.ToString("0.###", invariant)}");
            if (go.GetComponent<Toggle>() is Toggle toggle) s.AppendLine($"toggle {go.name}: {(toggle.isOn ? "on" : "off")}");
            if (go.GetComponent<InteractSwitch>() is InteractSwitch lever) s.AppendLine($"switch {go.name}: {(lever.turnedOn ? "on" : "off")}");
            if (go.GetComponent<Health>() is Health health) s.AppendLine($"health {go.name}: {health.HealthCurrent.ToString("0.#", invariant)}");
            if (go.GetComponent<MeshRenderer>() is MeshRenderer renderer && renderer.sharedMaterials.Length > 0)
            {
                s.AppendLine($"renderer {go.name}: " + string.Join(", ", renderer.sharedMaterials.Select(m => m.name + " " + m.color + (m.mainTexture ? " " + m.mainTexture.name : ""))));
            }
        }
        Camera camera = Camera.main;
        if (camera) s.AppendLine("field of view: " + camera.fieldOfView.ToString("0.0", invariant));
        s.AppendLine("cursor: " + Cursor.lockState);
        s.AppendLine("music: " + (SoundManager.Instance.Music ? SoundManager.Instance.Music.name : "none"));
        // TakePlayed empties the record, so each show lists only the sounds played since the
        // previous one, oldest first.
        s.AppendLine("sounds: " + string.Join(", ", SoundEvent.TakePlayed()));
        foreach (KeyValuePair<string, float> value in Scenes.Mixer.Values)
        {
            s.AppendLine($"mixer {value.Key}: {value.Value.ToString("0.0", invariant)} dB");
        }
        return s.ToString();
    }
}

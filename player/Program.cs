/*
 * Drives the scene from the console. It applies an optional API override from the environment,
 * builds either the app or the test scene, advances one frame and prints the active tree. It then
 * repeats read, act, frame and print until input ends or EngineHost.QuitCode is set. An unknown
 * command or a click on a missing object skips the frame and printout through continue. The same
 * QuitCode both ends the loop and becomes the exit code.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the app: builds the scene, runs frames, takes typed commands
/// (click NAME, toggle NAME, wait SECONDS, show, quit) and prints what is on screen after each.
/// Usage: Player.exe [test]; IDIOM_API_URL points the idiom lookups at another server.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60;

    public static int Main(string[] args)
    {
        // UTF-8 without a byte-order mark lets the Chinese label text print and puts no BOM bytes
        // ahead of the first line.
        Console.OutputEncoding = new UTF8Encoding(false);
        var api = Environment.GetEnvironmentVariable("IDIOM_API_URL");
        if (!string.IsNullOrEmpty(api)) AppScene.PointAtIdiomApi(api);
        var root = args.Contains("test") ? AppScene.BuildTestScene() : AppScene.Build();
        // One frame runs before the first printout so that components updating on their first
        // frame are reflected in it.
        EngineHost.Frame(FrameTime);
        Show(root);

        string line;
        while (EngineHost.QuitCode == null && (line = Console.ReadLine()) != null)
        {
            // The line is split at the first space only, so "click btn ok" gives command click and
            // argument "btn ok". A bare command gets an empty argument.
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                case "toggle":
                    var go = GameObject.Find(arg);
                    if (go == null) { Console.WriteLine("no active object named " + arg); continue; }
                    // An exception from a click handler is logged and the loop carries on.
                    try { EngineHost.Click(go); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse with a dot whatever the machine's
                    // locale.
                    var seconds = float.Parse(arg, CultureInfo.InvariantCulture);
                    // Runs fixed 1/60 s frames until their sum reaches seconds, stopping early if
                    // a quit code appears; wait 0.5 runs about 30 frames, each followed by a 16 ms
                    // sleep.
                    for (float t = 0; t < seconds && EngineHost.QuitCode == null; t += FrameTime)
                    {
                        EngineHost.Frame(FrameTime);
                        Thread.Sleep((int)(FrameTime * 1000));
                    }
                    break;
                case "show":
                case "":
                    break;
                case "quit":
                    // The frame and printout below still run; the loop then ends only once
                    // EngineHost.QuitCode is non-null at the top.
                    Application.Quit(0);
                    break;
                default:
                    Console.WriteLine("commands: click NAME, toggle NAME, wait SECONDS, show, quit");
                    continue;
            }
            EngineHost.Frame(FrameTime);
            Show(root);
        }
        Console.WriteLine("quit with " + (EngineHost.QuitCode ?? 0));
        // A null QuitCode means input ran out, which exits with 0.
        return EngineHost.QuitCode ?? 0;
    }

    /// <summary>Each active object, indented under its parent, with what it shows.</summary>
    static void Show(GameObject root)
    {
        Console.WriteLine("----");
        Show(root.transform, 0);
    }

    static void Show(Transform t, int depth)
    {
        // Skips an inactive object together with everything under it.
        if (!t.gameObject.activeInHierarchy) return;
        var sb = new StringBuilder(new string(' ', depth * 2) + t.name);
        var text = t.GetComponent<Text>();
        // Newlines become " / " so that each object stays on one printed line.
        if (text != null && text.text != "") sb.Append(": " + text.text.Replace("\n", " / "));
        var slider = t.GetComponent<Slider>();
        if (slider != null) sb.Append(" [slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
        var image = t.GetComponent<Image>();
        if (image != null) sb.Append(image.sprite == null ? " [no picture]" : " [picture " + image.sprite.rect.width + "x" + image.sprite.rect.height + "]");
        Console.WriteLine(sb);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }
}

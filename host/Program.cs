// Plays Unity's part: loads the first scene (PlatformBridge with its Canvas), runs frames, reads commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    // As Unity loads the first scene: the objects and components first, then Awake when the root becomes active.
    public static void LoadFirstScene()
    {
        var bridge = new GameObject("PlatformBridge");
        // Until SetActive(true) below, adding a component runs no Awake, so neither component
        // starts before the Canvas child exists.
        bridge.SetActive(false);
        bridge.AddComponent<PlatformBridge>();
        bridge.AddComponent<MainManager>();
        var canvas = new GameObject("Canvas");
        // With false, the Canvas keeps its local position, rotation and scale instead of being
        // adjusted to keep its world placement.
        canvas.transform.SetParent(bridge.transform, false);
        canvas.AddComponent<Canvas>();
        bridge.SetActive(true);
    }

    static void Main()
    {
        LoadFirstScene();
        // One frame runs before the first command is read, so anything started on the first frame
        // has already happened.
        Engine.Frame();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // The split gives at most two parts, the command word and the rest, so a path
            // containing spaces stays whole: "tap Canvas/Ok Button" gives arg "Canvas/Ok Button".
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap":
                    if (!Engine.Tap(arg)) Console.WriteLine("tap refused: " + arg);
                    break;
                case "drag":
                    // drag <path> [dx dy]: a drag across the object, by default 300 units to the right.
                    string[] parts = arg.Split(' ');
                    var delta = new Vector2(300, 0);
                    // The last two words become dx and dy only when both parse as
                    // invariant-culture numbers, and then they are cut from the path. "drag
                    // Canvas/List 0 -250" drags Canvas/List by (0, -250). "drag Canvas/List 5"
                    // keeps the whole arg as the path and drags by (300, 0).
                    if (parts.Length >= 3 && float.TryParse(parts[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx)
                        && float.TryParse(parts[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dy))
                    {
                        delta = new Vector2(dx, dy);
                        arg = string.Join(" ", parts, 0, parts.Length - 2);
                    }
                    if (!Engine.Drag(arg, delta)) Console.WriteLine("drag refused: " + arg);
                    break;
                case "key":
                    // The parse ignores case, so "escape" matches KeyCode.Escape; a plain number
                    // string also parses, as the enum value with that number.
                    if (Enum.TryParse(arg, true, out KeyCode key)) Engine.PressKey(key);
                    else Console.WriteLine("unknown key: " + arg);
                    break;
                case "wait":
                    Engine.Advance(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    Console.Write(Engine.Dump());
                    break;
                case "quit":
                    Engine.Quit();
                    // Returning right after Quit means the Quit after the loop runs only when
                    // input ends or Engine.QuitRequested is set.
                    return;
                default:
                    Console.WriteLine("commands: tap <path>, drag <path> [dx dy], key escape, wait <seconds>, screen, quit");
                    break;
            }
            // Every non-blank line is followed by exactly one frame, including refused taps and
            // drags and unknown commands.
            Engine.Frame();
        }
        Engine.Quit();
    }
}

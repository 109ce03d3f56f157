/*
 * Reads one command per line from the console and drives the museum scene with it, printing the
 * text view after each command that runs. A command can run a number of frames with named axes
 * held, click a main-menu button that is currently shown, or press escape for one frame. Any other
 * line prints the help text. The application's quitting event sets a flag that ends both the frame
 * loop and the command loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Plays the museum from typed commands, one a line, and prints the text view after each.
string[] axes = { "Horizontal", "Vertical", "Interact", "AdvanceDialogue" };
Dictionary<string, Action<MainMenu>> buttons = new Dictionary<string, Action<MainMenu>> {
    ["Start"] = menu => menu.StartGame(),
    ["Quit"] = menu => menu.QuitGame(),
    ["Activate"] = menu => menu.Activate(),
    ["Cancel"] = menu => menu.Cancel(),
};
bool quit = false;
// Once this flag is set, no more frames run and no further view is printed.
Application.quitting += () => quit = true;
MuseumScene.Load();
Console.Write(Engine.View());
string line;
while (!quit && (line = Console.ReadLine()) != null) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // For "30 Horizontal=1", Horizontal is held at 1 for 30 frames of 1/30 s, which is one second
    // of game time.
    if (words.Length > 0 && int.TryParse(words[0], out int frames) && HoldAxes(words[1..])) {
        for (int i = 0; i < frames && !quit; i++) {
            Engine.Frame(1 / 30f);
        }
    }
    else if (words.Length == 2 && words[0] == "click" && buttons.ContainsKey(words[1])) {
        // A button is clicked only while it is shown.
        if (GameObject.Find(words[1] + "Button") == null) {
            Console.WriteLine(words[1] + " isn't shown.");
        }
        else {
            buttons[words[1]](GameObject.Find("Buttons").GetComponent<MainMenu>());
        }
    }
    else if (line.Trim() == "escape") {
        // Releases every axis so that no movement carries into the escape frame.
        HoldAxes(new string[0]);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame(1 / 30f);
    }
    else {
        Console.WriteLine("Commands: <frames> [Axis=value]... (axes: " + string.Join(", ", axes) + "), "
            + "click Start|Quit|Activate|Cancel, escape.");
        continue;
    }
    if (!quit) {
        Console.Write(Engine.View());
    }
}

// Holds each named axis at its value and the others at 0; false when a word is not Axis=value.
bool HoldAxes(string[] held) {
    Dictionary<string, float> values = new Dictionary<string, float>();
    foreach (string word in held) {
        string[] parts = word.Split('=');
        if (parts.Length != 2 || Array.IndexOf(axes, parts[0]) < 0
            || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
            // Returns before any axis is set, so a bad word leaves the previously held axes
            // unchanged and the line falls through to the help text.
            return false;
        }
        values[parts[0]] = value;
    }
    foreach (string axis in axes) {
        Input.SetAxis(axis, values.GetValueOrDefault(axis));
    }
    return true;
}

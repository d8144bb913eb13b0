/*
 * Sets the invariant culture so that numbers parse and print with dots, then handles point, axis,
 * key and frames. Only frames advances the game and prints Show; the other commands just set Input
 * for the frames still to come.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host: builds the scene, then reads one command a line and drives the frames.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var scene = new GardenScene();
string line;
while (!Application.quitAsked && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.Length > 0 ? words[0] : "")
    {
        case "point" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
            Input.mousePosition = new Vector3(x, y, 0);
            break;
        // The last word is the value and the words between form the name, so axis Mouse
        // ScrollWheel 0.5 sets the axis Mouse ScrollWheel.
        case "axis" when words.Length > 2 && float.TryParse(words[^1], out float value):
            Input.axes[string.Join(" ", words[1..^1])] = value;
            break;
        case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
            Input.keysDown.Add(key);
            break;
        case "frames" when words.Length == 2 && int.TryParse(words[1], out int count):
            scene.Frames(count);
            Console.Write(scene.Show());
            break;
        default:
            Console.WriteLine($"Skipped '{line}': try point X Y, axis NAME VALUE, key Escape or frames N.");
            break;
    }
}
if (Application.quitAsked)
    Console.WriteLine("The game asked to quit.");

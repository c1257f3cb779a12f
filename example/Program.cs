// The start: builds the scene, then reads one command a line (a button, or "wait S" to run S seconds
// of frames) and prints the status line after each. PlayerPrefs live in playerprefs.txt between runs.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        PlayerPrefs.file = "playerprefs.txt";
        PlayerPrefs.Load();
        Run(Console.In, Console.Out);
        PlayerPrefs.Save();
    }

    public static void Run(TextReader input, TextWriter output)
    {
        var scene = GameScene.Build();
        var quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        for (string line; !quit && (line = input.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                scene.Wait(seconds);
            }
            else if (words.Length == 1 && GameScene.Buttons.Contains(words[0]))
            {
                // A click lands within a frame, and the screen shows what that frame made of it.
                Engine.Call(typeof(karakter).GetMethod(words[0]) != null ? scene.kr : scene.market, words[0]);
                scene.Wait(GameScene.FrameTime);
            }
            else
            {
                output.WriteLine("unknown command: " + line);
            }
            output.WriteLine(scene.Status());
        }
        Application.quitting -= onQuit;
    }
}

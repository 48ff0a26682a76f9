using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the host's part: loads scene 0, then runs frames at a fixed step, taking the player's input
/// from standard input, one command a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Host.Flush();
            Console.WriteLine(Status());
        }
        Host.Flush();
    }

    /// <summary>
    /// Key names held together for one frame, with "xN" for N frames ("x60" alone: 60 frames with no
    /// key), or "click Class.Method" to press a UI button: that public method on the active object
    /// with the script, in a frame of its own.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "click")
        {
            Host.Frame(() => Click(words[1]));
            return;
        }
        int frames = 1;
        var keys = new List<KeyCode>();
        foreach (var word in words)
        {
            if (word.StartsWith("x") && int.TryParse(word.Substring(1), out int count))
            {
                frames = count;
            }
            else if (Enum.TryParse(word, out KeyCode key))
            {
                keys.Add(key);
            }
            else
            {
                Console.WriteLine("No key " + word);
                return;
            }
        }
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(keys.ToArray());
        }
    }

    static void Click(string button)
    {
        var parts = button.Split('.');
        var type = typeof(MenuController).Assembly.GetType(parts[0]);
        var script = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
        if (script == null || parts.Length != 2)
        {
            Console.WriteLine("No button " + button);
            return;
        }
        type.GetMethod(parts[1]).Invoke(script, null);
    }

    static string Status()
    {
        var shown = Scenes.Panels.Where(panel => panel && panel.activeSelf).Select(panel => panel.name).DefaultIfEmpty("none");
        var player = GameObject.FindGameObjectWithTag("Player");
        var things = new[] { "Enemy", "Treassure", "Potion" }.SelectMany(GameObject.FindGameObjectsWithTag)
            .Select(thing => thing.name + " " + thing.transform.position.x.ToString("0.0"));
        return "[scene " + SceneManager.GetActiveScene().buildIndex + "; panels: " + string.Join(", ", shown)
            + (player ? "; player at " + player.transform.position : "") + "; at x: " + string.Join(", ", things) + "]";
    }
}

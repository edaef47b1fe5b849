using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program's own scene on empty preferences with a fixed seed, lines kept but not printed.</summary>
internal static class Play
{
    public static string NewPrefsFile()
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
        File.Delete(path);
        return path;
    }

    public static Session Start(int seed = 1, string prefs = null) => new Session(prefs ?? NewPrefsFile(), seed, echo: false);

    /// <summary>Runs the commands and returns the lines they printed.</summary>
    public static string[] Run(this Session session, params string[] commands)
    {
        int from = Engine.Lines.Count;
        foreach (string command in commands) session.Do(command);
        return Engine.Lines.Skip(from).ToArray();
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static PlayerMovement Player() => GameObject.FindGameObjectWithTag("player")?.GetComponent<PlayerMovement>();

    public static GameObject Named(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

    public static string TextOf(string name) => Named(name).GetComponent<UnityEngine.UI.Text>().text;

    public static bool Shown(string command) => MainScene.Buttons[command].button.activeInHierarchy;
}

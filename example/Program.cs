// The console host: starts the game and reads one command a line from standard input to its end.
using System;

public static class Program
{
    /// <summary>--offline starts with the network off; --fresh deletes the saved preferences first.</summary>
    public static void Main(string[] args)
    {
        if (Array.IndexOf(args, "--fresh") >= 0) UnityEngine.PlayerPrefs.DeleteAll();
        var session = new Session(online: Array.IndexOf(args, "--offline") < 0);
        bool prompt = !Console.IsInputRedirected;
        if (prompt) Console.WriteLine(Session.Help);
        while (true)
        {
            if (prompt) Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null || !session.Do(line)) break;
        }
    }
}

// The console host: starts the game and reads one command a line from standard input to its end.
using System;

public static class Program
{
    public static void Main()
    {
        var session = new Session();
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

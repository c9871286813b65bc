// The start: what Unity's player does for this game, loading the first scene and then taking the
// player's commands from standard input, one a line.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string first = args.Length > 0 ? args[0] : "Game";
        if (Array.IndexOf(Scenes.Names, first) < 0)
        {
            Console.WriteLine("no scene " + first + "; scenes: " + string.Join(", ", Scenes.Names));
            return 1;
        }
        Scenes.Start(first);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            if (!Commands.Run(line, Console.Out))
            {
                break;
            }
        }
        // Unity's player writes PlayerPrefs when it quits; so does the host, on quit or at the end of input.
        UnityEngine.PlayerPrefs.Save();
        return 0;
    }
}

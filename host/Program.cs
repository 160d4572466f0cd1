// Host: the program's start. Reads commands, one a line, from standard input (see README.md).
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        // Each setting takes the command-line option first, then the environment variable, then a
        // built-in default; the prefs default resolves player.prefs against the current directory.
        var apiUrl = Argument(args, "--api") ?? Environment.GetEnvironmentVariable("API_URL") ?? "http://127.0.0.1:5080";
        var prefsPath = Argument(args, "--prefs") ?? Environment.GetEnvironmentVariable("PREFS_FILE") ?? Path.GetFullPath("player.prefs");
        var host = new Host(apiUrl, prefsPath);
        Console.Write(host.Run(string.Empty));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Piped commands are echoed so the output reads as a transcript; typed commands
            // already appear on the terminal.
            if (Console.IsInputRedirected)
                Console.WriteLine(line);
            Console.Write(host.Run(line));
        }
    }

    private static string Argument(string[] args, string name)
    {
        int index = Array.IndexOf(args, name);
        // A flag given as the last argument has no value after it and counts as absent.
        return index >= 0 && index + 1 < args.Length ? args[index + 1] : null;
    }
}

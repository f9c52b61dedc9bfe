// The start: builds the scene, then runs the frame loop with the console screen. Commands come
// from standard input, or from the file given with --commands.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using EngineHost;

public static class Program
{
    /// <summary>
    /// The value after the flag on the command line wins, then the environment variable, then the
    /// fallback; a flag given as the last argument has no value and falls through to the variable.
    /// </summary>
    private static string Setting(string[] args, string flag, string variable, string fallback)
    {
        int i = Array.IndexOf(args, flag);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        return Environment.GetEnvironmentVariable(variable) ?? fallback;
    }

    public static int Main(string[] args)
    {
        string server = Setting(args, "--server", "GAME_SERVER", "127.0.0.1");
        string data = Setting(args, "--data", "GAME_DATA", Path.Combine(Directory.GetCurrentDirectory(), "data"));
        string commands = Setting(args, "--commands", "GAME_COMMANDS", null);
        TextReader input = commands == null ? Console.In : new StreamReader(commands);

        Scene.Build(server, Path.GetFullPath(data));
        var lines = new BlockingCollection<string>();
        // ReadLine blocks, so input is read on a background thread and queued; CompleteAdding at
        // end of input lets the loop below tell an empty queue from a finished one.
        new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!ConsoleScreen.QuitRequested && !UnityEngine.Application.QuitRequested)
        {
            // At most one command runs per pass; otherwise one frame runs, since Run(0) still does
            // a single frame, and the program ends once input is done and drained.
            if (lines.TryTake(out string line, 0)) Console.Write(ConsoleScreen.Execute(line));
            else if (lines.IsCompleted) break;
            else Loop.Run(0);
        }
        return 0;
    }
}

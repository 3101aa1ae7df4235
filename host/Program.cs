using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs it on the simulated clock and reads typed commands
/// (see README.md). The first argument names the data folder; it defaults to "savedata" beside the program.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string folder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "savedata");
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = Path.GetFullPath(folder);
        Scene.Build();
        Console.WriteLine("Game started. Commands: Type.Method [args], Type#n.Method [args], wait SECONDS, screen, click PATH, pointer on|off, quit.");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}

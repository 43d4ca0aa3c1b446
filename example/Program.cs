/*
 * Parses the options, builds the scene and feeds each line of standard input to Host, echoing it
 * after "> ". An unknown option ends the program with exit code 2; otherwise it returns 0. The
 * prefs are saved when input runs out, and the quit command saves them itself. A quit requested by
 * the game ends the loop without saving.
 */
using System;
using UnityEngine;

/// <summary>
/// dotnet run --project example -- [--prefs FILE] [--relay HOST:PORT] [--store Google|Apple|Amazon]
/// [--profile | --balance | --create-levels], then one command a line on standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var options = new GameScene.Options();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // Options that take a value consume the next argument; the store name must match
                // an App_Stores member exactly.
                case "--prefs": options.PrefsFile = args[++i]; break;
                case "--relay": options.Relay = args[++i]; break;
                case "--store": options.Store = (App_Stores)Enum.Parse(typeof(App_Stores), args[++i]); break;
                case "--profile": options.Profile = true; break;
                case "--balance": options.Balance = true; break;
                case "--create-levels": options.CreateLevels = true; break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        var host = new Host(GameScene.Build(options), Console.Out, true);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!host.Execute(line)) break;
        }
        if (line == null) PlayerPrefs.Save();
        return 0;
    }
}
